using Talrinia.Shared;
using Jobs;
using SettingsData;
using Stores;

namespace App.Jobs
{
    /// <summary>
    /// Holds one process-wide JobContext, created lazily and seeded from the stored notification
    /// settings.
    /// </summary>
    internal sealed class JobStatusMonitor
    {
        private static JobContext context;
        private static readonly object syncRoot = new object();

        /// <summary>
        /// Double-checked lock. The instance is published only after Initialize finishes, so
        /// callers never get a half-set-up context.
        /// </summary>
        public static JobContext GetInstance()
        {
            if (context == null)
            {
                lock (syncRoot)
                {
                    if (context == null)
                    {
                        JobContext created = new JobContext();
                        Initialize(created);
                        context = created;
                    }
                }
            }
            return context;
        }

        private static void Initialize(JobContext context)
        {
            context.OperationEvent += OnOperationEvent;
            var settings = StoreHolder.GetStore();
            // Only the first notification row is used.
            if (settings.NotificationTableProperty.Rows.Count > 0)
            {
                var row = settings.NotificationTableProperty[0];
                // A row with any null field is cleared and saved, so an incomplete record is never
                // reported and is dropped for later starts.
                if (row.IsJobIdNull() || row.IsNameNull() || row.IsCompletedAtNull() || row.IsResultNull() || row.IsCompletedSuccessfullyNull())
                {
                    settings.ClearNotification();
                    settings.SaveMerge();
                    return;
                }
                var operationEventInfo = new JobFinalStatus(row.JobId,
                    row.Name,
                    row.CompletedAt,
                    row.Result,
                    row.CompletedSuccessfully);
                context.ReportFinalStatus(operationEventInfo);
            }
        }

        /// <summary>
        /// Only job-finished events are recorded; all other operation events are ignored.
        /// </summary>
        private static void OnOperationEvent(object sender, OperationEventArgs e)
        {
            var finishedArgs = e as JobFinishedEventArgs;
            if (finishedArgs == null)
            {
                return;
            }
            var settings = StoreHolder.GetStore();
            settings.SetNotification(finishedArgs.JobSpecId,
                finishedArgs.JobId,
                finishedArgs.JobName,
                finishedArgs.FinishTime,
                finishedArgs.Result,
                finishedArgs.Successful);
        }
    }
}
