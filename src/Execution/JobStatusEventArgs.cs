namespace Execution
{
    using System;

    /// <summary>
    /// Status report whose fields are readonly and set once in the constructor.
    /// </summary>
    public class JobStatusEventArgs : EventArgs
    {
        public readonly Guid JobId;
        public readonly string Message;
        public readonly bool Successful;

        public JobStatusEventArgs(Guid jobId, string message, bool successful)
        {
            this.JobId = jobId;
            this.Message = message;
            this.Successful = successful;
        }
    }
}
