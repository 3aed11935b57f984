namespace Errors
{
	using Storage;

	public class RequestException : Exceptions.AppException
	{
		public readonly StorageCan Context;

        public RequestException(StorageCan backupFile, string message) : base(message)
        {
            this.Context = backupFile;
        }
    }
}
