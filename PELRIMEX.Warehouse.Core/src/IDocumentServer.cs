/*
 * Server contract for documents: creation for a message and DocumentType, then file upload,
 * download, copy, info update and marking as uploaded, each keyed by document id.
 */
namespace PELRIMEX.Warehouse.Core
{
	public interface IDocumentServer : IUserInstanceServer
	{
		Document CreateDocument(string sMessageID, DocumentType objType);

		string GetDocumentFileRelativeLocation(string sDocumentID);

		string UploadDocumentFile(string sDocumentID, byte[] arrFileBytes, string[] arrChangedHandles);

		byte[] GetDocumentFile(string sDocumentID);

		string CopyDocumentFile(string sDocumentID);

		string UpdateDocumentInfo(string sDocumentID);

		string MarkDocumentAsUploaded(string sDocumentID);
	}
}
