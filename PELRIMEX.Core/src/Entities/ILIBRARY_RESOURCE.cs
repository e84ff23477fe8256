/*
 * Read-only library resource: owning library, number, title and local flag.
 */
namespace PELRIMEX.Core.Entities
{
    public interface ILIBRARY_RESOURCE : IIDSEntity
    {
        ILIBRARY Library { get; }
        string Number { get; }
        string Title { get; }
        bool IsLocal { get; }
    }
}
