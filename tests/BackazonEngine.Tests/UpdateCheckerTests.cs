namespace BackazonEngine.Tests
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using Talrinia.Properties;
    using Updates.Checking;
    using Xunit;

    public class UpdateCheckerTests : IDisposable
    {
        private readonly object savedUrl = Settings.Default["VersionServiceUrl"];
        private readonly string savedLabel = "0.0.0";
        private readonly DateTime savedTime = DateTime.MinValue;
        private readonly UpdateChecker checker = new UpdateChecker();
        private Process standIn;

        public UpdateCheckerTests()
        {
            var table = Stores.StoreHolder.GetStore().VersionTableProperty;
            if (table.Rows.Count > 0)
            {
                savedLabel = table[0].Label;
                savedTime = table[0].Timestamp;
            }
        }

        public void Dispose()
        {
            StopStandIn();
            Settings.Default["VersionServiceUrl"] = savedUrl;
            SetLastCheck(savedLabel, savedTime);
        }

        [Fact]
        public void CheckForUpdate_StoresComparesAndThrottles()
        {
            StartStandIn("9.9.9.9");
            SetLastCheck("0.0.0", DateTime.MinValue);
            DateTime start = DateTime.Now;
            Assert.True(checker.CheckForUpdate());
            Assert.Equal("9.9.9", checker.GetCurrentVersionText());
            Assert.InRange(checker.GetLastCheckTime(), start, DateTime.Now);
            Assert.True(checker.IsCurrentVersionNewer());

            StartStandIn("0.9.0");
            Assert.False(checker.CheckForUpdate());
            Assert.Equal("9.9.9", checker.GetCurrentVersionText());

            SetLastCheck("9.9.9", DateTime.Now.AddHours(-2));
            Assert.True(checker.CheckForUpdate());
            Assert.Equal("0.9.0", checker.GetCurrentVersionText());
            Assert.False(checker.IsCurrentVersionNewer());
        }

        [Fact]
        public void CheckForUpdate_NoServer_StoresNothing()
        {
            PointAt(StandIn.FreePort());
            DateTime old = DateTime.Now.AddDays(-2);
            SetLastCheck("1.2.3", old);
            Assert.False(checker.CheckForUpdate());
            Assert.Equal("1.2.3", checker.GetCurrentVersionText());
            Assert.Equal(old, checker.GetLastCheckTime());
        }

        [Fact]
        public void StartBackgroundCheck_ChecksAfterAWeek()
        {
            StartStandIn("9.9.9.9");
            DateTime recent = DateTime.Today.AddDays(-6);
            SetLastCheck("0.0.0", recent);
            checker.StartBackgroundCheck();
            Thread.Sleep(2000);
            Assert.Equal(recent, checker.GetLastCheckTime());

            SetLastCheck("0.0.0", DateTime.Today.AddDays(-7));
            checker.StartBackgroundCheck();
            for (int i = 0; i < 100 && (checker.GetCurrentVersionText() != "9.9.9" || Stores.StoreHolder.GetStore().HasChanges()); i++)
            {
                Thread.Sleep(100);
            }
            Assert.Equal("9.9.9", checker.GetCurrentVersionText());
        }

        private static void SetLastCheck(string label, DateTime time)
        {
            var settings = Stores.StoreHolder.GetStore();
            var table = settings.VersionTableProperty;
            bool add = table.Rows.Count == 0;
            var row = add ? table.caf() : table[0];
            row.Label = label;
            row.Timestamp = time;
            if (add)
                table.Rows.Add(row);
            settings.SaveMerge();
        }

        private static void PointAt(int port)
        {
            Settings.Default["VersionServiceUrl"] = "http://127.0.0.1:" + port + "/Services/Versions.asmx";
        }

        private void StartStandIn(string version, [CallerFilePath] string here = "")
        {
            StopStandIn();
            int port = StandIn.FreePort();
            string script = Path.GetDirectoryName(here) + "/../../stubs/VersionService/version_service.py";
            standIn = StandIn.Start("python3", script + " --port " + port + " BackazonSetup.msi=" + version, port);
            PointAt(port);
        }

        private void StopStandIn()
        {
            if (standIn != null)
            {
                standIn.Kill();
                standIn.WaitForExit();
            }
        }
    }
}
