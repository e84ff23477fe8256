namespace PELRIMEX.Common.Interface.PELRIMEXMailService
{

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SelleVaningSoapClient : System.ServiceModel.ClientBase<SelleVaningSoap>, SelleVaningSoap
    {

        public SelleVaningSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        public bool SendTemplateEmail(BRAVAFEN_MAIL_TEMPLATE objEmail) {
            return base.Channel.SendTemplateEmail(objEmail);
        }

        public bool SendEmail(string sMailAddresses, string sSubject, string sBodyMessage, bool bIsHtml) {
            return base.Channel.SendEmail(sMailAddresses, sSubject, sBodyMessage, bIsHtml);
        }

        public string GetErrorMessage(string sKey, string sCultureName) {
            return base.Channel.GetErrorMessage(sKey, sCultureName);
        }

        public System.DateTime GetCurrentDate(string sServiceKey) {
            return base.Channel.GetCurrentDate(sServiceKey);
        }
    }
}
