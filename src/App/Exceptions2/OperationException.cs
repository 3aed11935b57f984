using System;
using Exceptions;

namespace App.Exceptions2
{
    public class OperationException : AppException
    {
        public OperationException()
        {
        }

        public OperationException(string message) : base(message)
        {
        }

        public OperationException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
