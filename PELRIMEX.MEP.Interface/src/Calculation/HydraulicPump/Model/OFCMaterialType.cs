/*
 * Lists nine pipe material kinds for the hydraulic pump calculation. Each member is paired with a
 * Resources key through LocalizableDescription, so its display text is looked up by that key.
 */
using PELRIMEX.Common.Interface.General.FriendlyEnumValues;
using PELRIMEX.MEP.Interface.Properties;

namespace PELRIMEX.MEP.Interface.Calculation.HydraulicPump.Model
{
    public enum OFCMaterialType
    {
        /// <summary>
        /// Implicit values run from 0 for WELDED_STEEL_NEW to 8 for PLASTIC, in declaration order.
        /// </summary>
        [LocalizableDescription("txtHPWeldedSteelNew", typeof(Resources))]WELDED_STEEL_NEW,
        [LocalizableDescription("txtHPWeldedSteelInUse", typeof(Resources))]WELDED_STEEL_IN_USE,
        [LocalizableDescription("txtHPWeldedSteelWithSpecialCoating", typeof(Resources))]WELDED_STEEL_WITH_SPECIAL_COATING,
        [LocalizableDescription("txtHPConcreteWithCommonFinishing", typeof(Resources))]CONCRETE_WITH_COMMON_FINISHING,
        [LocalizableDescription("txtHPCastIronNew", typeof(Resources))]CAST_IRON_NEW,
        [LocalizableDescription("txtHPCastIron15_20YearsUsed", typeof(Resources))]CAST_IRON_15_20_YEARS_USED,
        [LocalizableDescription("txtHPCastIronUsed", typeof(Resources))]CAST_IRON_USED,
        [LocalizableDescription("txtHPCastIronCoatedWithCement", typeof(Resources))]CAST_IRON_COATED_WITH_CEMENT,
        [LocalizableDescription("txtHPPlastic", typeof(Resources))]PLASTIC
    }
}
