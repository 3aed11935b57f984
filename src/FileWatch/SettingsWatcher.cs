/*
 * Keeps a lazily reloaded data set of audit log entries and raises SettingsChanged when the
 * application folder or an in-process change event reports a change. Any watched file creation,
 * change, deletion or rename, or a raised FileWatcher.Changed, marks the cached data dirty; the
 * next GetSettings call then rebuilds it from the audit log file. AppendAuditLine writes to that
 * same file. Reading and appending both happen under one static lock. Each audit line is split on
 * commas into a date and two GUIDs, and a line's entry is kept only when the file check for its
 * process id passes.
 */
namespace FileWatch
{
	using System;
	using System.Data;
	using System.IO;
	using App.Files;
	using AppPaths;
	using LogData;
	using SettingsData;
	using Stores;

	
	public class SettingsWatcher
	{
		/// <summary>
		/// Add and remove are synchronized on the instance, so subscriptions from several threads
		/// don't lose updates to the delegate field.
		/// </summary>
		public event EventHandler SettingsChanged
		{
			[System.Runtime.CompilerServices.MethodImpl(
				System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{ 
				this.settingsChanged += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(
				System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				this.settingsChanged-= value;
			}
		}
		
		public SettingsWatcher()
		{
			// Changes announced in-process through FileWatcher.Changed are handled the same way as
			// changes on disk.
			FileWatcher.Changed += new EventHandler(this.OnSettingChanged);
			this.watcher = new FileSystemWatcher(
				AppPaths2.GetAppFolder(), 
				NativeLoader.DecodeBase64Unicode("pvPygfnrW7unNUX13oUGlN8="));
			this.watcher.Created += new FileSystemEventHandler(this.OnFileChanged);
			this.watcher.Changed += new FileSystemEventHandler(this.OnFileChanged);
			this.watcher.Deleted += new FileSystemEventHandler(this.OnFileChanged);
			this.watcher.Renamed += new RenamedEventHandler(this.OnFileRenamed);
			// Events flow only once this is set, after all four handlers are attached.
			this.watcher.EnableRaisingEvents = true;
		}

        /// <summary>
        /// Static, so every instance and the static AppendAuditLine share one lock.
        /// </summary>
        private static object syncRoot = new Object();

        private FileSystemWatcher watcher;

        private void OnSettingChanged (object sender, EventArgs e)
        {
            this.NotifyChanged();
        }

        private void OnFileRenamed (object sender, RenamedEventArgs e)
        {
            this.NotifyChanged();
        }

        private void OnFileChanged (object sender, FileSystemEventArgs e)
        {
            this.NotifyChanged();
        }
        
        private LogDataSet data;
		
		/// <summary>
		/// Starts dirty so the first GetSettings call loads the data.
		/// </summary>
		private bool isDirty = true;

        /// <summary>
        /// Returns the cached data set, reloading it first if a change was notified since the last
        /// load. The flag is cleared before LoadData runs, so if LoadData throws, later calls
        /// return the previous data until the next change.
        /// </summary>
        public LogDataSet GetSettings()
        {
            lock (syncRoot)
            {
                if (this.isDirty == true)
                {
                    this.isDirty = false;
                    this.data = this.LoadData(); //creates the log record holder
                }
            }
            return this.data;
        }

        private EventHandler settingsChanged;

        /// <summary>
        /// The dirty flag is set under the lock and the event is raised after releasing it, so a
        /// handler that calls GetSettings already triggers a reload.
        /// </summary>
        protected void NotifyChanged ()
        {
            lock (syncRoot)
            {
                isDirty = true;
            }
            if (settingsChanged != null)
                settingsChanged (this, EventArgs.Empty);
        }

        /// <summary>
        /// Appends one line with the current local time, the new id and the old id, passed in that
        /// order as format arguments 0, 1 and 2; the writer opens in append mode and creates the
        /// file if it is missing.
        /// </summary>
        public static void AppendAuditLine(System.Guid olDcJobSpecsId, System.Guid newId)
        {
            lock (syncRoot)
            {
                using (StreamWriter sw = new StreamWriter(AppPaths2.GetAppFolderWithSeparator() + "AuditLog.txt", true))
                {
                    sw.WriteLine(NativeLoader.DecodeBase64Unicode("ewAwADoAdQB9ACwAewAxAH0ALAB7ADIAfQA="), DateTime.Now, newId, olDcJobSpecsId);
                }
            }
        }

        /// <summary>
        /// Returns an empty data set when the audit log doesn't exist.
        /// </summary>
        private LogDataSet LoadData()
        {
            LogDataSet logData = new LogDataSet();
         
            // is the file there, if so, read it first
            if (System.IO.File.Exists(AppPaths2.GetAppFolderWithSeparator() + "AuditLog.txt"))
                this.ReadFile(logData);

            return logData;
        }

        /// <summary>
        /// Field 0 is the date, parsed and adjusted to UTC; field 1 is the source id; field 2 is
        /// the process id. The row is added only when File.Exists is true for the path returned for
        /// the process id. Its message is the matching schedule's title, or a fixed text when no
        /// schedule has that source id. A bad date or GUID throws before anything is added.
        /// </summary>
        private static void AddRow(LogDataSet data, GlobalSettingsDataSet settings, string[] parsedValue)
        {
            LogDataSet.LogRow row = data.Entries.NewLogRow();
            row.Date = DateTime.Parse(parsedValue[0], null,
                System.Globalization.DateTimeStyles.AdjustToUniversal);
            row.SourceId = new Guid(parsedValue[1]);
            row.ProcessId = new Guid(parsedValue[2]);

            if (System.IO.File.Exists(AppPaths2.GetFolderForId(row.ProcessId)))
            {
                GlobalSettingsDataSet.JobEntry specs = settings.ScheduleTableProperty.FindById(row.SourceId);
                row.Message = specs == null ? NativeLoader.DecodeBase64Unicode("KABqAG8AYgAgAHcAYQBzACAAZABlAGwAZQB0AGUAZAApAA==") : specs.Title;
                data.Entries.AddLogRow(row);
            }
        }

        /// <summary>
        /// Reads the audit log line by line against the current global settings store. Any
        /// exception inside the loop body is swallowed by the empty catch, so one bad line skips
        /// only itself.
        /// </summary>
        private void ReadFile(LogDataSet data)
        {
            GlobalSettingsDataSet currentAppSettings = StoreHolder.GetStore();

            using (StreamReader reader = new StreamReader(AppPaths2.GetAppFolderWithSeparator() + "AuditLog.txt"))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    try
                    {
                        // Example: a line with three comma-separated fields gives parsedValue[0]
                        // to [2]; a line with fewer than three fields throws on the index and is
                        // skipped.
                        string[] parsedValue = line.Split(',');
                        Guid id = new Guid(parsedValue[2]);

                        // make sure this wasn't updated already...
                        DataRow[] rows = data.Entries.Select(string.Format("", id));
                        if (rows.Length == 0)
                            // get the description, if we can
                            AddRow(data, currentAppSettings, parsedValue);
                    }
                    catch
                    {
                    }
                }
                reader.Close();
            }
        }
    }
}
