/*
 * Install, update and removal states of a library; Default is value 0.
 */
namespace PELRIMEX.Common.Interface.Models
{
	public enum LibraryStatus
	{
		Default,
		AvailableToInstall,
		Installing,
		AvailableToUpdate,
		Installed,
		AvailableToRemove,
		Removing
	}
}
