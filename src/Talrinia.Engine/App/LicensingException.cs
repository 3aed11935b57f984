using Exceptions;

namespace fz
{
    public class LicensingException : AppException
    {
        public LicensingException(string message) : base(message)
        {
        }
    }
}
