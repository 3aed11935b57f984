namespace ServerFaults
{
    public class ServerFaultException : Exceptions.AppException
    {
        /// <summary>
        /// Keeps the WebException as the inner exception. A null ex throws NullReferenceException
        /// here.
        /// </summary>
        public ServerFaultException(System.Net.WebException ex) : base(ex.Message, ex)
        {
        }
    }
}
