/*
 * Tag shapes 0 to 2, each tagged with a Resources key.
 */
using PELRIMEX.Common.Interface.General.FriendlyEnumValues;
using ZenleRix.Properties;

namespace ZenleRix.ScheduleBOM.Model
{
    public enum BRAVAFENScheduleTagType
    {
        /// <summary>
        /// None is 0, so an unset value equals None.
        /// </summary>
        [LocalizableDescription("dlgBomTagNone", typeof(Resources))]
        None = 0,
        [LocalizableDescription("dlgBomTagCircle", typeof(Resources))]
        Circle = 1,
        [LocalizableDescription("dlgBomTagRectangle", typeof(Resources))]
        Rectangle = 2
    }
}
