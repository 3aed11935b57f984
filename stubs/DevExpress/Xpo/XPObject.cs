// Stand-in for DevExpress XPO (DevExpress.Xpo): a persistent object with an integer Oid given when first committed.
using System.Collections.Generic;

namespace DevExpress.Xpo
{
    public class XPObject
    {
        private readonly Dictionary<string, object> collections = new Dictionary<string, object>();

        public XPObject(Session session)
        {
            Session = session;
            session.Objects.Add(this);
        }

        public int Oid { get; internal set; }

        public Session Session { get; }

        internal bool IsDeleted { get; private set; }

        internal string Saved { get; set; }

        public void Delete()
        {
            IsDeleted = true;
        }

        protected XPCollection<T> GetCollection<T>(string propertyName) where T : XPObject
        {
            object collection;
            if (!collections.TryGetValue(propertyName, out collection))
            {
                collection = new XPCollection<T>(Session, this);
                collections[propertyName] = collection;
            }
            return (XPCollection<T>)collection;
        }
    }
}
