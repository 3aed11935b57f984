namespace BackazonEngine.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using App.Limits;
    using App.Serialization;
    using App.Transfers;
    using Buffering;
    using Containers2;
    using FileCatalog;
    using Keys;
    using Storage;
    using Storage.Buckets;
    using Storage.Caching;
    using Talrinia.DataBlock;
    using Xunit;

    /// <summary>
    /// The collection shares the s3rver fixture, and xUnit does not run tests of one collection in
    /// parallel.
    /// </summary>
    [Collection("S3")]
    public class RestoreTests : IDisposable
    {
        /// <summary>
        /// A fixed write time lets restores be checked for their timestamp as well as their
        /// content.
        /// </summary>
        private static readonly DateTime Modified = new DateTime(2001, 2, 3, 4, 5, 6);
        /// <summary>
        /// xUnit makes a new instance per test, so each test gets its own folder, which Dispose
        /// removes.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "restore-" + Guid.NewGuid().ToString("N"));
        private readonly BucketStore store = new BucketStore("S3RVER", "S3RVER");
        private readonly StorageCan can;

        public RestoreTests()
        {
            can = new BucketCache(store).GetOrCreateBucket("restore-crate").GetOrCreateCan("can");
        }

        public void Dispose()
        {
            // Dropping the bucket lets the next test start from an empty one.
            store.DeleteBucket("restore-crate");
            if (Directory.Exists(root))
                Directory.Delete(root, true);
        }

        private string Src(params string[] parts)
        {
            return Path.Combine(root, "src", Path.Combine(parts));
        }

        // Stores a file as the backup runner does: its record, then its content in chunks through BufferedChannel.
        private FileRecord Backup(string path, byte[] content)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, content);
            // Set before the record is made, since AssertRestored expects this time back.
            File.SetLastWriteTime(path, Modified);
            FileRecord record = FileRecord.CreateRecord(can, path);
            int chunk = 0;
            // Each block the channel flushes becomes one object: the item prefix plus an
            // eight-digit chunk index, 00000000, 00000001 and so on.
            using (var channel = new BufferedChannel(SizeLimits.MaxAmazonObjectBytes(), data =>
                new ObjectReaderWriter<BlockDescriptor>(can, ObjectKey.BuildFileItemPrefix(record.ItemKey) + (chunk++).ToString("D8"), can.CreateCipher())
                    .Write(new BlockDescriptor { PrimaryData = data, SecondaryData = new byte[0] })))
            {
                channel.Write(content, 0, content.Length);
            }
            // Metadata is saved only after all chunks are written.
            record.SaveMetadata();
            return record;
        }

        private static void Restore(Projects.IProjectItem item, string target, bool overwrite, bool subfolders)
        {
            using (var downloader = new ItemDownloader(item, target, overwrite, subfolders))
            {
                downloader.Run();
            }
        }

        private static void AssertRestored(string path, byte[] content)
        {
            Assert.Equal(content, File.ReadAllBytes(path));
            Assert.Equal(Modified, File.GetLastWriteTime(path));
        }

        [Fact]
        public void FolderIsRestoredWithOrWithoutItsSubfolders()
        {
            // More files than the downloader's threads, one of them in two chunks.
            var files = Enumerable.Range(0, 10).ToDictionary(i => "f" + i + ".txt", i => new[] { (byte)i });
            // MaxAmazonObjectBytes + 10 bytes forces a second chunk of 10 bytes. The i % 251
            // pattern makes chunks differ, so a misordered restore fails.
            files["f0.txt"] = Enumerable.Range(0, SizeLimits.MaxAmazonObjectBytes() + 10).Select(i => (byte)(i % 251)).ToArray();
            byte[] c = new byte[0];
            foreach (var file in files)
            {
                Backup(Src("F", file.Key), file.Value);
            }
            // An empty file in subfolder S covers zero-length content and the subfolder option.
            Backup(Src("F", "S", "c.txt"), c);
            // Any file path inside F resolves to F itself.
            IContainer2 folder = FileRecord.ResolveParentFolder(can, Src("F", "f1.txt"));

            string all = Path.Combine(root, "all");
            // The folder is restored under its own name, as all/F/...
            Restore(folder, all, false, true);
            foreach (var file in files)
            {
                AssertRestored(Path.Combine(all, "F", file.Key), file.Value);
            }
            AssertRestored(Path.Combine(all, "F", "S", "c.txt"), c);

            string top = Path.Combine(root, "top");
            Restore(folder, top, false, false);
            // Without subfolders, only the top-level files come back and S is not created.
            Assert.Equal(files.Keys.OrderBy(n => n), Directory.GetFiles(Path.Combine(top, "F")).Select(Path.GetFileName).OrderBy(n => n));
            Assert.False(Directory.Exists(Path.Combine(top, "F", "S")));
        }

        [Fact]
        public void FileIsRestoredToItsPathButNotOverAnExistingOneUnlessAsked()
        {
            byte[] content = { 7, 8, 9 };
            Backup(Src("one.txt"), content);
            FileRecord record = FileRecord.FindLatest(can, Src("one.txt"));
            string target = Path.Combine(root, "restored.txt");

            Restore(record, target, false, false);
            AssertRestored(target, content);

            // A local change must survive a restore without overwrite.
            File.WriteAllText(target, "local");
            Restore(record, target, false, false);
            Assert.Equal("local", File.ReadAllText(target));
            Restore(record, target, true, false);
            AssertRestored(target, content);
        }

        [Fact]
        public void MissingChunkOrSizeMismatchFailsTheRun()
        {
            FileRecord missing = Backup(Src("gone.txt"), new byte[] { 1 });
            // Deleting chunk 0 of a one-byte file leaves no content to fetch.
            store.ObjectDelete("restore-crate", ObjectKey.BuildFileItemPrefix(missing.ItemKey) + 0.ToString("D8"));
            Assert.ThrowsAny<Exception>(() => Restore(missing, Path.Combine(root, "gone.txt"), true, false));

            FileRecord changed = Backup(Src("changed.txt"), new byte[] { 1, 2 });
            // The record now claims three bytes against the two stored.
            changed.GetMetadata().Length = 3;
            Assert.Throws<ArgumentException>(() => Restore(changed, Path.Combine(root, "changed.txt"), true, false));
        }
    }
}
