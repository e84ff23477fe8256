/*
 * Lists the gutter slopes for rainwater calculation, each labelled with its percentage; it stops
 * at 2.0%.
 */
using PELRIMEX.Common.Interface.General.FriendlyEnumValues;
using System.ComponentModel;

namespace PELRIMEX.MEP.Interface.Calculation.Rainwater.Model
{
    public enum OFCGutterSlope
    {
        [Description("0.5%")]
        V_05,
        [Description("1.0%")]
        V_10,
        [Description("2.0%")]
        V_20,
    };
}
