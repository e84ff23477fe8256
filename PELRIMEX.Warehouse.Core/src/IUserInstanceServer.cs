/*
 * Base contract of the box, document and message servers, exposing the key of the current session.
 */
namespace PELRIMEX.Warehouse.Core
{
	public interface IUserInstanceServer
	{
		string CurrentSessionKey { get; }
	}
}
