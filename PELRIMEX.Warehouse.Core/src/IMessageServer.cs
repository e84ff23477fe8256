using System;

namespace PELRIMEX.Warehouse.Core
{
	/// <summary>
	/// Server calls to create, send, read and remove messages.
	/// </summary>
	public interface IMessageServer : IUserInstanceServer
	{
		Message CreateMessage(string sDestinationEmail, string sTitle, string sMessage);

		Message SendMessage(string sMessageID);

		Message GetMessage(string sMessageID);

		/// <summary>
		/// Logical remove of a message, and physic remove on the files
		/// </summary>
		/// <param name="sMessageID"></param>
		void RemoveMessage(string sMessageID);

		bool CanSendMessageToDestination(string sDestinationEmail);

		bool CanReadMessage(string sMessageID);

		bool CanRemoveMessage(string sMessageID);

		/// <summary>
		/// Messages newer than dtLastCheck.
		/// </summary>
		Message[] GetNewMessages(DateTime dtLastCheck);

		bool IsWarehouseUser();
	}
}
