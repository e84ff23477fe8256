/*
 * Angle whose value and unit can both be set.
 */
namespace PELRIMEX.Core.Entities
{
    public interface IEditableAngleValue : IAngleValue
    {
        new double Value { get; set; }
        new AngleUnitType Unit { get; set; }
    }
}
