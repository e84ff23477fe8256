/*
 * Gives the septic tank layout, a single chamber or chambers in series, labelled in Portuguese.
 */
using System.ComponentModel;

namespace PELRIMEX.MEP.Interface.Calculation.SewageDisposal.Model
{
    public enum SepticTankType
    {
        [Description("Câmara Única")]
        SINGLE_CHAMBER,
        [Description("Câmaras em Série")]
        SERIES_OF_CHAMBERS
    }
}
