using DevExpress.Xpo;

namespace PersistentObjects
{
    public class BucketRecord : XPObject
    {
        public BucketRecord(Session session) : base(session)
        {
        }

        public string Key { get; set; }

        public XPCollection<BucketFile> Files
        {
            // The collection is looked up by the name "Files", so renaming the property means
            // changing this string too.
            get { return GetCollection<BucketFile>("Files"); }
        }
    }
}
