namespace PELRIMEX.Common.Interface.PELRIMEXTypicalRenderService {
    
    
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="PELRIMEXTypicalRenderService.ITypicalCloudRenderServices")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface ITypicalCloudRenderServices {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITypicalCloudRenderServices/StartTypicalRenderRequest", ReplyAction="http://tempuri.org/ITypicalCloudRenderServices/StartTypicalRenderRequestResponse")]
        TypicalRequestResult StartTypicalRenderRequest(string sServiceKey, string sSessionKey, byte[] arrTypical, int iWidth, int iHeight);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITypicalCloudRenderServices/StartTypicalRenderRequestFromWarehouse", ReplyAction="http://tempuri.org/ITypicalCloudRenderServices/StartTypicalRenderRequestFromWarehouseResponse")]
        TypicalRequestResult StartTypicalRenderRequestFromWarehouse(string sServiceKey, string sSessionKey, string sProjectID, int iWidth, int iHeight);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ITypicalCloudRenderServices/GetTypicalRequestStatus", ReplyAction="http://tempuri.org/ITypicalCloudRenderServices/GetTypicalRequestStatusResponse")]
        TypicalRequestResult GetTypicalRequestStatus(string sServiceKey, string sSessionKey, string sRequestNumber);
    }
}
namespace PELRIMEX.Common.Interface.PELRIMEXTypicalRenderService {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Runtime.Serialization.DataContractAttribute(Name="TypicalRenderStatus", Namespace="http://schemas.datacontract.org/2004/07/PELRIMEX.Render.Core.Entities")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum TypicalRenderStatus : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InQueue = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Refused = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Processing = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Processed = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FailedStarting = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Ready = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ProcessingTimeout = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FailedRequesting = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FailedProcessing = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FailedCaching = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        InvalidProject = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        QueueTimeout = 12,

        [System.Runtime.Serialization.EnumMemberAttribute()]
        InvalidProjectGraphics = 13,
    }
}
