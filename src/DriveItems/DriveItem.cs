using System;
using System.IO;
using App.Blocks.Crate;
using Containers;
using Keys;
using Projects;
using Records;
using Talrinia.DataBlock;

namespace DriveItems
{
    /// <summary>
    /// Root container that stores a CrateHeaderBlock under its own key, using the cipher from
    /// ParentCan.CreateCipher().
    /// </summary>
    public class DriveItem : ItemContainer
    {
        internal DriveItem(ObjectKey itemKey) : base(itemKey)
        {
        }

        public override string BuildFullPath()
        {
            // A rooted name is returned as it is. Any other name gets a leading separator, so
            // "share" becomes "\share".
            return Path.IsPathRooted(Name) ? Name : Path.DirectorySeparatorChar + Name;
        }

        protected override void DoCreate()
        {
            // CrateDescription carries ParentCan.Name and CanName carries this item's Name. DoLoad
            // reads them back in those roles.
            var header = new CrateHeaderBlock
            {
                CrateId = new Guid(ItemKey.GetPrimaryId()),
                CanId = new Guid(ItemKey.GetParentObjectId()),
                CrateName = ParentCrate.GetBucketName(),
                CrateDescription = ParentCan.Name,
                CanName = Name,
                ObjectKey = BuildFullPath(),
                Checksum = CanRecord.GetMachineName()
            };
            new ObjectReaderWriter<CrateHeaderBlock>(ParentCan, ItemKey.BuildText(), ParentCan.CreateCipher()).Write(header);
        }

        protected override void DoLoad()
        {
            CrateHeaderBlock header = new ObjectReaderWriter<CrateHeaderBlock>(ParentCan, ItemKey.BuildText(), ParentCan.CreateCipher()).Read();
            // The stored names are checked against the current parents. CrateDescription holds the
            // can name, as written in DoCreate.
            VerifyCrateName(header.CrateName);
            VerifyCanName(header.CrateDescription);
        }

        protected override void DoDelete()
        {
            // Children are deleted first, so their objects are removed before this item's header
            // object.
            foreach (IProjectItem item in GetChildren())
            {
                item.Delete();
            }
            GetDataStore().ObjectDelete(ParentCrate.GetBucketName(), ItemKey.BuildText());
        }
    }
}
