/*
 * Says whether a sewage treatment has a complement, either none or an anaerobic filter, with
 * Portuguese labels.
 */
using System.ComponentModel;

namespace PELRIMEX.MEP.Interface.Calculation.SewageDisposal.Model
{
    public enum ComplementOfTreatment
    {
        [Description("Não há complemento")]
        NO_COMPLEMENT,
        [Description("Filtro anaeróbico")]
        ANAEROBIC_FILTER
    }
}
