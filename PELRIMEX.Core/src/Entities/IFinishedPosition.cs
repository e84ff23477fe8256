/*
 * Read-only pairing of a library, an option group and a starting selected option.
 */
namespace PELRIMEX.Core.Entities
{
    public interface IFinishedPosition
    {
        ILIBRARY Library { get; }
        IOPTION_GROUP Group { get; }
        ISelectedOption StartSelection { get; }
    }
}
