/*
 * Implements object storage on an S3 connection that is created once per instance and shared by
 * every request. Each public method validates its names, builds one of the nested request objects
 * and calls Execute. Execute retries through the RetryingRequest base, using read or write retry
 * settings from application settings, and the method then reads its result back from that request
 * object. A WebException that escapes a request is rethrown inside a ServerFaultException, so
 * callers see one fault type. Compound operations chain requests in order, for example listing
 * objects, deleting each one and then deleting the bucket.
 */
namespace Storage.Buckets
{
    public class BucketStore : ObjectStorage.IObjectStorage
    {
        /// <summary>
        /// Shared by all nested requests; each request only borrows it and none of them disposes
        /// it.
        /// </summary>
        private Storage.Rest.S3Connection connection;

        /// <summary>
        /// Region given to buckets this store creates; it is built from the constructor's location,
        /// which may be null.
        /// </summary>
        private Regions.S3Region region;

        /// <summary>
        /// Passes a null location on to the S3Region built by the full constructor.
        /// </summary>
        public BucketStore(string accessKeyId, string secretAccessKey) : 
                this(accessKeyId, secretAccessKey, null)
        {
        }

        public BucketStore(string accessKeyId, string secretAccessKey, string location)
        {
            connection = new Storage.Rest.S3Connection(accessKeyId, secretAccessKey, false);
            region = new Regions.S3Region(location);
        }

        /// <summary>
        /// Returns only buckets whose names are entirely lower case, and looks up each one's region
        /// with a separate request (see BucketListing).
        /// </summary>
        public Buckets2.IBucket[] GetBuckets()
        {
            try
            {
                BucketStore.BucketListing listing = new BucketStore.BucketListing(connection);
                listing.Execute();
                
                // The list is assigned inside ExecuteAttempt, so it has to be read after Execute
                // returns.
                return listing.GetBucketList();
            }
            catch (System.Net.WebException ex)
            {
                throw new ServerFaults.ServerFaultException(ex);
            }
        }

        /// <summary>
        /// Validation runs before the try, so an invalid name throws the validator's exception
        /// rather than a ServerFaultException.
        /// </summary>
        public Buckets2.IBucket CreateBucket(string bucketName)
        {
            App.Validation2.NameValidator.ValidateBucketName(bucketName);
            try
            {
                // This call goes straight to the connection rather than through a retrying
                // request, so a single failure surfaces as a fault; the response is disposed
                // unread.
                using (connection.CreateBucket(bucketName, region.GetRegionCode(), null))
                {
                    // The returned creation time is the local clock at this call, not a value
                    // reported by the server.
                    return new global::Buckets.BucketInfo(bucketName, region, System.DateTime.Now);
                }
            }
            catch (System.Net.WebException ex)
            {
                throw new ServerFaults.ServerFaultException(ex);
            }
        }

        /// <summary>
        /// Empties the bucket first and then removes it; the bucket deletion runs only after every
        /// listed object has been deleted.
        /// </summary>
        public void DeleteBucket(string bucketName)
        {
            App.Validation2.NameValidator.ValidateBucketName(bucketName);
            try
            {
                // No prefix, delimiter or limit is given, so maxToReturn is 0 here, as it is for
                // every listing built without an explicit count.
                BucketStore.ObjectListing listing = new BucketStore.ObjectListing(connection, bucketName);
                listing.Execute();
                BucketStore.ObjectDeletion deletion;
                foreach (Storage.Objects.ObjectSummary summary in listing.GetObjects())
                {
                    // Each key gets its own request with its own retries; an exception partway
                    // through stops the loop, leaving the remaining objects and the bucket in
                    // place.
                    deletion = new BucketStore.ObjectDeletion(connection, bucketName, summary.GetKey());
                    deletion.Execute();
                }

                // S3 rejects deleting a bucket that still holds objects, which is why this step
                // comes last.
                BucketStore.BucketDeletion bucketDeletion = new BucketStore.BucketDeletion(connection, bucketName);
                bucketDeletion.Execute();
            }
            catch (System.Net.WebException ex)
            {
                throw new ServerFaults.ServerFaultException(ex);
            }
        }

