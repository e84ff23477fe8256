// Replacement for the document warehouse service: the operations of its contract that 012's proxy
// (PELRIMEXWarehouseWS.IWarehouse) calls, with the same actions and messages.
using System;
using System.IO;
using System.ServiceModel;
using PELRIMEX.Warehouse.Core;

namespace WarehouseServer
{
    [ServiceContract(Name = "IWarehouse", Namespace = "http://tempuri.org/")]
    public interface IWarehouse
    {
        [OperationContract(Action = "http://tempuri.org/IWarehouse/GetMinimumRequiredCoreVersion", ReplyAction = "http://tempuri.org/IWarehouse/GetMinimumRequiredCoreVersionResponse")]
        string GetMinimumRequiredCoreVersion();

        [OperationContract(Action = "http://tempuri.org/IWarehouse/CreateDocument", ReplyAction = "http://tempuri.org/IWarehouse/CreateDocumentResponse")]
        Document CreateDocument(string sServiceKey, string sSenderSessionKey, string sMessageID, int iDocumentType);

        [OperationContract(Action = "http://tempuri.org/IWarehouse/UploadDocumentFileByStream", ReplyAction = "http://tempuri.org/IWarehouse/UploadDocumentFileByStreamResponse")]
        RemoteFileInfoResponse UploadDocumentFileByStream(RemoteFileInfo request);

        [OperationContract(Action = "http://tempuri.org/IWarehouse/UpdateDocumentInfo", ReplyAction = "http://tempuri.org/IWarehouse/UpdateDocumentInfoResponse")]
        string UpdateDocumentInfo(string sServiceKey, string sSenderSessionKey, string sDocumentID);

        [OperationContract(Action = "http://tempuri.org/IWarehouse/GetDocumentFile", ReplyAction = "http://tempuri.org/IWarehouse/GetDocumentFileResponse")]
        byte[] GetDocumentFile(string sServiceKey, string sUserSessionKey, string sDocumentID);

        [OperationContract(Action = "http://tempuri.org/IWarehouse/GetDocumentFileRelativeLocation", ReplyAction = "http://tempuri.org/IWarehouse/GetDocumentFileRelativeLocationResponse")]
        string GetDocumentFileRelativeLocation(string sServiceKey, string sSenderSessionKey, string sDocumentID);

        [OperationContract(Action = "http://tempuri.org/IWarehouse/MarkDocumentAsUploaded", ReplyAction = "http://tempuri.org/IWarehouse/MarkDocumentAsUploadedResponse")]
        string MarkDocumentAsUploaded(string sServiceKey, string sSenderSessionKey, string sDocumentID);

        [OperationContract(Action = "http://tempuri.org/IWarehouse/IsWarehouseUser", ReplyAction = "http://tempuri.org/IWarehouse/IsWarehouseUserResponse")]
        bool IsWarehouseUser(string sServiceKey, string sSessionKey);

        [OperationContract(Action = "http://tempuri.org/IWarehouse/CanSendMessageToDestination", ReplyAction = "http://tempuri.org/IWarehouse/CanSendMessageToDestinationResponse")]
        bool CanSendMessageToDestination(string sServiceKey, string sSenderSessionKey, string sDestinationEmail);

        [OperationContract(Action = "http://tempuri.org/IWarehouse/SendMessage", ReplyAction = "http://tempuri.org/IWarehouse/SendMessageResponse")]
        Message SendMessage(string sServiceKey, string sSenderSessionKey, string sMessageID);

        [OperationContract(Action = "http://tempuri.org/IWarehouse/CreateMessage", ReplyAction = "http://tempuri.org/IWarehouse/CreateMessageResponse")]
        Message CreateMessage(string sServiceKey, string sSenderSessionKey, string sDestinationEmail, string sTitle, string sMessage);

        [OperationContract(Action = "http://tempuri.org/IWarehouse/GetNewMessages", ReplyAction = "http://tempuri.org/IWarehouse/GetNewMessagesResponse")]
        Message[] GetNewMessages(string sServiceKey, string sSessionKey, DateTime dtLastCheck);

        [OperationContract(Action = "http://tempuri.org/IWarehouse/MarkDocumentAsDownloaded", ReplyAction = "http://tempuri.org/IWarehouse/MarkDocumentAsDownloadedResponse")]
        string MarkDocumentAsDownloaded(string sServiceKey, string sDestinationSessionKey, string sDocumentID);

        [OperationContract(Action = "http://tempuri.org/IWarehouse/RemoveMessage", ReplyAction = "http://tempuri.org/IWarehouse/RemoveMessageResponse")]
        void RemoveMessage(string sServiceKey, string sSessionKey, string sMessageID);
    }

    [MessageContract(WrapperName = "RemoteFileInfo", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class RemoteFileInfo
    {
        [MessageHeader(Namespace = "http://tempuri.org/")]
        public string sDocumentID;

        [MessageHeader(Namespace = "http://tempuri.org/")]
        public string sSenderSessionKey;

        [MessageHeader(Namespace = "http://tempuri.org/")]
        public string sServiceKey;

        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public Stream objRemoteFileStream;
    }

    [MessageContract(WrapperName = "RemoteFileInfoResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class RemoteFileInfoResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public string UploadFileResult;
    }
}
