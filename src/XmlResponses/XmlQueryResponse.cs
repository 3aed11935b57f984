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
            // Parsed once here: one SnapshotInfo per Bucket element at any depth, in document
            // order.
            foreach (XmlNode node in LoadXml().GetElementsByTagName("Bucket"))
            {
                entries.Add(new Snapshots.SnapshotInfo(node));
            }
        }

        /// <summary>
        /// Returns the live list, not a copy.
        /// </summary>
        public ArrayList Entries()
        {
            return entries;
        }
    }
}
