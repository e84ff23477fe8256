/*
 * Gives two ways to set the evictions contribution: by daily consumption or by type of building,
 * with Portuguese labels.
 */
using PELRIMEX.Common.Interface.General.FriendlyEnumValues;
using System.ComponentModel;

namespace PELRIMEX.MEP.Interface.Calculation.SewageDisposal.Model
{
    public enum EvictionsContributionModel
    {
        [Description("Consumo diário")]
        DAILY_CONSUMPTION,
        [Description("Tipo de edificação")]
        CONSTRUCTION
    }
}
