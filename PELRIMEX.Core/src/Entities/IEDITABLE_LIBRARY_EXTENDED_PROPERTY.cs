/*
 * Library extended property that also reports whether it is inherited from the author.
 */
namespace PELRIMEX.Core.Entities
{
    public interface IEDITABLE_LIBRARY_EXTENDED_PROPERTY : IEDITABLE_EXTENDED_PROPERTY
    {
        bool IsInheritedFromAuthor { get; }
    }
}
