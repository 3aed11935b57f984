namespace Storage.Results
{
    using System.Collections;
    using System.Net;
    using System.Xml;

    public class ObjectListingResult : dp.RestResponse
    {
        private ArrayList contents = new ArrayList();

        private ArrayList commonPrefixes = new ArrayList();

        public ObjectListingResult(WebResponse response) : base(response)
        {
            XmlDocument document = LoadXml();
            foreach (XmlNode node in document.DocumentElement.ChildNodes)
            {
                if (node.LocalName == "Contents")
                {
                    contents.Add(new Storage.Objects.ObjectSummary(node));
                }
                else if (node.LocalName == "CommonPrefixes")
                {
                    commonPrefixes.Add(new Xml.Prefixes.NamePrefix(node));
                }
            }
        }

        public ArrayList GetContents()
        {
            return contents;
        }

        public ArrayList GetCommonPrefixes()
        {
            return commonPrefixes;
        }
    }
}

namespace Storage.Objects
{
    using System.Xml;

    public class ObjectSummary
    {
        private string key;

        public ObjectSummary(XmlNode node)
        {
            key = bf.HttpHelpers.GetNodeStringValue(node["Key"]);
        }

        public string GetKey()
        {
            return key;
        }
    }
}

namespace Xml.Prefixes
{
    using System.Xml;

    public class NamePrefix
    {
        private string prefix;

        public NamePrefix(XmlNode node)
        {
            prefix = bf.HttpHelpers.GetNodeStringValue(node["Prefix"]);
        }

        public string GetPrefix()
        {
            return prefix;
        }
    }
}
