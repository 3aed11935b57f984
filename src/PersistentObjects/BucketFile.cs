using DevExpress.Xpo;

namespace PersistentObjects
{
    /// <summary>
    /// Persisted through XPO, pairing a stored object key with its bucket record.
    /// </summary>
    public class BucketFile : XPObject
    {
        public BucketFile(Session session) : base(session)
        {
        }

        public string ObjectKey { get; set; }

        public BucketRecord Bucket { get; set; }
    }
}