        public bool IsEmpty(string bucketName)
        {
            App.Validation2.NameValidator.ValidateBucketName(bucketName);
            try
            {
                // Asks for at most one key, since a single listed object already proves the bucket
                // is not empty.
                BucketStore.ObjectListing listing = new BucketStore.ObjectListing(connection, bucketName, 1);
                listing.Execute();
                return listing.GetObjects().Count == 0;
            }
            catch (System.Net.WebException ex)
            {
                throw new ServerFaults.ServerFaultException(ex);
            }
        }

        /// <summary>
        /// Returns the key of every object under prefix with the prefix cut off; for prefix "logs/"
        /// the key "logs/2/a.txt" becomes "2/a.txt".
        /// </summary>
        public string[] GetNameList(string bucketName, string prefix)
        {
            App.Validation2.NameValidator.ValidateBucketName(bucketName);
            App.Validation2.NameValidator.ValidateKeyPrefix(prefix);
            BucketStore.ObjectListing listing;
            System.Collections.Generic.List<string> names;
            string[] result;
            try
            {
                listing = new BucketStore.ObjectListing(connection, bucketName, prefix);
                listing.Execute();
                names = new System.Collections.Generic.List<string>();
                foreach (Storage.Objects.ObjectSummary summary in listing.GetObjects())
                {
                    // The listing was requested with this prefix, so each key starts with it and
                    // Substring(prefix.Length) removes exactly that part; prefix must therefore be
                    // non-null here.
                    names.Add(summary.GetKey().Substring(prefix.Length));
                }

                result = names.ToArray();
            }
            catch (System.Net.WebException ex)
            {
                throw new ServerFaults.ServerFaultException(ex);
            }

            return result;
        }

        /// <summary>
        /// Returns the names one level below prefix, taken from the listing's common prefixes
        /// rather than its objects, so keys sitting directly under prefix are not included.
        /// </summary>
        public string[] GetNameList(string bucketName, string prefix, string delimiter)
        {
            App.Validation2.NameValidator.ValidateBucketName(bucketName);
            App.Validation2.NameValidator.ValidateKeyPrefix(prefix);
            App.Validation2.NameValidator.ValidateCanName(delimiter);
            BucketStore.ObjectListing listing;
            System.Collections.Generic.List<string> names;
            string[] result;
            try
            {
                listing = new BucketStore.ObjectListing(connection, bucketName, prefix, delimiter);
                listing.Execute();
                names = new System.Collections.Generic.List<string>();
                foreach (Xml.Prefixes.NamePrefix commonPrefix in listing.GetCommonPrefixes())
                {
                    // Cuts off the leading prefix and exactly one trailing character, which is the
                    // delimiter when it is one character long: prefix "a/", delimiter "/" and
                    // common prefix "a/b/" give Substring(2, 4 - 2 - 1), which is "b".
                    names.Add(commonPrefix.GetPrefix().Substring(prefix.Length, commonPrefix.GetPrefix().Length - prefix.Length - 1));
                }

                result = names.ToArray();
            }
            catch (System.Net.WebException ex)
            {
                throw new ServerFaults.ServerFaultException(ex);
            }

            return result;
        }

        /// <summary>
        /// Lists with the key itself as the prefix and then looks for an exact match, because a
        /// prefix listing also returns longer keys: for "a" it may return both "a" and "ab".
        /// </summary>
        public bool ObjectExists(string bucketName, string objectKey)
        {
            App.Validation2.NameValidator.ValidateBucketName(bucketName);
            App.Validation2.NameValidator.ValidateObjectKey(objectKey);
            BucketStore.ObjectListing listing;
            bool exists = false;
            try
            {
                listing = new BucketStore.ObjectListing(connection, bucketName, objectKey);
                listing.Execute();
                foreach (Storage.Objects.ObjectSummary summary in listing.GetObjects())
                {
                    // C# string equality is ordinal, so a key that differs only by case does not
                    // count as a match.
                    if (summary.GetKey() == objectKey)
                    {
                        exists = true;
                        break;
                    }
                }
            }
            catch (System.Net.WebException ex)
            {
                throw new ServerFaults.ServerFaultException(ex);
            }

            return exists;
        }

