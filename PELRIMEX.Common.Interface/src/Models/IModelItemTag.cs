/*
 * Contract exposing only a read-only Name for tag objects.
 */
namespace PELRIMEX.Common.Interface.Models
{
	public interface IModelItemTag
	{
		string Name { get; }
	}
}
