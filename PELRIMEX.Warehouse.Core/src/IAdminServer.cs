namespace PELRIMEX.Warehouse.Core
{
	#region Using's

	using System.Runtime.Remoting.Channels;

	#endregion

	/// <summary>
	/// Admin calls that cover messages of all users.
	/// </summary>
	public interface IAdminServer : IUserInstanceServer
	{
		/// <summary>
		/// Gets all users messages.
		/// </summary>
		/// <param name="objDocType">Type of the obj doc.</param>
		/// <param name="iPage">The page number.</param>
		/// <param name="iPageSize">The page size.</param>
		/// <returns></returns>
		Message[] GetAllUsersMessages(DocumentType objDocType, int iPage, int iPageSize);

		/// <summary>
		/// Gets all users messages count.
		/// </summary>
		/// <param name="objDocType">Type of the obj doc.</param>
		/// <returns></returns>
		int GetAllUsersMessagesCount(DocumentType objDocType);
	}
}
