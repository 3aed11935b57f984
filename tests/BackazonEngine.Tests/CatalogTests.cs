using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using App.Blocks;
using App.Blocks.Object;
using App.Serialization;
using FileCatalog;
using Locations;
using Lookup;
using Storage.Buckets;
using Storage.Caching;
using Xunit;

namespace BackazonEngine.Tests
{
    [Collection("S3")]
    public class CatalogTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "cat" + Guid.NewGuid().ToString("N"));
        private readonly string file;
        private readonly BucketStore store = new BucketStore("S3RVER", "S3RVER");
        private readonly BucketCache cache;

        public CatalogTests()
        {
            Directory.CreateDirectory(Path.Combine(root, "sub"));
            // The name "secret-name" is searched for later in the raw stored objects and must
            // never appear.
            file = Path.Combine(root, "sub", "secret-name.txt");
            File.WriteAllText(file, "hello catalog");
            cache = new BucketCache(store);
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
            try { store.DeleteBucket("catalog-test"); } catch (ServerFaults.ServerFaultException) { }
        }

        private Storage.StorageCan Can()
        {
            return cache.GetOrCreateBucket("catalog-test").GetOrCreateCan("machine");
        }

        private FileRecord Record(DateTime synced)
        {
            var record = FileRecord.CreateRecord(Can(), file);
            // A later CreatedUtc makes this record the newer version for FindLatest.
            record.GetMetadata().CreatedUtc = synced;
            record.SaveMetadata();
            return record;
        }

        private void AssertFound(FileRecord record)
        {
            // Times are compared as local FileInfo values, and the owner as this machine's name.
            var found = FileRecord.FindLatest(Can(), file);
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
            // The second record is an hour newer, so FindLatest must switch to it.
            AssertFound(Record(DateTime.UtcNow));
            AssertFound(Record(DateTime.UtcNow.AddHours(1)));
            // After this, only one version may remain, as the Single check below confirms.
            FileRecord.FindLatest(Can(), file).DeleteOtherVersions();
            var latest = FileRecord.FindLatest(Can(), file);
            string copy = Path.Combine(root, "copy.txt");
            File.WriteAllText(copy, "hello catalog");
            // A matching copy passes and gets the recorded write time, to within 1 ms.
            latest.VerifyFileAgainstMetadata(copy);
            Assert.Equal(new FileInfo(file).LastWriteTime, File.GetLastWriteTime(copy), TimeSpan.FromMilliseconds(1));
            File.WriteAllText(copy, "hello");
            // Different content must be refused.
            Assert.Throws<ArgumentException>(() => latest.VerifyFileAgainstMetadata(copy));
            Assert.Single(latest.Parent.GetChildren("secret-name.txt", ChildLookupMode.DataBlock));
            var folder = (App.Items.BucketFolderItem)latest.Parent;
            Assert.Equal(DateTimeKind.Utc, folder.ModifiedAt().Kind);
            // Folder times are UTC and match the local directory.
            Assert.Equal(Directory.GetLastWriteTimeUtc(Path.GetDirectoryName(file)), folder.ModifiedAt());

            // ISO-8859-1 maps each byte to one character, so raw object bytes can be searched as
            // text.
            var latin = Encoding.GetEncoding(28591);
            foreach (var key in store.GetNameList("catalog-test", ""))
            {
                string bytes = latin.GetString(store.ObjectRead("catalog-test", key));
                Assert.DoesNotContain("secret-name", bytes);
                // Also checks the UTF-16LE form of the name.
                Assert.DoesNotContain(latin.GetString(Encoding.Unicode.GetBytes("secret-name")), bytes);
            }

            // The remote path is the bucket and can followed by the local root path.
            string remote = "/catalog-test/machine" + root;
            var location = new ItemLocation(latest);
            Assert.Equal(new[] { file, root + "/sub/", remote + "/sub/secret-name.txt" },
                new[] { location.GetPath(), location.GetDirectory(), location.GetFullPath() });
            location = new ItemLocation(latest.Parent);
            Assert.Equal(new[] { root + "/sub/", root + "/", remote + "/sub/" },
                new[] { location.GetPath(), location.GetDirectory(), location.GetFullPath() });
            // With a root such as /tmp/catX, top is "/tmp/".
            string top = "/" + root.Split('/')[1] + "/";
            location = new ItemLocation(latest.Parent.Parent.Parent);
            Assert.Equal(new[] { "/", top, top, "/catalog-test/machine" + top },
                new[] { location.GetDrive(), location.GetPath(), location.GetDirectory(), location.GetFullPath() });

            cache.GetOrCreateBucket("catalog-test").Delete();
            Assert.Null(cache.FindBucket("catalog-test"));
            Assert.Empty(cache.GetAllBuckets());
        }

        [Fact]
        public void ConcurrentRequestsForOneNewBucketMakeOneCrate()
        {
            // Each thread stores its bucket or its exception, so any failure also breaks the Same
            // check.
            var crates = new object[8];
            var threads = crates.Select((_, i) => new Thread(() =>
            {
                try { crates[i] = cache.GetOrCreateBucket("catalog-test"); } catch (Exception ex) { crates[i] = ex; }
            })).ToArray();
            foreach (var thread in threads) thread.Start();
            foreach (var thread in threads) thread.Join();
            Assert.All(crates, crate => Assert.Same(crates[0], crate));
            Assert.Single(cache.GetAllBuckets());
        }

        [Fact]
        public void ResolveParentFolderRefusesBadPaths()
        {
            var can = Can();
            Assert.Throws<ArgumentNullException>(() => FileRecord.ResolveParentFolder(null, file));
            Assert.Throws<ArgumentNullException>(() => FileRecord.ResolveParentFolder(can, null));
            // Refused: a blank path, a relative path, a folder path ending in "/", and a file
            // directly under "/".
            foreach (string path in new[] { "  ", "sub/a.txt", root + "/", "/a.txt" })
            {
                Assert.Throws<ArgumentException>(() => FileRecord.ResolveParentFolder(can, path));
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
            // A header written by the data-block serializer must read back field for field.
            new BlockStorage.DataBlockSerializer().Read(new MemoryStream(Written(new BlockStorage.DataBlockSerializer(), header)), read);
            Assert.Equal(header.ObjectId + "cnte", read.ObjectId + read.CrateName + read.CanName + read.ContentType + read.ETag);
            byte[] chunk = Written(new ObjectBlockSerializer(), new BlockDescriptor { PrimaryData = new byte[] { 1, 2 } });
            var block = new BlockDescriptor();
            new ObjectBlockSerializer().Read(new MemoryStream(chunk), block);
            Assert.Equal(new byte[] { 1, 2 }, block.PrimaryData);
            // The data-block reader must refuse bytes written by the object serializer.
            Assert.Throws<InvalidDataException>(() => new BlockStorage.DataBlockSerializer().Read(new MemoryStream(chunk), read));
            // Changing the single byte at offset 4 must be enough for the object reader to refuse
            // the chunk.
            chunk[4] = 2;
            Assert.Throws<InvalidDataException>(() => new ObjectBlockSerializer().Read(new MemoryStream(chunk), block));
        }
    }
}
