namespace PELRIMEX.Warehouse.Core
{
	/// <summary>
	/// Status codes sent back by box server calls.
	/// </summary>
	public class BoxServerStatus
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

		#region BOX

		/// <summary>
		/// The box in the operation doesn't exist in server.
		/// </summary>
		public const string CONST_S_STATUS_INVALID_BOX = "WHST_InvalidBox";

		/// <summary>
		/// The box name has invalid characters.
		/// </summary>
		public const string CONST_S_STATUS_INVALID_Box_Name = "WHST_InvalidBoxName";

		#endregion

		#region USER

		/// <summary>
		/// The user in the operation doesn't exist in server.
		/// </summary>
		public const string CONST_S_STATUS_INVALID_USER = "WHST_InvalidWarehouseUser";

		/// <summary>
		/// The current session user don't have access for begin the operation.
		/// </summary>
		public const string CONST_S_STATUS_ACCESS_DENIED = "WHST_AccessDenied";

		#endregion

		#region Creator

		/// <summary>
		/// The creator of the box is not recognized.
		/// </summary>
		public const string CONST_S_STATUS_INVALID_CREATOR = "WHST_InvalidCreator";

		#endregion

		#endregion
	}
}
