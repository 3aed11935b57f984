/*
 * Maps a job specification to a runnable job host: backup specifications become a backup job, and
 * any other specification type yields null.
 */
namespace Jobs.Factories
{
    internal sealed class JobSpecFactory
    {
        public JobSpecFactory()
        {
        }

        public static Jobs4.IJobHost CreateJob(Talrinia.Shared.IJobSpecs specs)
        {
            if (specs is Talrinia.Shared.BackupJobSpecs)
            {
                return new Jobs.BackupJob(specs as Talrinia.Shared.BackupJobSpecs);
            }

            return null;
        }
    }
}
