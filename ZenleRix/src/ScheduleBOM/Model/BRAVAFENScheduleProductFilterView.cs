using System;
using PELRIMEX.Common.Interface.General.FriendlyEnumValues;
using ZenleRix.Properties;

namespace ZenleRix.ScheduleBOM.Model
{
    /// <summary>
    /// Same names as BRAVAFENScheduleProductFilter but shifted one bit up: None here is 1, New is 2.
    /// Casting between the two enums gives the wrong members; map by name instead.
    /// </summary>
    [Flags]
    public enum BRAVAFENScheduleProductFilterView
    {
        Empty = 0,
        [LocalizableDescription("dlgBomEnumNone", typeof(Resources))]
        None = 1,
        [LocalizableDescription("dlgBomEnumNew", typeof(Resources))]
        New = 2,
        [LocalizableDescription("dlgBomEnumExisting", typeof(Resources))]
        Existing = 4,
        [LocalizableDescription("dlgBomEnumDemolished", typeof(Resources))]
        Demolished = 8,
        [LocalizableDescription("dlgBomEnumDisabled", typeof(Resources))]
        Disabled = 16,
        [LocalizableDescription("dlgBomEnumReused", typeof(Resources))]
        Reused = 32,
        [LocalizableDescription("dlgBomEnumLocked", typeof(Resources))]
        Locked = 64,
        [LocalizableDescription("dlgBomEnumSpecial", typeof(Resources))]
        Special = 128
    }
}
