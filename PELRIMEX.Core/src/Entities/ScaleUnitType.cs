/*
 * Length units. Undefined is 0, and the rest count upward from Inches at 1 to Parsecs at 20. Max
 * equals Parsecs, 20, which marks the top of the range.
 */
namespace PELRIMEX.Core.Entities
{
    public enum ScaleUnitType
    {
        Undefined = 0,
        Inches,
        Feet,
        Miles,
        Millimeters,
        Centimeters,
        Meters,
        Kilometers,
        Microinches,
        Mils,
        Yards,
        Angstroms,
        Nanometers,
        Microns,
        Decimeters,
        Dekameters,
        Hectometers,
        Gigameters,
        Astronomical,
        LightYears,
        Parsecs,
        Max = Parsecs
    }
}