        /// <summary>
        /// Logs the size, bucket and key before uploading, so the entry is written even when the
        /// upload later fails.
        /// </summary>
        public void ObjectWrite(string bucketName, string objectKey, byte[] data)
        {
            App.Validation2.NameValidator.ValidateBucketName(bucketName);
            App.Validation2.NameValidator.ValidateObjectKey(objectKey);
            try
            {
                // The blob wraps data with a null second argument; the length of its GetData is
                // the byte count logged below.
                BinaryPayloads.MetadataBlob blob = new BinaryPayloads.MetadataBlob(data, null);
                string source = NativeLoader.DecodeBase64Unicode("RQBuAGcAaQBuAGUA");
                System.Diagnostics.TraceEventType eventType = System.Diagnostics.TraceEventType.Information;
                // Event IDs 1001 to 1003 mark the start of a write, a buffered read and a streamed
                // read; the nested requests log their own entries under 1004 to 1011.
                int eventId = 1001;
                string format = NativeLoader.DecodeBase64Unicode("VwByAGkAdABpAG4AZwAgAHsAMAA6AE4AMAB9ACAAYgB5AHQAZQBzACAAdABvACAAewAxAH0AOgB7ADIAfQA=");
                BucketStore.ObjectUpload upload;
                object[] args = new object[3];
                args[0] = blob.GetData().Length;
                args[1] = bucketName;
                args[2] = objectKey;
                Tracing.TraceLogger.LogEventWithArgs(source, eventType, eventId, format, args);
                // The upload uses the write retry count and interval.
                upload = new BucketStore.ObjectUpload(connection, bucketName, objectKey, blob);
                upload.Execute();
            }
            catch (System.Net.WebException ex)
            {
                throw new ServerFaults.ServerFaultException(ex);
            }
        }

        /// <summary>
        /// Buffers the whole object in memory and returns its bytes; the stream overload writes
        /// into a caller's stream instead.
        /// </summary>
        public byte[] ObjectRead(string bucketName, string objectKey)
        {
            App.Validation2.NameValidator.ValidateBucketName(bucketName);
            App.Validation2.NameValidator.ValidateObjectKey(objectKey);
            string source = NativeLoader.DecodeBase64Unicode("RQBuAGcAaQBuAGUA");
            System.Diagnostics.TraceEventType eventType = System.Diagnostics.TraceEventType.Information;
            int eventId = 1002;
            string format = NativeLoader.DecodeBase64Unicode("UgBlAGEAZABpAG4AZwAgAHsAMAB9ADoAewAxAH0A");
            BucketStore.ObjectDownload download;
            byte[] result;
            
            object[] args = new object[2];
            args[0] = bucketName;
            args[1] = objectKey;
            // Logged once before the try, as on the write path, so a caller's read is recorded
            // once no matter how many retries follow.
            Tracing.TraceLogger.LogEventWithArgs(source, eventType, eventId, format, args);
            try
            {
                download = new BucketStore.ObjectDownload(connection, bucketName, objectKey);
                download.Execute();
                // GetDownloadedObject holds the content from the last successful attempt.
                result = download.GetDownloadedObject().GetData();
            }
            catch (System.Net.WebException ex)
            {
                throw new ServerFaults.ServerFaultException(ex);
            }

            return result;
        }

