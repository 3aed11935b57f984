namespace Storage.Results
{
    using System.Collections;
    using System.Net;
    using System.Xml;

    /// <summary>
    /// Parses one page of listing XML when constructed, keeping items, common prefixes and paging
    /// state.
    /// </summary>
    public class ObjectListingResult : Storage.Rest.RestResponse
    {
        private ArrayList contents = new ArrayList();

        private ArrayList commonPrefixes = new ArrayList();

        private bool truncated;

        private string nextMarker;

        public ObjectListingResult(WebResponse response) : base(response)
        {
            XmlDocument document = LoadXml();
            // Elements are matched by local name only. Others, such as Name or Prefix, are
            // ignored.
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
                else if (node.LocalName == "IsTruncated")
                {
                    // Only the exact text "true" marks a page as truncated. Any other text, or no
                    // element, means this is the last page.
                    truncated = Storage.Rest.HttpHelpers.GetNodeStringValue(node) == "true";
                }
                else if (node.LocalName == "NextMarker")
                {
                    nextMarker = Storage.Rest.HttpHelpers.GetNodeStringValue(node);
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

        public bool IsTruncated()
        {
            return truncated;
        }

        // S3 gives NextMarker only with a delimiter; otherwise the next page starts after the last key.
        public string GetNextMarker()
        {
            return nextMarker ?? ((Storage.Objects.ObjectSummary)contents[contents.Count - 1]).GetKey();
        }

        /// <summary>
        /// This object keeps its own response. Paging state comes from the newer page, so
        /// ListBucket continues from where that page ended.
        /// </summary>
        public void Append(ObjectListingResult page)
        {
            contents.AddRange(page.contents);
            commonPrefixes.AddRange(page.commonPrefixes);
            truncated = page.truncated;
            nextMarker = page.nextMarker;
        }
    }
}
