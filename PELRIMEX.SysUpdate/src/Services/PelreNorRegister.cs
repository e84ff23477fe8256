namespace PELRIMEX.SysUpdate.Services
{
    using System.Web.Services;
    using System.Web.Services.Protocols;

    /// <summary>
    /// SOAP client of the licence server (PelreNorRegister.asmx). Its address is the setting
    /// PELRIMEX_SysUpdate_Services_PelreNorRegister.
    /// </summary>
    [WebServiceBindingAttribute(Name = "PelreNorRegisterSoap", Namespace = "http://tempuri.org/")]
    public class PelreNorRegister : SoapHttpClientProtocol
    {
        public PelreNorRegister()
        {
            // The address is read once here, so changing the setting afterwards does not redirect
            // a client that already exists.
            this.Url = global::PELRIMEX.SysUpdate.Properties.Settings.Default.PELRIMEX_SysUpdate_Services_PelreNorRegister;
        }

        /// <summary>
        /// The SOAP action and namespaces must match the server's exactly, or the call is rejected.
        /// </summary>
        [SoapDocumentMethodAttribute("http://tempuri.org/CheckProductActivation", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public OFCActivationResult CheckProductActivation(string sWebServiceKey, string sRequestCode, string sSerialNumber)
        {
            // Invoke matches the array to the server's parameters by position, so the order must
            // follow this method's parameter list; results[0] holds the return value.
            object[] results = this.Invoke("CheckProductActivation", new object[] { sWebServiceKey, sRequestCode, sSerialNumber });
            return ((OFCActivationResult)(results[0]));
        }

        [SoapDocumentMethodAttribute("http://tempuri.org/TryGenerateActivationCode", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public OFCActivationResult TryGenerateActivationCode(string sWebServiceKey, string sRequestCode, string sSerialNumber, string sActivationCode)
        {
            object[] results = this.Invoke("TryGenerateActivationCode", new object[] { sWebServiceKey, sRequestCode, sSerialNumber, sActivationCode });
            return ((OFCActivationResult)(results[0]));
        }

        /// <summary>
        /// A refused inactivation comes back as a SOAP fault (SoapException).
        /// </summary>
        [SoapDocumentMethodAttribute("http://tempuri.org/InactivateLicense", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void InactivateLicense(string sWebServiceKey, string sSerialNumber, string sRequestCode, string sReason)
        {
            // Here the serial number comes before the request code, the reverse of the two methods
            // above.
            this.Invoke("InactivateLicense", new object[] { sWebServiceKey, sSerialNumber, sRequestCode, sReason });
        }
    }
}
