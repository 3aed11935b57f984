namespace BackazonEngine.Tests
{
    using System;
    using Talrinia.Properties;
    using Updates.Checking;
    using Xunit;

    public class UpdateCheckerTests : IDisposable
    {
        /// <summary>
        /// The URL and the stored release are saved for Dispose. If the table is empty, 0.0.0 and
        /// DateTime.MinValue are used instead.
        /// </summary>
        private readonly object savedUrl = Settings.Default["VersionServiceUrl"];
        private readonly string savedLabel = "0.0.0";
        private readonly DateTime savedTime = DateTime.MinValue;
        private readonly UpdateChecker checker = new UpdateChecker();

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
            Settings.Default["VersionServiceUrl"] = savedUrl;
            // With a table that was empty, this leaves a row holding 0.0.0 and MinValue rather
            // than none.
            SetLastCheck(savedLabel, savedTime);
        }

        [Fact]
        public void CheckIsThrottledOrFailsWithoutServiceAndKeepsTheStoredRelease()
        {
            // A free port with no server behind it, so any real check fails to connect.
            Settings.Default["VersionServiceUrl"] = "http://127.0.0.1:" + StandIn.FreePort() + "/Versions.asmx";
            DateTime recent = DateTime.Now.AddMinutes(-5);
            // Five minutes ago counts as recent, so the check is skipped and returns false.
            SetLastCheck("9.9.9", recent);
            Assert.True(checker.WasCheckedRecently());
            Assert.False(checker.CheckForUpdate());
            Assert.True(checker.IsCurrentVersionNewer());

            // Two days ago is not recent, so the check runs and fails. The label and time must
            // stay as stored.
            DateTime old = DateTime.Now.AddDays(-2);
            SetLastCheck("0.9.0", old);
            Assert.False(checker.WasCheckedRecently());
            Assert.False(checker.CheckForUpdate());
            Assert.Equal("0.9.0", checker.GetCurrentVersionText());
            Assert.Equal(old, checker.GetLastCheckTime());
            Assert.False(checker.IsCurrentVersionNewer());
        }

        private static void SetLastCheck(string label, DateTime time)
        {
            var settings = Stores.StoreHolder.GetStore();
            var table = settings.VersionTableProperty;
            // Row 0 is reused when present, otherwise one is added. SaveMerge then persists it.
            bool add = table.Rows.Count == 0;
            var row = add ? table.NewProfileRow() : table[0];
            row.Label = label;
            row.Timestamp = time;
            if (add)
                table.Rows.Add(row);
            settings.SaveMerge();
        }
    }
}
