namespace BackazonEngine.Tests
{
    using System;
    using System.IO;
    using System.Reflection;
    using System.Threading;
    using an;
    using App.FileStorage;
    using App.Jobs;
    using App.Transfers;
    using AppPaths;
    using FileCatalog;
    using SettingsData;
    using Storage.Buckets;
    using Storage.Caching;
    using Stores;
    using Talrinia.Shared;
    using Xunit;

    [Collection("S3")]
    public class BackupJobTests : IDisposable
    {
        private static readonly string SettingsFile = Path.Combine(AppPaths2.GetDataFolder(), "GlobalSettings.xml");
        private readonly byte[] before = File.Exists(SettingsFile) ? File.ReadAllBytes(SettingsFile) : null;
        private readonly string root = Path.Combine(Path.GetTempPath(), "jobs-" + Guid.NewGuid().ToString("N"));
        private readonly Guid id = Guid.NewGuid();

        public BackupJobTests()
        {
            foreach (string name in new[] { "a.txt", "sub/b.txt", "skip/c.txt" })
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Src(name)));
                File.WriteAllText(Src(name), "content of " + name);
            }
        }

        public void Dispose()
        {
            File.Delete(AppPaths2.GetFolderForId(id));
            if (before == null) File.Delete(SettingsFile); else File.WriteAllBytes(SettingsFile, before);
            Directory.Delete(root, true);
        }

        private string Src(string name)
        {
            return Path.Combine(root, "src", name);
        }

        private void WriteSpecs(string storage)
        {
            File.WriteAllText(AppPaths2.GetFolderForId(id), "<BackupJobSpecs><Crate>jobs-crate</Crate><StorageFolder>" + storage + "</StorageFolder>"
                + "<Selection Source='/' Path='" + Src("") + "' Included='true' /><Selection Source='/' Path='" + Src("skip") + "' Included='false' /></BackupJobSpecs>");
        }

        private static GlobalSettingsDataSet Load()
        {
            var settings = new GlobalSettingsDataSet();
            settings.LoadIfPresent();
            return settings;
        }

        private static void RunEngine(params Guid[] ids)
        {
            GlobalSettingsDataSet store = StoreHolder.GetStore();
            foreach (Guid job in ids)
            {
                var row = store.ScheduleTableProperty.NewSettingsRow();
                row.UniqueId = job;
                row.Title = "job " + job;
                row.Sequence = Category.Hourly;
                row.LastRunTime = DateTime.Now.AddMinutes(-1);
                store.ScheduleTableProperty.Rows.Add(row);
            }
            store.SaveMerge();
            JobStatusMonitor.GetInstance().Start();
            for (int i = 0; i < 120 && Array.Exists(ids, job => !IsDone(job)); i++)
                Thread.Sleep(500);
            JobStatusMonitor.GetInstance().Stop();
        }

        private static bool IsDone(Guid job)
        {
            try { return Load().FindSchedule(job).LastRunTime > DateTime.Now.AddMinutes(50); }
            catch (Exception) { return false; }
        }

        private static JobStatusEventArgs Run(BackupJobSpecs specs)
        {
            JobStatusEventArgs status = null;
            using (var job = new Jobs2.BackupJob(Guid.NewGuid(), specs, 0))
            {
                job.StatusChanged += (s, e) => status = e;
                job.RunJob(false);
            }
            return status;
        }

        [Fact]
        public void EngineRunsADueJobAndReportsItOnTheNextStart()
        {
            WriteSpecs(Path.Combine(root, "store"));
            RunEngine(id);
            var row = Load().FindSchedule(id);
            Assert.Equal("2 files (36 bytes) backed up", row.Summary);
            using (var store = new FileBucketStore(Path.Combine(root, "store")))
            {
                var can = new BucketCache(store).GetOrCreateBucket("jobs-crate").GetOrCreateCan(Environment.MachineName);
                Assert.Null(FileRecord.FindLatest(can, Src("skip/c.txt")));
                using (var downloader = new ItemDownloader(FileRecord.FindLatest(can, Src("sub/b.txt")), Src("b"), true, false))
                    downloader.Run();
                Assert.Equal("content of sub/b.txt", File.ReadAllText(Src("b")));
            }
            typeof(JobStatusMonitor).GetField("context", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            var last = JobStatusMonitor.GetInstance().FinalStatus;
            Assert.True(last.Successful && last.JobName == "job " + id && last.Result == row.Summary);
        }

        [Fact]
        public void MissingSpecsOrFailingStoreEndUnsuccessfully()
        {
            Guid missing = Guid.NewGuid();
            WriteSpecs(Path.Combine(Src("a.txt"), "store"));
            RunEngine(missing, id);
            var settings = Load();
            Assert.Contains(missing + ".jobspec", settings.FindSchedule(missing).Summary);
            Assert.Contains(Src("a.txt"), settings.FindSchedule(id).Summary);
            Assert.False(settings.FindNotification().CompletedSuccessfully);
        }

        [Fact]
        public void RunnerPausesCancelsAndSkipsUnchangedFiles()
        {
            WriteSpecs(Path.Combine(root, "store"));
            BackupJobSpecs specs = BackupJobSpecs.Load(id);
            foreach (bool cancel in new[] { true, false })
            {
                JobStatusEventArgs status = null;
                var job = new Jobs2.BackupJob(id, specs, 0);
                job.StatusChanged += (s, e) => status = e;
                job.PauseJob();
                var thread = new Thread(() => job.RunJob(false));
                thread.Start();
                Thread.Sleep(2000);
                Assert.Null(status);
                if (cancel) job.CancelJob(); else job.RunJob(true);
                thread.Join();
                Assert.Equal(!cancel, status.Successful);
                Assert.Equal(cancel ? "Cancelled after 0 files (0 bytes)" : "2 files (36 bytes) backed up", status.Message);
            }
            Assert.StartsWith("0 files", Run(specs).Message);
            File.WriteAllText(Src("a.txt"), "changed content of a.txt");
            Assert.Equal("1 files (24 bytes) backed up", Run(specs).Message);
            using (var store = new FileBucketStore(Path.Combine(root, "store")))
            using (var downloader = new ItemDownloader(FileRecord.ResolveParentFolder(new BucketCache(store).GetOrCreateBucket("jobs-crate").GetOrCreateCan(Environment.MachineName), Src("a.txt")), Path.Combine(root, "restored"), false, true))
                downloader.Run();
            Assert.Equal("changed content of a.txt", File.ReadAllText(Path.Combine(root, "restored", "src", "a.txt")));
        }

        [Fact]
        public void JobWithoutStorageFolderUsesS3Credentials()
        {
            WriteSpecs("");
            try
            {
                GlobalSettingsDataSet settings = StoreHolder.GetStore();
                settings.EnsureProfileRow();
                settings.SessionTableProperty[0].AccessKeyId = settings.SessionTableProperty[0].SecretAccessKey = "S3RVER";
                settings.SaveMerge();
                Assert.StartsWith("2 files", Run(BackupJobSpecs.Load(id)).Message);
            }
            finally
            {
                new BucketStore("S3RVER", "S3RVER").DeleteBucket("jobs-crate");
            }
        }
    }
}
