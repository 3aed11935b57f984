using Exceptions;

namespace ga
{
    public class ObjectNotFoundException : AppException
    {
        public ObjectNotFoundException(string message) : base(message)
        {
        }
    }
}
