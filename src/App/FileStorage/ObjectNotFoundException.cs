using Exceptions;

namespace App.FileStorage
{
    /// <summary>
    /// Thrown when an object key has no record, or no data file, in its bucket.
    /// </summary>
    public class ObjectNotFoundException : AppException
    {
        public ObjectNotFoundException(string message) : base(message)
        {
        }
    }
}