        /// <summary>
        /// Copies the object into targetStream starting at its current position; the stream is
        /// neither closed nor flushed here, so the caller keeps ownership of it.
        /// </summary>
        public void ObjectRead(string bucketName, string objectKey, System.IO.Stream targetStream)
        {
            App.Validation2.NameValidator.ValidateBucketName(bucketName);
            App.Validation2.NameValidator.ValidateObjectKey(objectKey);
            string source = NativeLoader.DecodeBase64Unicode("RQBuAGcAaQBuAGUA");
            System.Diagnostics.TraceEventType eventType = System.Diagnostics.TraceEventType.Information;
            int eventId = 1003;
            string format = NativeLoader.DecodeBase64Unicode("UgBlAGEAZABpAG4AZwAgAHsAMAB9ADoAewAxAH0A");
            BucketStore.ObjectStreamDownload download;
            
            object[] args = new object[2];
            args[0] = bucketName;
            args[1] = objectKey;
            Tracing.TraceLogger.LogEventWithArgs(source, eventType, eventId, format, args);
            try
            {
                // The constructor records targetStream.Position, so a seekable stream must already
                // be where writing should begin.
                download = new BucketStore.ObjectStreamDownload(connection, bucketName, objectKey, targetStream);
                download.Execute();
            }
            catch (System.Net.WebException ex)
            {
                throw new ServerFaults.ServerFaultException(ex);
            }
        }

        /// <summary>
        /// Deletes every object whose key starts with objectKey, not only an exact match: for "a",
        /// both "a" and "ab" are removed. This is why the key is validated as a prefix.
        /// </summary>
        public void ObjectDelete(string bucketName, string objectKey)
        {
            App.Validation2.NameValidator.ValidateBucketName(bucketName);
            App.Validation2.NameValidator.ValidateKeyPrefix(objectKey);
            try
            {
                BucketStore.ObjectListing listing = new BucketStore.ObjectListing(connection, bucketName, objectKey);
                listing.Execute();
                BucketStore.ObjectDeletion deletion;
                foreach (Storage.Objects.ObjectSummary summary in listing.GetObjects())
                {
                    deletion = new BucketStore.ObjectDeletion(connection, bucketName, summary.GetKey());
                    // Each deletion retries on its own; a fault stops the loop, and the deletions
                    // made before it stay done.
                    deletion.Execute();
                }
            }
            catch (System.Net.WebException ex)
            {
                throw new ServerFaults.ServerFaultException(ex);
            }
        }

        /// <summary>
        /// Streams one object into a caller's stream, using the read retry settings and restarting
        /// from the recorded start position on each attempt.
        /// </summary>
        private class ObjectStreamDownload : Storage.Rest.RetryingRequest
        {
            private Storage.Rest.S3Connection connection;

            private string bucketName;

            private string objectKey;

            private System.IO.Stream targetStream;

            /// <summary>
            /// Position of a seekable stream when the request was built; it is 0 and unused for a
            /// stream that cannot seek.
            /// </summary>
            private long startPosition;

            public ObjectStreamDownload(Storage.Rest.S3Connection authConnection, string bucketName, string objectKey, System.IO.Stream targetStream) :
                    base(Talrinia.Properties.Settings.Default.DataStoreReadRetryCount, Talrinia.Properties.Settings.Default.DataStoreReadRetryIntervalInSeconds)
            {
                connection = authConnection;
                this.bucketName = bucketName;
                this.objectKey = objectKey;
                this.targetStream = targetStream;
                startPosition = targetStream.CanSeek ? targetStream.Position : 0;
            }

