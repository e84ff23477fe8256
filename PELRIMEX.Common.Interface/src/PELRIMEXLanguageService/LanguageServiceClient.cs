namespace PELRIMEX.Common.Interface.PELRIMEXLanguageService
{

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class LanguageServiceClient : System.ServiceModel.ClientBase<ILanguageService>, ILanguageService
    {

        public LanguageServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        public string GetErrorMessage(string sErrorCode, string sCultureName) {
            return base.Channel.GetErrorMessage(sErrorCode, sCultureName);
        }

        public string GetFeatureHTMLMessage(string sServiceKey, string sSessionKey, string sCultureName, string sFeature) {
            return base.Channel.GetFeatureHTMLMessage(sServiceKey, sSessionKey, sCultureName, sFeature);
        }
    }
}
