namespace Talrinia.Shared.Version
{
    [System.Web.Services.WebServiceBindingAttribute(Name = "VersionsSoap", Namespace = "http://www.backazon.com/")]
    public class Versions : System.Web.Services.Protocols.SoapHttpClientProtocol
    {
        public Versions()
        {
            this.Url = global::Talrinia.Properties.Settings.Default.VersionServiceUrl;
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://www.backazon.com/CurrentReleaseVersion", RequestNamespace = "http://www.backazon.com/", ResponseNamespace = "http://www.backazon.com/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string CurrentReleaseVersion(string productName)
        {
            object[] results = this.Invoke("CurrentReleaseVersion", new object[] { productName });
            return (string)results[0];
        }
    }
}
