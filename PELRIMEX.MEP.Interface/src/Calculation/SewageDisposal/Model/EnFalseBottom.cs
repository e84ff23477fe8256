/*
 * Says whether a sewage disposal design uses a false bottom; the labels are Portuguese Description
 * text.
 */
using System.ComponentModel;

namespace PELRIMEX.MEP.Interface.Calculation.SewageDisposal.Model
{
    public enum EnFalseBottom
    {
        [Description("Usar fundo falso")]
        USE,
        [Description("Não usar fundo falso")]
        NOTUSE
    }
}
