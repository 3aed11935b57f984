namespace XmlResponses2
{
    using System.Net;

    public class XmlTextResponse : Storage.Rest.RestResponse
    {
        private string text;

        public XmlTextResponse(WebResponse response) : base(response)
        {
            // The root element's text, read once when the response is built.
            text = Storage.Rest.HttpHelpers.GetNodeStringValue(LoadXml().DocumentElement);
        }

        public string GetText()
        {
            return text;
        }
    }
}
