/*
 * Lists the corner shapes for a rainwater gutter curve; each label is a resource key on the
 * project's Resources class, read through LocalizableDescription.
 */
using PELRIMEX.Common.Interface.General.FriendlyEnumValues;

namespace PELRIMEX.MEP.Interface.Calculation.Rainwater.Model
{
    public enum OFCGutterCurveType
    {
        [LocalizableDescription("txtRWAngledCorner", typeof(PELRIMEX.MEP.Interface.Properties.Resources))]
        ANGLED_CORNER,
        [LocalizableDescription("txtRWRoundedCorner", typeof(PELRIMEX.MEP.Interface.Properties.Resources))]
        ROUNDED_CORNER
    };
}
