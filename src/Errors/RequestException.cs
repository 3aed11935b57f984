/*
 * Application exception that also carries the storage object involved, in the read-only Context
 * field.
 */
namespace Errors
{
	using Storage;

	public class RequestException : Exceptions.AppException
	{
		public readonly StorageCan Context;

        public RequestException(StorageCan can, string message) : base(message)
        {
            this.Context = can;
        }
    }
}
