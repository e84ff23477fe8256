namespace PELRIMEX.Common.Interface.PELRIMEXRenderService
{

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class CloudRenderServicesClient : System.ServiceModel.ClientBase<ICloudRenderServices>, ICloudRenderServices
    {

        public CloudRenderServicesClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        public RequestResult StartRenderRequest(string sServiceKey, string sSessionKey, string sAuthorNumber, string sLibraryNumber, string sPartNumber, string sAppliedOptions, int iWidth, int iHeight) {
            return base.Channel.StartRenderRequest(sServiceKey, sSessionKey, sAuthorNumber, sLibraryNumber, sPartNumber, sAppliedOptions, iWidth, iHeight);
        }

        public RequestResult GetRequestStatus(string sServiceKey, string sSessionKey, string sRequestNumber) {
            return base.Channel.GetRequestStatus(sServiceKey, sSessionKey, sRequestNumber);
        }

        public int GetRequestResultCount(string sServiceKey, string sSessionKey, string sRequestNumber) {
            return base.Channel.GetRequestResultCount(sServiceKey, sSessionKey, sRequestNumber);
        }
    }
}
