namespace BackazonEngine.Tests
{
    using System;
    using System.IO;
    using Modes;
    using Pricing;
    using SettingsData;
    using Talrinia.Properties;
    using Xunit;

    public class GlobalSettingsTests : IDisposable
    {
        private static readonly string SettingsFile = Path.Combine(AppPaths.AppPaths2.GetDataFolder(), "GlobalSettings.xml");
        /// <summary>
        /// Snapshot of the machine's settings file, restored byte for byte in Dispose.
        /// </summary>
        private readonly byte[] before = File.Exists(SettingsFile) ? File.ReadAllBytes(SettingsFile) : null;

        public void Dispose()
        {
            if (before == null) File.Delete(SettingsFile); else File.WriteAllBytes(SettingsFile, before);
        }

        private static GlobalSettingsDataSet Load()
        {
            var settings = new GlobalSettingsDataSet();
            settings.LoadIfPresent();
            return settings;
        }

        [Fact]
        public void NamedScheduleIsFoundByAFreshLoadPlainAndEncrypted()
        {
            foreach (bool encrypt in new[] { false, true })
            {
                // The finally block always switches encryption back off, so later tests write
                // plain files.
                Settings.Default["EncryptConfigFiles"] = encrypt;
                try
                {
                    GlobalSettingsDataSet settings = Load();
                    Guid id = settings.CreateSchedule();
                    settings.ScheduleTableProperty.FindById(id).Name = "job " + id;
                    settings.SaveMerge();
                    // A plain file starts with '<', as XML does; an encrypted one must not.
                    Assert.Equal(encrypt, File.ReadAllBytes(SettingsFile)[0] != (byte)'<');
                    // The value set as Name is read back as Title after a fresh load.
                    Assert.Equal("job " + id, Load().ScheduleTableProperty.FindById(id).Title);
                }
                finally
                {
                    Settings.Default["EncryptConfigFiles"] = false;
                }
            }
        }

