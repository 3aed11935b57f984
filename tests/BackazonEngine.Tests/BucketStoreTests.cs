namespace BackazonEngine.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using ServerFaults;
    using Storage.Buckets;
    using Talrinia.Properties;
    using Xunit;

    /// <summary>
    /// Tests in one xUnit collection never run at the same time.
    /// </summary>
    [Collection("S3")]
    public class BucketStoreTests : IDisposable
    {
        private static readonly string[] Keys = { "DataStoreReadRetryCount", "DataStoreReadRetryIntervalInSeconds", "DataStoreWriteRetryCount", "DataStoreWriteRetryIntervalInSeconds" };
        private readonly object[] saved = Keys.Select(k => Settings.Default[k]).ToArray();
        private readonly BucketStore store = new BucketStore("S3RVER", "S3RVER");
        /// <summary>
        /// Lowercase hex keeps the bucket name valid (uppercase names are refused below) and unique
        /// per test.
        /// </summary>
        private readonly string name = "bz" + Guid.NewGuid().ToString("N").Substring(0, 12);

        public BucketStoreTests()
        {
            // Reads retry twice, 1 second apart; writes retry twice with no wait.
            object[] values = { 2, 1, 2, 0 };
            for (int i = 0; i < Keys.Length; i++)
            {
                Settings.Default[Keys[i]] = values[i];
            }
        }

        public void Dispose()
        {
            try
            {
                foreach (string bucket in new[] { name, name + "eu" })
                {
                    // A bucket the test already deleted, or never made, must not stop the settings
                    // from being restored.
                    try { store.DeleteBucket(bucket); } catch (ServerFaultException) { }
                }
            }
            finally
            {
                for (int i = 0; i < Keys.Length; i++)
                {
                    Settings.Default[Keys[i]] = saved[i];
                }
            }
        }

        [Fact]
        public void StoresListsReadsAndDeletesObjectsInS3Buckets()
        {
            store.CreateBucket(name);
            Assert.Equal("EU", ((Regions.S3Region)new BucketStore("S3RVER", "S3RVER", "EU").CreateBucket(name + "eu").Location).GetRegionCode());
            Assert.True(store.IsEmpty(name));
            store.ObjectWrite(name, "p/x/1", new byte[] { 1, 2, 3 });
            // A key with a space, '!' and parentheses checks that keys are escaped on the way out
            // and back.
            store.ObjectWrite(name, "p/x/2 a!(b)", new byte[] { 4 });
            store.ObjectWrite(name, "p/y/3", new byte[] { 5 });
            store.ObjectWrite(name, "q", new byte[] { 6 });
            Assert.False(store.IsEmpty(name));
            Assert.Equal(new byte[] { 4 }, store.ObjectRead(name, "p/x/2 a!(b)"));
            using (MemoryStream stream = new MemoryStream())
            {
                store.ObjectRead(name, "p/x/1", stream);
                Assert.Equal(new byte[] { 1, 2, 3 }, stream.ToArray());
            }
            // The first write keeps its bytes and then throws, yet the result must be 1,2,3
            // exactly once. So a retried read has to restart the target rather than append to it.
            using (MemoryStream stream = new FailsOnceStream())
            {
                store.ObjectRead(name, "p/x/1", stream);
                Assert.Equal(new byte[] { 1, 2, 3 }, stream.ToArray());
            }

            // Names come back relative to the prefix, and nested levels are included.
            Assert.Equal(new[] { "x/1", "x/2 a!(b)", "y/3" }, store.GetNameList(name, "p/"));
            // With "/" as delimiter, only the first level under the prefix is listed, once per
            // name.
            Assert.Equal(new[] { "x", "y" }, store.GetNameList(name, "p/", "/"));
            Assert.True(store.ObjectExists(name, "p/x/1"));
            // "p/x" exists only as a prefix, not as an object.
            Assert.False(store.ObjectExists(name, "p/x"));

            // A key ending in "/" deletes every object under it.
            store.ObjectDelete(name, "p/x/");
            Assert.Equal(new[] { "p/y/3", "q" }, store.GetNameList(name, ""));
            // 1005 keys are more than one listing page of 1000, so GetNameList must follow pages.
            // Padding to 4 digits makes the expected order match the store's sorted order.
            string[] many = Enumerable.Range(0, 1005).Select(i => i.ToString("D4")).ToArray();
            foreach (string key in many)
            {
                store.ObjectWrite(name, "m/" + key, new byte[] { 7 });
            }

            Assert.Equal(many, store.GetNameList(name, "m/"));
            store.DeleteBucket(name);
            Assert.Throws<ServerFaultException>(() => store.IsEmpty(name));
        }

        [Fact]
        public void FailuresBecomeServerFaultsAfterRetries()
        {
            store.CreateBucket(name);
            DateTime start = DateTime.Now;
            Assert.Contains("404", Assert.Throws<ServerFaultException>(() => store.ObjectRead(name, "missing")).Message);
            // Two read retries 1 second apart give at least 2 seconds before the fault.
            Assert.True(DateTime.Now - start >= TimeSpan.FromSeconds(2));

            // A wrong secret key must surface as a 403 fault.
            Assert.Contains("403", Assert.Throws<ServerFaultException>(() => new BucketStore("S3RVER", "wrong").GetBuckets()).Message);
            Assert.Throws<ArgumentException>(() => store.CreateBucket("Upper"));
        }

        // A download target whose first write breaks off the transfer after taking the bytes, as a lost connection would.
        private class FailsOnceStream : MemoryStream
        {
            private bool failed;

            public override void Write(byte[] buffer, int offset, int count)
            {
                base.Write(buffer, offset, count);
                if (!failed)
                {
                    failed = true;
                    throw new System.Net.WebException("connection lost");
                }
            }
        }
    }
}
