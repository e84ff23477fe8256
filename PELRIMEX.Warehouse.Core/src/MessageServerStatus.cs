namespace PELRIMEX.Warehouse.Core
{
	/// <summary>
	/// Status codes sent back by message server calls.
	/// </summary>
	public class MessageServerStatus
	{
		#region Error Status

		/// <summary>
		/// A error not expected occurred during the operation.
		/// </summary>
		public const string CONST_S_STATUS_UNEXPECTED_ERROR = "WHST_UnexpectedError";

		#endregion

		#region OK Status
		/// <summary>
		/// The message has being sent to destination.
		/// </summary>
		public const string CONST_S_STATUS_MESSAGE_SENT = "WHST_MessageSent";
		#endregion

		#region WARNING Status

		#region MESSAGE

		/// <summary>
		/// The message don't exists in server.
		/// </summary>
		public const string CONST_S_STATUS_INVALID_MESSAGE = "WHST_InvalidMessage";

		#endregion

		#region DOCUMENT

		/// <summary>
		/// A document is not found in server.
		/// </summary>
		public const string CONST_S_STATUS_INVALID_DOCUMENT = "WHST_InvalidDocument";

		#endregion

		#region EMAIL

		/// <summary>
		/// The sender don't exists in server.
		/// </summary>
		public const string CONST_S_STATUS_INVALID_SENDER = "WHST_InvalidSender";

		/// <summary>
		/// The destination don't exists in server.
		/// </summary>
		public const string CONST_S_STATUS_INVALID_DESTINATION = "WHST_InvalidDestination";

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

		#endregion
	}
}
