/*
 * Joins two listener contracts and must supply a LoginSession on demand.
 */
using PELRIMEX.Warehouse.Client;

namespace PELRIMEX.Common.Interface.Services
{
	public interface IAutoCheckerOwner : ICheckNewMessagesListener, IWarehouseClientListener
	{
		LoginSession RequestLogin();
	}
}
