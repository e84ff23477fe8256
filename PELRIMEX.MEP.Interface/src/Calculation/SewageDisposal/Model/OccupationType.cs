/*
 * Says whether building occupants are permanent or temporary, with Portuguese Description labels.
 */
using System.ComponentModel;

namespace PELRIMEX.MEP.Interface.Calculation.SewageDisposal.Model
{
    public enum OccupationType
    {
        [Description("Ocupantes permanentes")]
        PERMANENT,
        [Description("Ocupantes temporários")]
        TEMPORARY
    }
}
