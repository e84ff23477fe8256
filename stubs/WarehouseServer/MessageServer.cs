// Replacement for the document warehouse service: the message calls of 013's IMessageServer for
// one session, over the folder store.
using System;
using System.IO;
using PELRIMEX.Warehouse.Core;

namespace WarehouseServer
{
    public class MessageServer : IMessageServer
    {
        private readonly WarehouseStore _objStore;
        private readonly string _sSessionKey;
        private readonly WarehouseUser _objUser;

        public MessageServer(WarehouseStore objStore, string sSessionKey)
        {
            _objStore = objStore;
            _sSessionKey = sSessionKey;
            _objUser = objStore.GetSessionUser(sSessionKey);
        }

        public string CurrentSessionKey
        {
            get { return _sSessionKey; }
        }

        public bool IsWarehouseUser()
        {
            return _objUser != null;
        }

        public bool CanSendMessageToDestination(string sDestinationEmail)
        {
            return _objUser != null && _objStore.FindUser(sDestinationEmail) != null;
        }

        /// <summary>
        /// A new message of the session's user, with no documents yet; null for an unknown
        /// destination. An empty destination leaves the message without one.
        /// </summary>
        public Message CreateMessage(string sDestinationEmail, string sTitle, string sMessage)
        {
            WarehouseUser objDestination = string.IsNullOrEmpty(sDestinationEmail) ? null : _objStore.FindUser(sDestinationEmail);
            if (_objUser == null || (!string.IsNullOrEmpty(sDestinationEmail) && objDestination == null))
                return null;
            Message objMessage = new Message(Guid.NewGuid().ToString());
            objMessage.Sender = _objUser;
            objMessage.Destination = objDestination;
            objMessage.Title = sTitle;
            objMessage.MessageContent = sMessage;
            objMessage.Status = Message.G_S_STATUS_CREATED;
            objMessage.Active = true;
            objMessage.CreatedDate = DateTime.Now;
            objMessage.Attachments = new Document[0];
            _objStore.SaveMessage(objMessage);
            return objMessage;
        }

        /// <summary>
        /// Delivers the sender's message to its destination's inbox; null when it can't be sent.
        /// </summary>
        public Message SendMessage(string sMessageID)
        {
            Message objMessage = _objStore.GetMessage(sMessageID);
            if (_objUser == null || objMessage == null || !objMessage.Active || objMessage.Sender.UserID != _objUser.UserID || objMessage.Destination == null)
                return null;
            _objStore.Deliver(objMessage);
            return objMessage;
        }

        public Message GetMessage(string sMessageID)
        {
            throw new NotSupportedException("not called by the warehouse client");
        }

        public bool CanReadMessage(string sMessageID)
        {
            throw new NotSupportedException("not called by the warehouse client");
        }

        public bool CanRemoveMessage(string sMessageID)
        {
            Message objMessage = _objStore.GetMessage(sMessageID);
            return _objUser != null && objMessage != null && objMessage.Active
                && (objMessage.Sender.UserID == _objUser.UserID || (objMessage.Destination != null && objMessage.Destination.UserID == _objUser.UserID));
        }

        /// <summary>
        /// Logical remove of a message, and physic remove on the files
        /// </summary>
        public void RemoveMessage(string sMessageID)
        {
            if (!CanRemoveMessage(sMessageID))
                throw new UnauthorizedAccessException(MessageServerStatus.CONST_S_STATUS_ACCESS_DENIED);
            Message objMessage = _objStore.GetMessage(sMessageID);
            objMessage.Active = false;
            _objStore.SaveMessage(objMessage);
            _objStore.Undeliver(objMessage);
            foreach (Document objDocument in objMessage.Attachments)
                File.Delete(_objStore.FilePath(objDocument));
        }

        /// <summary>
        /// The messages delivered to the session's user after dtLastCheck and not removed.
        /// </summary>
        public Message[] GetNewMessages(DateTime dtLastCheck)
        {
            if (_objUser == null)
                throw new UnauthorizedAccessException(MessageServerStatus.CONST_S_STATUS_INVALID_USER);
            return _objStore.GetDelivered(_objUser, dtLastCheck).FindAll(objMessage => objMessage.Active).ToArray();
        }
    }
}
