/*
 * Lists the cross-section shapes a rainwater gutter can take, each labelled through a
 * LocalizableDescription resource key.
 */
using PELRIMEX.Common.Interface.General.FriendlyEnumValues;

namespace PELRIMEX.MEP.Interface.Calculation.Rainwater.Model
{
    public enum OFCGutterType
    {
        [LocalizableDescription("txtRWRectangular", typeof(PELRIMEX.MEP.Interface.Properties.Resources))]
        RECTANGULAR,
        [LocalizableDescription("txtRWSemicircular", typeof(PELRIMEX.MEP.Interface.Properties.Resources))]
        SEMICIRCULAR
    };
}
