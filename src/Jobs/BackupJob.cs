/*
 * Adapts a backup job spec to the job host interface. Reinitialize looks up the active schedule
 * entry for the spec's id, sets its LastRunTime to the computed next run time, and saves the
 * merged settings. Each ResolveJob call creates a new runner with a fresh GUID.
 */
namespace Jobs
{
	using Talrinia.Shared;
	using SettingsData;
	using Storage;
	using Execution;
	using Jobs4;
	using Stores;
	using System;

	internal sealed class BackupJob : IJobHost
	{
		private BackupJobSpecs jobSpecs;
		public BackupJob(BackupJobSpecs jobSpecs)
			: base()
		{
			this.jobSpecs = jobSpecs;
		}

        public IJobSpecs JobSpecs
        {
            get
            {
                return this.jobSpecs;
            }
        }

        public void Reinitialize()
        {
			GlobalSettingsDataSet settings = StoreHolder.GetStore();
			GlobalSettingsDataSet.JobEntry entry = settings.FindActiveSchedule(jobSpecs.JobSpecId);
			entry.LastRunTime = GlobalSettingsDataSet.GetNextRunTime(entry);
			settings.SaveMerge();
        }

        public IJobRunner ResolveJob(JobContext jobCtx)
        {
			return new Jobs2.BackupJob(Guid.NewGuid(), this.jobSpecs, 0);
        }
	}
}
