namespace PELRIMEX.Core.Entities
{
    /// <summary>
    /// Marks a catalogue entity; it has no members.
    /// </summary>
    public interface IIDSEntity
    {
    }
}
