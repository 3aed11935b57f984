using System;
using System.Security.Cryptography;
using App.Blocks.Object;
using Containers;
using Storage.Caching;
using Keys;
using Projects;
using Records;
using Talrinia.DataBlock;

namespace Storage
{
    /// <summary>
    /// An item container that is its own parent can. Its header object is stored encrypted under
    /// its own key in the crate's bucket.
    /// </summary>
    public class StorageCan : ItemContainer
    {
        private Crate2 crate;

        internal StorageCan(Crate2 crate, ObjectKey itemKey) : base(itemKey)
        {
            this.crate = crate;
        }

        public override StorageCan ParentCan
        {
            get { return this; }
        }

        public override Crate2 ParentCrate
        {
            get { return crate; }
        }

        /// <summary>
        /// Returns a new AES instance on each call, and the caller owns it. The key is the SHA-256
        /// of the primary id's GUID bytes, so the same can always gets the same 32-byte key.
        /// </summary>
        public SymmetricAlgorithm CreateCipher()
        {
            SymmetricAlgorithm cipher = Aes.Create();
            using (SHA256 hash = SHA256.Create())
            {
                cipher.Key = hash.ComputeHash(new Guid(ItemKey.GetPrimaryId()).ToByteArray());
            }
            return cipher;
        }

        protected override void DoCreate()
        {
            // Records the ids and names that DoLoad checks when it reads the header back.
            var header = new ObjectHeaderBlock
            {
                ObjectId = new Guid(ItemKey.GetPrimaryId()),
                CrateId = new Guid(ItemKey.GetParentObjectId()),
                CrateName = crate.GetBucketName(),
                CanName = Name,
                ContentType = CanRecord.GetMachineName(),
                ETag = string.Empty
            };
            new ObjectReaderWriter<ObjectHeaderBlock>(this, ItemKey.BuildText(), CreateCipher()).Write(header);
        }

        protected override void DoLoad()
        {
            // The header must decrypt with the same derived key that DoCreate used.
            ObjectHeaderBlock header = new ObjectReaderWriter<ObjectHeaderBlock>(this, ItemKey.BuildText(), CreateCipher()).Read();
            VerifyCrateName(header.CrateName);
            VerifyCanName(header.CanName);
        }

        protected override void DoDelete()
        {
            // Every child Delete returns before the can's own header object is removed.
            foreach (IProjectItem item in GetChildren())
            {
                item.Delete();
            }
            GetDataStore().ObjectDelete(crate.GetBucketName(), ItemKey.BuildText());
        }
    }
}
