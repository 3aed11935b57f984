using System;
using System.Text;
using Lookup;

namespace Keys
{
    /// <summary>
    /// Key text is can id/parent id/hex UTF-8 name/type number/primary id, with guids in 32-digit N
    /// form.
    /// </summary>
    public class ObjectKey
    {
        private const string Separator = "/";
        private Guid canId;
        private Guid parentId;
        private ChildLookupMode objectType;
        private Guid primaryId;
        private string name;

        public ObjectKey(Guid canId, Guid parentId, ChildLookupMode objectType, Guid primaryId, string name)
        {
            this.canId = canId;
            this.parentId = parentId;
            this.objectType = objectType;
            this.primaryId = primaryId;
            this.name = name;
        }

        public static ObjectKey Parse(string text)
        {
            // Parse expects exactly that layout. Because the name segment is hex, a '/' inside the
            // name cannot split it.
            string[] parts = text.Split(Separator[0]);
            // Each byte takes two hex digits, so a 6-digit segment yields 3 bytes.
            byte[] nameBytes = new byte[parts[2].Length / 2];
            for (int i = 0; i < nameBytes.Length; i++)
            {
                nameBytes[i] = Convert.ToByte(parts[2].Substring(i * 2, 2), 16);
            }
            return new ObjectKey(new Guid(parts[0]), new Guid(parts[1]), (ChildLookupMode)int.Parse(parts[3]), new Guid(parts[4]), Encoding.UTF8.GetString(nameBytes));
        }

        public ChildLookupMode GetObjectType()
        {
            return objectType;
        }

        public string GetName()
        {
            return name;
        }

        public string GetPrimaryId()
        {
            return primaryId.ToString("N");
        }

        public string GetParentObjectId()
        {
            return parentId.ToString("N");
        }

        public string BuildText()
        {
            // This matches the layout Parse reads: the prefix with name and type, then the primary
            // id.
            return BuildChildPrefix(canId, parentId, name, objectType) + GetPrimaryId();
        }

        public static string BuildFileItemPrefix(ObjectKey key)
        {
            // File chunks sit under can id/primary id, with the item's own id serving as parent.
            return BuildChildPrefix(key.canId, key.primaryId);
        }

        public static string BuildChildPrefix(Guid canId, Guid parentId)
        {
            return canId.ToString("N") + Separator + parentId.ToString("N") + Separator;
        }

        public static string BuildChildPrefix(Guid canId, Guid parentId, string name)
        {
            // The dashes from BitConverter are removed, so "ab" encodes as 6162.
            return BuildChildPrefix(canId, parentId) + BitConverter.ToString(Encoding.UTF8.GetBytes(name)).Replace("-", string.Empty) + Separator;
        }

        public static string BuildChildPrefix(Guid canId, Guid parentId, string name, ChildLookupMode objectType)
        {
            return BuildChildPrefix(canId, parentId, name) + (int)objectType + Separator;
        }
    }
}
