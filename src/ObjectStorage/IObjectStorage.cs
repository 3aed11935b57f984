/*
 * An object storage contract: it lists, creates, deletes and empty-checks buckets, lists object
 * names by prefix with an optional delimiter, and checks, writes, reads into an array or a stream,
 * and deletes objects by bucket and key.
 */
namespace ObjectStorage
{
    using System.IO;
    using Buckets2;

    public interface IObjectStorage
    {
        IBucket[] GetBuckets();
        IBucket CreateBucket(string bucketName);
        void DeleteBucket(string bucketName);
        bool IsEmpty(string bucketName);
        string[] GetNameList(string bucketName, string prefix);
        string[] GetNameList(string bucketName, string prefix, string delimiter);
        bool ObjectExists(string bucketName, string key);
        void ObjectWrite(string bucketName, string key, byte[] data);
        byte[] ObjectRead(string bucketName, string key);
        void ObjectRead(string bucketName, string key, Stream output);
        void ObjectDelete(string bucketName, string key);
    }
}
