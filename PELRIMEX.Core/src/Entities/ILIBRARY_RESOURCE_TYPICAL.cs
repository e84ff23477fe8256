/*
 * A library resource item whose subject is one typical.
 */
namespace PELRIMEX.Core.Entities
{
	public interface ILIBRARY_RESOURCE_TYPICAL : ILIBRARY_RESOURCE_ITEM
    {
        ITypical Typical { get; }
    }
}
