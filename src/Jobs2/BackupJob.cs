namespace Jobs2
{
	using System;
	using System.IO;
	using System.Threading;
	using App.FileStorage;
	using App.Limits;
	using App.Serialization;
	using Buffering;
	using Execution;
	using FileCatalog;
	using Headers;
	using JobSelections;
	using ObjectStorage;
	using SettingsData;
	using Storage;
	using Storage.Buckets;
	using Storage.Caching;
	using Stores;
	using Talrinia.DataBlock;
	using Talrinia.Shared;
	using Toggles;

	/// <summary>
	/// Runs one backup pass synchronously on the caller's thread. Pause blocks the copy loop on the
	/// resumed event, and cancel sets a flag that is checked between blocks and between files.
	/// </summary>
	internal sealed class BackupJob : IJobRunner
	{
		private Guid jobId;
		private BackupJobSpecs jobSpecs;
		private int priority;
		/// <summary>
		/// The event starts signalled, meaning not paused. PauseJob resets it.
		/// </summary>
		private ManualResetEvent resumed = new ManualResetEvent(true);
		private bool running;
		private bool cancelled;
		private int fileCount;
		private long byteCount;

		public event EventHandler<JobStatusEventArgs> StatusChanged;

		public BackupJob(Guid jobId, BackupJobSpecs jobSpecs, int priority)
		{
			this.jobId = jobId;
			this.jobSpecs = jobSpecs;
			this.priority = priority;
		}

		public IJobSpecs JobSpecs
		{
			get { return this.jobSpecs; }
		}

		public bool IsWorking
		{
			// WaitOne(0) tests the event without blocking, so working means running and not
			// paused.
			get { return running && resumed.WaitOne(0); }
		}

		public Guid JobId
		{
			get { return this.jobId; }
		}

		public bool IsRunning
		{
			get { return running; }
		}

		public bool IsReady
		{
			get { return !running; }
		}

		public void CancelJob()
		{
			cancelled = true;
			// This releases a paused copy loop so it can see the cancel flag and exit.
			resumed.Set();
		}

		public void PauseJob()
		{
			resumed.Reset();
		}

		public void RunJob(bool resume)
		{
			// A resume call only wakes a paused run. It never starts a new one.
			if (resume)
			{
				resumed.Set();
				return;
			}
			running = true;
			string summary;
			bool successful = false;
			try
			{
				GlobalSettingsDataSet store = StoreHolder.GetStore();
				// The reservation is saved before any copying begins.
				store.SetReservation(jobSpecs.JobSpecId, jobId, priority);
				store.SaveMerge();
				summary = Backup();
				// A cancelled run still returns a summary but is reported as unsuccessful.
				successful = !cancelled;
			}
			catch (Exception ex)
			{
				summary = ex.Message;
			}
			// StatusChanged is raised on both success and failure. On failure the exception
			// message is the summary.
			running = false;
			if (StatusChanged != null)
				StatusChanged(this, new JobStatusEventArgs(jobId, summary, successful));
		}

		public void Dispose()
		{
			resumed.Close();
		}

		private string Backup()
		{
			IObjectStorage storage;
			// With no local folder configured, the remote bucket store is used with the first
			// session credentials row.
			if (string.IsNullOrEmpty(jobSpecs.StorageFolder))
			{
				GlobalSettingsDataSet.CredentialsRow credentials = StoreHolder.GetStore().SessionTableProperty[0];
				storage = new BucketStore(credentials.AccessKeyId, credentials.SecretAccessKey);
			}
			else
			{
				storage = new FileBucketStore(jobSpecs.StorageFolder);
			}
			try
			{
				using (BucketCache cache = new BucketCache(storage))
				{
					StorageCan can = cache.GetOrCreateBucket(jobSpecs.CrateName).GetOrCreateCan(Records.CanRecord.GetMachineName());
					foreach (SelectionDataSet.SelectionRow row in jobSpecs.Selections.Selections)
					{
						// A row lying under another included row of the same source is skipped,
						// because walking that parent row already covers it.
						if (row.Included && !IsInsideIncludedRow(row))
							BackupPath(can, row.Source, row.Path);
					}
				}
			}
			finally
			{
				if (storage is IDisposable)
					((IDisposable)storage).Dispose();
			}
			return string.Format(cancelled ? "Cancelled after {0} files ({1} bytes)" : "{0} files ({1} bytes) backed up", fileCount, byteCount);
		}

		private bool IsInsideIncludedRow(SelectionDataSet.SelectionRow row)
		{
			foreach (SelectionDataSet.SelectionRow other in jobSpecs.Selections.Selections)
			{
				if (other != row && other.Included && other.Source == row.Source && row.Path.StartsWith(other.Path))
					return true;
			}
			return false;
		}

		private void BackupPath(StorageCan can, string source, string path)
		{
			// Paths may carry a trailing separator. A selection that names a single file is backed
			// up directly.
			if (File.Exists(path.TrimEnd(Path.DirectorySeparatorChar)))
			{
				BackupFile(can, path.TrimEnd(Path.DirectorySeparatorChar));
				return;
			}
			foreach (string file in Directory.GetFiles(path))
			{
				// Files need an explicit Allowed match. Folders are entered unless Missing, so
				// allowed files deeper down are still reached.
				if (!cancelled && jobSpecs.Selections.CheckSelection(source, file) == SelectionDataSet.SelectionMatch.Allowed)
					BackupFile(can, file);
			}
			foreach (string folder in Directory.GetDirectories(path))
			{
				if (!cancelled && jobSpecs.Selections.CheckSelection(source, folder) != SelectionDataSet.SelectionMatch.Missing)
					BackupPath(can, source, folder);
			}
		}

		private void BackupFile(StorageCan can, string path)
		{
			FileInfo info = new FileInfo(path);
			FileRecord latest = FileRecord.FindLatest(can, path);
			// Matching size and write time mean the stored version is current, so nothing is
			// uploaded.
			if (latest != null && latest.Size == info.Length && latest.ModifiedOn == info.LastWriteTime)
				return;
			DateTime started = DateTime.Now;
			FileRecord record = FileRecord.CreateRecord(can, path);
			int chunk = 0;
			long sent = 0;
			// The channel passes WriteChunk buffers of at most MaxAmazonObjectBytes. chunk++
			// numbers them 0, 1, 2 in write order.
			using (FileStream input = info.OpenRead())
			using (BufferedChannel channel = new BufferedChannel(SizeLimits.MaxAmazonObjectBytes(), buffer => WriteChunk(can, record, chunk++, buffer)))
			{
				byte[] block = new byte[65536];
				int read;
				while (!cancelled && (read = input.Read(block, 0, block.Length)) > 0)
				{
					channel.Write(block, 0, read);
					sent += read;
					// The loop blocks here while paused, checking after each 64 KiB block.
					resumed.WaitOne();
				}
			}
			// A cancelled file gets no metadata, keeps its older versions and is not counted in
			// the totals.
			if (cancelled)
				return;
			BlockHeader header = record.GetMetadata();
			header.Offset = sent;
			header.CreatedUtc = DateTime.UtcNow;
			header.Duration = DateTime.Now - started;
			header.Info = ToggleState.On;
			record.SaveMetadata();
			// Older versions are removed only after the new metadata is saved.
			record.DeleteOtherVersions();
			fileCount++;
			byteCount += sent;
		}

		private static void WriteChunk(StorageCan can, FileRecord record, int index, byte[] data)
		{
			BlockDescriptor block = new BlockDescriptor();
			block.PrimaryData = data;
			block.SecondaryData = new byte[0];
			// Chunk keys end in the index padded to eight digits, so 7 becomes 00000007 and keys
			// sort in write order.
			new ObjectReaderWriter<BlockDescriptor>(can, Keys.ObjectKey.BuildFileItemPrefix(record.ItemKey) + index.ToString("D8"), can.CreateCipher()).Write(block);
		}
	}
}
