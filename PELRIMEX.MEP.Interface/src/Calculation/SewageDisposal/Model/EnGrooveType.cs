/*
 * Lists the groove variants, with or without a spillway, labelled in Portuguese.
 */
using System.ComponentModel;

namespace PELRIMEX.MEP.Interface.Calculation.SewageDisposal.Model
{
    public enum EnGrooveType
    {
        [Description("Com vertedor")]
        WITH_SPILLWAY,
        [Description("Sem vertedor")]
        WITHOUT_SPILLWAY
    }
}
