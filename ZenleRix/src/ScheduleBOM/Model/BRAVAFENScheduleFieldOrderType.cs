/*
 * Three sort choices with implicit values 0, 1 and 2, each tagged with a Resources key.
 */
using PELRIMEX.Common.Interface.General.FriendlyEnumValues;
using ZenleRix.Properties;

namespace ZenleRix.ScheduleBOM.Model
{
    public enum BRAVAFENScheduleFieldOrderType
    {
        /// <summary>
        /// None comes first, so it is the default value 0.
        /// </summary>
        [LocalizableDescription("dlgBomEnumNone", typeof(Resources))]
        None,
        [LocalizableDescription("dlgBomEnumAscending", typeof(Resources))]
        Ascending,
        [LocalizableDescription("dlgBomEnumDescending", typeof(Resources))]
        Descending
    }
}
