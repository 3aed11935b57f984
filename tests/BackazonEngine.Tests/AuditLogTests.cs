namespace BackazonEngine.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using AppPaths;
    using FileWatch;
    using LogData;
    using SettingsData;
    using Xunit;

    public class AuditLogTests
    {
        [Fact]
        public void AppendedRenamesAreListedOnceWithTheNewJobsTitle()
        {
            string log = AppPaths2.GetAppFolderWithSeparator() + "JobSpecs.log";
            string before = File.Exists(log) ? File.ReadAllText(log) : null;
            Guid oldKept = Guid.NewGuid(), oldOfDeleted = Guid.NewGuid(), oldGone = Guid.NewGuid();
            var settings = new GlobalSettingsDataSet();
            Guid newId = settings.CreateSchedule();
            string title = "Nightly " + newId;
            settings.FindSchedule(newId).Title = title;
            int changes = 0, dataFolderChanges = 0;
            App.Files.FileWatcher.Changed += delegate { Interlocked.Increment(ref dataFolderChanges); };
            var watcher = new SettingsWatcher();
            watcher.SettingsChanged += delegate { Interlocked.Increment(ref changes); };
            try
            {
                SettingsWatcher.AppendAuditLine(oldKept, newId);
                SettingsWatcher.AppendAuditLine(oldOfDeleted, Guid.NewGuid());
                SettingsWatcher.AppendAuditLine(oldKept, Guid.NewGuid());
                SettingsWatcher.AppendAuditLine(oldGone, newId);
                for (int i = 0; i < 50 && changes <= dataFolderChanges; i++)
                    Thread.Sleep(100);
                Assert.True(changes > dataFolderChanges);

                settings.SaveMerge();
                File.WriteAllText(AppPaths2.GetFolderForId(oldKept), "");
                File.WriteAllText(AppPaths2.GetFolderForId(oldOfDeleted), "");
                LogDataSet.LogRow[] rows = null;
                for (int i = 0; i < 100; i++)
                {
                    rows = watcher.GetSettings().Entries.Rows.Cast<LogDataSet.LogRow>()
                        .Where(r => r.ProcessId == oldKept || r.ProcessId == oldOfDeleted || r.ProcessId == oldGone)
                        .OrderBy(r => r.ProcessId == oldKept ? 0 : 1).ToArray();
                    if (rows.Length == 2 && rows[0].Message == title)
                        break;
                    Thread.Sleep(100);
                }
                Assert.Equal(2, rows.Length);
                Assert.Equal(newId, rows[0].SourceId);
                Assert.Equal(title, rows[0].Message);
                Assert.Equal(oldOfDeleted, rows[1].ProcessId);
                Assert.Equal("(job was deleted)", rows[1].Message);
            }
            finally
            {
                File.Delete(AppPaths2.GetFolderForId(oldKept));
                File.Delete(AppPaths2.GetFolderForId(oldOfDeleted));
                settings.FindSchedule(newId).Delete();
                settings.SaveMerge();
                if (before == null)
                    File.Delete(log);
                else
                    File.WriteAllText(log, before);
            }
        }
    }
}
