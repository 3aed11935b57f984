namespace Jobs
{
    using System;

    /// <summary>
    /// Base for every notification raised through JobContext.OperationEvent. It carries no data of
    /// its own.
    /// </summary>
    public class OperationEventArgs : EventArgs
    {
        public OperationEventArgs()
        {
        }
    }

    /// <summary>
    /// Outcome of a finished job. All fields are readonly and set once in the constructor.
    /// </summary>
    public class JobFinalStatus : OperationEventArgs
    {
        public readonly Guid JobId;
        public readonly string JobName;
        public readonly DateTime FinishTime;
        public readonly string Result;
        public readonly bool Successful;

        public JobFinalStatus(Guid jobId, string jobName, DateTime finishTime, string result, bool successful)
        {
            this.JobId = jobId;
            this.JobName = jobName;
            this.FinishTime = finishTime;
            this.Result = result;
            this.Successful = successful;
        }
    }

    /// <summary>
    /// Adds the schedule id so listeners can tie a result back to its job spec.
    /// </summary>
    public class JobFinishedEventArgs : JobFinalStatus
    {
        public readonly Guid JobSpecId;

        public JobFinishedEventArgs(Guid jobSpecId, Guid jobId, string jobName, DateTime finishTime, string result, bool successful)
            : base(jobId, jobName, finishTime, result, successful)
        {
            this.JobSpecId = jobSpecId;
        }
    }
}
