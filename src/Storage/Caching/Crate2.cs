namespace Storage.Caching
{
    /// <summary>
    /// Wraps one store bucket for BucketCache. Delete removes the bucket from the store before the
    /// base delete runs.
    /// </summary>
    public class Crate2 : App.Entities.DeletableObject
    {
        private BucketCache cache;

        private Buckets2.IBucket bucket;

        public Crate2(BucketCache cache, Buckets2.IBucket bucket)
        {
            this.cache = cache;
            this.bucket = bucket;
        }

        public string RemoteRootItemName
        {
            get { return bucket.Name; }
        }

        public string GetBucketName()
        {
            return bucket.Name;
        }

        public ObjectStorage.IObjectStorage GetDataStore()
        {
            return cache.GetDataStore();
        }

        public Storage.StorageCan GetOrCreateCan(string canName)
        {
            ThrowIfDisposed();
            string prefix = Keys.ObjectKey.BuildChildPrefix(System.Guid.Empty, System.Guid.Empty, canName);
            string[] names = GetDataStore().GetNameList(bucket.Name, prefix);
            // An existing can under this prefix is reused. If several names match, only the first
            // is taken.
            if (names.Length > 0)
            {
                return new Storage.StorageCan(this, Keys.ObjectKey.Parse(prefix + names[0]));
            }

            // No match, so a new folder key with a fresh Guid is created and stored.
            Storage.StorageCan can = new Storage.StorageCan(this, new Keys.ObjectKey(System.Guid.Empty, System.Guid.Empty, Lookup.ChildLookupMode.Folder, System.Guid.NewGuid(), canName));
            can.Create();
            return can;
        }

        public override void Delete()
        {
            ThrowIfDisposed();
            // If DeleteBucket throws, base.Delete is not reached.
            GetDataStore().DeleteBucket(bucket.Name);
            base.Delete();
        }
    }
}
