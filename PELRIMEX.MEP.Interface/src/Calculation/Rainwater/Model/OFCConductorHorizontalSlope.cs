/*
 * Lists the horizontal slopes offered for a rainwater conductor, each labelled with its
 * percentage.
 */
using PELRIMEX.Common.Interface.General.FriendlyEnumValues;
using System.ComponentModel;

namespace PELRIMEX.MEP.Interface.Calculation.Rainwater.Model
{
    public enum OFCConductorHorizontalSlope
    {
        /// <summary>
        /// The underlying values run 0 to 3, not the percentage.
        /// </summary>
        [Description("0.5%")]
        V_05,
        [Description("1.0%")]
        V_10,
        [Description("2.0%")]
        V_20,
        [Description("4.0%")]
        V_40,
    };
}
