using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using App.Display;
using App.Exceptions2;
using App.Validation2;
using Buckets;
using Buckets2;
using ObjectStorage;
using PersistentObjects;

namespace App.FileStorage
{
    /// <summary>
    /// Object storage on local disk. Bucket and file records live in a database inside the storage
    /// folder. Each object's bytes live in a file under a per-bucket folder, named from the record
    /// Oid.
    /// </summary>
    public class FileBucketStore : IObjectStorage, IDisposable
    {
        private string storageFolder;
        private IDisposable[] disposableObjects;
        private ThreadSafeDataLayer dataLayer;

        public FileBucketStore(string folderForStorage)
        {
            // A trailing separator is ensured, so names can later be joined to the folder by plain
            // concatenation.
            storageFolder = (!folderForStorage.EndsWith(Path.DirectorySeparatorChar.ToString()) ?
                folderForStorage + Path.DirectorySeparatorChar :
                folderForStorage);
            if (!Directory.Exists(storageFolder))
            {
                Directory.CreateDirectory(storageFolder);
            }
            string connectionString = ConnectionStringFactory.GetConnectionString(GetDataStorePath());
            var xpDictionary = new ReflectionDictionary();
            // Registers this assembly's persistent classes so the schema can be created for them.
            xpDictionary.GetDataStoreSchema(new Assembly[1]
            {
                typeof (FileBucketStore).Assembly
            });
            // DatabaseAndSchema creates the database and tables when missing. disposableObjects
            // receives provider resources that Dispose releases.
            var connectionProvider = XpoDefault.GetConnectionProvider(connectionString, AutoCreateOption.DatabaseAndSchema, out disposableObjects);
            // Every method opens its own UnitOfWork over this one shared thread-safe layer.
            dataLayer = new ThreadSafeDataLayer(xpDictionary, connectionProvider, new Assembly[0]);
        }

        private string GetDataStorePath()
        {
            return storageFolder + NativeLoader.DecodeBase64Unicode("QgBhAGMAawBhAHoAbwBuAEQAYQB0AGEAUwB0AG8AcgBlAC4AcwBkAGYA");
        }