            protected override void ExecuteAttempt()
            {
                // Rewinding lets a retry overwrite bytes that a failed attempt already wrote; a
                // stream that cannot seek is not rewound, so such bytes stay in it.
                if (targetStream.CanSeek)
                {
                    targetStream.Position = startPosition;
                }
                using (System.Net.WebResponse response = connection.GetObjectResponse(bucketName, objectKey, null))
                {
                    using (System.IO.Stream responseStream = response.GetResponseStream())
                    {
                        int bytesRead;
                        // Copies in 16 KB chunks until Read returns 0 at the end of the response.
                        byte[] buffer = new byte[16384];
                        while ((bytesRead = responseStream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            targetStream.Write(buffer, 0, bytesRead);
                        }
                    }
                }
            }

            /// <summary>
            /// Base logging runs first, then an entry with the attempt number, bucket and key is
            /// written under event 1006.
            /// </summary>
            protected override void LogFailure()
            {
                base.LogFailure();
                string source = NativeLoader.DecodeBase64Unicode("RQBuAGcAaQBuAGUA");
                System.Diagnostics.TraceEventType eventType = System.Diagnostics.TraceEventType.Information;
                int eventId = 1006;
                string format = NativeLoader.DecodeBase64Unicode("UgBlAHQAcgB5ACAAewAwAH0AOgAgAFIAZQBhAGQAaQBuAGcAIABvAGIAagBlAGMAdAA6ACAAewAxAH0AIAA6ACAAewAyAH0A");
                object[] args = new object[3] { GetAttempt(), bucketName, objectKey };
                Tracing.TraceLogger.LogEventWithArgs(source, eventType, eventId, format, args);
            }
        }

        /// <summary>
        /// Puts one object, resending the same payload on each attempt under the write retry
        /// settings.
        /// </summary>
        private class ObjectUpload : Storage.Rest.RetryingRequest
        {
            private Storage.Rest.S3Connection connection;

            private string bucketName;

            private string objectKey;

            private BinaryPayloads.MetadataBlob payload;

            public ObjectUpload(Storage.Rest.S3Connection authConnection, string bucketName, string objectKey, BinaryPayloads.MetadataBlob s3ObjectToWrite) : 
                    base(Talrinia.Properties.Settings.Default.DataStoreWriteRetryCount, Talrinia.Properties.Settings.Default.DataStoreWriteRetryIntervalInSeconds)
            {
                connection = authConnection;
                this.bucketName = bucketName;
                this.objectKey = objectKey;
                payload = s3ObjectToWrite;
            }

            protected override void ExecuteAttempt()
            {
                // Only success matters here, so the response is disposed at once without being
                // read.
                using (connection.PutObject(bucketName, objectKey, payload, null))
                {
                }
            }

            /// <summary>
            /// Logs the attempt number, byte count, bucket and key under event 1004.
            /// </summary>
            protected override void LogFailure()
            {
                base.LogFailure();
                string source = NativeLoader.DecodeBase64Unicode("RQBuAGcAaQBuAGUA");
                System.Diagnostics.TraceEventType eventType = System.Diagnostics.TraceEventType.Information;
                int eventId = 1004;
                string format = NativeLoader.DecodeBase64Unicode("UgBlAHQAcgB5ACAAewAwAH0AOgAgAFcAcgBpAHQAaQBuAGcAIAB7ADEAOgBOADAAfQAgAGIAeQB0AGUAcwAgAHQAbwAgAHsAMgB9ADoAewAzAH0A");
                object[] args = new object[4]
                    { GetAttempt(), payload.GetData().Length, bucketName, objectKey };
                Tracing.TraceLogger.LogEventWithArgs(source, eventType, eventId, format, args);
            }
        }

        /// <summary>
        /// Performs one listing call and keeps its results on the object; the public constructors
        /// choose which of limit, prefix and delimiter are set and default the rest to 0 or null.
        /// </summary>
        private class ObjectListing : Storage.Rest.RetryingRequest
        {
            private Storage.Rest.S3Connection connection;

            private string bucketName;

            private int maxToReturn;

            private string objectKeyPrefix;

            private string delimiter;

            /// <summary>
            /// Null until an attempt completes; callers cast its entries to ObjectSummary.
            /// </summary>
            private System.Collections.ArrayList objects;

            /// <summary>
            /// Null until an attempt completes; callers read its entries as NamePrefix.
            /// </summary>
            private System.Collections.ArrayList commonPrefixes;

