namespace PELRIMEX.Warehouse.Client.PELRIMEXWarehouseWS {
    
    
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="PELRIMEXWarehouseWS.IWarehouse")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface IWarehouse {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWarehouse/CheckServerAvailability", ReplyAction="http://tempuri.org/IWarehouse/CheckServerAvailabilityResponse")]
        string CheckServerAvailability();

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWarehouse/GetMinimumRequiredCoreVersion", ReplyAction="http://tempuri.org/IWarehouse/GetMinimumRequiredCoreVersionResponse")]
        string GetMinimumRequiredCoreVersion();

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWarehouse/GetCurrentDate", ReplyAction="http://tempuri.org/IWarehouse/GetCurrentDateResponse")]
        System.DateTime GetCurrentDate();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWarehouse/CreateDocument", ReplyAction="http://tempuri.org/IWarehouse/CreateDocumentResponse")]
        PELRIMEX.Warehouse.Core.Document CreateDocument(string sServiceKey, string sSenderSessionKey, string sMessageID, int iDocumentType);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWarehouse/CreateOwnedDocument", ReplyAction="http://tempuri.org/IWarehouse/CreateOwnedDocumentResponse")]
        PELRIMEX.Warehouse.Core.Document CreateOwnedDocument(string sServiceKey, string sSenderSessionKey, int iDocumentType);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWarehouse/CreateDocumentFromProduct", ReplyAction="http://tempuri.org/IWarehouse/CreateDocumentFromProductResponse")]
        PELRIMEX.Warehouse.Core.Document CreateDocumentFromProduct(string sServiceKey, string sSenderSessionKey, string sAuthorNumber, string sLibraryNumber, string sPartNumber, string sOptionsNumber);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWarehouse/CreateMessageDocumentFromProduct", ReplyAction="http://tempuri.org/IWarehouse/CreateMessageDocumentFromProductResponse")]
        PELRIMEX.Warehouse.Core.Document CreateMessageDocumentFromProduct(string sServiceKey, string sSenderSessionKey, string sMessageID, string sAuthorNumber, string sLibraryNumber, string sPartNumber, string sOptionsNumber);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWarehouse/GetDocument", ReplyAction="http://tempuri.org/IWarehouse/GetDocumentResponse")]
        PELRIMEX.Warehouse.Core.Document GetDocument(string sServiceKey, string sSenderSessionKey, string sDocumentID);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWarehouse/UploadDocumentFile", ReplyAction="http://tempuri.org/IWarehouse/UploadDocumentFileResponse")]
        string UploadDocumentFile(string sServiceKey, string sSenderSessionKey, string sDocumentID, byte[] arrFileBytes);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWarehouse/UploadDocumentFileByStream", ReplyAction="http://tempuri.org/IWarehouse/UploadDocumentFileByStreamResponse")]
        PELRIMEX.Warehouse.Client.PELRIMEXWarehouseWS.RemoteFileInfoResponse UploadDocumentFileByStream(PELRIMEX.Warehouse.Client.PELRIMEXWarehouseWS.RemoteFileInfo request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWarehouse/UpdateDocumentInfo", ReplyAction="http://tempuri.org/IWarehouse/UpdateDocumentInfoResponse")]
        string UpdateDocumentInfo(string sServiceKey, string sSenderSessionKey, string sDocumentID);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWarehouse/GetDocumentFile", ReplyAction="http://tempuri.org/IWarehouse/GetDocumentFileResponse")]
        byte[] GetDocumentFile(string sServiceKey, string sUserSessionKey, string sDocumentID);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWarehouse/GetDocumentFileRelativeLocation", ReplyAction="http://tempuri.org/IWarehouse/GetDocumentFileRelativeLocationResponse")]
        string GetDocumentFileRelativeLocation(string sServiceKey, string sSenderSessionKey, string sDocumentID);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWarehouse/ChangeDocumentItemOptions", ReplyAction="http://tempuri.org/IWarehouse/ChangeDocumentItemOptionsResponse")]
        bool ChangeDocumentItemOptions(string sServiceKey, string sUserSessionKey, string sDocumentID, string sHandleID, string sOptionsNumber);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWarehouse/ChangeDocumentItemsOptions", ReplyAction="http://tempuri.org/IWarehouse/ChangeDocumentItemsOptionsResponse")]
        bool ChangeDocumentItemsOptions(string sServiceKey, string sUserSessionKey, string sDocumentID, string[] arHandles, string sOptionsNumber);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWarehouse/CopyDocumentFile", ReplyAction="http://tempuri.org/IWarehouse/CopyDocumentFileResponse")]
        string CopyDocumentFile(string sServiceKey, string sSenderSessionKey, string sDocumentID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWarehouse/MarkDocumentAsUploaded", ReplyAction="http://tempuri.org/IWarehouse/MarkDocumentAsUploadedResponse")]
        string MarkDocumentAsUploaded(string sServiceKey, string sSenderSessionKey, string sDocumentID);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWarehouse/IsWarehouseUser", ReplyAction="http://tempuri.org/IWarehouse/IsWarehouseUserResponse")]
        bool IsWarehouseUser(string sServiceKey, string sSessionKey);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWarehouse/CanSendMessageToDestination", ReplyAction="http://tempuri.org/IWarehouse/CanSendMessageToDestinationResponse")]
        bool CanSendMessageToDestination(string sServiceKey, string sSenderSessionKey, string sDestinationEmail);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWarehouse/SendMessage", ReplyAction="http://tempuri.org/IWarehouse/SendMessageResponse")]
        PELRIMEX.Warehouse.Core.Message SendMessage(string sServiceKey, string sSenderSessionKey, string sMessageID);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWarehouse/CreateMessage", ReplyAction="http://tempuri.org/IWarehouse/CreateMessageResponse")]
        PELRIMEX.Warehouse.Core.Message CreateMessage(string sServiceKey, string sSenderSessionKey, string sDestinationEmail, string sTitle, string sMessage);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWarehouse/SaveBox", ReplyAction="http://tempuri.org/IWarehouse/SaveBoxResponse")]
        bool SaveBox(string sServiceKey, string sSessionKey, string sBoxID, string sBoxName);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWarehouse/ChangeBoxesOrder", ReplyAction="http://tempuri.org/IWarehouse/ChangeBoxesOrderResponse")]
        bool ChangeBoxesOrder(string sServiceKey, string sSessionKey, string[] arrBoxPelriMex);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWarehouse/DeleteBox", ReplyAction="http://tempuri.org/IWarehouse/DeleteBoxResponse")]
        bool DeleteBox(string sServiceKey, string sSessionKey, string sBoxID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWarehouse/SaveBoxItem", ReplyAction="http://tempuri.org/IWarehouse/SaveBoxItemResponse")]
        bool SaveBoxItem(string sServiceKey, string sSessionKey, string sBoxItemID, string sBoxID, string sDocumentID, bool bEmail, bool bPresentation, double dPrice);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWarehouse/ChangeBoxItemsOrder", ReplyAction="http://tempuri.org/IWarehouse/ChangeBoxItemsOrderResponse")]
        bool ChangeBoxItemsOrder(string sServiceKey, string sSessionKey, string[] arrBoxItemPelriMex);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWarehouse/DeleteBoxItem", ReplyAction="http://tempuri.org/IWarehouse/DeleteBoxItemResponse")]
        bool DeleteBoxItem(string sServiceKey, string sSessionKey, string sBoxItemID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWarehouse/SaveComment", ReplyAction="http://tempuri.org/IWarehouse/SaveCommentResponse")]
        bool SaveComment(string sServiceKey, string sSessionKey, string sCommentID, string sBoxItemID, string sDescription);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWarehouse/DeleteComment", ReplyAction="http://tempuri.org/IWarehouse/DeleteCommentResponse")]
        bool DeleteComment(string sServiceKey, string sSessionKey, string sCommentID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWarehouse/SaveBoxSubitem", ReplyAction="http://tempuri.org/IWarehouse/SaveBoxSubitemResponse")]
        bool SaveBoxSubitem(string sServiceKey, string sSessionKey, string[] arrBoxSubitemHandles, string sBoxitemID, bool bEmail, bool bPresentation, double dPrice);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWarehouse/GetBoxesByPelriMex", ReplyAction="http://tempuri.org/IWarehouse/GetBoxesByPelriMexResponse")]
        PELRIMEX.Warehouse.Core.Box[] GetBoxesByPelriMex(string sServiceKey, string sSessionKey, string[] arrrBoxPelriMex);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWarehouse/GetBoxItemsByPelriMex", ReplyAction="http://tempuri.org/IWarehouse/GetBoxItemsByPelriMexResponse")]
        PELRIMEX.Warehouse.Core.BoxItem[] GetBoxItemsByPelriMex(string sServiceKey, string sSessionKey, string[] arrItemPelriMex);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWarehouse/GetBoxSubItemsByPelriMex", ReplyAction="http://tempuri.org/IWarehouse/GetBoxSubItemsByPelriMexResponse")]
        PELRIMEX.Warehouse.Core.BoxSubItem[] GetBoxSubItemsByPelriMex(string sServiceKey, string sSessionKey, PELRIMEX.Warehouse.Core.BoxSubItemKey[] arrBoxSubItemKeys);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWarehouse/GetCommentsByPelriMex", ReplyAction="http://tempuri.org/IWarehouse/GetCommentsByPelriMexResponse")]
        PELRIMEX.Warehouse.Core.Comment[] GetCommentsByPelriMex(string sServiceKey, string sSessionKey, string[] arrCommentPelriMex);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWarehouse/GetBoxItems", ReplyAction="http://tempuri.org/IWarehouse/GetBoxItemsResponse")]
        PELRIMEX.Warehouse.Core.BoxItem[] GetBoxItems(string sServiceKey, string sSessionKey, string sBoxID);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWarehouse/GetBoxSubItems", ReplyAction="http://tempuri.org/IWarehouse/GetBoxSubItemsResponse")]
        PELRIMEX.Warehouse.Core.BoxSubItem[] GetBoxSubItems(string sServiceKey, string sSessionKey, string sItemID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWarehouse/GetComments", ReplyAction="http://tempuri.org/IWarehouse/GetCommentsResponse")]
        PELRIMEX.Warehouse.Core.Comment[] GetComments(string sServiceKey, string sSessionKey, string sItemID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWarehouse/GetLastActivities", ReplyAction="http://tempuri.org/IWarehouse/GetLastActivitiesResponse")]
        PELRIMEX.Warehouse.Core.Activity[] GetLastActivities(string sServiceKey, string sSessionKey, System.DateTime dtLastCheck);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWarehouse/GetUserLastActivities", ReplyAction="http://tempuri.org/IWarehouse/GetUserLastActivitiesResponse")]
        PELRIMEX.Warehouse.Core.Activity[] GetUserLastActivities(string sServiceKey, string sSessionKey, System.DateTime dtLastCheck);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWarehouse/GetSystemLastActivities", ReplyAction="http://tempuri.org/IWarehouse/GetSystemLastActivitiesResponse")]
        PELRIMEX.Warehouse.Core.Activity[] GetSystemLastActivities(string sServiceKey, string sSessionKey, System.DateTime dtLastCheck);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWarehouse/GetNewMessages", ReplyAction="http://tempuri.org/IWarehouse/GetNewMessagesResponse")]
        PELRIMEX.Warehouse.Core.Message[] GetNewMessages(string sServiceKey, string sSessionKey, System.DateTime dtLastCheck);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWarehouse/MarkDocumentAsDownloaded", ReplyAction="http://tempuri.org/IWarehouse/MarkDocumentAsDownloadedResponse")]
        string MarkDocumentAsDownloaded(string sServiceKey, string sDestinationSessionKey, string sDocumentID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWarehouse/GetMessage", ReplyAction="http://tempuri.org/IWarehouse/GetMessageResponse")]
        PELRIMEX.Warehouse.Core.Message GetMessage(string sServiceKey, string sSessionKey, string sMessageID);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWarehouse/RemoveMessage", ReplyAction="http://tempuri.org/IWarehouse/RemoveMessageResponse")]
        void RemoveMessage(string sServiceKey, string sSessionKey, string sMessageID);
    }
}
