/*
 * Gives the sewage disposal method, infiltration trench or drainfield, each with a Portuguese
 * label.
 */
using System.ComponentModel;

namespace PELRIMEX.MEP.Interface.Calculation.SewageDisposal.Model
{
    public enum SewageDisposalType
    {
        [Description("Vala de infiltração")]
        INFILTRATION_TRENCH,
        [Description("Sumidouro")]
        DRAINFIELD
    }
}
