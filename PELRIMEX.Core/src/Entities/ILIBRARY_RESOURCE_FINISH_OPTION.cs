/*
 * A library resource item whose subject is one finish option.
 */
namespace PELRIMEX.Core.Entities
{
    public interface ILIBRARY_RESOURCE_FINISH_OPTION : ILIBRARY_RESOURCE_ITEM
    {
        IOPTION Option { get; }
    }
}
