namespace PELRIMEX.Warehouse.Client.PELRIMEXWarehouseWS {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThrough]
    public class WarehouseClient : System.ServiceModel.ClientBase<IWarehouse>, IWarehouse {
        
        public WarehouseClient() {
        }
        
        public WarehouseClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public WarehouseClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public WarehouseClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public WarehouseClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public string CheckServerAvailability() {
            return base.Channel.CheckServerAvailability();
        }
        
        public string GetMinimumRequiredCoreVersion() {
            return base.Channel.GetMinimumRequiredCoreVersion();
        }
        
        public System.DateTime GetCurrentDate() {
            return base.Channel.GetCurrentDate();
        }
        
        public PELRIMEX.Warehouse.Core.Document CreateDocument(string sServiceKey, string sSenderSessionKey, string sMessageID, int iDocumentType) {
            return base.Channel.CreateDocument(sServiceKey, sSenderSessionKey, sMessageID, iDocumentType);
        }
        
        public PELRIMEX.Warehouse.Core.Document CreateOwnedDocument(string sServiceKey, string sSenderSessionKey, int iDocumentType) {
            return base.Channel.CreateOwnedDocument(sServiceKey, sSenderSessionKey, iDocumentType);
        }
        
        public PELRIMEX.Warehouse.Core.Document CreateDocumentFromProduct(string sServiceKey, string sSenderSessionKey, string sAuthorNumber, string sLibraryNumber, string sPartNumber, string sOptionsNumber) {
            return base.Channel.CreateDocumentFromProduct(sServiceKey, sSenderSessionKey, sAuthorNumber, sLibraryNumber, sPartNumber, sOptionsNumber);
        }
        
        public PELRIMEX.Warehouse.Core.Document CreateMessageDocumentFromProduct(string sServiceKey, string sSenderSessionKey, string sMessageID, string sAuthorNumber, string sLibraryNumber, string sPartNumber, string sOptionsNumber) {
            return base.Channel.CreateMessageDocumentFromProduct(sServiceKey, sSenderSessionKey, sMessageID, sAuthorNumber, sLibraryNumber, sPartNumber, sOptionsNumber);
        }
        
        public PELRIMEX.Warehouse.Core.Document GetDocument(string sServiceKey, string sSenderSessionKey, string sDocumentID) {
            return base.Channel.GetDocument(sServiceKey, sSenderSessionKey, sDocumentID);
        }
        
        public string UploadDocumentFile(string sServiceKey, string sSenderSessionKey, string sDocumentID, byte[] arrFileBytes) {
            return base.Channel.UploadDocumentFile(sServiceKey, sSenderSessionKey, sDocumentID, arrFileBytes);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RemoteFileInfoResponse IWarehouse.UploadDocumentFileByStream(RemoteFileInfo request) {
            return base.Channel.UploadDocumentFileByStream(request);
        }
        
        public string UploadDocumentFileByStream(string sDocumentID, string sSenderSessionKey, string sServiceKey, System.IO.Stream objRemoteFileStream) {
            RemoteFileInfo inValue = new RemoteFileInfo();
            inValue.sDocumentID = sDocumentID;
            inValue.sSenderSessionKey = sSenderSessionKey;
            inValue.sServiceKey = sServiceKey;
            inValue.objRemoteFileStream = objRemoteFileStream;
            RemoteFileInfoResponse retVal = ((IWarehouse)(this)).UploadDocumentFileByStream(inValue);
            return retVal.UploadFileResult;
        }
        
        public string UpdateDocumentInfo(string sServiceKey, string sSenderSessionKey, string sDocumentID) {
            return base.Channel.UpdateDocumentInfo(sServiceKey, sSenderSessionKey, sDocumentID);
        }
        
        public byte[] GetDocumentFile(string sServiceKey, string sUserSessionKey, string sDocumentID) {
            return base.Channel.GetDocumentFile(sServiceKey, sUserSessionKey, sDocumentID);
        }
        
        public string GetDocumentFileRelativeLocation(string sServiceKey, string sSenderSessionKey, string sDocumentID) {
            return base.Channel.GetDocumentFileRelativeLocation(sServiceKey, sSenderSessionKey, sDocumentID);
        }
        
        public bool ChangeDocumentItemOptions(string sServiceKey, string sUserSessionKey, string sDocumentID, string sHandleID, string sOptionsNumber) {
            return base.Channel.ChangeDocumentItemOptions(sServiceKey, sUserSessionKey, sDocumentID, sHandleID, sOptionsNumber);
        }
        
        public bool ChangeDocumentItemsOptions(string sServiceKey, string sUserSessionKey, string sDocumentID, string[] arHandles, string sOptionsNumber) {
            return base.Channel.ChangeDocumentItemsOptions(sServiceKey, sUserSessionKey, sDocumentID, arHandles, sOptionsNumber);
        }
        
        public string CopyDocumentFile(string sServiceKey, string sSenderSessionKey, string sDocumentID) {
            return base.Channel.CopyDocumentFile(sServiceKey, sSenderSessionKey, sDocumentID);
        }
        
        public string MarkDocumentAsUploaded(string sServiceKey, string sSenderSessionKey, string sDocumentID) {
            return base.Channel.MarkDocumentAsUploaded(sServiceKey, sSenderSessionKey, sDocumentID);
        }
        
        public bool IsWarehouseUser(string sServiceKey, string sSessionKey) {
            return base.Channel.IsWarehouseUser(sServiceKey, sSessionKey);
        }
        
        public bool CanSendMessageToDestination(string sServiceKey, string sSenderSessionKey, string sDestinationEmail) {
            return base.Channel.CanSendMessageToDestination(sServiceKey, sSenderSessionKey, sDestinationEmail);
        }
        
        public PELRIMEX.Warehouse.Core.Message SendMessage(string sServiceKey, string sSenderSessionKey, string sMessageID) {
            return base.Channel.SendMessage(sServiceKey, sSenderSessionKey, sMessageID);
        }
        
        public PELRIMEX.Warehouse.Core.Message CreateMessage(string sServiceKey, string sSenderSessionKey, string sDestinationEmail, string sTitle, string sMessage) {
            return base.Channel.CreateMessage(sServiceKey, sSenderSessionKey, sDestinationEmail, sTitle, sMessage);
        }
        
        public bool SaveBox(string sServiceKey, string sSessionKey, string sBoxID, string sBoxName) {
            return base.Channel.SaveBox(sServiceKey, sSessionKey, sBoxID, sBoxName);
        }
        
        public bool ChangeBoxesOrder(string sServiceKey, string sSessionKey, string[] arrBoxPelriMex) {
            return base.Channel.ChangeBoxesOrder(sServiceKey, sSessionKey, arrBoxPelriMex);
        }
        
        public bool DeleteBox(string sServiceKey, string sSessionKey, string sBoxID) {
            return base.Channel.DeleteBox(sServiceKey, sSessionKey, sBoxID);
        }
        
        public bool SaveBoxItem(string sServiceKey, string sSessionKey, string sBoxItemID, string sBoxID, string sDocumentID, bool bEmail, bool bPresentation, double dPrice) {
            return base.Channel.SaveBoxItem(sServiceKey, sSessionKey, sBoxItemID, sBoxID, sDocumentID, bEmail, bPresentation, dPrice);
        }
        
        public bool ChangeBoxItemsOrder(string sServiceKey, string sSessionKey, string[] arrBoxItemPelriMex) {
            return base.Channel.ChangeBoxItemsOrder(sServiceKey, sSessionKey, arrBoxItemPelriMex);
        }
        
        public bool DeleteBoxItem(string sServiceKey, string sSessionKey, string sBoxItemID) {
            return base.Channel.DeleteBoxItem(sServiceKey, sSessionKey, sBoxItemID);
        }
        
        public bool SaveComment(string sServiceKey, string sSessionKey, string sCommentID, string sBoxItemID, string sDescription) {
            return base.Channel.SaveComment(sServiceKey, sSessionKey, sCommentID, sBoxItemID, sDescription);
        }
        
        public bool DeleteComment(string sServiceKey, string sSessionKey, string sCommentID) {
            return base.Channel.DeleteComment(sServiceKey, sSessionKey, sCommentID);
        }
        
        public bool SaveBoxSubitem(string sServiceKey, string sSessionKey, string[] arrBoxSubitemHandles, string sBoxitemID, bool bEmail, bool bPresentation, double dPrice) {
            return base.Channel.SaveBoxSubitem(sServiceKey, sSessionKey, arrBoxSubitemHandles, sBoxitemID, bEmail, bPresentation, dPrice);
        }
        
        public PELRIMEX.Warehouse.Core.Box[] GetBoxesByPelriMex(string sServiceKey, string sSessionKey, string[] arrrBoxPelriMex) {
            return base.Channel.GetBoxesByPelriMex(sServiceKey, sSessionKey, arrrBoxPelriMex);
        }
        
        public PELRIMEX.Warehouse.Core.BoxItem[] GetBoxItemsByPelriMex(string sServiceKey, string sSessionKey, string[] arrItemPelriMex) {
            return base.Channel.GetBoxItemsByPelriMex(sServiceKey, sSessionKey, arrItemPelriMex);
        }
        
        public PELRIMEX.Warehouse.Core.BoxSubItem[] GetBoxSubItemsByPelriMex(string sServiceKey, string sSessionKey, PELRIMEX.Warehouse.Core.BoxSubItemKey[] arrBoxSubItemKeys) {
            return base.Channel.GetBoxSubItemsByPelriMex(sServiceKey, sSessionKey, arrBoxSubItemKeys);
        }
        
        public PELRIMEX.Warehouse.Core.Comment[] GetCommentsByPelriMex(string sServiceKey, string sSessionKey, string[] arrCommentPelriMex) {
            return base.Channel.GetCommentsByPelriMex(sServiceKey, sSessionKey, arrCommentPelriMex);
        }
        
        public PELRIMEX.Warehouse.Core.BoxItem[] GetBoxItems(string sServiceKey, string sSessionKey, string sBoxID) {
            return base.Channel.GetBoxItems(sServiceKey, sSessionKey, sBoxID);
        }
        
        public PELRIMEX.Warehouse.Core.BoxSubItem[] GetBoxSubItems(string sServiceKey, string sSessionKey, string sItemID) {
            return base.Channel.GetBoxSubItems(sServiceKey, sSessionKey, sItemID);
        }
        
        public PELRIMEX.Warehouse.Core.Comment[] GetComments(string sServiceKey, string sSessionKey, string sItemID) {
            return base.Channel.GetComments(sServiceKey, sSessionKey, sItemID);
        }
        
        public PELRIMEX.Warehouse.Core.Activity[] GetLastActivities(string sServiceKey, string sSessionKey, System.DateTime dtLastCheck) {
            return base.Channel.GetLastActivities(sServiceKey, sSessionKey, dtLastCheck);
        }
        
        public PELRIMEX.Warehouse.Core.Activity[] GetUserLastActivities(string sServiceKey, string sSessionKey, System.DateTime dtLastCheck) {
            return base.Channel.GetUserLastActivities(sServiceKey, sSessionKey, dtLastCheck);
        }
        
        public PELRIMEX.Warehouse.Core.Activity[] GetSystemLastActivities(string sServiceKey, string sSessionKey, System.DateTime dtLastCheck) {
            return base.Channel.GetSystemLastActivities(sServiceKey, sSessionKey, dtLastCheck);
        }
        
        public PELRIMEX.Warehouse.Core.Message[] GetNewMessages(string sServiceKey, string sSessionKey, System.DateTime dtLastCheck) {
            return base.Channel.GetNewMessages(sServiceKey, sSessionKey, dtLastCheck);
        }
        
        public string MarkDocumentAsDownloaded(string sServiceKey, string sDestinationSessionKey, string sDocumentID) {
            return base.Channel.MarkDocumentAsDownloaded(sServiceKey, sDestinationSessionKey, sDocumentID);
        }
        
        public PELRIMEX.Warehouse.Core.Message GetMessage(string sServiceKey, string sSessionKey, string sMessageID) {
            return base.Channel.GetMessage(sServiceKey, sSessionKey, sMessageID);
        }
        
        public void RemoveMessage(string sServiceKey, string sSessionKey, string sMessageID) {
            base.Channel.RemoveMessage(sServiceKey, sSessionKey, sMessageID);
        }
    }
}