        public IBucket[] GetBuckets()
        {
            // Creation time comes from each bucket's folder. A missing folder does not throw here;
            // it just yields DirectoryInfo's default time.
            BucketDisplayName displayName = new BucketDisplayName(storageFolder);
            List<BucketInfo> list = new List<BucketInfo>();
            using (UnitOfWork uow = new UnitOfWork(dataLayer, new IDisposable[0]))
            {
                foreach (BucketRecord bucketRecord in new XPCollection<BucketRecord>(uow))
                {
                    DirectoryInfo directoryInfo = new DirectoryInfo(GetBucketFolder(bucketRecord));
                    list.Add(new BucketInfo(bucketRecord.Key, displayName, directoryInfo.CreationTime));
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Repeatable: an existing record is reused and a missing folder is recreated. Calling
        /// twice returns the same bucket.
        /// </summary>
        public IBucket CreateBucket(string name)
        {
            NameValidator.ValidateBucketName(name);
            using (UnitOfWork uow = new UnitOfWork(dataLayer, new IDisposable[0]))
            {
                BucketRecord bucketRecord = FindBucket(uow, name);
                if (bucketRecord == null)
                {
                    bucketRecord = new BucketRecord(uow);
                    bucketRecord.Key = name;
                    uow.CommitChanges();
                }
                DirectoryInfo directoryInfo = new DirectoryInfo(GetBucketFolder(bucketRecord));
                if (!directoryInfo.Exists)
                {
                    directoryInfo.Create();
                }
                // Refresh so CreationTime reflects a folder created just above.
                directoryInfo.Refresh();
                BucketDisplayName displayName = new BucketDisplayName(storageFolder);
                return new BucketInfo(name, displayName, directoryInfo.CreationTime);
            }
        }

        /// <summary>
        /// The folder is removed recursively before the record is deleted. GetBucket throws if the
        /// bucket has no record.
        /// </summary>
        public void DeleteBucket(string name)
        {
            NameValidator.ValidateBucketName(name);
            using (UnitOfWork unitOfWork = new UnitOfWork(dataLayer, new IDisposable[0]))
            {
                BucketRecord bucketRecord = GetBucket(unitOfWork, name);
                DirectoryInfo directoryInfo = new DirectoryInfo(GetBucketFolder(bucketRecord));
                if (directoryInfo.Exists)
                {
                    directoryInfo.Delete(true);
                }
                bucketRecord.Delete();
                unitOfWork.CommitChanges();
            }
        }

        public bool IsEmpty(string name)
        {
            NameValidator.ValidateBucketName(name);
            using (UnitOfWork unitOfWork = new UnitOfWork(dataLayer, new IDisposable[0]))
            {
                BucketRecord bucketRecord = GetBucket(unitOfWork, name);
                return bucketRecord.Files.Count == 0;
            }
        }

        /// <summary>
        /// Returns every key under the prefix with the prefix stripped. Prefix "a/" and key "a/b/c"
        /// give "b/c".
        /// </summary>
        public string[] GetNameList(string bucketName, string namePrefix)
        {
            NameValidator.ValidateBucketName(bucketName);
            NameValidator.ValidateKeyPrefix(namePrefix);
            using (UnitOfWork unitOfWork = new UnitOfWork(dataLayer, new IDisposable[0]))
            {
                XPCollection<BucketFile> collection = FindFiles(unitOfWork, bucketName, namePrefix);
                List<string> list = new List<string>();
                foreach (BucketFile bucketFile in collection)
                {
                    list.Add(bucketFile.ObjectKey.Substring(namePrefix.Length));
                }
                return list.ToArray();
            }
        }

        /// <summary>
        /// Returns only the next level under the prefix. Each name is cut at the first delimiter
        /// after the prefix, and duplicates are dropped. Prefix "a/", delimiter "/", keys "a/b/c"
        /// and "a/b/d" give one "b".
        /// </summary>
        public string[] GetNameList(string bucketName, string namePrefix, string delimiter)
        {
            NameValidator.ValidateBucketName(bucketName);
            NameValidator.ValidateKeyPrefix(namePrefix);
            using (UnitOfWork unitOfWork = new UnitOfWork(dataLayer, new IDisposable[0]))
            {
                XPCollection<BucketFile> collection = FindFiles(unitOfWork, bucketName, namePrefix);
                List<string> list = new List<string>();
                foreach (BucketFile bucketFile in collection)
                {
                    // A key equal to the prefix itself yields no name.
                    if (bucketFile.ObjectKey.Length > namePrefix.Length)
                    {
                        int delimiterIndex = bucketFile.ObjectKey.IndexOf(delimiter, namePrefix.Length);
                        string name = delimiterIndex == -1 ?
                            bucketFile.ObjectKey.Substring(namePrefix.Length) :
                            bucketFile.ObjectKey.Substring(namePrefix.Length, delimiterIndex - namePrefix.Length);
                        if (!list.Contains(name))
                        {
                            list.Add(name);
                        }
                    }
                }
                return list.ToArray();
            }
        }

        public bool ObjectExists(string bucketName, string name)
        {
            NameValidator.ValidateBucketName(bucketName);
            NameValidator.ValidateObjectKey(name);
            return FindFile(bucketName, name) != null;
        }

        /// <summary>
        /// The record is committed before any bytes are written, because the file path is built
        /// from the Oid that commit assigns.
        /// </summary>
        public void ObjectWrite(string bucketName, string name, byte[] dataBytes)
        {
            NameValidator.ValidateBucketName(bucketName);
            NameValidator.ValidateObjectKey(name);
            string filePath;
            using (var uow = new UnitOfWork(dataLayer, new IDisposable[0]))
            {
                var bucketRecord = FindBucket(uow, bucketName);
                // Writing into a bucket with no record creates the record implicitly.
                if (bucketRecord == null)
                {
                    bucketRecord = new BucketRecord(uow);
                    bucketRecord.Key = bucketName;
                }
                // An existing record for the key is reused, so rewriting a key replaces its file
                // instead of adding a second record.
                var bucketFile = bucketRecord.Files.FirstOrDefault(file => file.ObjectKey == name) ?? new BucketFile(uow);
                bucketFile.ObjectKey = name;
                bucketRecord.Files.Add(bucketFile);
                uow.CommitChanges();
                filePath = GetFilePath(bucketFile);
            }
            string directoryName = Path.GetDirectoryName(filePath);
            if (!Directory.Exists(directoryName))
            {
                Directory.CreateDirectory(directoryName);
            }
            // FileMode.Create truncates earlier content. The file holds the key as a
            // length-prefixed string, then the raw bytes; readers check that key first.
            var stream = new FileStream(filePath, FileMode.Create, FileAccess.Write);
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write(name);
                writer.Write(dataBytes);
            }
        }

        public byte[] ObjectRead(string bucketName, string name)
        {
            NameValidator.ValidateBucketName(bucketName);
            NameValidator.ValidateObjectKey(name);
            // Throws ObjectNotFoundException when no record matches. The returned Oid is not
            // needed.
            GetFileId(bucketName, name);
            string path = GetFilePath(FindFile(bucketName, name));
            // A record whose data file is gone is also reported as not found.
            EnsureFileExists(bucketName, name, path);
            var stream = new FileStream(path, FileMode.Open, FileAccess.Read);
            using (var reader = new BinaryReader(stream))
            {
                VerifyEmbeddedKey(path, reader, name);
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    byte[] buffer = new byte[16384];
                    int count;
                    while ((count = reader.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        memoryStream.Write(buffer, 0, count);
                    }
                    // Trimming Capacity to Length makes GetBuffer return an array holding exactly
                    // the object bytes.
                    memoryStream.Capacity = (int)memoryStream.Length;
                    return memoryStream.GetBuffer();
                }
            }
        }

        /// <summary>
        /// Streams the same bytes into the caller's stream without buffering them. The destination
        /// is left open.
        /// </summary>
        public void ObjectRead(string bucketName, string name, Stream destinationStream)
        {
            NameValidator.ValidateBucketName(bucketName);
            NameValidator.ValidateObjectKey(name);
            GetFileId(bucketName, name);
            string path = GetFilePath(FindFile(bucketName, name));
            EnsureFileExists(bucketName, name, path);
            var stream = new FileStream(path, FileMode.Open, FileAccess.Read);
            using (var reader = new BinaryReader(stream))
            {
                VerifyEmbeddedKey(path, reader, name);
                byte[] buffer = new byte[16384];
                int count;
                while ((count = reader.Read(buffer, 0, buffer.Length)) > 0)
                {
                    destinationStream.Write(buffer, 0, count);
                }
            }
        }

        /// <summary>
        /// The name is treated as a prefix, so every matching key is deleted. Files go first, then
        /// all records in one commit.
        /// </summary>
        public void ObjectDelete(string bucketName, string name)
        {
            NameValidator.ValidateBucketName(bucketName);
            NameValidator.ValidateKeyPrefix(name);
            using (UnitOfWork uow = new UnitOfWork(dataLayer, new IDisposable[0]))
            {
                var xPCollection = FindFiles(uow, bucketName, name);
                foreach (BucketFile bucketFile in xPCollection)
                {
                    string path = GetFilePath(bucketFile);
                    // Missing data files are skipped so their records can still be removed.
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                }
                uow.Delete(xPCollection);
                uow.CommitChanges();
            }
        }

        /// <summary>
        /// Rejects a data file whose embedded key differs from the requested one.
        /// </summary>
        private static void VerifyEmbeddedKey(string filePath, BinaryReader reader, string name)
        {
            string text = reader.ReadString();
            if (text != name)
            {
                throw new OperationException(string.Format(NativeLoader.DecodeBase64Unicode("RQBtAGIAZQBkAGQAZQBkACAAbwBiAGoAZQBjAHQAIABrAGUAeQAgACgAewAwAH0AKQAgAGkAcwAgAG4AbwB0ACAAdABoAGUAIABzAGEAbQBlACAAYQBzACAAdABoAGUAIAByAGUAcQB1AGUAcwB0AGUAZAAgAG8AYgBqAGUAYwB0ACAAawBlAHkAIAAoAHsAMQB9ACkAIABpAG4AIABmAGkAbABlADoAIAB7ADIAfQA="), text, name, filePath));
            }
        }

        /// <summary>
        /// The path combines the bucket folder with the record's Oid.
        /// </summary>
        private string GetFilePath(BucketFile objectIndex)
        {
            return string.Format(NativeLoader.DecodeBase64Unicode("ewAwAH0AZAB7ADEAOgBEADYAfQAuAGQAYQB0AA=="), GetBucketFolder(objectIndex.Bucket), objectIndex.Oid);
        }

        /// <summary>
        /// The folder name derives from the bucket record's Oid, not from the bucket name.
        /// </summary>
        private string GetBucketFolder(BucketRecord bucketIndex)
        {
            return string.Format(NativeLoader.DecodeBase64Unicode("ewAwAH0AYgB7ADEAOgBEADYAfQB7ADIAfQA="), storageFolder, bucketIndex.Oid, Path.DirectorySeparatorChar);
        }

        private static void EnsureFileExists(string bucketName, string name, string dataFilePath)
        {
            if (!File.Exists(dataFilePath))
            {
                throw new ObjectNotFoundException(string.Format(NativeLoader.DecodeBase64Unicode("TwBiAGoAZQBjAHQAIABrAGUAeQAgACgAewAwAH0AKQAgAGQAbwBlAHMAIABuAG8AdAAgAGUAeABpAHMAdAAgAGkAbgAgAGIAdQBjAGsAZQB0ACAAKAB7ADEAfQApAA=="), name, bucketName));
            }
        }

        /// <summary>
        /// Returns the first record matching bucket and key, or null.
        /// </summary>
        private BucketFile FindFile(string bucketName, string name)
        {
            using (UnitOfWork uow = new UnitOfWork(dataLayer, new IDisposable[0]))
            {
                var value = CriteriaOperator.Parse(NativeLoader.DecodeBase64Unicode("QgB1AGMAawBlAHQALgBCAHUAYwBrAGUAdABOAGEAbQBlACAAPQAgAD8AIABBAE4ARAAgAE8AYgBqAGUAYwB0AEsAZQB5ACAAPQAgAD8A"), bucketName, name);
                var xPCollection = new XPCollection<BucketFile>(uow, value);
                if (xPCollection.Count == 0)
                {
                    return null;
                }
                return xPCollection[0];
            }
        }

        private int GetFileId(string bucketName, string name)
        {
            BucketFile bucketFile = FindFile(bucketName, name);
            if (bucketFile == null)
            {
                throw new ObjectNotFoundException(string.Format(NativeLoader.DecodeBase64Unicode("TwBiAGoAZQBjAHQAIABrAGUAeQAgACgAewAwAH0AKQAgAGQAbwBlAHMAIABuAG8AdAAgAGUAeABpAHMAdAAgAGkAbgAgAGIAdQBjAGsAZQB0ACAAKAB7ADEAfQApAA=="), name, bucketName));
            }
            return bucketFile.Oid;
        }

        /// <summary>
        /// Results are bound to the caller's unit of work and are used only while it is open.
        /// </summary>
        private static XPCollection<BucketFile> FindFiles(UnitOfWork unitOfWork, string bucketName,
            string namePrefix)
        {
            var bucketName1 = new BinaryOperator(NativeLoader.DecodeBase64Unicode("QgB1AGMAawBlAHQALgBCAHUAYwBrAGUAdABOAGEAbQBlAA=="), bucketName);
            var sBytes = NativeLoader.DecodeBase64Unicode("");
            var value = NativeLoader.DecodeBase64Unicode("JQA=");
            var right = new BinaryOperator(sBytes, namePrefix + value, BinaryOperatorType.Like);
            var criteria = CriteriaOperator.And(bucketName1, right);
            return new XPCollection<BucketFile>(unitOfWork, criteria);
        }

        /// <summary>
        /// Returns the first matching record or null. CreateBucket and ObjectWrite create a record
        /// on null.
        /// </summary>
        private static BucketRecord FindBucket(UnitOfWork unitOfWork, string bucketName)
        {
            var criteria = new BinaryOperator(NativeLoader.DecodeBase64Unicode(""), bucketName);
            var xPCollection = new XPCollection<BucketRecord>(unitOfWork, criteria);
            if (xPCollection.Count == 0)
            {
                return null;
            }
            return xPCollection[0];
        }

        /// <summary>
        /// Same lookup as FindBucket, but a missing bucket throws.
        /// </summary>
        private static BucketRecord GetBucket(UnitOfWork unitOfWork, string bucketName)
        {
            BucketRecord bucketRecord = FindBucket(unitOfWork, bucketName);
            if (bucketRecord == null)
            {
                throw new LicensingException(string.Format(NativeLoader.DecodeBase64Unicode("W."), bucketName));
            }
            return bucketRecord;
        }

        /// <summary>
        /// The data layer is disposed before the provider resources it was built on.
        /// </summary>
        public void Dispose()
        {
            if (dataLayer != null)
            {
                dataLayer.Dispose();
            }
            if (disposableObjects != null)
            {
                foreach (IDisposable disposable in disposableObjects)
                {
                    disposable.Dispose();
                }
            }
        }
    }
}
