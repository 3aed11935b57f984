namespace Xml.Prefixes
{
    using System.Xml;

    public class NamePrefix
    {
        private string prefix;

        public NamePrefix(XmlNode node)
        {
            // Holds the value of the node's Prefix child element.
            prefix = Storage.Rest.HttpHelpers.GetNodeStringValue(node["Prefix"]);
        }

        public string GetPrefix()
        {
            return prefix;
        }
    }
}
