using System;

namespace ZenleRix.MEP.Electrical
{
    /// <summary>
    /// Which dimensions a ConductorDimension row gives; the row's "type" attribute holds these
    /// flags.
    /// </summary>
    [Flags]
    public enum OFCConductorDimensionType
    {
        olfExternalDiameter = 1,
        olfTotalArea = 2
    }
}