            public ObjectListing(Storage.Rest.S3Connection authConnection, string bucketName) : this(authConnection, bucketName, 0, null, null)
            {
            }

            public ObjectListing(Storage.Rest.S3Connection authConnection, string bucketName, int maxToReturn) : 
                    this(authConnection, bucketName, maxToReturn, null, null)
            {
            }

            public ObjectListing(Storage.Rest.S3Connection authConnection, string bucketName, string objectKeyPrefix) : 
                    this(authConnection, bucketName, 0, objectKeyPrefix, null)
            {
            }

            public ObjectListing(Storage.Rest.S3Connection authConnection, string bucketName, string objectKeyPrefix, string delimiter) : 
                    this(authConnection, bucketName, 0, objectKeyPrefix, delimiter)
            {
            }

            private ObjectListing(Storage.Rest.S3Connection authConnection, string bucketName, int maxToReturn, string objectKeyPrefix, string delimiter) : 
                    base(Talrinia.Properties.Settings.Default.DataStoreReadRetryCount, Talrinia.Properties.Settings.Default.DataStoreReadRetryIntervalInSeconds)
            {
                connection = authConnection;
                this.bucketName = bucketName;
                this.maxToReturn = maxToReturn;
                this.objectKeyPrefix = objectKeyPrefix;
                this.delimiter = delimiter;
            }

            /// <summary>
            /// Both lists are copied out before the result is disposed; a later successful attempt
            /// replaces them.
            /// </summary>
            protected override void ExecuteAttempt()
            {
                using (Storage.Results.ObjectListingResult result = connection.ListBucket(bucketName, objectKeyPrefix, null, maxToReturn, delimiter, null))
                {
                    objects = result.GetContents();
                    commonPrefixes = result.GetCommonPrefixes();
                }
            }

            /// <summary>
            /// Logs event 1008 with the attempt number and bucket.
            /// </summary>
            protected override void LogFailure()
            {
                base.LogFailure();
                string source = NativeLoader.DecodeBase64Unicode("RQBuAGcAaQBuAGUA");
                System.Diagnostics.TraceEventType eventType = System.Diagnostics.TraceEventType.Information;
                int eventId = 1008;
                string format = NativeLoader.DecodeBase64Unicode("UgBlAHQAcgB5ACAAewAwAH0AOgAgAFIAZQBhAGQAaQBuAGcAIABsAGkAcwB0ADoAIAB7ADEAfQA=");
                object[] args = new object[2] { GetAttempt(), bucketName };
                Tracing.TraceLogger.LogEventWithArgs(source, eventType, eventId, format, args);
            }

            public System.Collections.ArrayList GetObjects()
            {
                return objects;
            }

            public System.Collections.ArrayList GetCommonPrefixes()
            {
                return commonPrefixes;
            }
        }

        /// <summary>
        /// Deletes one key under the write retry settings.
        /// </summary>
        private class ObjectDeletion : Storage.Rest.RetryingRequest
        {
            private Storage.Rest.S3Connection connection;

            private string bucketName;

            private string objectKey;

            public ObjectDeletion(Storage.Rest.S3Connection authConnection, string bucketName, string objectKey) : 
                    base(Talrinia.Properties.Settings.Default.DataStoreWriteRetryCount, Talrinia.Properties.Settings.Default.DataStoreWriteRetryIntervalInSeconds)
            {
                connection = authConnection;
                this.bucketName = bucketName;
                this.objectKey = objectKey;
            }

            protected override void ExecuteAttempt()
            {
                // The response is disposed unread.
                using (connection.DeleteObject(bucketName, objectKey, null))
                {
                }
            }

