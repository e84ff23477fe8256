/*
 * Wraps one SOAP warehouse client, built from an endpoint address in the constructor, and passes
 * message creation, sending and destination checks to it unchanged. No call here catches errors,
 * so service faults reach the caller.
 */
using PELRIMEX.Warehouse.Client.PELRIMEXWarehouseWS;
using PELRIMEX.Warehouse.Core;

namespace PELRIMEX.Warehouse.Client
{
    class DocumentMailConnection
    {
        PELRIMEXWarehouseWS.WarehouseClient _objWarehouseWS;

        public DocumentMailConnection(string sWSEndpointAddress)
        {
            _objWarehouseWS = WarehouseWS.GetWarehouseWS(sWSEndpointAddress);
        }

        public Message CreateMessage(string sServiceKey, string sSenderSessionKey, string sDestinationEmail, string sTitle, string sMessage)
        {
            return _objWarehouseWS.CreateMessage(sServiceKey, sSenderSessionKey, sDestinationEmail, sTitle, sMessage);
        }

        /// <summary>
        /// The message ID is a string, such as the MessageID of the Message that CreateMessage
        /// returns.
        /// </summary>
        public Message SendMessage(string sServiceKey, string sSenderSessionKey, string sMessageID)
        {
            return _objWarehouseWS.SendMessage(sServiceKey, sSenderSessionKey, sMessageID);
        }

        public bool CanSendMessageToDestination(string sServiceKey, string sSenderSessionKey, string sDestinationEmail)
        {
            return _objWarehouseWS.CanSendMessageToDestination(sServiceKey, sSenderSessionKey, sDestinationEmail);
        }
    }
}
