namespace PELRIMEX.Common.Interface.PELRIMEXCloudService
{

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class CloudServiceClient : System.ServiceModel.ClientBase<ICloudService>, ICloudService
    {

        public CloudServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        public ContentCommunityProductResult GetProduct(string sServiceKey, string sSessionKey, string sAuthorNumber, string sLibraryNumber, string sPartNumber) {
            return base.Channel.GetProduct(sServiceKey, sSessionKey, sAuthorNumber, sLibraryNumber, sPartNumber);
        }

        public byte[] GetTextureActualImage(string sServiceKey, string sSessionKey, string sAuthorNumber, string sTextureNumber) {
            return base.Channel.GetTextureActualImage(sServiceKey, sSessionKey, sAuthorNumber, sTextureNumber);
        }

        public byte[] GetTextureThumbnailImage(string sServiceKey, string sSessionKey, string sAuthorNumber, string sTextureNumber, int iWidth, int iHeight) {
            return base.Channel.GetTextureThumbnailImage(sServiceKey, sSessionKey, sAuthorNumber, sTextureNumber, iWidth, iHeight);
        }

        public FSRParameter[] GetFSRParameters(string sServiceKey, string sSessionKey, string sCultureName, int iConstructionType) {
            return base.Channel.GetFSRParameters(sServiceKey, sSessionKey, sCultureName, iConstructionType);
        }

        public int GetTrialDaysForProduct(string sServiceKey, string sSessionKey, int iUsedDays, string sFeatureRequested) {
            return base.Channel.GetTrialDaysForProduct(sServiceKey, sSessionKey, iUsedDays, sFeatureRequested);
        }

        public ContentCommunityProductResult[] GetProducts(string sServiceKey, string sSessionKey, ContentCommunityProductInfo[] arrItemsToSearch) {
            return base.Channel.GetProducts(sServiceKey, sSessionKey, arrItemsToSearch);
        }
    }
}
