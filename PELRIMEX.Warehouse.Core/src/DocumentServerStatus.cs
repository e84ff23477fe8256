namespace PELRIMEX.Warehouse.Core
{
	#region Using's


	#endregion

	/// <summary>
	/// Status codes sent back by document server calls.
	/// </summary>
	public class DocumentServerStatus
	{
		#region Error Status

		/// <summary>
		/// An IO error occurred during the operation.
		/// </summary>
		public const string CONST_S_STATUS_IO_ERROR = "WHST_IOError";

		/// <summary>
		/// A error not expected occurred during the operation.
		/// </summary>
		public const string CONST_S_STATUS_UNEXPECTED_ERROR = "WHST_UnexpectedError";

		#endregion


		#region OK Status

		/// <summary>
		/// The document information has been updated.
		/// </summary>
		public const string CONST_S_STATUS_DOCUMENT_INFO_UPDATED = "WHST_DocumentInfoUpdated";

		/// <summary>
		/// The document file has been uploaded.
		/// </summary>
		public const string CONST_S_STATUS_DOCUMENT_UPLOADED = "WHST_DocumentUploaded";

		#endregion

		#region WARNING Status

		#region DOCUMENT

		/// <summary>
		/// A file is missing in the operation.
		/// </summary>
		public const string CONST_S_STATUS_DOCUMENT_MISSING_FILE = "WHST_DocumentMissingFile";

		/// <summary>
		/// The document informed doesn't exist in the server.
		/// </summary>
		public const string CONST_S_STATUS_DOCUMENT_DOESNT_EXISTS = "WHST_DocumentDoesntExists";

		/// <summary>
		/// The document in the operation doesn't exist in server.
		/// </summary>
		public const string CONST_S_STATUS_INVALID_DOCUMENT = "WHST_InvalidDocument";

		#endregion

		#region USER

		/// <summary>
		/// The user in the operation doesn't exist in server.
		/// </summary>
		public const string CONST_S_STATUS_INVALID_DOCUMENT_USER = "WHST_InvalidDocumentUser";

		#endregion

		#region Creator

		/// <summary>
		/// The document creator is not recognized.
		/// </summary>
		public const string CONST_S_STATUS_INVALID_CREATOR = "WHST_InvalidCreator";

		#endregion

		#region Owner

		/// <summary>
		/// The document owner is not recognized.
		/// </summary>
		public const string CONST_S_STATUS_INVALID_OWNER = "WHST_InvalidOwner";

		#endregion

		#region Request Log

		/// <summary>
		/// A log entry with this code already exists for the request.
		/// </summary>
		public const string CONST_S_STATUS_REQUEST_LOG_ALREADY_EXISTS = "WHST_DocumentRequestLogAlreadyExists";

		#endregion

		#endregion
	}
}
