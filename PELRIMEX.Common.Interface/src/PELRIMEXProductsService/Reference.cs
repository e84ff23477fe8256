namespace PELRIMEX.Common.Interface.PELRIMEXProductsService {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18046")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://webservices.pelrenor.com/")]
    public enum BRAVAFENUserProductUpdateEligibility : int {
        
        /// <remarks/>
        Updatable,
        
        /// <remarks/>
        HasWarning,
        
        /// <remarks/>
        Blocked,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://webservices.pelrenor.com/", ConfigurationName="PELRIMEXProductsService.PelreNorProductsSoap")]
    public interface PelreNorProductsSoap {

        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(GSAItem))]
        [System.ServiceModel.OperationContractAttribute(Action="http://webservices.pelrenor.com/DoDownloadWithSerialNumber", ReplyAction="*")]
        PELRIMEX.Common.Interface.PELRIMEXProductsService.BRAVAFENFile DoDownloadWithSerialNumber(string sServiceKey, string sSessionKey, string sIP, int iIDProduct, int iIDSupplier, int iIDSupplierType);

        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(GSAItem))]
        [System.ServiceModel.OperationContractAttribute(Action="http://webservices.pelrenor.com/DoDownloadWithoutSerialNumber", ReplyAction="*")]
        PELRIMEX.Common.Interface.PELRIMEXProductsService.BRAVAFENFile DoDownloadWithoutSerialNumber(string sServiceKey, string sSessionKey, string sIP, int iIDProduct);

        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.OperationContractAttribute(Action="http://webservices.pelrenor.com/DoDownloadWithoutSession", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(GSAItem))]
        PELRIMEX.Common.Interface.PELRIMEXProductsService.BRAVAFENFile DoDownloadWithoutSession(string sServiceKey, string sIP, int iIDProduct);
        
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.OperationContractAttribute(Action="http://webservices.pelrenor.com/GetProductByProductKey", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(GSAItem))]
        BRAVAFEN_PRODUCT GetProductByProductKey(string sServiceKey, string sSessionKey, string sProductKey);

        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(GSAItem))]
        [System.ServiceModel.OperationContractAttribute(Action="http://webservices.pelrenor.com/GetProductByProductKeyWithoutSession", ReplyAction="*")]
        BRAVAFEN_PRODUCT GetProductByProductKeyWithoutSession(string sServiceKey, string sProductKey);

        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(GSAItem))]
        [System.ServiceModel.OperationContractAttribute(Action="http://webservices.pelrenor.com/GetProductChangeLog", ReplyAction="*")]
        PELRIMEX.Common.Interface.PELRIMEXProductsService.BRAVAFEN_PRODUCT_CHANGE_LOG[] GetProductChangeLog(string sServiceKey, string sProductVersion);

        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(GSAItem))]
        [System.ServiceModel.OperationContractAttribute(Action="http://webservices.pelrenor.com/GetProductDownloadReport", ReplyAction="*")]
        System.Data.DataSet GetProductDownloadReport(string sServiceKey, string sSessionKey, int iIDSupplier, int iIDSupplierType, System.DateTime dtBegin, System.DateTime dtEnd);
        
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(GSAItem))]
        [System.ServiceModel.OperationContractAttribute(Action="http://webservices.pelrenor.com/IsProductUpdateRequired", ReplyAction="*")]
        bool IsProductUpdateRequired(string sProductGUID, string sCurrentVersion);
        
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(GSAItem))]
        [System.ServiceModel.OperationContractAttribute(Action="http://webservices.pelrenor.com/GetUpdatePackageHeader", ReplyAction="*")]
        PELRIMEX.Common.Interface.PELRIMEXProductsService.BRAVAFENPckgHeader GetUpdatePackageHeader(string sProductGUID, PELRIMEX.Common.Interface.PELRIMEXProductsService.BRAVAFENPckgHeader objLocalHeader);

        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(GSAItem))]
        [System.ServiceModel.OperationContractAttribute(Action="http://webservices.pelrenor.com/GetUpdatePackage", ReplyAction="*")]
        PELRIMEX.Common.Interface.PELRIMEXProductsService.BRAVAFENPckg GetUpdatePackage(string sProductGUID, PELRIMEX.Common.Interface.PELRIMEXProductsService.BRAVAFENPckgHeader objLocalHeader);

        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(GSAItem))]
        [System.ServiceModel.OperationContractAttribute(Action="http://webservices.pelrenor.com/IsUserProductUpdatePackageGenerating", ReplyAction="*")]
        bool IsUserProductUpdatePackageGenerating(string sServiceKey, string sSessionKey, string sUserSerialNumber, string sLibraryGUID, string sLanguageNumber, string sPlatformNumber, string sProductLocalVersion, System.DateTime dtProductLocalVersion);

        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.OperationContractAttribute(Action="http://webservices.pelrenor.com/IsUserProductUpdatePackageGenerated", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(GSAItem))]
        bool IsUserProductUpdatePackageGenerated(string sServiceKey, string sSessionKey, string sUserSerialNumber, string sLibraryGUID, string sLanguageNumber, string sPlatformNumber, string sProductLocalVersion, System.DateTime dtProductLocalVersion);

        [System.ServiceModel.OperationContractAttribute(Action="http://webservices.pelrenor.com/IsUserProductUpdateRequired", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(GSAItem))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        bool IsUserProductUpdateRequired(string sServiceKey, string sSessionKey, string sUserSerialNumber, string sProductGUID, string sLanguageNumber, string sPlatformNumber, string sProductLocalVersion, System.DateTime dtProductLocalVersion);
        
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(GSAItem))]
        [System.ServiceModel.OperationContractAttribute(Action="http://webservices.pelrenor.com/GetUserProductUpdatePackageInfo", ReplyAction="*")]
        PELRIMEX.Common.Interface.PELRIMEXProductsService.BRAVAFENPckgHeader GetUserProductUpdatePackageInfo(string sServiceKey, string sSessionKey, string sUserSerialNumber, string sProductGUID, string sLanguageNumber, string sPlatformNumber, string sProductLocalVersion, System.DateTime dtProductLocalVersion);

        [System.ServiceModel.OperationContractAttribute(Action="http://webservices.pelrenor.com/GetUserProductCurrentInfo", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(GSAItem))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        PELRIMEX.Common.Interface.PELRIMEXProductsService.BRAVAFENPckgHeader GetUserProductCurrentInfo(string sServiceKey, string sSessionKey, string sUserSerialNumber, string sProductGUID, string sLanguageNumber, string sPlatformNumber);

        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(GSAItem))]
        [System.ServiceModel.OperationContractAttribute(Action="http://webservices.pelrenor.com/GetUserProductUpdatePackage", ReplyAction="*")]
        PELRIMEX.Common.Interface.PELRIMEXProductsService.BRAVAFENPckg GetUserProductUpdatePackage(string sServiceKey, string sSessionKey, string sUserSerialNumber, string sProductGUID, string sLanguageNumber, string sPlatformNumber, string sProductLocalVersion, System.DateTime dtProductLocalVersion);

        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.OperationContractAttribute(Action="http://webservices.pelrenor.com/StartGeneratingUserProductUpdatePackage", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(GSAItem))]
        string StartGeneratingUserProductUpdatePackage(string sServiceKey, string sSessionKey, string sUserSerialNumber, string sProductGUID, string sLanguageNumber, string sPlatformNumber, string sProductLocalVersion, System.DateTime dtProductLocalVersion);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://webservices.pelrenor.com/StartGeneratingUserProductUpdatePackage2013", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(GSAItem))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string StartGeneratingUserProductUpdatePackage2013(string sServiceKey, string sSessionKey, string sUserSerialNumber, string sProductGUID, string sLanguageNumber, string sPlatformNumber, string sProductLocalVersion, System.DateTime dtProductLocalVersion);

        [System.ServiceModel.OperationContractAttribute(Action="http://webservices.pelrenor.com/GetUserProductUpdateEligibility", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(GSAItem))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        PELRIMEX.Common.Interface.PELRIMEXProductsService.BRAVAFENUserProductUpdateEligibilityResult GetUserProductUpdateEligibility(string sServiceKey, string sSessionKey, string sSoftwareGUID, string sSoftwareVersion, string sUserSerialNumber, string sProductGUID, string sLanguageNumber, string sPlatformNumber, string sProductLocalVersion, System.DateTime dtProductLocalVersion);
        
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.OperationContractAttribute(Action="http://webservices.pelrenor.com/GetErrorMessage", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(GSAItem))]
        string GetErrorMessage(string sKey, string sCultureName);
        
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.OperationContractAttribute(Action="http://webservices.pelrenor.com/GetCurrentDate", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(GSAItem))]
        System.DateTime GetCurrentDate(string sServiceKey);
    }
}
