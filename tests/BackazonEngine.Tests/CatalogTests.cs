using System;
using System.IO;
using System.Text;
using App.Blocks;
using App.Blocks.Object;
using App.FileStorage;
using App.Serialization;
using FileCatalog;
using Locations;
using Lookup;
using ObjectStorage;
using Storage.Caching;
using Xunit;

namespace BackazonEngine.Tests
{
    public class CatalogTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "cat" + Guid.NewGuid().ToString("N"));
        private readonly string file;

        public CatalogTests()
        {
            Directory.CreateDirectory(Path.Combine(root, "sub"));
            file = Path.Combine(root, "sub", "secret-name.txt");
            File.WriteAllText(file, "hello catalog");
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        private static Storage.StorageCan Can(IObjectStorage store)
        {
            return new BucketCache(store).GetOrCreateBucket("catalog-test").GetOrCreateCan("machine");
        }

        private FileRecord Record(IObjectStorage store, DateTime synced)
        {
            var record = FileRecord.CreateRecord(Can(store), file);
            record.GetMetadata().CreatedUtc = synced;
            record.SaveMetadata();
            return record;
        }

        private void AssertFound(FileRecord record, IObjectStorage store)
        {
            var found = FileRecord.FindLatest(Can(store), file);
            var info = new FileInfo(file);
            Assert.Equal(record.ItemKey.GetPrimaryId(), found.ItemKey.GetPrimaryId());
            Assert.Equal("secret-name.txt", found.Name);
            Assert.Equal(info.Length, found.Size);
            Assert.Equal(info.CreationTime, found.CreatedOn);
            Assert.Equal(info.LastWriteTime, found.ModifiedOn);
            Assert.Equal(Environment.MachineName, found.GetMetadata().Owner);
            Assert.Equal(file, found.BuildFullPath());
        }

        [Fact]
        public void RecordsFindsLatestDeletesOtherVersionsInEncipheredStore()
        {
            using (var store = new FileBucketStore(Path.Combine(root, "store")))
            {
                AssertFound(Record(store, DateTime.UtcNow), store);
                AssertFound(Record(store, DateTime.UtcNow.AddHours(1)), store);
                FileRecord.FindLatest(Can(store), file).DeleteOtherVersions();
                var latest = FileRecord.FindLatest(Can(store), file);
                string copy = Path.Combine(root, "copy.txt");
                File.WriteAllText(copy, "hello catalog");
                latest.VerifyFileAgainstMetadata(copy);
                Assert.Equal(new FileInfo(file).LastWriteTime, File.GetLastWriteTime(copy), TimeSpan.FromMilliseconds(1));
                File.WriteAllText(copy, "hello");
                Assert.Contains("does not match", Assert.Throws<ArgumentException>(() => latest.VerifyFileAgainstMetadata(copy)).Message);
                Assert.Single(latest.Parent.GetChildren("secret-name.txt", ChildLookupMode.DataBlock));

                var latin = Encoding.GetEncoding(28591);
                foreach (var path in Directory.GetFiles(Path.Combine(root, "store"), "*", SearchOption.AllDirectories))
                {
                    string bytes = latin.GetString(File.ReadAllBytes(path));
                    Assert.DoesNotContain("secret-name", bytes);
                    Assert.DoesNotContain(latin.GetString(Encoding.Unicode.GetBytes("secret-name")), bytes);
                }

                string remote = "/catalog-test/machine" + root;
                var location = new ItemLocation(latest);
                Assert.Equal(new[] { file, root + "/sub/", remote + "/sub/secret-name.txt" },
                    new[] { location.GetPath(), location.GetDirectory(), location.GetFullPath() });
                location = new ItemLocation(latest.Parent);
                Assert.Equal(new[] { root + "/sub/", root + "/", remote + "/sub/" },
                    new[] { location.GetPath(), location.GetDirectory(), location.GetFullPath() });
                string top = "/" + root.Split('/')[1] + "/";
                location = new ItemLocation(latest.Parent.Parent.Parent);
                Assert.Equal(new[] { "/", top, top, "/catalog-test/machine" + top },
                    new[] { location.GetDrive(), location.GetPath(), location.GetDirectory(), location.GetFullPath() });

                var cache = new BucketCache(store);
                cache.GetOrCreateBucket("catalog-test").Delete();
                Assert.Null(cache.FindBucket("catalog-test"));
                Assert.Empty(new BucketCache(store).GetAllBuckets());
            }
        }

        [Fact]
        public void ResolveParentFolderRefusesBadPaths()
        {
            using (var store = new FileBucketStore(Path.Combine(root, "store")))
            {
                var can = Can(store);
                Assert.Equal("can", Assert.Throws<ArgumentNullException>(() => FileRecord.ResolveParentFolder(null, file)).ParamName);
                Assert.Equal("path", Assert.Throws<ArgumentNullException>(() => FileRecord.ResolveParentFolder(can, null)).ParamName);
                Func<string, string> refusal = path => Assert.Throws<ArgumentException>(() => FileRecord.ResolveParentFolder(can, path)).Message;
                Assert.Equal(new[] { "path", "Relative paths are not supported", "fullPath cannot end with a directory separator", "path" },
                    new[] { refusal("  "), refusal("sub/a.txt"), refusal(root + "/"), refusal("/a.txt") });
            }
        }

        private static byte[] Written<T>(Talrinia.DataBlock.BlockReaderWriter<T> serializer, T obj) where T : Blocks.IBlockHeader
        {
            var stream = new MemoryStream();
            serializer.Write(stream, obj);
            return stream.ToArray();
        }

        [Fact]
        public void BlockSerializersRoundTripAndRefuseWrongBlocks()
        {
            var header = new ObjectHeaderBlock { ObjectId = Guid.NewGuid(), CrateName = "c", CanName = "n", ContentType = "t", ETag = "e" };
            var read = new ObjectHeaderBlock();
            new BlockStorage.DataBlockSerializer().Read(new MemoryStream(Written(new BlockStorage.DataBlockSerializer(), header)), read);
            Assert.Equal(header.ObjectId + "cnte", read.ObjectId + read.CrateName + read.CanName + read.ContentType + read.ETag);
            byte[] chunk = Written(new ObjectBlockSerializer(), new BlockDescriptor { PrimaryData = new byte[] { 1, 2 } });
            var block = new BlockDescriptor();
            new ObjectBlockSerializer().Read(new MemoryStream(chunk), block);
            Assert.Equal(new byte[] { 1, 2 }, block.PrimaryData);
            Assert.Throws<InvalidDataException>(() => new BlockStorage.DataBlockSerializer().Read(new MemoryStream(chunk), read));
            chunk[4] = 2;
            Assert.Throws<InvalidDataException>(() => new ObjectBlockSerializer().Read(new MemoryStream(chunk), block));
        }
    }
}
