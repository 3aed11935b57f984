namespace ResponseMetadata
{
    using System.IO;
    using System.Net;

    public class MetadataResponse : Storage.Rest.RestResponse
    {
        private BinaryPayloads.MetadataBlob content;

        /// <summary>
        /// Reads the whole body into memory here, so the response stream is consumed and closed
        /// before GetContent is ever called.
        /// </summary>
        public MetadataResponse(WebResponse response) : base(response)
        {
            using (Stream stream = response.GetResponseStream())
            {
                using (MemoryStream data = new MemoryStream())
                {
                    stream.CopyTo(data);
                    content = new BinaryPayloads.MetadataBlob(data.ToArray(), null);
                }
            }
        }

        public BinaryPayloads.MetadataBlob GetContent()
        {
            return content;
        }
    }
}
