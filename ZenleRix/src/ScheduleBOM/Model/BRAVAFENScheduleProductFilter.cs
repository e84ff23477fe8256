/*
 * Product states as bit flags, each tagged with a Resources key, so one filter value can hold
 * several states at once.
 */
using System;
using PELRIMEX.Common.Interface.General.FriendlyEnumValues;
using ZenleRix.Properties;

namespace ZenleRix.ScheduleBOM.Model
{
    [Flags]
    public enum BRAVAFENScheduleProductFilter
    {
        /// <summary>
        /// None is 0, the empty set; HasFlag(None) is true for every value, so test for it with
        /// equality.
        /// </summary>
        [LocalizableDescription("dlgBomEnumNone", typeof(Resources))]
        None = 0,
        /// <summary>
        /// Each later member doubles the value, so New | Existing is 3.
        /// </summary>
        [LocalizableDescription("dlgBomEnumNew", typeof(Resources))]
        New = 1,
        [LocalizableDescription("dlgBomEnumExisting", typeof(Resources))]
        Existing = 2,
        [LocalizableDescription("dlgBomEnumDemolished", typeof(Resources))]
        Demolished = 4,
        [LocalizableDescription("dlgBomEnumDisabled", typeof(Resources))]
        Disabled = 8,
        [LocalizableDescription("dlgBomEnumReused", typeof(Resources))]
        Reused = 16,
        [LocalizableDescription("dlgBomEnumLocked", typeof(Resources))]
        Locked = 32,
        [LocalizableDescription("dlgBomEnumSpecial", typeof(Resources))]
        Special = 64,
    }
}
