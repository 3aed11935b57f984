/*
 * Holds a snapshot's name and creation date, either given directly or read from the matching child
 * elements of an XML node; ToString returns the name.
 */
namespace Snapshots
{
    using System.Xml;
    using Storage.Rest;

    public class SnapshotInfo
    {
        private string name;
        private System.DateTime creationDate;

        public SnapshotInfo(string name, System.DateTime creationDate)
        {
            this.name = name;
            this.creationDate = creationDate;
        }

        public SnapshotInfo(XmlNode node)
        {
            string dateTimeString;
            
            // Children whose names match neither encoded string are skipped; a missing element
            // leaves its field at the default (null name, DateTime.MinValue date), and a repeated
            // element overwrites the earlier value.
            foreach (XmlNode child in node.ChildNodes)
            {
                // Getting Name
                if (child.Name.Equals(NativeLoader.DecodeBase64Unicode("TgBhAG0AZQA=")))
                {
                    this.name = HttpHelpers.GetNodeStringValue(child);
                }

                // Getting CreationDate
                else if (child.Name.Equals(NativeLoader.DecodeBase64Unicode("QwByAGUAYQB0AGkAbwBuAEQAYQB0AGUA")))
                {
                    dateTimeString = HttpHelpers.GetNodeStringValue(child);
                    this.creationDate = HttpHelpers.GetDateTime(dateTimeString);
                }
            }
        }

        public string GetName()
        {
            return this.name;
        }

        public System.DateTime GetCreationDate()
        {
            return this.creationDate;
        }

        public override string ToString()
        {
            return this.name;
        }
    }
}
