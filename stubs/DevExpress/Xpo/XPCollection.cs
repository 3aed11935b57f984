// Stand-in for DevExpress XPO (DevExpress.Xpo): the objects of a class that fit a criteria, or the many side of an association.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DevExpress.Data.Filtering;

namespace DevExpress.Xpo
{
    public class XPCollection<T> : IEnumerable<T> where T : XPObject
    {
        private readonly List<T> items;
        private readonly XPObject owner;
        private readonly PropertyInfo ownerProperty;

        public XPCollection(Session session) : this(session, (CriteriaOperator)null)
        {
        }

        public XPCollection(Session session, CriteriaOperator criteria)
        {
            // Items are loaded as soon as the collection is built, whereas DevExpress's
            // XPCollection loads lazily on first access.
            items = session.GetObjects<T>(criteria);
        }

        internal XPCollection(Session session, XPObject owner)
        {
            this.owner = owner;
            ownerProperty = typeof(T).GetProperties().First(property => property.PropertyType == owner.GetType());
            items = session.GetObjects<T>(null).Where(item => ownerProperty.GetValue(item, null) == owner).ToList();
        }

        public int Count
        {
            get { return items.Count; }
        }

        public T this[int index]
        {
            get { return items[index]; }
        }

        public int Add(T item)
        {
            if (owner != null)
            {
                ownerProperty.SetValue(item, owner, null);
            }
            if (!items.Contains(item))
            {
                items.Add(item);
            }
            return items.IndexOf(item);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
