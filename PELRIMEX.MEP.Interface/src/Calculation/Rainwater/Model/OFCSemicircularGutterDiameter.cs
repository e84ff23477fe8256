/*
 * Lists the nominal semicircular gutter diameters; the Description gives millimetres, while the
 * integer value is only the position, 0 to 3.
 */
using PELRIMEX.Common.Interface.General.FriendlyEnumValues;
using System.ComponentModel;

namespace PELRIMEX.MEP.Interface.Calculation.Rainwater.Model
{
    public enum OFCSemicircularGutterDiameter
    {
        [Description("100 (mm)")]
        V_100,
        [Description("125 (mm)")]
        V_125,
        [Description("150 (mm)")]
        V_150,
        [Description("200 (mm)")]
        V_200,
    };
}
