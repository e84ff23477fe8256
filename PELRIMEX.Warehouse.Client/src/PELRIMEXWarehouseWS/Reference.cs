namespace PELRIMEX.Warehouse.Client.PELRIMEXWarehouseWS {
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="RemoteFileInfo", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class RemoteFileInfo {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public string sDocumentID;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public string sSenderSessionKey;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://tempuri.org/")]
        public string sServiceKey;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public System.IO.Stream objRemoteFileStream;
        
        public RemoteFileInfo() {
        }
        
        public RemoteFileInfo(string sDocumentID, string sSenderSessionKey, string sServiceKey, System.IO.Stream objRemoteFileStream) {
            this.sDocumentID = sDocumentID;
            this.sSenderSessionKey = sSenderSessionKey;
            this.sServiceKey = sServiceKey;
            this.objRemoteFileStream = objRemoteFileStream;
        }
    }
    
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="RemoteFileInfoResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class RemoteFileInfoResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string UploadFileResult;
        
        public RemoteFileInfoResponse() {
        }
        
        public RemoteFileInfoResponse(string UploadFileResult) {
            this.UploadFileResult = UploadFileResult;
        }
    }
}
