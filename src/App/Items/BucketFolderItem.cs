using System;
using System.IO;
using App.Blocks.Crate;
using Talrinia.DataBlock;
using Containers;
using Keys;
using Lookup;
using Projects;
using Records;

namespace App.Items
{
    /// <summary>
    /// Folder item whose stored state is a CrateHeaderBlock kept under the item's key in the parent
    /// can.
    /// </summary>
    public class BucketFolderItem : ItemContainer
    {
        private CrateHeaderBlock header;

        internal BucketFolderItem(ObjectKey itemKey) : base(itemKey)
        {
            // Only folder-type keys are accepted; any other type throws.
            if (itemKey.GetObjectType() != ChildLookupMode.Folder)
            {
                throw new ArgumentException(string.Format(
                    NativeLoader.DecodeBase64Unicode("QwByAGEAdABlAE8AYgBqAGUAYwB0AFQAeQBwAGUAIAAoAHsAMAB9ACkAIABzAGgAbwB1AGwAZAAgAGIAZQAgAEYAbwBsAGQAZQByAA=="),
                    itemKey.GetObjectType()));
            }
        }

        /// <summary>
        /// Writes the header, building it first when none is held.
        /// </summary>
        protected override void DoCreate()
        {
            if (header == null)
            {
                InitializeHeader();
            }
            ObjectReaderWriter<CrateHeaderBlock> readerWriter = new ObjectReaderWriter<CrateHeaderBlock>(ParentCan, ItemKey.BuildText(), ParentCan.CreateCipher());
            readerWriter.Write(header);
        }

        /// <summary>
        /// A loaded header must belong to this crate and can. CrateName is checked against the
        /// bucket name, and CrateDescription against the can name, matching how InitializeHeader
        /// fills them.
        /// </summary>
        protected override void DoLoad()
        {
            ObjectReaderWriter<CrateHeaderBlock> readerWriter = new ObjectReaderWriter<CrateHeaderBlock>(ParentCan, ItemKey.BuildText(), ParentCan.CreateCipher());
            var headerBlock = readerWriter.Read();
            VerifyCrateName(headerBlock.CrateName);
            VerifyCanName(headerBlock.CrateDescription);
            header = headerBlock;
        }

        /// <summary>
        /// Children are deleted before the item's own object. ObjectDelete treats the key as a
        /// prefix, so every key starting with it is removed.
        /// </summary>
        protected override void DoDelete()
        {
            foreach (IProjectItem item in GetChildren())
            {
                item.Delete();
            }
            GetDataStore().ObjectDelete(ParentCrate.GetBucketName(), ItemKey.BuildText());
        }

        /// <summary>
        /// Returns Checksum, which InitializeHeader fills from CanRecord.GetMachineName.
        /// </summary>
        public string ItemToken()
        {
            EnsureLoaded();
            return header.Checksum;
        }

        public DateTime CreatedAt()
        {
            EnsureLoaded();
            return header.CreatedUtc;
        }

        public DateTime ModifiedAt()
        {
            EnsureLoaded();
            return header.ModifiedUtc;
        }

        private void InitializeHeader()
        {
            ThrowIfDisposed();
            if (header != null)
            {
                return;
            }
            header = new CrateHeaderBlock
            {
                CrateId = new Guid(ItemKey.GetPrimaryId()),
                CanId = new Guid(ItemKey.GetParentObjectId()),
                CrateName = ParentCrate.GetBucketName(),
                CrateDescription = ParentCan.Name,
                CanName = Name,
                ObjectKey = BuildParentPath(),
                Checksum = CanRecord.GetMachineName()
            };
            // Timestamps come from the local folder only when it exists. Otherwise they keep
            // default DateTime values.
            var directoryInfo = new DirectoryInfo(BuildFullPath());
            if (directoryInfo.Exists)
            {
                header.CreatedUtc = directoryInfo.CreationTimeUtc;
                header.ModifiedUtc = directoryInfo.LastWriteTimeUtc;
            }
        }
    }
}
