// Replacement for the document warehouse service: the WCF face of the warehouse (IWarehouse) and of
// the sign-in stand-in (INETLoginService). Each call runs the 013 server contracts for the session it
// names; calls are taken one at a time. A streamed upload longer than the server's limit fails, as
// on a server whose request size is capped, and the client falls back to FTP.
using System;
using System.IO;
using System.ServiceModel;
using PELRIMEX.Warehouse.Core;

namespace WarehouseServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class WarehouseService : IWarehouse, INETLoginService
    {
        private readonly WarehouseStore _objStore;
        private readonly long _lMaxStreamUpload;

        public WarehouseService(WarehouseStore objStore, long lMaxStreamUpload)
        {
            _objStore = objStore;
            _lMaxStreamUpload = lMaxStreamUpload;
        }

        #region INETLoginService

        public NETSessionInfo Login(string sServiceKey, string sUser, string sPassword)
        {
            lock (_objStore)
            {
                WarehouseUser objUser;
                string sKey = _objStore.OpenSession(sUser, sPassword, out objUser);
                if (sKey == null)
                    return null;
                return new NETSessionInfo { Key = sKey, User = new NETUserInfo { ID = objUser.UserID, Email = objUser.Email, Name = objUser.Name } };
            }
        }

        #endregion

        #region IWarehouse

        /// <summary>
        /// The version of the 013 assembly the server runs on.
        /// </summary>
        public string GetMinimumRequiredCoreVersion()
        {
            return typeof(Document).Assembly.GetName().Version.ToString();
        }

        public Document CreateDocument(string sServiceKey, string sSenderSessionKey, string sMessageID, int iDocumentType)
        {
            lock (_objStore)
                return new DocumentServer(_objStore, sSenderSessionKey).CreateDocument(sMessageID, (DocumentType)iDocumentType);
        }

        public RemoteFileInfoResponse UploadDocumentFileByStream(RemoteFileInfo request)
        {
            MemoryStream objBytes = new MemoryStream();
            byte[] arrBuffer = new byte[8192];
            int iRead;
            while ((iRead = request.objRemoteFileStream.Read(arrBuffer, 0, arrBuffer.Length)) > 0)
            {
                objBytes.Write(arrBuffer, 0, iRead);
                if (objBytes.Length > _lMaxStreamUpload)
                    throw new QuotaExceededException("the upload is longer than " + _lMaxStreamUpload + " bytes");
            }
            lock (_objStore)
                return new RemoteFileInfoResponse { UploadFileResult = new DocumentServer(_objStore, request.sSenderSessionKey).UploadDocumentFile(request.sDocumentID, objBytes.ToArray(), null) };
        }

        public string UpdateDocumentInfo(string sServiceKey, string sSenderSessionKey, string sDocumentID)
        {
            lock (_objStore)
                return new DocumentServer(_objStore, sSenderSessionKey).UpdateDocumentInfo(sDocumentID);
        }

        public byte[] GetDocumentFile(string sServiceKey, string sUserSessionKey, string sDocumentID)
        {
            lock (_objStore)
                return new DocumentServer(_objStore, sUserSessionKey).GetDocumentFile(sDocumentID);
        }

        public string GetDocumentFileRelativeLocation(string sServiceKey, string sSenderSessionKey, string sDocumentID)
        {
            lock (_objStore)
                return new DocumentServer(_objStore, sSenderSessionKey).GetDocumentFileRelativeLocation(sDocumentID);
        }

        public string MarkDocumentAsUploaded(string sServiceKey, string sSenderSessionKey, string sDocumentID)
        {
            lock (_objStore)
                return new DocumentServer(_objStore, sSenderSessionKey).MarkDocumentAsUploaded(sDocumentID);
        }

        public string MarkDocumentAsDownloaded(string sServiceKey, string sDestinationSessionKey, string sDocumentID)
        {
            lock (_objStore)
                return new DocumentServer(_objStore, sDestinationSessionKey).MarkDocumentAsDownloaded(sDocumentID);
        }

        public bool IsWarehouseUser(string sServiceKey, string sSessionKey)
        {
            lock (_objStore)
                return new MessageServer(_objStore, sSessionKey).IsWarehouseUser();
        }

        public bool CanSendMessageToDestination(string sServiceKey, string sSenderSessionKey, string sDestinationEmail)
        {
            lock (_objStore)
                return new MessageServer(_objStore, sSenderSessionKey).CanSendMessageToDestination(sDestinationEmail);
        }

        public Message SendMessage(string sServiceKey, string sSenderSessionKey, string sMessageID)
        {
            lock (_objStore)
                return new MessageServer(_objStore, sSenderSessionKey).SendMessage(sMessageID);
        }

        public Message CreateMessage(string sServiceKey, string sSenderSessionKey, string sDestinationEmail, string sTitle, string sMessage)
        {
            lock (_objStore)
                return new MessageServer(_objStore, sSenderSessionKey).CreateMessage(sDestinationEmail, sTitle, sMessage);
        }

        public Message[] GetNewMessages(string sServiceKey, string sSessionKey, DateTime dtLastCheck)
        {
            lock (_objStore)
                return new MessageServer(_objStore, sSessionKey).GetNewMessages(dtLastCheck);
        }

        public void RemoveMessage(string sServiceKey, string sSessionKey, string sMessageID)
        {
            lock (_objStore)
                new MessageServer(_objStore, sSessionKey).RemoveMessage(sMessageID);
        }

        #endregion
    }
}
