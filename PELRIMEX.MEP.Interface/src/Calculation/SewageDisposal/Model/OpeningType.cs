/*
 * Gives the opening shape, circular or rectangular, with Portuguese labels.
 */
using System.ComponentModel;

namespace PELRIMEX.MEP.Interface.Calculation.SewageDisposal.Model
{
    public enum OpeningType
    {
        [Description("Circular")]
        CIRCULAR,
        [Description("Retangular")]
        RECTANGULAR
    }
}
