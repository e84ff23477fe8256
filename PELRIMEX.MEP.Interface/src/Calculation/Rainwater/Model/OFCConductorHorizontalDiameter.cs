/*
 * Each member's Description attribute carries its display text in millimetres, while its numeric
 * value is only its position: V_50 is 0 and V_300 is 7.
 */
using System.ComponentModel;

namespace PELRIMEX.MEP.Interface.Calculation.Rainwater.Model
{
    /// <summary>
    /// Type of valid diameters for gutter
    /// </summary>
    public enum OFCConductorHorizontalDiameter
    {
        [Description("50 (mm)")]V_50,
        [Description("75 (mm)")]V_75,
        [Description("100 (mm)")]V_100,
        [Description("125 (mm)")]V_125,
        [Description("150 (mm)")]V_150,
        [Description("200 (mm)")]V_200,
        [Description("250 (mm)")]V_250,
        [Description("300 (mm)")]V_300
    }
}
