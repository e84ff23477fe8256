/*
 * A chosen option and, through a nested reference, the chosen option within its sub-group.
 */
namespace PELRIMEX.Core.Entities
{
    public interface ISelectedOption
    {
        IOPTION Option { get; }

        ISelectedOption SelectedSubOption { get; }

        IOPTION_GROUP GetSubGroup();
    }
}
