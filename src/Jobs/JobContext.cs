namespace Jobs
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Threading;
    using Execution;
    using Jobs.Factories;
    using Jobs4;
    using Modes;
    using SettingsData;
    using Stores;
    using Talrinia.Shared;
    using Tracing;

    /// <summary>
    /// Runs scheduled backups from a one-minute timer. GetStatus reads First as stopped, Second as
    /// running and Third as paused. syncRoot guards mode and runner, and runLock is held for a
    /// whole scheduling pass.
    /// </summary>
    internal sealed class JobContext
    {
        private static readonly TimeSpan CheckInterval = TimeSpan.FromMinutes(1);
        private readonly object syncRoot = new object();
        private readonly object runLock = new object();
        private Timer timer;
        private Mode mode = Mode.First;
        private IJobRunner runner;
        private string jobName;
        private JobFinalStatus finalStatus;

        public event EventHandler<OperationEventArgs> OperationEvent;

        public JobFinalStatus FinalStatus
        {
            get { return this.finalStatus; }
        }

        public void Start()
        {
            lock (syncRoot)
            {
                // Leaving pause asks the current runner to continue rather than start a new run.
                if (mode == Mode.Third && runner != null)
                    runner.RunJob(true);
                SetMode(Mode.Second);
                if (timer == null)
                    timer = new Timer(CheckSchedules, null, TimeSpan.Zero, CheckInterval);
                else
                    timer.Change(TimeSpan.Zero, CheckInterval);
            }
        }

        public void Pause()
        {
            lock (syncRoot)
            {
                SetMode(Mode.Third);
                if (timer != null)
                    timer.Change(Timeout.Infinite, Timeout.Infinite);
                if (runner != null)
                    runner.PauseJob();
            }
        }

        public void Stop()
        {
            lock (syncRoot)
            {
                SetMode(Mode.First);
                if (timer != null)
                    timer.Change(Timeout.Infinite, Timeout.Infinite);
                if (runner != null)
                    runner.CancelJob();
            }
            // The empty lock waits for any pass in CheckSchedules to exit, so Stop returns only
            // after the current run has finished.
            lock (runLock)
            {
            }
        }

        public string GetStatus()
        {
            lock (syncRoot)
            {
                if (mode == Mode.First)
                    return "Stopped";
                if (mode == Mode.Third)
                    return "Paused";
                return runner != null ? jobName : "Idle";
            }
        }

        public void ReportFinalStatus(JobFinalStatus status)
        {
            finalStatus = status;
            TraceLogger.LogEventWithMessage("JobContext", TraceEventType.Information, 2620,
                string.Format("Last job {0} finished at {1}: {2}", status.JobName, status.FinishTime, status.Result));
            if (OperationEvent != null)
                OperationEvent(this, status);
        }

        /// <summary>
        /// Mode is also persisted in the store. Callers hold syncRoot.
        /// </summary>
        private void SetMode(Mode newMode)
        {
            mode = newMode;
            StoreHolder.GetStore().SetState(newMode);
        }

        private void CheckSchedules(object state)
        {
            // Ticks can overlap when a run lasts longer than a minute. A second tick returns at
            // once instead of queuing behind the first.
            if (!Monitor.TryEnter(runLock))
                return;
            try
            {
                // These are the ids already run in this pass. Without them, an entry whose time
                // was not moved forward would run again and again.
                List<Guid> done = new List<Guid>();
                GlobalSettingsDataSet.JobEntry entry;
                while ((entry = FindDueSchedule(done)) != null)
                {
                    done.Add(entry.UniqueId);
                    RunSchedule(entry.UniqueId, entry.Title);
                }
            }
            catch (Exception ex)
            {
                // The error is logged and the pass ends. The next tick tries again.
                TraceLogger.LogEventWithMessage("JobContext", TraceEventType.Error, 2621, ex.Message);
            }
            finally
            {
                Monitor.Exit(runLock);
            }
        }

        private GlobalSettingsDataSet.JobEntry FindDueSchedule(List<Guid> done)
        {
            lock (syncRoot)
            {
                // Only the mode read is locked. Stop or Pause ends the pass before the next
                // schedule starts.
                if (mode != Mode.Second)
                    return null;
            }
            GlobalSettingsDataSet.JobEntry entry = StoreHolder.GetStore().FindEnabledSchedule();
            // Only the single entry returned by FindEnabledSchedule is considered.
            if (entry != null && entry.LastRunTime <= DateTime.Now && !done.Contains(entry.UniqueId))
                return entry;
            return null;
        }

        private void RunSchedule(Guid jobSpecId, string title)
        {
            Guid jobId = Guid.NewGuid();
            IJobHost host = null;
            JobStatusEventArgs status = null;
            string result;
            bool successful;
            IJobRunner jobRunner = null;
            try
            {
                host = JobSpecFactory.CreateJob(BackupJobSpecs.Load(jobSpecId));
                jobRunner = host.ResolveJob(this);
                // The runner reports its outcome through this event. If it never fires, status
                // stays null, reading it throws, and the catch records a failure.
                jobRunner.StatusChanged += (sender, e) => status = e;
                jobId = jobRunner.JobId;
                lock (syncRoot)
                {
                    // The runner is published so Pause and Stop can reach it while it runs.
                    runner = jobRunner;
                    jobName = title;
                }
                // This blocks until the job ends or is cancelled.
                jobRunner.RunJob(false);
                result = status.Message;
                successful = status.Successful;
            }
            catch (Exception ex)
            {
                result = ex.Message;
                successful = false;
            }
            finally
            {
                lock (syncRoot)
                {
                    // The runner is cleared under the lock before Dispose, so Pause and Stop never
                    // call into a disposed runner.
                    runner = null;
                }
                if (jobRunner != null)
                    jobRunner.Dispose();
            }
            TraceLogger.LogEventWithMessage("JobContext", TraceEventType.Information, 2622, title + ": " + result);
            if (OperationEvent != null)
                OperationEvent(this, new JobFinishedEventArgs(jobSpecId, jobId, title, DateTime.Now, result, successful));
            GlobalSettingsDataSet store = StoreHolder.GetStore();
            // The schedule record is updated for failed runs as well.
            store.UpdateSchedule(jobId, store.FindSchedule(jobSpecId), DateTime.Now, true, result, true, successful, 0);
            if (host != null)
                host.Reinitialize();
        }
    }
}
