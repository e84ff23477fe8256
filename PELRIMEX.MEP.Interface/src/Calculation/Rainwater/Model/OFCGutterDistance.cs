/*
 * Lists the distance bands for a rainwater gutter as three ranges, with labels taken from resource
 * keys.
 */
using PELRIMEX.Common.Interface.General.FriendlyEnumValues;

namespace PELRIMEX.MEP.Interface.Calculation.Rainwater.Model
{
    public enum OFCGutterDistance
    {
        /// <summary>
        /// Members run from the shortest band to the longest, so their integer order follows
        /// distance.
        /// </summary>
        [LocalizableDescription("txtRWLessThan2M", typeof(PELRIMEX.MEP.Interface.Properties.Resources))]
        LESS_THAN_2M,
        [LocalizableDescription("txtRWBetween2And4M", typeof(PELRIMEX.MEP.Interface.Properties.Resources))]
        BETWEEN_2_AND_4M,
        [LocalizableDescription("txtRWMoreThan4M", typeof(PELRIMEX.MEP.Interface.Properties.Resources))]
        MORE_THAN_4M
    };
}
