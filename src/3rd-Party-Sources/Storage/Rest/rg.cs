namespace gb
{
    using System.Diagnostics;
    using System.Net;
    using System.Threading;

    public abstract class rg
    {
        private int retryCount;

        private int retryIntervalSeconds;

        private int attempt;

        private WebException lastFailure;

        protected rg(int retryCount, int retryIntervalSeconds)
        {
            this.retryCount = retryCount;
            this.retryIntervalSeconds = retryIntervalSeconds;
        }

        public void djv()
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
                    if (attempt > retryCount)
                    {
                        throw;
                    }

                    Thread.Sleep(retryIntervalSeconds * 1000);
                }
            }
        }

        protected int dju()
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
