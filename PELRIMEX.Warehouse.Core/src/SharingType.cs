/*
 * Starts at 1, so a default 0 is no member; Activity sets None itself.
 */
namespace PELRIMEX.Warehouse.Core
{
	public enum SharingType
	{
		None = 1,
		OemShared = 2,
	}
}
