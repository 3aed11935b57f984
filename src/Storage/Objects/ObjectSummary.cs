namespace Storage.Objects
{
    using System.Xml;

    public class ObjectSummary
    {
        private string key;

        /// <summary>
        /// The node must have a Key child; without one, node["Key"] is null and reading it throws.
        /// </summary>
        public ObjectSummary(XmlNode node)
        {
            key = Storage.Rest.HttpHelpers.GetNodeStringValue(node["Key"]);
        }

        public string GetKey()
        {
            return key;
        }
    }
}
