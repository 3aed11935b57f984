namespace BackazonEngine.Tests
{
    using System;
    using System.IO;
    using System.Reflection;
    using App.Jobs;
    using AppPaths;
    using Modes;
    using SettingsData;
    using Stores;
    using Xunit;

    public class BackupJobTests : IDisposable
    {
        private static readonly string SettingsFile = Path.Combine(AppPaths2.GetDataFolder(), "GlobalSettings.xml");
        /// <summary>
        /// Snapshot of the machine's settings file, restored byte for byte in Dispose.
        /// </summary>
        private readonly byte[] before = File.Exists(SettingsFile) ? File.ReadAllBytes(SettingsFile) : null;

        public void Dispose()
        {
            if (before == null) File.Delete(SettingsFile); else File.WriteAllBytes(SettingsFile, before);
        }

        [Fact]
        public void EngineTellsItsModeAndARestartReportsTheLastJob()
        {
            Guid spec = Guid.NewGuid(), job = Guid.NewGuid();
            DateTime at = new DateTime(2020, 5, 6, 7, 8, 9);
            GlobalSettingsDataSet store = StoreHolder.GetStore();
            store.SetNotification(spec, job, "nightly", at, "done", true);
            store.SaveMerge();
            // Clearing the static context field makes GetInstance build a new monitor, which must
            // read the saved notification as a restarted engine would.
            typeof(JobStatusMonitor).GetField("context", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            var engine = JobStatusMonitor.GetInstance();
            var last = engine.FinalStatus;
            // Compared as object arrays so one assertion checks all five fields.
            Assert.Equal(new object[] { job, "nightly", at, "done", true }, new object[] { last.JobId, last.JobName, last.FinishTime, last.Result, last.Successful });

            Assert.Equal("Stopped", engine.GetStatus());
            engine.Start();
            Assert.Equal("Idle", engine.GetStatus());
            // The stored state follows the engine: Start leaves Mode.Second, Stop leaves
            // Mode.First.
            Assert.Equal(Mode.Second, StoreHolder.GetStore().GetState());
            engine.Pause();
            Assert.Equal("Paused", engine.GetStatus());
            engine.Stop();
            Assert.Equal("Stopped", engine.GetStatus());
            Assert.Equal(Mode.First, StoreHolder.GetStore().GetState());
        }
    }
}
