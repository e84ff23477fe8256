/*
 * Reports the start, failure and finish of removing one message, passing that message each time.
 */
using PELRIMEX.Warehouse.Core;

namespace PELRIMEX.Warehouse.Client
{
    public interface IRemoveMessageListener
    {
        void RemoveMessageStarted(Message objMessage);
        void RemoveMessageFailed(Message objMessage);
        void RemoveMessageFinished(Message objMessage);
    }
}
