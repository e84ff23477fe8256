/*
 * Gives the soil kind, normal or sandy, with Portuguese labels.
 */
using System.ComponentModel;

namespace PELRIMEX.MEP.Interface.Calculation.SewageDisposal.Model
{
    public enum EnSoilType
    {
        [Description("Solo normal")]
        NORMAL,
        [Description("Solo arenoso")]
        SANDY
    }
}
