namespace Talrinia.Shared.Version
{
    [System.Web.Services.WebServiceBindingAttribute(Name = "VersionsSoap", Namespace = "http://tempuri.org/")]
    public class Versions : System.Web.Services.Protocols.SoapHttpClientProtocol
    {
        public Versions()
        {
            // The URL is read from settings when the client is built, so a changed setting only
            // reaches new instances.
            this.Url = global::Talrinia.Properties.Settings.Default.VersionServiceUrl;
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/CurrentReleaseVersion", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string CurrentReleaseVersion(string productName)
        {
            object[] results = this.Invoke("CurrentReleaseVersion", new object[] { productName });
            // The single wrapped result comes back as the first array element.
            return (string)results[0];
        }
    }
}
