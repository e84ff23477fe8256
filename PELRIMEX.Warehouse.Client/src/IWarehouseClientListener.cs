/*
 * Reports an unavailable server with a reason, a core version mismatch, or an invalid requester.
 */
namespace PELRIMEX.Warehouse.Client
{
    public interface IWarehouseClientListener
    {
        void WarehouseServerNotAvailable(string sReason);
        void WarehouseWrongCoreVersion();
        void InvalidRequester();
    }
}
