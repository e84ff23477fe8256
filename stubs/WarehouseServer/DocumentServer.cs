// Replacement for the document warehouse service: the document calls of 013's IDocumentServer for
// one session, over the folder store. The files are named after the document and its type.
using System;
using System.IO;
using PELRIMEX.Warehouse.Core;

namespace WarehouseServer
{
    public class DocumentServer : IDocumentServer
    {
        private readonly WarehouseStore _objStore;
        private readonly string _sSessionKey;
        private readonly WarehouseUser _objUser;

        public DocumentServer(WarehouseStore objStore, string sSessionKey)
        {
            _objStore = objStore;
            _sSessionKey = sSessionKey;
            _objUser = objStore.GetSessionUser(sSessionKey);
        }

        public string CurrentSessionKey
        {
            get { return _sSessionKey; }
        }

        /// <summary>
        /// A new document in the sender's message, waiting for its file; null for a message that is
        /// not the session user's.
        /// </summary>
        public Document CreateDocument(string sMessageID, DocumentType objType)
        {
            Message objMessage = _objStore.GetMessage(sMessageID);
            if (_objUser == null || objMessage == null || objMessage.Sender.UserID != _objUser.UserID)
                return null;
            Document objDocument = new Document(Guid.NewGuid().ToString());
            objDocument.MessageID = sMessageID;
            objDocument.Type = objType;
            objDocument.Creator = _objUser;
            objDocument.Owner = _objUser;
            objDocument.Filename = objDocument.DocumentID + "." + objType.ToString().ToLowerInvariant();
            objDocument.Status = Document.G_S_STATUS_WAITING_FILE;
            objDocument.Active = true;
            Document[] arrDocuments = objMessage.Attachments;
            Array.Resize(ref arrDocuments, arrDocuments.Length + 1);
            arrDocuments[arrDocuments.Length - 1] = objDocument;
            objMessage.Attachments = arrDocuments;
            _objStore.SaveMessage(objMessage);
            return objDocument;
        }

        /// <summary>
        /// The file's path under the FTP and HTTP file roots; null for a document the user can't see.
        /// </summary>
        public string GetDocumentFileRelativeLocation(string sDocumentID)
        {
            Document objDocument;
            return Find(sDocumentID, false, out objDocument) == null ? null : objDocument.Filename;
        }

        public string UploadDocumentFile(string sDocumentID, byte[] arrFileBytes, string[] arrChangedHandles)
        {
            Document objDocument;
            if (Find(sDocumentID, true, out objDocument) == null)
                return DocumentServerStatus.CONST_S_STATUS_INVALID_DOCUMENT;
            File.WriteAllBytes(_objStore.FilePath(objDocument), arrFileBytes);
            return DocumentServerStatus.CONST_S_STATUS_DOCUMENT_UPLOADED;
        }

        public byte[] GetDocumentFile(string sDocumentID)
        {
            Document objDocument;
            if (Find(sDocumentID, false, out objDocument) == null || !File.Exists(_objStore.FilePath(objDocument)))
                return null;
            return File.ReadAllBytes(_objStore.FilePath(objDocument));
        }

        public string CopyDocumentFile(string sDocumentID)
        {
            throw new NotSupportedException("not called by the warehouse client");
        }

        /// <summary>
        /// Takes the size of the uploaded file into the document.
        /// </summary>
        public string UpdateDocumentInfo(string sDocumentID)
        {
            return Update(sDocumentID, true, DocumentServerStatus.CONST_S_STATUS_DOCUMENT_INFO_UPDATED, delegate (Document objDocument, FileInfo objFile)
            {
                objDocument.FileSize = (int)objFile.Length;
            });
        }

        public string MarkDocumentAsUploaded(string sDocumentID)
        {
            return Update(sDocumentID, true, DocumentServerStatus.CONST_S_STATUS_DOCUMENT_UPLOADED, delegate (Document objDocument, FileInfo objFile)
            {
                objDocument.Status = Document.G_S_STATUS_FILE_UPLOADED;
                objDocument.UploadDate = DateTime.Now;
            });
        }

        public string MarkDocumentAsDownloaded(string sDocumentID)
        {
            return Update(sDocumentID, false, DocumentServerStatus.CONST_S_STATUS_DOCUMENT_INFO_UPDATED, delegate (Document objDocument, FileInfo objFile)
            {
                objDocument.Status = Document.G_S_STATUS_DOWNLOADED;
                objDocument.LastDownloadDate = DateTime.Now;
            });
        }

        private string Update(string sDocumentID, bool bOwner, string sDone, Action<Document, FileInfo> delChange)
        {
            Document objDocument;
            Message objMessage = Find(sDocumentID, bOwner, out objDocument);
            if (objMessage == null)
                return DocumentServerStatus.CONST_S_STATUS_INVALID_DOCUMENT;
            FileInfo objFile = new FileInfo(_objStore.FilePath(objDocument));
            if (!objFile.Exists)
                return DocumentServerStatus.CONST_S_STATUS_DOCUMENT_MISSING_FILE;
            delChange(objDocument, objFile);
            _objStore.SaveMessage(objMessage);
            return sDone;
        }

        /// <summary>
        /// The message holding the document, when the session user owns it, or (bOwner false) is the
        /// message's destination; null otherwise.
        /// </summary>
        private Message Find(string sDocumentID, bool bOwner, out Document objDocument)
        {
            objDocument = null;
            Message objMessage = _objUser == null ? null : _objStore.FindDocumentMessage(sDocumentID, out objDocument);
            if (objMessage == null || !objMessage.Active)
            {
                objDocument = null;
                return null;
            }
            if (objDocument.Owner.UserID == _objUser.UserID || (!bOwner && objMessage.Destination != null && objMessage.Destination.UserID == _objUser.UserID))
                return objMessage;
            objDocument = null;
            return null;
        }
    }
}
