namespace Exceptions
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    public class AppException : Exception
    {
        public AppException()
        {
        }

        public AppException(string message) : base(message)
        {
        }

        public AppException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Serialization constructor that [Serializable] needs so instances can be deserialized.
        /// </summary>
        protected AppException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
