using System.IO;
using App.Containers;
using App.Entities;
using Containers2;
using Storage.Caching;
using Keys;
using ObjectStorage;
using Projects;
using Storage;

namespace App.Items2
{
    /// <summary>
    /// Base for project items. Create, load and Delete run through DoCreate, DoLoad and DoDelete
    /// after a disposal check.
    /// </summary>
    public abstract class ItemBase : DeletableObject, IProjectItem
    {
        private ObjectKey itemKey;
        private IContainer2 parent;
        private bool loaded;

        protected ItemBase(ObjectKey itemKey)
        {
            this.itemKey = itemKey;
        }

        public ObjectKey ItemKey
        {
            get { return itemKey; }
        }

        public string Name
        {
            get { return itemKey.GetName(); }
        }

        public IContainer2 Parent
        {
            get { return parent; }
        }

        public virtual StorageCan ParentCan
        {
            // SetParent must have been called first; with no parent this throws.
            get { return parent.ParentCan; }
        }

        public virtual Crate2 ParentCrate
        {
            get { return ParentCan.ParentCrate; }
        }

        public void SetParent(IContainer2 parent)
        {
            this.parent = parent;
        }

        public IObjectStorage GetDataStore()
        {
            return ParentCrate.GetDataStore();
        }

        public void Create()
        {
            ThrowIfDisposed();
            // A created item counts as loaded, so EnsureLoaded will not read back what was just
            // written.
            DoCreate();
            loaded = true;
        }

        protected void EnsureLoaded()
        {
            ThrowIfDisposed();
            if (!loaded)
            {
                // loaded is set only after DoLoad returns, so a failed load is attempted again on
                // the next call.
                DoLoad();
                loaded = true;
            }
        }

        public override void Delete()
        {
            ThrowIfDisposed();
            // Subclass cleanup runs first; if it throws, base.Delete is not reached.
            DoDelete();
            base.Delete();
        }

        protected abstract void DoCreate();

        protected abstract void DoLoad();

        protected abstract void DoDelete();

        protected void VerifyCrateName(string crateName)
        {
            // Crate names compare case-insensitively, while VerifyCanName compares can names
            // exactly.
            if (string.Compare(crateName, ParentCrate.GetBucketName(), true) != 0)
            {
                throw new ContainerException(ParentCan, string.Format("Item {0} belongs to crate {1}, not {2}", Name, crateName, ParentCrate.GetBucketName()));
            }
        }

        protected void VerifyCanName(string canName)
        {
            if (canName != ParentCan.Name)
            {
                throw new ContainerException(ParentCan, string.Format("Item {0} belongs to can {1}, not {2}", Name, canName, ParentCan.Name));
            }
        }

        public virtual string BuildFullPath()
        {
            return BuildParentPath() + Path.DirectorySeparatorChar + Name;
        }

        /// <summary>
        /// The parent must be an ItemBase, or the cast throws InvalidCastException. Paths build
        /// recursively, so parent path "x\a" with name "b" gives "x\a\b" on Windows.
        /// </summary>
        protected string BuildParentPath()
        {
            return ((ItemBase)parent).BuildFullPath();
        }
    }
}
