namespace Storage.Rest
{
    using System.Diagnostics;
    using System.Net;
    using System.Threading;

    /// <summary>
    /// Repeats ExecuteAttempt until it succeeds. Only WebException is retried; any other exception
    /// propagates at once.
    /// </summary>
    public abstract class RetryingRequest
    {
        private int retryCount;

        private int retryIntervalSeconds;

        private int attempt;

        private WebException lastFailure;

        protected RetryingRequest(int retryCount, int retryIntervalSeconds)
        {
            this.retryCount = retryCount;
            this.retryIntervalSeconds = retryIntervalSeconds;
        }

        public void Execute()
        {
            for (attempt = 1; ; attempt++)
            {
                try
                {
                    ExecuteAttempt();
                    return;
                }
                catch (WebException ex)
                {
                    lastFailure = ex;
                    LogFailure();
                    // attempt starts at 1, so retryCount 2 allows 3 attempts and retryCount 0
                    // allows one. The final failure is logged before it is rethrown.
                    if (attempt > retryCount)
                    {
                        throw;
                    }

                    // Fixed delay with no backoff: 5 gives five seconds between attempts.
                    Thread.Sleep(retryIntervalSeconds * 1000);
                }
            }
        }

        protected int GetAttempt()
        {
            return attempt;
        }

        protected abstract void ExecuteAttempt();

        protected virtual void LogFailure()
        {
            Tracing.TraceLogger.LogEventWithMessage("Storage", TraceEventType.Warning, 1000, lastFailure.Message);
        }
    }
}
