using Exceptions;

namespace App.FileStorage
{
    /// <summary>
    /// Thrown by FileBucketStore when a named bucket has no record.
    /// </summary>
    public class LicensingException : AppException
    {
        public LicensingException(string message) : base(message)
        {
        }
    }
}
