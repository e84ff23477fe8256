/*
 * Two insulation types numbered 1 and 2, each tagged with a Resources key; the default value 0
 * matches neither.
 */
using PELRIMEX.Common.Interface.General.FriendlyEnumValues;
using ZenleRix.Properties;

namespace ZenleRix.MEP.Electrical.Model
{
    public enum BRAVAFENElectricalWireInsulationType
    {
        [LocalizableDescription("dlgPanelCmbOpWireInsulationTypePVC", typeof(Resources))]
        ewiPVC = 1,
        [LocalizableDescription("dlgPanelCmbOpWireInsulationTypeEPR_XLPE", typeof(Resources))]
        ewiEPR_XLPE = 2
    }
}
