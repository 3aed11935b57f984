namespace BackazonEngine.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Text;
    using App.FileStorage;
    using fz;
    using ga;
    using Xunit;

    public class FileBucketStoreTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "fbs-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }

        private static byte[] Bytes(string text)
        {
            return Encoding.UTF8.GetBytes(text);
        }

        private static string[] Sorted(string[] names)
        {
            return names.OrderBy(name => name, StringComparer.Ordinal).ToArray();
        }

        [Fact]
        public void KeepsBucketsAndObjectsInItsFolder()
        {
            using (var store = new FileBucketStore(folder))
            {
                store.CreateBucket("crate-one");
                Assert.Equal("crate-two", store.CreateBucket("crate-two").Name);
                Assert.Equal(new[] { "crate-one", "crate-two" }, Sorted(store.GetBuckets().Select(b => b.Name).ToArray()));
                Assert.True(store.IsEmpty("crate-one"));

                store.ObjectWrite("crate-one", "can/a/1", Bytes("first"));
                store.ObjectWrite("crate-one", "can/a/2", Bytes("second"));
                store.ObjectWrite("crate-one", "can/b", Bytes("third"));
                store.ObjectWrite("crate-one", "other", Bytes("fourth"));
                store.ObjectWrite("crate-one", "can/a/1", Bytes("rewritten"));
                Assert.False(store.IsEmpty("crate-one"));

                Assert.Equal("rewritten", Encoding.UTF8.GetString(store.ObjectRead("crate-one", "can/a/1")));
                using (var output = new MemoryStream())
                {
                    store.ObjectRead("crate-one", "can/a/2", output);
                    Assert.Equal("second", Encoding.UTF8.GetString(output.ToArray()));
                }

                Assert.Equal(new[] { "a/1", "a/2", "b" }, Sorted(store.GetNameList("crate-one", "can/")));
                Assert.Equal(new[] { "a", "b" }, Sorted(store.GetNameList("crate-one", "can/", "/")));
                Assert.Empty(store.GetNameList("crate-two", "can/"));
                Assert.True(store.ObjectExists("crate-one", "can/b"));
                Assert.False(store.ObjectExists("crate-one", "can/c"));
                Assert.False(store.ObjectExists("crate-two", "can/b"));

                store.ObjectDelete("crate-one", "can/a/");
                Assert.Equal(new[] { "b" }, store.GetNameList("crate-one", "can/"));
                Assert.True(store.ObjectExists("crate-one", "other"));

                Assert.Equal(2, Directory.GetDirectories(folder).Length);
                store.DeleteBucket("crate-one");
                Assert.Equal(new[] { "crate-two" }, store.GetBuckets().Select(b => b.Name).ToArray());
                Assert.Single(Directory.GetDirectories(folder));
                Assert.False(store.ObjectExists("crate-one", "other"));
            }
        }

        [Fact]
        public void AnotherStoreOnTheFolderSeesWhatWasWritten()
        {
            using (var first = new FileBucketStore(folder))
            {
                first.ObjectWrite("shared-crate", "key", Bytes("old"));
                using (var second = new FileBucketStore(folder))
                {
                    second.ObjectWrite("shared-crate", "key", Bytes("new"));
                    second.ObjectWrite("shared-crate", "more", Bytes("more"));
                }
                Assert.Equal("new", Encoding.UTF8.GetString(first.ObjectRead("shared-crate", "key")));
                Assert.Equal(new[] { "key", "more" }, Sorted(first.GetNameList("shared-crate", "")));
            }
            using (var reopened = new FileBucketStore(folder))
            {
                Assert.Equal(new[] { "shared-crate" }, reopened.GetBuckets().Select(b => b.Name).ToArray());
                Assert.Equal("more", Encoding.UTF8.GetString(reopened.ObjectRead("shared-crate", "more")));
            }
        }

        [Fact]
        public void MissingKeyOrBucketThrowsTheStoresExceptions()
        {
            using (var store = new FileBucketStore(folder))
            {
                store.CreateBucket("known-crate");
                Assert.Throws<ObjectNotFoundException>(() => store.ObjectRead("known-crate", "absent"));
                Assert.Throws<ObjectNotFoundException>(() => store.ObjectRead("known-crate", "absent", new MemoryStream()));
                var missing = Assert.Throws<LicensingException>(() => store.IsEmpty("unknown-crate"));
                Assert.Equal("Bucket (unknown-crate) does not exist", missing.Message);
                Assert.Throws<LicensingException>(() => store.DeleteBucket("unknown-crate"));
            }
        }
    }
}
