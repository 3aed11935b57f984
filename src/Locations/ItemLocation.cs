/*
 * Works out, once at construction, where a project item lives: its local full path, drive,
 * drive-relative directory and local directory, plus a remote path built from the crate's remote
 * root, the can name, the local directory and the item name. Drive items, bucket folders and file
 * records each follow their own local path rules, while any other item gets only the remote path.
 * Results are kept in fields and returned by the getters, with no later recomputation.
 */
namespace Locations
{
    using System;
    using System.IO;
    using App.Items;
    using App.Items2;
    using DriveItems;
    using FileCatalog;
    using Storage.Caching;
    using Projects;
    using Storage;

    public class ItemLocation
    {
        private IProjectItem item;
        private Crate2 crate;
        private StorageCan can;
        private string parentItemLocalPath;
        private string parentItemLocalSubdirectory;
        private string itemDrive;
        private string itemRelativeSubdirectory;
        private string itemRemotePath;
        private FileRecord fileRecord;
        private string itemName;
        /// <summary>
        /// The platform separator as a string, used both for concatenation and for EndsWith checks.
        /// </summary>
        private static string separator = Path.DirectorySeparatorChar.ToString();

        public ItemLocation(IProjectItem item)
        {
            this.Initialize(item);
        }

        public IProjectItem GetItem()
        {
            return this.item;
        }

        public Crate2 GetCrate()
        {
            return this.crate;
        }

        /// <summary>
        /// Empty unless the item is a FileRecord.
        /// </summary>
        public string GetName()
        {
            return this.itemName;
        }

        public string GetFullPath()
        {
            return this.itemRemotePath;
        }

        public FileRecord GetFileRecord()
        {
            return this.fileRecord;
        }

        /// <summary>
        /// For a DriveItem this is the item's own directory; for a bucket folder or file record, it
        /// is the directory that contains the item.
        /// </summary>
        public string GetDirectory()
        {
            return this.parentItemLocalSubdirectory;
        }

        public string GetDrive()
        {
            return this.itemDrive;
        }

        public string GetPath()
        {
            return this.parentItemLocalPath;
        }

        public StorageCan GetCan()
        {
            return this.can;
        }

        public string GetRelativeDirectory()
        {
            return this.itemRelativeSubdirectory;
        }

        private void ClearAll()
        {
            this.itemRemotePath = string.Empty;
            this.itemName = string.Empty;
            this.parentItemLocalPath = string.Empty;
            this.itemRelativeSubdirectory = string.Empty;
            this.itemDrive = string.Empty;
            this.parentItemLocalSubdirectory = string.Empty;
            this.crate = null;
            this.can = null;
            this.fileRecord = null;
        }

        // Given an item, this method works out its local and remote paths, its name and the crate and can it belongs to.
        private void Initialize(IProjectItem item)
        {
            // ClearAll runs first so that item types skipping the branches below still leave empty
            // strings, not nulls, for the Length checks.
            this.ClearAll();
            this.crate = item.ParentCrate;
            this.can = item.ParentCan;
            this.item = item;

            if (item is DriveItem || item is BucketFolderItem)
            {
                this.parentItemLocalPath = (item as ItemBase).BuildFullPath();

                // The trailing separator makes GetDirectoryName below return the folder itself
                // rather than its parent, and gives the bucket-folder split an empty last part.
                if (!this.parentItemLocalPath.EndsWith(separator))
                {
                    this.parentItemLocalPath = this.parentItemLocalPath + separator;
                }
            }

            else if (item is FileRecord)
            {
                this.fileRecord = (item as FileRecord);
                this.itemName = item.Name;
                this.parentItemLocalPath = fileRecord.BuildFullPath();
            }

            if (parentItemLocalPath.Length > 0)
            {
                this.itemDrive = Directory.GetDirectoryRoot(this.parentItemLocalPath);

                // Example: for C:\Data\Docs\ the root is C:\ and this gives C:\Data\Docs, so the
                // relative part is Data\Docs\; a file C:\a.txt gives C:\, which is no longer than
                // the root, so the relative part stays empty.
                var subdirectory = Path.GetDirectoryName(parentItemLocalPath);

                // GetDirectoryName returns null for a root path.
                if (subdirectory == null)
                {
                    this.itemRelativeSubdirectory = separator;
                }

                else if (subdirectory.Length > this.itemDrive.Length)
                {
                    this.itemRelativeSubdirectory = subdirectory.Substring(this.itemDrive.Length);

                    if (!this.itemRelativeSubdirectory.EndsWith(separator))
                    {
                        this.itemRelativeSubdirectory = this.itemRelativeSubdirectory + separator;
                    }
                }
            }

            // Construct local subdirectory.
            if (item is DriveItem)
            {
                this.parentItemLocalSubdirectory = this.itemDrive + this.itemRelativeSubdirectory;
            }

            else if (item is BucketFolderItem)
            {
                var parts = this.parentItemLocalPath.Split(new char[] { Path.DirectorySeparatorChar }, StringSplitOptions.None);
                // Dropping the last two parts removes the empty part and the folder name:
                // C:\Data\Docs\ splits into C:, Data, Docs and an empty part, then joins back to
                // C:\Data\. The trailing separator added earlier guarantees at least two parts.
                this.parentItemLocalSubdirectory = string.Join(separator, parts, 0, parts.Length - 2) + separator;
            }

            else if (item is FileRecord)
            {
                this.parentItemLocalSubdirectory = Path.GetDirectoryName(this.parentItemLocalPath);

                if (this.parentItemLocalSubdirectory.Length == 0)
                {
                    this.parentItemLocalSubdirectory = Directory.GetDirectoryRoot(this.parentItemLocalPath);
                }

                if (!this.parentItemLocalSubdirectory.EndsWith(separator))
                {
                    this.parentItemLocalSubdirectory = this.parentItemLocalSubdirectory + separator;
                }
            }

            // Construct remote path.
            this.itemRemotePath = separator + this.crate.RemoteRootItemName;

            // The crate is dereferenced above, and the can is dereferenced here unless the item is
            // a StorageCan. Example: file C:\Data\a.txt, remote root R and can K give
            // \R\K\C:\Data\a.txt.
            if (!(item is StorageCan))
            {
                this.itemRemotePath = this.itemRemotePath + separator + this.can.Name;
            }

            // Drive items skip this part, and Trim strips separators at both ends of the
            // directory.
            if (this.parentItemLocalSubdirectory.Length > 0 && !(item is DriveItem))
            {
                this.itemRemotePath = this.itemRemotePath + separator + this.parentItemLocalSubdirectory.Trim(Path.DirectorySeparatorChar);
            }

            this.itemRemotePath = this.itemRemotePath + separator + item.Name;

            // Every item except a file record ends with a separator.
            if (!(item is FileRecord))
            {
                this.itemRemotePath = this.itemRemotePath + separator;
            }
        }
    }
}
