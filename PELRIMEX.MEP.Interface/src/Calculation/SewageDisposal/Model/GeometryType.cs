/*
 * Gives the shape choice, cylindrical or prismatic, with Portuguese labels.
 */
using System.ComponentModel;

namespace PELRIMEX.MEP.Interface.Calculation.SewageDisposal.Model
{
    public enum GeometryType
    {
        [Description("Cilíndrico")]
        CYLINDRICAL,
        [Description("Prismático")]
        PRISMATIC
    }
}
