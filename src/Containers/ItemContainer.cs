using System;
using System.Collections.Generic;
using App.Items2;
using Containers2;
using Keys;
using Lookup;
using Projects;
using Xml.Nodes;

namespace Containers
{
    /// <summary>
    /// Container whose child list is loaded lazily from the data store on first access and then
    /// kept in memory.
    /// </summary>
    public abstract class ItemContainer : ItemBase, IContainer2
    {
        private List<IProjectItem> children;

        protected ItemContainer(ObjectKey itemKey) : base(itemKey)
        {
        }

        public IProjectItem[] GetChildren()
        {
            return GetChildList().ToArray();
        }

        public IProjectItem[] GetChildren(string name)
        {
            // Names are matched case-sensitively and ordinally. The result is an empty array when
            // nothing matches.
            return GetChildList().FindAll(child => child.Name == name).ToArray();
        }

        public IProjectItem[] GetChildren(string name, ChildLookupMode mode)
        {
            // Children with the same name but a different key object type are excluded.
            return GetChildList().FindAll(child => child.Name == name && child.ItemKey.GetObjectType() == mode).ToArray();
        }

        /// <summary>
        /// Creates and persists a new child only when nothing matches. Otherwise all matches are
        /// returned, which may be more than one.
        /// </summary>
        public IProjectItem[] GetChildrenOrCreate(string name, ChildLookupMode mode)
        {
            IProjectItem[] found = GetChildren(name, mode);
            if (found.Length == 0)
            {
                // The key is built from the parent can id, this container's id, the requested
                // type, a fresh Guid and the name.
                var key = new ObjectKey(new Guid(ParentCan.ItemKey.GetPrimaryId()), new Guid(ItemKey.GetPrimaryId()), mode, Guid.NewGuid(), name);
                IProjectItem child = NodeFactory.CreateNode(this, key);
                child.Create();
                found = new IProjectItem[] { child };
            }
            return found;
        }

        public void AddChild(IProjectItem child)
        {
            child.SetParent(this);
            GetChildList().Add(child);
            child.Deleted += new EventHandler(OnChildDeleted);
        }

        private void OnChildDeleted(object sender, EventArgs e)
        {
            // Keeps the cached list in step when a child is deleted.
            GetChildList().Remove(sender as IProjectItem);
        }

        private List<IProjectItem> GetChildList()
        {
            ThrowIfDisposed();
            // children is null until first access. After that the list is never reloaded from the
            // store.
            if (children == null)
            {
                EnsureLoaded();
                // children is assigned before the loop, so calls back into GetChildList during
                // node creation see this list instead of loading again.
                children = new List<IProjectItem>();
                string prefix = ObjectKey.BuildChildPrefix(new Guid(ParentCan.ItemKey.GetPrimaryId()), new Guid(ItemKey.GetPrimaryId()));
                foreach (string name in GetDataStore().GetNameList(ParentCrate.GetBucketName(), prefix))
                {
                    NodeFactory.CreateNode(this, ObjectKey.Parse(prefix + name));
                }
            }
            return children;
        }
    }
}
