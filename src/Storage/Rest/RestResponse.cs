namespace Storage.Rest
{
    using System;
    using System.Net;
    using System.Xml;

    /// <summary>
    /// Owns the web response, and Dispose closes it. Subclasses read the body through LoadXml, so
    /// they must do it before disposal.
    /// </summary>
    public class RestResponse : IDisposable
    {
        private WebResponse response;

        public RestResponse(WebResponse response)
        {
            this.response = response;
        }

        protected XmlDocument LoadXml()
        {
            XmlDocument document = new XmlDocument();
            using (System.IO.Stream stream = response.GetResponseStream())
            {
                document.Load(stream);
            }

            return document;
        }

        public void Dispose()
        {
            response.Close();
        }
    }
}
