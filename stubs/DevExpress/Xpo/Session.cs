// Stand-in for DevExpress XPO (DevExpress.Xpo): loads persistent objects from the data store and commits their changes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml;
using DevExpress.Data.Filtering;

namespace DevExpress.Xpo
{
    public class Session : IDisposable
    {
        private readonly ThreadSafeDataLayer dataLayer;
        private readonly IDisposable[] disposeOnDisconnect;
        private readonly Dictionary<string, XPObject> loaded = new Dictionary<string, XPObject>();
        private Dictionary<string, XmlElement> rows;

        public Session(ThreadSafeDataLayer layer, params IDisposable[] disposeOnDisconnect)
        {
            dataLayer = layer;
            this.disposeOnDisconnect = disposeOnDisconnect;
        }

        internal List<XPObject> Objects { get; } = new List<XPObject>();

        internal List<T> GetObjects<T>(CriteriaOperator criteria) where T : XPObject
        {
            // Store rows are read on the first query and reused until CommitChanges, so writes by
            // other sessions in between go unseen. Each DevExpress XPO collection load queries the
            // data store.
            if (rows == null)
            {
                rows = Index(dataLayer.DataStore.Read());
            }
            return rows.Values.Where(row => row.Name == typeof(T).FullName).Select(row => (T)Load(typeof(T), row))
                .Where(item => !item.IsDeleted && (criteria == null || criteria.Fit(item))).ToList();
        }

        public void Delete(IEnumerable objects)
        {
            foreach (XPObject item in objects)
            {
                item.Delete();
            }
        }

        public void CommitChanges()
        {
            dataLayer.DataStore.Update(document =>
            {
                XmlElement root = document.DocumentElement;
                Dictionary<string, XmlElement> stored = Index(document);
                int nextOid = int.Parse(root.GetAttribute("NextOid"), CultureInfo.InvariantCulture);
                foreach (XPObject item in Objects.Where(item => item.Oid == 0 && !item.IsDeleted))
                {
                    item.Oid = nextOid++;
                    loaded[Key(item.Oid)] = item;
                }
                foreach (XPObject item in Objects.Where(item => item.Oid != 0))
                {
                    XmlElement row;
                    stored.TryGetValue(Key(item.Oid), out row);
                    if (item.IsDeleted)
                    {
                        row?.ParentNode.RemoveChild(row);
                        continue;
                    }
                    XmlElement newRow = Row(document, item);
                    if (newRow.OuterXml == item.Saved)
                    {
                        continue;
                    }
                    if (row == null)
                    {
                        root.AppendChild(newRow);
                    }
                    else
                    {
                        root.ReplaceChild(newRow, row);
                    }
                    item.Saved = newRow.OuterXml;
                }
                root.SetAttribute("NextOid", nextOid.ToString(CultureInfo.InvariantCulture));
            });
            rows = null;
        }

        private XPObject Load(Type type, XmlElement row)
        {
            XPObject item;
            string oid = row.GetAttribute("Oid");
            if (loaded.TryGetValue(oid, out item))
            {
                return item;
            }
            item = (XPObject)Activator.CreateInstance(type, this);
            item.Oid = int.Parse(oid, CultureInfo.InvariantCulture);
            loaded[oid] = item;
            foreach (PropertyInfo member in dataLayer.Dictionary.GetMembers(type).Where(member => row.HasAttribute(member.Name)))
            {
                string value = row.GetAttribute(member.Name);
                XmlElement target;
                member.SetValue(item, !typeof(XPObject).IsAssignableFrom(member.PropertyType) ?
                    Convert.ChangeType(value, member.PropertyType, CultureInfo.InvariantCulture) :
                    rows.TryGetValue(value, out target) ? Load(member.PropertyType, target) : null, null);
            }
            item.Saved = Row(row.OwnerDocument, item).OuterXml;
            return item;
        }

        private XmlElement Row(XmlDocument document, XPObject item)
        {
            XmlElement row = document.CreateElement(item.GetType().FullName);
            row.SetAttribute("Oid", Key(item.Oid));
            foreach (PropertyInfo member in dataLayer.Dictionary.GetMembers(item.GetType()))
            {
                object value = member.GetValue(item, null);
                if (value != null)
                {
                    row.SetAttribute(member.Name, value is XPObject ?
                        Key(((XPObject)value).Oid) :
                        Convert.ToString(value, CultureInfo.InvariantCulture));
                }
            }
            return row;
        }

        private static Dictionary<string, XmlElement> Index(XmlDocument document)
        {
            return document.DocumentElement.ChildNodes.OfType<XmlElement>().ToDictionary(row => row.GetAttribute("Oid"));
        }

        private static string Key(int oid)
        {
            return oid.ToString(CultureInfo.InvariantCulture);
        }

        public void Dispose()
        {
            foreach (IDisposable disposable in disposeOnDisconnect)
            {
                disposable.Dispose();
            }
        }
    }

    /// <summary>
    /// UnitOfWork adds nothing here, and a plain Session also writes changes and deletes only at
    /// CommitChanges. In DevExpress XPO, a Session outside a transaction writes each save or delete
    /// at once, and only a UnitOfWork holds them until CommitChanges.
    /// </summary>
    public class UnitOfWork : Session
    {
        public UnitOfWork(ThreadSafeDataLayer layer, params IDisposable[] disposeOnDisconnect) : base(layer, disposeOnDisconnect)
        {
        }
    }
}
