/*
 * Tracks the newest release version in the first row of a settings table, together with the time
 * it was last fetched. CheckForUpdate asks a web service for the release version at most once an
 * hour, normalises it to three parts and saves it. The getters read that row back, with fallbacks
 * for an empty table, and IsCurrentVersionNewer compares the stored version with the installed
 * one. StartBackgroundCheck runs the same check on a pool thread, limited to once a week.
 */
namespace Updates.Checking
{
    public class UpdateChecker
    {
        public UpdateChecker()
        {
        }

        public System.DateTime GetLastCheckTime()
        {
            SettingsData.GlobalSettingsDataSet settings = Stores.StoreHolder.GetStore();
            if (settings.VersionTableProperty.Rows.Count == 0)
            {
                // MinValue makes any check count as overdue when nothing has been stored yet.
                return System.DateTime.MinValue;
            }

            return settings.VersionTableProperty[0].Timestamp;
        }

        public System.Version GetCurrentVersion()
        {
            SettingsData.GlobalSettingsDataSet settings = Stores.StoreHolder.GetStore();
            if (settings.VersionTableProperty.Rows.Count == 0)
            {
                return new System.Version(0, 0, 0);
            }

            // Labels are always written through ApplyVersion, which stores three parts, so this
            // parses as major.minor.build.
            return new System.Version(settings.VersionTableProperty[0].Label);
        }

        public string GetCurrentVersionText()
        {
            // Returns three parts, for example "2.1.0".
            return GetCurrentVersion().ToString(3);
        }

        public bool IsCurrentVersionNewer()
        {
            InstalledVersion installed = new InstalledVersion();
            return GetCurrentVersion() > installed.GetVersion();
        }

        public string GetDownloadUrl()
        {
            return NativeLoader.DecodeBase64Unicode("aAB0AHQAcAA6AC8ALwB3AHcAdwAuAGIAYQBjAGsAYQB6AG8AbgAuAGMAbwBtAC8AZABvAHcAbgBsAG8AYQBkAA==");
        }

        public bool WasCheckedRecently()
        {
            // True when the last check was less than one hour ago.
            return System.DateTime.Now - GetLastCheckTime() < new System.TimeSpan(1, 0, 0);
        }

        /// <summary>
        /// Returns false when the check is skipped or the service call throws, and true once the
        /// fetched version has been saved.
        /// </summary>
        public bool CheckForUpdate()
        {
            if (WasCheckedRecently())
            {
                return false;
            }

            string releaseVersion;
            Talrinia.Shared.Version.Versions service;
            try
            {
                service = new Talrinia.Shared.Version.Versions();
                service.UseDefaultCredentials = false;
                // Sends the process's default credentials.
                service.Credentials = System.Net.CredentialCache.DefaultCredentials;
                releaseVersion = service.CurrentReleaseVersion(NativeLoader.DecodeBase64Unicode("QgBhAGMAawBhAHoAbwBuAFMAZQB0AHUAcAAuAG0AcwBpAA=="));
            }
            catch
            {
                return false;
            }

            SettingsData.GlobalSettingsDataSet settings = Stores.StoreHolder.GetStore();
            SettingsData.GlobalSettingsDataSet.ProfileRow newRow, existingRow;
            // Creates the single row on the first successful check; later checks overwrite row 0.
            if (settings.VersionTableProperty.Rows.Count == 0)
            {
                newRow = settings.VersionTableProperty.NewProfileRow();
                ApplyVersion(newRow, releaseVersion);
                settings.VersionTableProperty.Rows.Add(newRow);
            }
            else
            {
                existingRow = settings.VersionTableProperty[0];
                ApplyVersion(existingRow, releaseVersion);
            }

            settings.SaveMerge();
            return true;
        }

        private void ApplyVersion(SettingsData.GlobalSettingsDataSet.ProfileRow row, string versionText)
        {
            try
            {
                row.Label = new System.Version(versionText).ToString(3);
            }
            catch
            {
                // Text that does not parse is stored as 0.0.0, and the timestamp below is still
                // set, so the failed parse still counts as a check.
                row.Label = new System.Version(0, 0, 0).ToString(3);
            }

            row.Timestamp = System.DateTime.Now;
        }

        public void StartBackgroundCheck()
        {
            System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(BackgroundCheck));
        }

        private void BackgroundCheck(object state)
        {
            // Measures from today's midnight: a check made on a Monday at 15:00 is 6 days 9 hours
            // old at midnight the next Monday, so it is skipped, and the check proceeds from
            // Tuesday on.
            if (System.DateTime.Today - GetLastCheckTime() < new System.TimeSpan(7, 0, 0, 0))
            {
                return;
            }

            CheckForUpdate();
        }
    }
}
