/*
 * Power-of-two selection modes without [Flags]; an OR-ed combination prints as a number.
 */
namespace ZenleRix.ScheduleBOM.Model
{
    public enum BRAVAFENScheduleSelectionType
    {
        None = 0,
        All = 1,
        Selected = 2,
        Crossing = 4,
        Window = 8,
        IsInGroup = 16,
        IsNotInGroup = 32
    }
}
