/*
 * Keeps an in-memory list of Crate2 wrappers for the store's buckets and fills it from the store
 * on first use. Every access to the list goes through GetCrates, which loads it lazily under
 * syncRoot. Lookups match bucket names without regard to case, and GetOrCreateBucket creates a
 * bucket in the store only when no wrapper matches. A wrapper is dropped from the list when it
 * raises Deleted.
 */
namespace Storage.Caching
{
    public class BucketCache : Disposal2.DisposableBase
    {
        private ObjectStorage.IObjectStorage dataStore;

        private System.Collections.Generic.List<Crate2> crates;

        /// <summary>
        /// Guards the list and its lazy load; C# locks are reentrant, so a method that holds this
        /// lock may call GetCrates, which takes it again.
        /// </summary>
        private object syncRoot = new object();

        public BucketCache(ObjectStorage.IObjectStorage dataStore)
        {
            this.dataStore = dataStore;
        }

        public Crate2[] GetAllBuckets()
        {
            ThrowIfDisposed();
            lock (syncRoot)
            {
                // Returns a copy, so callers can iterate over it while crates are being added or
                // removed.
                return GetCrates().ToArray();
            }
        }

        public Crate2 FindBucket(string bucketName)
        {
            ThrowIfDisposed();
            return FindCrate(bucketName);
        }

        public Crate2 GetOrCreateBucket(string bucketName)
        {
            ThrowIfDisposed();
            lock (syncRoot)
            {
                // Lookup and creation share one lock, so two callers asking for the same new name
                // create the bucket only once.
                Crate2 crate = FindCrate(bucketName);
                if (crate == null)
                {
                    Buckets2.IBucket bucket = dataStore.CreateBucket(bucketName);
                    crate = new Crate2(this, bucket);
                    AddCrate(crate);
                }

                return crate;
            }
        }

        public ObjectStorage.IObjectStorage GetDataStore()
        {
            return dataStore;
        }

        private void AddCrate(Crate2 crate)
        {
            lock (syncRoot)
            {
                GetCrates().Add(crate);
            }

            // Deleted later removes the crate from the list through OnCrateDeleted.
            crate.Deleted += new System.EventHandler(OnCrateDeleted);
        }

        private void OnCrateDeleted(object sender, System.EventArgs e)
        {
            lock (syncRoot)
            {
                GetCrates().Remove(sender as Crate2);
            }
        }

        private void LoadBuckets()
        {
            Crate2 crate;
            foreach (Buckets2.IBucket bucket in dataStore.GetBuckets())
            {
                crate = new Crate2(this, bucket);
                AddCrate(crate);
            }
        }

        private Crate2 FindCrate(string bucketName)
        {
            lock (syncRoot)
            {
                foreach (Crate2 crate in GetCrates())
                {
                    // The third argument, true, ignores case, so "Backups" matches "backups".
                    if (string.Compare(bucketName, crate.GetBucketName(), true) == 0)
                    {
                        return crate;
                    }
                }
            }

            return null;
        }

        private System.Collections.Generic.List<Crate2> GetCrates()
        {
            if (crates == null)
            {
                // Double-checked lazy load: the outer check skips the lock once the list exists.
                lock (syncRoot)
                {
                    if (crates == null)
                    {
                        try
                        {
                            // Assigned before LoadBuckets so that AddCrate's own call to GetCrates
                            // finds a list and does not start a second load.
                            crates = new System.Collections.Generic.List<Crate2>();
                            LoadBuckets();
                        }
                        catch (System.Exception ex)
                        {
                            // Reset on failure so the next call retries the whole load instead of
                            // keeping a partial list.
                            crates = null;
                            throw ex;
                        }
                    }
                }
            }

            return crates;
        }
    }
}
