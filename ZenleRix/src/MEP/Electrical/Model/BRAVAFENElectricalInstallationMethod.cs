/*
 * Names six installation methods, numbered 1 to 6, each tagged with a resource key read from the
 * Resources class.
 */
using PELRIMEX.Common.Interface.General.FriendlyEnumValues;
using ZenleRix.Properties;

namespace ZenleRix.MEP.Electrical.Model
{
    public enum BRAVAFENElectricalInstallationMethod
    {
        /// <summary>
        /// Numbering starts at 1, so an uninitialised field holds 0, which matches no member.
        /// </summary>
        [LocalizableDescription("dlgPanelCmbOpRefMethodA1", typeof(Resources))]
        eimA1 = 1,
        [LocalizableDescription("dlgPanelCmbOpRefMethodA2", typeof(Resources))]
        eimA2 = 2,
        [LocalizableDescription("dlgPanelCmbOpRefMethodB1", typeof(Resources))]
        eimB1 = 3,
        [LocalizableDescription("dlgPanelCmbOpRefMethodB2", typeof(Resources))]
        eimB2 = 4,
        [LocalizableDescription("dlgPanelCmbOpRefMethodC", typeof(Resources))]
        eimC = 5,
        [LocalizableDescription("dlgPanelCmbOpRefMethodD", typeof(Resources))]
        eimD = 6
    }
}
