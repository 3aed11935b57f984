using App.Items;
using Containers2;
using DriveItems;
using FileCatalog;
using Keys;
using Lookup;
using Projects;

namespace Xml.Nodes
{
    public static class NodeFactory
    {
        /// <summary>
        /// Anything other than Folder or DataBlock becomes a DriveItem. The node is added to the
        /// parent before it is returned.
        /// </summary>
        public static IProjectItem CreateNode(IContainer2 parent, ObjectKey key)
        {
            IProjectItem node;
            switch (key.GetObjectType())
            {
                case ChildLookupMode.Folder:
                    node = new BucketFolderItem(key);
                    break;
                case ChildLookupMode.DataBlock:
                    node = new FileRecord(key);
                    break;
                default:
                    node = new DriveItem(key);
                    break;
            }
            parent.AddChild(node);
            return node;
        }
    }
}
