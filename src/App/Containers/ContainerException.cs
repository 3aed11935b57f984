using Exceptions;
using Storage;

namespace App.Containers
{
    public class ContainerException : AppException
    {
        public readonly StorageCan Container;

        public ContainerException(StorageCan can, string message) : base(message)
        {
            Container = can;
        }
    }
}
