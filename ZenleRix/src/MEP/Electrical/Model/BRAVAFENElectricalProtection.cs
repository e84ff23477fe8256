/*
 * Lists three protection choices, numbered 1 to 3, each carrying a resource key from Resources.
 */
using PELRIMEX.Common.Interface.General.FriendlyEnumValues;
using ZenleRix.Properties;

namespace ZenleRix.MEP.Electrical.Model
{
    public enum BRAVAFENElectricalProtection
    {
        /// <summary>
        /// none is 1, not 0, so the default value 0 is unnamed.
        /// </summary>
        [LocalizableDescription("dlgPanelCmbOpNone", typeof(Resources))]
        none = 1,
        [LocalizableDescription("dlgPanelCmbOpMainMagnetic", typeof(Resources))]
        thermomagnetic = 2,
        [LocalizableDescription("dlgPanelCmbOpResidualDifferential", typeof(Resources))]
        residualDifferential = 3
    }
}
