/*
 * Repeat mode for the vertical and horizontal directions, each set independently.
 */
namespace PELRIMEX.Core.Entities
{
    public interface IEditableRepeatData : IRepeatData
    {
        new RepeatType Vertical { get; set; }
        new RepeatType Horizontal { get; set; }
    }
}
