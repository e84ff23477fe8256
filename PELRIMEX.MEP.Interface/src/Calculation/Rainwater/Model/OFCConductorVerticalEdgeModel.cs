/*
 * Lists the choices for a rainwater conductor's vertical edge, each labelled through a resource
 * key read by LocalizableDescription.
 */
using PELRIMEX.Common.Interface.General.FriendlyEnumValues;

namespace PELRIMEX.MEP.Interface.Calculation.Rainwater.Model
{
    public enum OFCConductorVerticalEdgeModel
    {
        [LocalizableDescription("txtRWFunnelOutput", typeof(PELRIMEX.MEP.Interface.Properties.Resources))]
        FUNNEL,
        [LocalizableDescription("txtRWAliveEdge", typeof(PELRIMEX.MEP.Interface.Properties.Resources))]
        ALIVE
    };
}
