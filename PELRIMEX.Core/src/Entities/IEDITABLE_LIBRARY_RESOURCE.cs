/*
 * Writable library resource whose title and local flag can be set; library and number stay
 * read-only.
 */
namespace PELRIMEX.Core.Entities
{
    public interface IEDITABLE_LIBRARY_RESOURCE : ILIBRARY_RESOURCE
    {
        new string Title { get; set; }
        new bool IsLocal { get; set; }
    }
}
