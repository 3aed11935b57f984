namespace XmlResponses
{
    using System.Collections;
    using System.Net;
    using System.Xml;

    public class XmlQueryResponse : Storage.Rest.RestResponse
    {
        private ArrayList entries = new ArrayList();

        public XmlQueryResponse(WebResponse response) : base(response)
        {
            foreach (XmlNode node in LoadXml().GetElementsByTagName("Bucket"))
            {
                entries.Add(new Snapshots.SnapshotInfo(node));
            }
        }

        public ArrayList Entries()
        {
            return entries;
        }
    }
}

namespace XmlResponses2
{
    using System.Net;

    public class XmlTextResponse : Storage.Rest.RestResponse
    {
        private string text;

        public XmlTextResponse(WebResponse response) : base(response)
        {
            text = Storage.Rest.HttpHelpers.GetNodeStringValue(LoadXml().DocumentElement);
        }

        public string GetText()
        {
            return text;
        }
    }
}
