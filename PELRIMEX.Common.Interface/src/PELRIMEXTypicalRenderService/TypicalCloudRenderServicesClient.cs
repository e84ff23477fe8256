namespace PELRIMEX.Common.Interface.PELRIMEXTypicalRenderService
{

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class TypicalCloudRenderServicesClient : System.ServiceModel.ClientBase<ITypicalCloudRenderServices>, ITypicalCloudRenderServices
    {

        public TypicalCloudRenderServicesClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        public TypicalRequestResult StartTypicalRenderRequest(string sServiceKey, string sSessionKey, byte[] arrTypical, int iWidth, int iHeight) {
            return base.Channel.StartTypicalRenderRequest(sServiceKey, sSessionKey, arrTypical, iWidth, iHeight);
        }

        public TypicalRequestResult StartTypicalRenderRequestFromWarehouse(string sServiceKey, string sSessionKey, string sProjectID, int iWidth, int iHeight) {
            return base.Channel.StartTypicalRenderRequestFromWarehouse(sServiceKey, sSessionKey, sProjectID, iWidth, iHeight);
        }

        public TypicalRequestResult GetTypicalRequestStatus(string sServiceKey, string sSessionKey, string sRequestNumber) {
            return base.Channel.GetTypicalRequestStatus(sServiceKey, sSessionKey, sRequestNumber);
        }
    }
}
