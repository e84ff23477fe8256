namespace PELRIMEX.Common.Interface.PELRIMEXDownloadLibraryService
{

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class DownloadLibraryServiceClient : System.ServiceModel.ClientBase<IDownloadLibraryService>, IDownloadLibraryService
    {

        public DownloadLibraryServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        public DownloadRequestResult LogDownloadLibrary(string sServiceKey, string sSessionKey, string sAuthorNumber, string sLibraryNumber) {
            return base.Channel.LogDownloadLibrary(sServiceKey, sSessionKey, sAuthorNumber, sLibraryNumber);
        }

        public DownloadRequestResult LogDownloadLibraryPrices(string sServiceKey, string sSessionKey, string sAuthorNumber, string sLibraryNumber) {
            return base.Channel.LogDownloadLibraryPrices(sServiceKey, sSessionKey, sAuthorNumber, sLibraryNumber);
        }

        public DownloadRequestResult LogDownloadAuthorTextures(string sServiceKey, string sSessionKey, string sAuthorNumber) {
            return base.Channel.LogDownloadAuthorTextures(sServiceKey, sSessionKey, sAuthorNumber);
        }

        public DownloadRequestResult LogDownloadLibraryProduct(string sServiceKey, string sSessionKey, string sAuthorNumber, string sLibraryNumber, string sPartNumber, string sGraphicFilename) {
            return base.Channel.LogDownloadLibraryProduct(sServiceKey, sSessionKey, sAuthorNumber, sLibraryNumber, sPartNumber, sGraphicFilename);
        }
    }
}
