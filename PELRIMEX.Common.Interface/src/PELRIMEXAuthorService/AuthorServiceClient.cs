namespace PELRIMEX.Common.Interface.PELRIMEXAuthorService
{

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class AuthorServiceClient : System.ServiceModel.ClientBase<IAuthorService>, IAuthorService
    {

        public AuthorServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        public string GetModuleFileVersion(string sAuthorNumber, string sMajorMinorBase, int iPlatformID) {
            return base.Channel.GetModuleFileVersion(sAuthorNumber, sMajorMinorBase, iPlatformID);
        }

        public string GetModuleFileName(string sAuthorNumber, string sMajorMinorBase, int iPlatformID) {
            return base.Channel.GetModuleFileName(sAuthorNumber, sMajorMinorBase, iPlatformID);
        }

        public void SetAuthorVisibility(string sAuthorNumber, PlatformType objPlatformType, bool bHide) {
            base.Channel.SetAuthorVisibility(sAuthorNumber, objPlatformType, bHide);
        }

        public ContentPlatformVisibility GetAuthorVisibility(string sAuthorNumber, PlatformType objPlatformType) {
            return base.Channel.GetAuthorVisibility(sAuthorNumber, objPlatformType);
        }
    }
}