            protected override void LogFailure()
            {
                base.LogFailure();
                string source = NativeLoader.DecodeBase64Unicode("RQBuAGcAaQBuAGUA");
                System.Diagnostics.TraceEventType eventType = System.Diagnostics.TraceEventType.Information;
                int eventId = 1007;
                string format = NativeLoader.DecodeBase64Unicode("UgBlAHQAcgB5ACAAewAwAH0AOgAgAEQAZQBsAGUAdABpAG4AZwAgAG8AYgBqAGUAYwB0ADoAIAB7ADEAfQA6AHsAMgB9AA==");
                object[] args = new object[3] { GetAttempt(), bucketName, objectKey };
                Tracing.TraceLogger.LogEventWithArgs(source, eventType, eventId, format, args);
            }
        }

        /// <summary>
        /// Reads one object fully into a MetadataBlob, using the read retry settings.
        /// </summary>
        private class ObjectDownload : Storage.Rest.RetryingRequest
        {
            private Storage.Rest.S3Connection connection;

            private string bucketName;

            private string objectKey;

            private BinaryPayloads.MetadataBlob downloadedObject;

            public ObjectDownload(Storage.Rest.S3Connection authConnection, string bucketName, string objectKey) : 
                    base(Talrinia.Properties.Settings.Default.DataStoreReadRetryCount, Talrinia.Properties.Settings.Default.DataStoreReadRetryIntervalInSeconds)
            {
                connection = authConnection;
                this.bucketName = bucketName;
                this.objectKey = objectKey;
            }

            protected override void ExecuteAttempt()
            {
                using (ResponseMetadata.MetadataResponse response = connection.GetObject(bucketName, objectKey, null))
                {
                    // The content is taken before the response is disposed; a later successful
                    // attempt replaces it.
                    downloadedObject = response.GetContent();
                }
            }

            protected override void LogFailure()
            {
                base.LogFailure();
                string source = NativeLoader.DecodeBase64Unicode("RQBuAGcAaQBuAGUA");
                System.Diagnostics.TraceEventType eventType = System.Diagnostics.TraceEventType.Information;
                int eventId = 1005;
                string format = NativeLoader.DecodeBase64Unicode("UgBlAHQAcgB5ACAAewAwAH0AOgAgAFIAZQBhAGQAaQBuAGcAIAB7ADEAfQA6AHsAMgB9AA==");
                object[] args = new object[3]
                    { GetAttempt(), bucketName, objectKey };
                Tracing.TraceLogger.LogEventWithArgs(source, eventType, eventId, format, args);
            }

            /// <summary>
            /// Null until an attempt has completed.
            /// </summary>
            public BinaryPayloads.MetadataBlob GetDownloadedObject()
            {
                return downloadedObject;
            }
        }

        /// <summary>
        /// Lists all buckets and resolves each one's region inside the same attempt, so a failed
        /// location lookup fails the attempt and the whole listing is retried.
        /// </summary>
        private class BucketListing : Storage.Rest.RetryingRequest
        {
            private Storage.Rest.S3Connection connection;

            private Buckets2.IBucket[] buckets;

            public BucketListing(Storage.Rest.S3Connection authConnection) : 
                    base(Talrinia.Properties.Settings.Default.DataStoreReadRetryCount, Talrinia.Properties.Settings.Default.DataStoreReadRetryIntervalInSeconds)
            {
                connection = authConnection;
            }

            protected override void ExecuteAttempt()
            {
                using (XmlResponses.XmlQueryResponse response = connection.ListAllMyBuckets(null))
                {
                    System.Collections.Generic.List<Buckets2.IBucket> bucketList = new System.Collections.Generic.List<Buckets2.IBucket>();
                    // Entries are typed as SnapshotInfo here, and only their name and creation
                    // date are used.
                    foreach (Snapshots.SnapshotInfo entry in response.Entries())
                    {
                        // Keeps only names that are already entirely lower case: "mybucket" is
                        // kept and "MyBucket" is skipped.
                        if (entry.GetName() == entry.GetName().ToLower())
                        {
                            bucketList.Add(new global::Buckets.BucketInfo(entry.GetName(), GetBucketRegion(entry.GetName()), entry.GetCreationDate()));
                        }
                    }

                    // Assigned only after every entry has been processed, so a failed attempt
                    // leaves the previous value in place.
                    buckets = bucketList.ToArray();
                }
            }