        [Fact]
        public void LoadOfAFileLockedPastTheRetriesFailsInsteadOfComingBackEmpty()
        {
            GlobalSettingsDataSet settings = Load();
            settings.ScheduleTableProperty.FindById(settings.CreateSchedule()).Name = "locked";
            settings.SaveMerge();
            // FileShare.None keeps the loader out; Load must give up with IOException rather than
            // return empty settings.
            using (new FileStream(SettingsFile, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
                Assert.Throws<IOException>(() => Load());
            }
        }

        [Fact]
        public void BlankNamesAreRefused()
        {
            var settings = new GlobalSettingsDataSet();
            settings.CreateSchedule();
            // A schedule left without a name must stop the save.
            Assert.Throws<InvalidOperationException>(() => settings.SaveMerge());
        }

        [Fact]
        public void NextRunFollowsTheFrequencyAndSuspensionStopsIt()
        {
            var settings = new GlobalSettingsDataSet();
            var entry = settings.ScheduleTableProperty.FindById(settings.CreateSchedule());
            // Day columns are reached as sunday plus DayOfWeek, which is 0 for Sunday.
            int sunday = entry.Table.Columns.IndexOf("IsActive");
            DateTime today = DateTime.Today, noon = today.AddHours(12);
            Func<DateTime> next = () => GlobalSettingsDataSet.ComputeNextRunAt(entry, noon);
            // A new entry with no frequency never runs.
            Assert.Equal(DateTime.MaxValue, next());
            entry.Sequence = Category.Hourly;
            entry.Interval = 3;
            // Every 3 hours from noon gives 15:00.
            Assert.Equal(noon.AddHours(3), next());
            entry.Sequence = Category.Day;
            entry.StartTime = today.AddHours(18);
            // 18:00 is still ahead today, so it runs today.
            Assert.Equal(today.AddHours(18), next());
            entry.StartTime = today.AddHours(6);
            // 06:00 has passed at noon, so the next run is tomorrow at 06:00.
            Assert.Equal(today.AddDays(1).AddHours(6), next());
            entry.Sequence = Category.Week;
            // Weekly with no day ticked never runs.
            Assert.Equal(DateTime.MaxValue, next());
            entry[sunday + (int)today.AddDays(2).DayOfWeek] = true;
            Assert.Equal(today.AddDays(2).AddHours(6), next());
            entry[sunday + (int)today.DayOfWeek] = true;
            // Today is ticked, but 06:00 has passed, so the day after tomorrow still comes first.
            Assert.Equal(today.AddDays(2).AddHours(6), next());
            entry.StartTime = today.AddHours(18);
            Assert.Equal(today.AddHours(18), next());
            entry.Sequence = Category.Month;
            // With Priority 1, the monthly run falls on the 1st of next month at 06:00.
            entry.Priority = 1;
            entry.StartTime = today.AddHours(6);
            DateTime month = today.AddMonths(1);
            Assert.Equal(new DateTime(month.Year, month.Month, 1, 6, 0, 0), next());
            // GetNextRunTime takes the current time; a suspended entry never runs.
            Assert.NotEqual(DateTime.MaxValue, GlobalSettingsDataSet.GetNextRunTime(entry));
            entry.IsSuspended = true;
            Assert.Equal(DateTime.MaxValue, GlobalSettingsDataSet.GetNextRunTime(entry));
        }

        [Fact]
        public void ReservationNotificationStateAndRatesSurviveSaveAndLoad()
        {
            Guid spec = Guid.NewGuid(), job = Guid.NewGuid(), source = Guid.NewGuid();
            DateTime at = new DateTime(2020, 5, 6, 7, 8, 9);
            var rates = new PricingRates();
            GlobalSettingsDataSet settings = Load();
            settings.SetReservation(job, source, 2);
            // ReserveSlots(5) returns 5 and leaves the reservation's Priority at 5, as the reload
            // shows.
            Assert.Equal(5, settings.ReserveSlots(5));
            settings.SetNotification(spec, job, "nightly", at, "done", true);
            settings.SetState(Mode.Third);
            settings.UpdateLicense(rates);
            settings.LicenseTableProperty[0].Balance = 99m;
            settings.SaveMerge();

            settings = Load();
            var reservation = settings.FindActiveReservation();
            Assert.Equal(new object[] { job, source, 5 }, new object[] { reservation.JobId, reservation.SourceId, reservation.Priority });
            var note = settings.FindNotification();
            Assert.Equal(new object[] { spec, job, "nightly", at, "done", true },
                new object[] { note.Identifier, note.JobId, note.Name, note.CompletedAt, note.Result, note.CompletedSuccessfully });
            Assert.Equal(Mode.Third, settings.GetState());
            Assert.Equal(99m, settings.LicenseTableProperty[0].Balance);
            // Calling UpdateLicense again resets Balance, Limit and Threshold to the rates,
            // replacing the 99 set earlier.
            settings.UpdateLicense(rates);
            settings.ClearReservations();
            settings.ClearNotification();
            Assert.Null(settings.FindNotification());
            settings.SetNotification(spec, job, "again", at, "done", true);
            Assert.Equal("again", settings.FindNotification().Name);
            settings.ClearNotification();
            settings.SetState(Mode.Second);
            settings.SaveMerge();

            settings = Load();
            Assert.Null(settings.FindActiveReservation());
            Assert.Null(settings.FindNotification());
            Assert.Equal(Mode.Second, settings.GetState());
            // Setting the state repeatedly still leaves a single row.
            Assert.Equal(1, settings.StateTableProperty.Rows.Count);
            var row = settings.LicenseTableProperty[0];
            Assert.Equal(new[] { rates.GetStorageRate(), rates.GetTransferRate(), rates.GetRequestRate() }, new[] { row.Balance, row.Limit, row.Threshold });
        }
    }
}
