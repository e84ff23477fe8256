namespace PELRIMEX.Common.Interface.PELRIMEXMailService {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://webservices.pelrenor.com/", ConfigurationName="PELRIMEXMailService.SelleVaningSoap")]
    public interface SelleVaningSoap {

        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(BRAVAFEN_MAIL))]
        [System.ServiceModel.OperationContractAttribute(Action="http://webservices.pelrenor.com/SendTemplateEmail", ReplyAction="*")]
        bool SendTemplateEmail(PELRIMEX.Common.Interface.PELRIMEXMailService.BRAVAFEN_MAIL_TEMPLATE objEmail);

        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(BRAVAFEN_MAIL))]
        [System.ServiceModel.OperationContractAttribute(Action="http://webservices.pelrenor.com/SendEmail", ReplyAction="*")]
        bool SendEmail(string sMailAddresses, string sSubject, string sBodyMessage, bool bIsHtml);

        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(BRAVAFEN_MAIL))]
        [System.ServiceModel.OperationContractAttribute(Action="http://webservices.pelrenor.com/GetErrorMessage", ReplyAction="*")]
        string GetErrorMessage(string sKey, string sCultureName);
        
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(BRAVAFEN_MAIL))]
        [System.ServiceModel.OperationContractAttribute(Action="http://webservices.pelrenor.com/GetCurrentDate", ReplyAction="*")]
        System.DateTime GetCurrentDate(string sServiceKey);
    }
    
}