            /// <summary>
            /// Makes one GetBucketLocation request per bucket and logs the raw location text at
            /// Verbose level under event 1011.
            /// </summary>
            private Regions.S3Region GetBucketRegion(string bucketName)
            {
                using (XmlResponses2.XmlTextResponse response = connection.GetBucketLocation(bucketName))
                {
                    string source = NativeLoader.DecodeBase64Unicode("RQBuAGcAaQBuAGUA");
                    System.Diagnostics.TraceEventType eventType = System.Diagnostics.TraceEventType.Verbose;
                    int eventId = 1011;
                    string format = NativeLoader.DecodeBase64Unicode("UgBlAGEAZAAgAGwAbwBjAGEAdABpAG8AbgAgACgAewAwAH0AKQAgAGYAcgBvAG0AIABiAHUAYwBrAGUAdAAgACgAewAxAH0AKQA=");
                    object[] args = new object[2];
                    args[0] = response.GetText();
                    args[1] = bucketName;
                    Tracing.TraceLogger.LogEventWithArgs(source, eventType, eventId, format, args);
                    // Null and empty text are both treated as a null location, the same as a store
                    // built without one.
                    if (response.GetText() == null || response.GetText() == string.Empty)
                    {
                        return new Regions.S3Region(null);
                    }

                    return new Regions.S3Region(response.GetText());
                }
            }

            protected override void LogFailure()
            {
                base.LogFailure();
                string source = NativeLoader.DecodeBase64Unicode("RQBuAGcAaQBuAGUA");
                System.Diagnostics.TraceEventType eventType = System.Diagnostics.TraceEventType.Information;
                int eventId = 1009;
                string format = NativeLoader.DecodeBase64Unicode("UgBlAHQAcgB5ACAAewAwAH0AOgAgAEcAZQB0AHQAaQBuAGcAIABiAHUAYwBrAGUAdAAgAGwAaQBzAHQA");
                object[] args = new object[1] { GetAttempt() };
                Tracing.TraceLogger.LogEventWithArgs(source, eventType, eventId, format, args);
            }

            /// <summary>
            /// Null until an attempt has completed.
            /// </summary>
            public Buckets2.IBucket[] GetBucketList()
            {
                return buckets;
            }
        }

        /// <summary>
        /// Deletes a bucket under the write retry settings; DeleteBucket runs it only after
        /// emptying the bucket.
        /// </summary>
        private class BucketDeletion : Storage.Rest.RetryingRequest
        {
            private Storage.Rest.S3Connection connection;

            private string bucketName;

            public BucketDeletion(Storage.Rest.S3Connection authConnection, string bucketName) : 
                    base(Talrinia.Properties.Settings.Default.DataStoreWriteRetryCount, Talrinia.Properties.Settings.Default.DataStoreWriteRetryIntervalInSeconds)
            {
                connection = authConnection;
                this.bucketName = bucketName;
            }

            protected override void ExecuteAttempt()
            {
                using (connection.DeleteBucket(bucketName, null))
                {
                }
            }

            protected override void LogFailure()
            {
                base.LogFailure();
                string source = NativeLoader.DecodeBase64Unicode("RQBuAGcAaQBuAGUA");
                System.Diagnostics.TraceEventType eventType = System.Diagnostics.TraceEventType.Information;
                int eventId = 1010;
                string format = NativeLoader.DecodeBase64Unicode("UgBlAHQAcgB5ACAAewAwAH0AOgAgAEQAZQBsAGUAdABpAG4AZwAgAGIAdQBjAGsAZQB0ADoAIAB7ADEAfQA=");
                object[] args = new object[2] { GetAttempt(), bucketName };
                Tracing.TraceLogger.LogEventWithArgs(source, eventType, eventId, format, args);
            }
        }
    }
}
