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
        private string itemRelativeSubdirectpry;
        private string itemRemotePath;
        private FileRecord fileRecord;
        private string itemName;
        private static string backslash = Path.DirectorySeparatorChar.ToString();

        public ItemLocation(IProjectItem item)
        {
            this.Inititialize(item);
        }

        public IProjectItem GetItem()
        {
            return this.item;
        }

        public Crate2 GetCrate()
        {
            return this.crate;
        }

        public string GetName()
        {
            return this.itemName;
        }

        public string GetFullPath()
        {
            return this.itemRemotePath;
        }

        public FileRecord GetFolder()
        {
            return this.fileRecord;
        }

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
            return this.itemRelativeSubdirectpry;
        }

        private void ClearAll()
        {
            this.itemRemotePath = string.Empty;
            this.itemName = string.Empty;
            this.parentItemLocalPath = string.Empty;
            this.itemRelativeSubdirectpry = string.Empty;
            this.itemDrive = string.Empty;
            this.parentItemLocalSubdirectory = string.Empty;
            this.crate = null;
            this.can = null;
            this.fileRecord = null;
        }

        // Given an item, this method works out its local and remote paths, its name and the crate and can it belongs to.
        private void Inititialize(IProjectItem item)
        {
            this.ClearAll();
            this.crate = item.ParentCrate;
            this.can = item.ParentCan;
            this.item = item;

            if (item is DriveItem || item is BucketFolderItem)
            {
                this.parentItemLocalPath = (item as ItemBase).BuildFullPath();

                if (!this.parentItemLocalPath.EndsWith(backslash))
                {
                    this.parentItemLocalPath = this.parentItemLocalPath + backslash;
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

                var subdirectory = Path.GetDirectoryName(parentItemLocalPath);

                if (subdirectory == null)
                {
                    this.itemRelativeSubdirectpry = backslash;
                }

                else if (subdirectory.Length > this.itemDrive.Length)
                {
                    this.itemRelativeSubdirectpry = subdirectory.Substring(this.itemDrive.Length);

                    if (!this.itemRelativeSubdirectpry.EndsWith(backslash))
                    {
                        this.itemRelativeSubdirectpry = this.itemRelativeSubdirectpry + backslash;
                    }
                }
            }

            // Construct local subdirectory.
            if (item is DriveItem)
            {
                this.parentItemLocalSubdirectory = this.itemDrive + this.itemRelativeSubdirectpry;
            }

            else if (item is BucketFolderItem)
            {
                var parts = this.parentItemLocalPath.Split(new char[] { Path.DirectorySeparatorChar }, StringSplitOptions.None);
                this.parentItemLocalSubdirectory = string.Join(backslash, parts, 0, parts.Length - 2) + backslash;
            }

            else if (item is FileRecord)
            {
                this.parentItemLocalSubdirectory = Path.GetDirectoryName(this.parentItemLocalPath);

                if (this.parentItemLocalSubdirectory.Length == 0)
                {
                    this.parentItemLocalSubdirectory = Directory.GetDirectoryRoot(this.parentItemLocalPath);
                }

                if (!this.parentItemLocalSubdirectory.EndsWith(backslash))
                {
                    this.parentItemLocalSubdirectory = this.parentItemLocalSubdirectory + backslash;
                }
            }

            // Construct remote path.
            this.itemRemotePath = backslash + this.crate.RemoteRootItemName;

            if (!(item is StorageCan))
            {
                this.itemRemotePath = this.itemRemotePath + backslash + this.can.Name;
            }

            if (this.parentItemLocalSubdirectory.Length > 0 && !(item is DriveItem))
            {
                this.itemRemotePath = this.itemRemotePath + backslash + this.parentItemLocalSubdirectory.Trim(Path.DirectorySeparatorChar);
            }

            this.itemRemotePath = this.itemRemotePath + backslash + item.Name;

            if (!(item is FileRecord))
            {
                this.itemRemotePath = this.itemRemotePath + backslash;
            }
        }
    }
}
