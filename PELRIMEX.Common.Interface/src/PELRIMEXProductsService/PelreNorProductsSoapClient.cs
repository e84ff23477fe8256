namespace PELRIMEX.Common.Interface.PELRIMEXProductsService
{

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class PelreNorProductsSoapClient : System.ServiceModel.ClientBase<PelreNorProductsSoap>, PelreNorProductsSoap
    {

        public PelreNorProductsSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        public BRAVAFENFile DoDownloadWithSerialNumber(string sServiceKey, string sSessionKey, string sIP, int iIDProduct, int iIDSupplier, int iIDSupplierType) {
            return base.Channel.DoDownloadWithSerialNumber(sServiceKey, sSessionKey, sIP, iIDProduct, iIDSupplier, iIDSupplierType);
        }

        public BRAVAFENFile DoDownloadWithoutSerialNumber(string sServiceKey, string sSessionKey, string sIP, int iIDProduct) {
            return base.Channel.DoDownloadWithoutSerialNumber(sServiceKey, sSessionKey, sIP, iIDProduct);
        }

        public BRAVAFENFile DoDownloadWithoutSession(string sServiceKey, string sIP, int iIDProduct) {
            return base.Channel.DoDownloadWithoutSession(sServiceKey, sIP, iIDProduct);
        }

        public BRAVAFEN_PRODUCT GetProductByProductKey(string sServiceKey, string sSessionKey, string sProductKey) {
            return base.Channel.GetProductByProductKey(sServiceKey, sSessionKey, sProductKey);
        }

        public BRAVAFEN_PRODUCT GetProductByProductKeyWithoutSession(string sServiceKey, string sProductKey) {
            return base.Channel.GetProductByProductKeyWithoutSession(sServiceKey, sProductKey);
        }

        public BRAVAFEN_PRODUCT_CHANGE_LOG[] GetProductChangeLog(string sServiceKey, string sProductVersion) {
            return base.Channel.GetProductChangeLog(sServiceKey, sProductVersion);
        }

        public System.Data.DataSet GetProductDownloadReport(string sServiceKey, string sSessionKey, int iIDSupplier, int iIDSupplierType, System.DateTime dtBegin, System.DateTime dtEnd) {
            return base.Channel.GetProductDownloadReport(sServiceKey, sSessionKey, iIDSupplier, iIDSupplierType, dtBegin, dtEnd);
        }

        public bool IsProductUpdateRequired(string sProductGUID, string sCurrentVersion) {
            return base.Channel.IsProductUpdateRequired(sProductGUID, sCurrentVersion);
        }

        public BRAVAFENPckgHeader GetUpdatePackageHeader(string sProductGUID, BRAVAFENPckgHeader objLocalHeader) {
            return base.Channel.GetUpdatePackageHeader(sProductGUID, objLocalHeader);
        }

        public BRAVAFENPckg GetUpdatePackage(string sProductGUID, BRAVAFENPckgHeader objLocalHeader) {
            return base.Channel.GetUpdatePackage(sProductGUID, objLocalHeader);
        }

        public bool IsUserProductUpdatePackageGenerating(string sServiceKey, string sSessionKey, string sUserSerialNumber, string sLibraryGUID, string sLanguageNumber, string sPlatformNumber, string sProductLocalVersion, System.DateTime dtProductLocalVersion) {
            return base.Channel.IsUserProductUpdatePackageGenerating(sServiceKey, sSessionKey, sUserSerialNumber, sLibraryGUID, sLanguageNumber, sPlatformNumber, sProductLocalVersion, dtProductLocalVersion);
        }

        public bool IsUserProductUpdatePackageGenerated(string sServiceKey, string sSessionKey, string sUserSerialNumber, string sLibraryGUID, string sLanguageNumber, string sPlatformNumber, string sProductLocalVersion, System.DateTime dtProductLocalVersion) {
            return base.Channel.IsUserProductUpdatePackageGenerated(sServiceKey, sSessionKey, sUserSerialNumber, sLibraryGUID, sLanguageNumber, sPlatformNumber, sProductLocalVersion, dtProductLocalVersion);
        }

        public bool IsUserProductUpdateRequired(string sServiceKey, string sSessionKey, string sUserSerialNumber, string sProductGUID, string sLanguageNumber, string sPlatformNumber, string sProductLocalVersion, System.DateTime dtProductLocalVersion) {
            return base.Channel.IsUserProductUpdateRequired(sServiceKey, sSessionKey, sUserSerialNumber, sProductGUID, sLanguageNumber, sPlatformNumber, sProductLocalVersion, dtProductLocalVersion);
        }

        public BRAVAFENPckgHeader GetUserProductUpdatePackageInfo(string sServiceKey, string sSessionKey, string sUserSerialNumber, string sProductGUID, string sLanguageNumber, string sPlatformNumber, string sProductLocalVersion, System.DateTime dtProductLocalVersion) {
            return base.Channel.GetUserProductUpdatePackageInfo(sServiceKey, sSessionKey, sUserSerialNumber, sProductGUID, sLanguageNumber, sPlatformNumber, sProductLocalVersion, dtProductLocalVersion);
        }

        public BRAVAFENPckgHeader GetUserProductCurrentInfo(string sServiceKey, string sSessionKey, string sUserSerialNumber, string sProductGUID, string sLanguageNumber, string sPlatformNumber) {
            return base.Channel.GetUserProductCurrentInfo(sServiceKey, sSessionKey, sUserSerialNumber, sProductGUID, sLanguageNumber, sPlatformNumber);
        }

        public BRAVAFENPckg GetUserProductUpdatePackage(string sServiceKey, string sSessionKey, string sUserSerialNumber, string sProductGUID, string sLanguageNumber, string sPlatformNumber, string sProductLocalVersion, System.DateTime dtProductLocalVersion) {
            return base.Channel.GetUserProductUpdatePackage(sServiceKey, sSessionKey, sUserSerialNumber, sProductGUID, sLanguageNumber, sPlatformNumber, sProductLocalVersion, dtProductLocalVersion);
        }

        public string StartGeneratingUserProductUpdatePackage(string sServiceKey, string sSessionKey, string sUserSerialNumber, string sProductGUID, string sLanguageNumber, string sPlatformNumber, string sProductLocalVersion, System.DateTime dtProductLocalVersion) {
            return base.Channel.StartGeneratingUserProductUpdatePackage(sServiceKey, sSessionKey, sUserSerialNumber, sProductGUID, sLanguageNumber, sPlatformNumber, sProductLocalVersion, dtProductLocalVersion);
        }

        public string StartGeneratingUserProductUpdatePackage2013(string sServiceKey, string sSessionKey, string sUserSerialNumber, string sProductGUID, string sLanguageNumber, string sPlatformNumber, string sProductLocalVersion, System.DateTime dtProductLocalVersion) {
            return base.Channel.StartGeneratingUserProductUpdatePackage2013(sServiceKey, sSessionKey, sUserSerialNumber, sProductGUID, sLanguageNumber, sPlatformNumber, sProductLocalVersion, dtProductLocalVersion);
        }

        public BRAVAFENUserProductUpdateEligibilityResult GetUserProductUpdateEligibility(string sServiceKey, string sSessionKey, string sSoftwareGUID, string sSoftwareVersion, string sUserSerialNumber, string sProductGUID, string sLanguageNumber, string sPlatformNumber, string sProductLocalVersion, System.DateTime dtProductLocalVersion) {
            return base.Channel.GetUserProductUpdateEligibility(sServiceKey, sSessionKey, sSoftwareGUID, sSoftwareVersion, sUserSerialNumber, sProductGUID, sLanguageNumber, sPlatformNumber, sProductLocalVersion, dtProductLocalVersion);
        }

        public string GetErrorMessage(string sKey, string sCultureName) {
            return base.Channel.GetErrorMessage(sKey, sCultureName);
        }

        public System.DateTime GetCurrentDate(string sServiceKey) {
            return base.Channel.GetCurrentDate(sServiceKey);
        }
    }
}
