// Stand-in for the CAD program's managed API: the enumerations of the drawing's objects.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum OpenMode
    {
        ForRead = 0,
        ForWrite = 1
    }

    /// <summary>
    /// Drawing units (the INSUNITS codes).
    /// </summary>
    public enum UnitsValue
    {
        Undefined = 0,
        Inches = 1,
        Feet = 2,
        Miles = 3,
        Millimeters = 4,
        Centimeters = 5,
        Meters = 6,
        Kilometers = 7,
        MicroInches = 8,
        Mils = 9,
        Yards = 10,
        Angstroms = 11,
        Nanometers = 12,
        Microns = 13,
        Decimeters = 14,
        Dekameters = 15,
        Hectometers = 16,
        Gigameters = 17,
        Astronomical = 18,
        LightYears = 19,
        Parsecs = 20
    }

    /// <summary>
    /// Line weights in hundredths of a millimetre, or by layer, block or default.
    /// </summary>
    public enum LineWeight
    {
        ByLineWeightDefault = -3,
        ByLayer = -1
    }

    public enum DuplicateRecordCloning
    {
        Ignore = 1
    }

    public enum HatchPatternType
    {
        PreDefined = 1
    }

    public enum HatchLoopTypes
    {
        Default = 0
    }
}
