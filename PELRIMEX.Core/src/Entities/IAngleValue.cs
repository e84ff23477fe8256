/*
 * Read-only angle made of a numeric value and the unit it is expressed in.
 */
namespace PELRIMEX.Core.Entities
{
    public interface IAngleValue
    {
        double Value { get; }
        AngleUnitType Unit { get; }
     }
}
