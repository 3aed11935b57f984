/*
 * Represents one stored version of a file as a catalog item whose metadata is a BlockHeader object
 * kept in the parent crate's data store under the item's key. Loading reads and checks that stored
 * header, or builds a fresh one from the local file when no stored object exists, while creation
 * builds it locally and SaveMetadata writes it back through a cipher from the parent can. The
 * static helpers walk an absolute path down to its parent folder, creating any missing containers,
 * so that a new version can be created, or the latest one found, by file name. Every property
 * getter calls EnsureLoaded before reading the header.
 */
namespace FileCatalog
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using Headers;
    using App.Items2;
    using Projects;
    using Toggles;
    using Talrinia.DataBlock;

    public class FileRecord : ItemBase
    {
        /// <summary>
        /// Null until InitializeHeader or DoLoad assigns it; every accessor calls EnsureLoaded
        /// before touching it.
        /// </summary>
        private BlockHeader header;

        /// <summary>
        /// Any key whose object type is not DataBlock is rejected, and the actual type is formatted
        /// into the exception message.
        /// </summary>
        internal FileRecord(Keys.ObjectKey itemKey) : base(itemKey)
        {
            if (itemKey.GetObjectType() != Lookup.ChildLookupMode.DataBlock)
                throw new ArgumentException(string.Format(NativeLoader.DecodeBase64Unicode(@"VwBhAG4AdABlAGQAIABhACAAZABhAHQAYQAgAGIAbABvAGMAawAgAGkAdABlAG0ALAAgAGcAbwB0ACAAdAB5AHAAZQAgAHsAMAB9AA=="), itemKey.GetObjectType()));
        }

        //---------------------------------------------------------------
        protected override void DoCreate()
        {
            // Creation never reads the store, and InitializeHeader only fills the header when none
            // exists yet, so a header that is already set is kept.
            InitializeHeader();
        }

        //---------------------------------------------------------------
        internal void SaveMetadata()
        {
            EnsureLoaded();
            // The header is written under the record's own key text and encrypted with a cipher
            // from the parent can; EnsureLoaded runs first so that there is a header to write.
            var writer = new ObjectReaderWriter<BlockHeader>(ParentCan, ItemKey.BuildText(), ParentCan.CreateCipher());
            writer.Write(this.header);
        }

        internal BlockHeader GetMetadata()
        {
            EnsureLoaded();
            return header;
        }

        //---------------------------------------------------------------
        protected override void DoLoad()
        {
            // When no stored header exists for this key, a default header is built from the local
            // file instead of failing.
            if (GetDataStore().ObjectExists(ParentCrate.GetBucketName(), ItemKey.BuildText()))
            {
                var reader = new ObjectReaderWriter<BlockHeader>(ParentCan, ItemKey.BuildText(), ParentCan.CreateCipher());
                var loaded = reader.Read();

                // The stored source and target names are checked against the current crate and can
                // before the header is accepted, so the field stays unchanged if either check
                // throws.
                VerifyCrateName(loaded.SourceName);
                VerifyCanName(loaded.TargetName);
                header = loaded;
            }
            else
            {
                InitializeHeader();
            }
        }

        //---------------------------------------------------------------
        protected override void DoDelete()
        {
            // Logs event 2101 with the primary id and name, then removes both the header object
            // under the item key and the object under the file-item prefix derived from that same
            // key.
            Tracing.TraceLogger.LogEventWithArgs(NativeLoader.DecodeBase64Unicode("RwBlAG4AZQByAGEAbAA="), TraceEventType.Information, 2101, NativeLoader.DecodeBase64Unicode("RABlAGwAZQB0AGkAbgBnACAAZgBpAGwAZQA6ACAAewAwAH0AIAB7ADEAfQA="), new object[] { ItemKey.GetPrimaryId(), Name });
            GetDataStore().ObjectDelete(ParentCrate.GetBucketName(), ItemKey.BuildText());
            GetDataStore().ObjectDelete(ParentCrate.GetBucketName(), Keys.ObjectKey.BuildFileItemPrefix(ItemKey));
        }

        //---------------------------------------------------------------
        public int Revision
        {
            // Revision reads the header's BlockSize, which a new header sets to 0.
            get { EnsureLoaded(); return header.BlockSize; }
        }

        //---------------------------------------------------------------
        public DateTime CreatedOn
        {
            get { EnsureLoaded(); return header.StartedUtc; }
        }

        //---------------------------------------------------------------
        public DateTime ModifiedOn
        {
            get { EnsureLoaded(); return header.EndedUtc; }
        }

        //---------------------------------------------------------------
        public DateTime LastSyncedOn
        {
            // LastSyncedOn reads CreatedUtc and LastVerifiedOn reads ModifiedUtc; a new header
            // sets both to DateTime.MinValue, so a version that has never been synced ranks lowest
            // in FindLatest.
            get { EnsureLoaded(); return header.CreatedUtc; }
        }
        public DateTime LastVerifiedOn
        {
            get { EnsureLoaded(); return header.ModifiedUtc; }
        }
        public TimeSpan Duration
        {
            get { EnsureLoaded(); return header.Duration; }
        }
        public long Size
        {
            get { EnsureLoaded(); return header.Length; }
        }

        //---------------------------------------------------------------
        public ToggleState State
        {
            get { EnsureLoaded(); return header.Info; }
        }

        //---------------------------------------------------------------
        public long BytesTransferred
        {
            get { EnsureLoaded(); return header.Offset; }
        }

        //---------------------------------------------------------------
        public int Kind
        {
            // Kind reads BlockCount, which a new header takes from App.Limits.SizeLimits.
            get { EnsureLoaded(); return header.BlockCount; }
        }

        /// <summary>
        /// IsLocked reads IsCompressed, which a new header sets to false.
        /// </summary>
        public bool IsLocked
        {
            get { EnsureLoaded(); return header.IsCompressed; }
        }

        //---------------------------------------------------------------
        public void DeleteOtherVersions()
        {
            // Every DataBlock sibling under the same parent that has this record's name but a
            // different primary id is deleted, which leaves only this version.
            foreach (FileRecord record in Parent.GetChildren(Name, Lookup.ChildLookupMode.DataBlock))
            {
                if (record.ItemKey.GetPrimaryId() != ItemKey.GetPrimaryId())
                    record.Delete();
            }
        }

        //---------------------------------------------------------------
        private void InitializeHeader()
        {
            // The guard means a header from a load or from an earlier call is never overwritten.
            if (header == null)
            {
                header = new BlockHeader();
                header.SourceId = new Guid(ItemKey.GetPrimaryId());
                header.TargetId = new Guid(ItemKey.GetParentObjectId());
                header.SourceName = ParentCrate.GetBucketName();
                header.TargetName = ParentCan.Name;
                header.Hash = Name;
                header.Label = BuildParentPath();
                header.Owner = Records.CanRecord.GetMachineName();
                header.BlockCount = App.Limits.SizeLimits.MaxAmazonObjectBytes();

                // If the local file is missing, Length, StartedUtc and EndedUtc keep whatever
                // values the new BlockHeader starts with, while the remaining fields are still
                // reset below.
                var fi = new FileInfo(BuildFullPath());

                if (fi.Exists)
                {
                    header.Length = fi.Length;
                    header.StartedUtc = fi.CreationTime;
                    header.EndedUtc = fi.LastWriteTime;
                }

                header.CreatedUtc = DateTime.MinValue;
                header.Info = ToggleState.Off;
                header.IsCompressed = false;
                header.BlockSize = 0;
                header.ModifiedUtc = DateTime.MinValue;
                header.Duration = new TimeSpan(0);
                header.Offset = 0;
            }
        }

        /// <summary>
        /// Sizes are compared before any timestamp changes, so a mismatch leaves the file
        /// untouched; for example, a recorded 1,024 bytes against an actual 1,000 throws and does
        /// not set the creation or write times.
        /// </summary>
        public void VerifyFileAgainstMetadata(string filepath)
        {
            EnsureLoaded();
            FileInfo fi = new FileInfo(filepath);
            if (fi.Length != header.Length)
                throw new System.ArgumentException(string.Format(NativeLoader.DecodeBase64Unicode("RQB4AHAAZQBjAHQAZQBkACAAZgBpAGwAZQAgAHMAaQB6AGUAIAAoAHsAMAA6AE4AMAB9ACkAIABkAG8AZQBzACAAbgBvAHQAIABtAGEAdABjAGgAIABhAGMAdAB1AGEAbAAgAHMAaQB6AGUAIAAoAHsAMQA6AE4AMAB9ACkA"), header.Length, fi.Length));
            fi.CreationTime = this.header.StartedUtc;
            fi.LastWriteTime = this.header.EndedUtc;
        }

        //---------------------------------------------------------------
        public static Containers2.IContainer2 ResolveParentFolder(Storage.StorageCan parentCrate, string path)
        {
            // Validation runs before any store lookup: the trimmed path must be non-empty and
            // rooted, and it must not end with the separator, because the last segment is taken as
            // the file name and is never resolved as a folder.
            if (parentCrate == null)
                throw new ArgumentNullException(NativeLoader.DecodeBase64Unicode("YwBhAG4A"));

            if (path == null)
                throw new ArgumentNullException(NativeLoader.DecodeBase64Unicode("\x70\x00\x61\x00\x74\x00\x68"));

            string trimmed = path.Trim();

            if (trimmed.Length == 0)
                throw new ArgumentException(NativeLoader.DecodeBase64Unicode("\x70\x00\x61\x00\x74\x00\x68"));

            if (!Path.IsPathRooted(trimmed))
                throw new ArgumentException(NativeLoader.DecodeBase64Unicode("UgBlAGwAYQB0AGkAdgBlACAAcABhAHQAaABzACAAYQByAGUAIABuAG8AdAAgAHMAdQBwAHAAbwByAHQAZQBkAA=="));

            if (trimmed.EndsWith("" + Path.DirectorySeparatorChar))
                throw new ArgumentException(NativeLoader.DecodeBase64Unicode("ZgB1AGwAbABQAGEAdABoACAAYwBhAG4AbgBvAHQAIABlAG4AZAAgAHcAaQB0AGgAIABhACAAZABpAHIAZQBjAHQAbwByAHkAIABzAGUAcABhAHIAYQB0AG8AcgA="));

            // Split it up
            string[] parts = trimmed.Split(new char[] {Path.DirectorySeparatorChar}, StringSplitOptions.RemoveEmptyEntries);
            int idx;
            IProjectItem[] rt;
            Containers2.IContainer2 folder;

            // The UNC branch needs at least three parts (server, share and file) and resolves
            // server and share together as a single DriveRoot child, so walking then starts at
            // index 2.
            if (trimmed.StartsWith(NativeLoader.DecodeBase64Unicode("XABcAA==")))
            {
                // UNC path like \\server\share\part1\part2
                if (parts.Length < 3)
                    throw new ArgumentException(NativeLoader.DecodeBase64Unicode("ZgB1AGwAbABQAGEAdABoACAAaQBzACAAbgBvAHQAIABhACAAdgBhAGwAaQBkACAAVQBOAEMAIABuAGEAbQBlAA=="));

                rt = parentCrate.GetChildrenOrCreate(string.Format(NativeLoader.DecodeBase64Unicode(@"\x31\x00\x7B\x00\x30\x00\x7D\x00\x5C\x00\x7B\x00\x31\x00\x7D\x00\x5C\x00\x7B\x00\x32\x00\x7D\x00"), parts[0], parts[1]), Lookup.ChildLookupMode.DriveRoot);
                idx = 2;
            }
            else
            {
                // A drive path needs a drive part and a file name; for example, C:\a.txt splits
                // into [C:, a.txt], and part 0 becomes a DriveLetter child.
                if (parts.Length < 2)
                    throw new ArgumentException(NativeLoader.DecodeBase64Unicode("\x70\x00\x61\x00\x74\x00\x68"));

                rt = parentCrate.GetChildrenOrCreate(parts[0], Lookup.ChildLookupMode.DriveLetter);
                idx = 1;
            }

            // Zero matches and duplicate matches both throw, and the message includes the count.
            if (rt.Length != 1)
                throw new ArgumentException(string.Format(NativeLoader.DecodeBase64Unicode("RQB4AHAAZQBjAHQAZQBkACAAdABvACAAZgBpAG4AZAAvAGMAcgBlAGEAdABlACAAMQAgAGQAcgBpAHYAZQAvAHMAaABhAHIAZQBuAGEAbQBlACAAYgB1AHQAIABmAG8AdQBuAGQAIAB7ADAAfQA="),
                                                          rt.Length));
            folder = rt[0] as Containers2.IContainer2;

            for (int i = idx; i < parts.Length - 1; i++)
            {
                var children = folder.GetChildrenOrCreate(parts[i], Lookup.ChildLookupMode.Folder);

                if (children.Length != 1)
                    throw new ArgumentException(String.Format(NativeLoader.DecodeBase64Unicode("RQB4AHAAZQBjAHQAZQBkACAAdABvACAAZgBpAG4AZAAvAGMAcgBlAGEAdABlACAAMQAgAGYAbwBsAGQAZQByACAAYgB1AHQAIABmAG8AdQBuAGQAIAB7ADAAfQA="), children.Length));

                folder = children[0] as Containers2.IContainer2;
            }

            return folder;
        }

        //---------------------------------------------------------------
        public static FileRecord CreateRecord(Storage.StorageCan parentCrate, string sourcePath)
        {
            var folder = ResolveParentFolder(parentCrate, sourcePath);
            // The key combines the can id, the folder id, the DataBlock type, a fresh Guid as the
            // primary id and the file name, so each call adds a new version beside any existing
            // versions of that name.
            var key = new Keys.ObjectKey(new Guid(parentCrate.ItemKey.GetPrimaryId()), new Guid(folder.ItemKey.GetPrimaryId()), Lookup.ChildLookupMode.DataBlock, Guid.NewGuid(), Path.GetFileName(sourcePath));
            var record = (Xml.Nodes.NodeFactory.CreateNode(folder, key) as FileRecord);

            // Nothing here calls SaveMetadata, so the built header is not written by this method.
            record.Create();
            return record;
        }

        //---------------------------------------------------------------
        public static FileRecord FindLatest(Storage.StorageCan parentCrate, string filepath)
        {
            FileRecord latest = null;
            // Resolving the folder can create missing folders, even though this method only
            // searches.
            var folder = ResolveParentFolder(parentCrate, filepath);
            var fileName = Path.GetFileName(filepath);

            foreach (FileRecord record in folder.GetChildren(fileName, Lookup.ChildLookupMode.DataBlock))
            {
                // The version with the greatest LastSyncedOn wins, a tie keeps the first one seen,
                // and the result is null when no versions exist.
                if (latest == null)
                    latest = record;
                else if (record.LastSyncedOn > latest.LastSyncedOn)
                    latest = record;
            }

            return latest;
        }

    }
}
