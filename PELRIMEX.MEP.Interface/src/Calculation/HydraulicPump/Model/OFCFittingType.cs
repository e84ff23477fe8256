/*
 * Enumerates 25 fitting kinds for the hydraulic pump calculation. Each member is tagged with a
 * LocalizableDescription that names a key in the project's Resources class, so the text shown for
 * a member comes from that key and not from the member name.
 */
using PELRIMEX.Common.Interface.General.FriendlyEnumValues;
using PELRIMEX.MEP.Interface.Properties;

namespace PELRIMEX.MEP.Interface.Calculation.HydraulicPump.Model
{
    public enum OFCFittingType
    {
        /// <summary>
        /// Members take implicit values from 0 in declaration order, so GRADUAL_EXPANSION is 0 and
        /// GLOBE_VALVE is 24. Inserting a member renumbers every later one.
        /// </summary>
        [LocalizableDescription("txtHPGradualExpansion", typeof(Resources))]GRADUAL_EXPANSION,
        [LocalizableDescription("txtHPHoldsOpened", typeof(Resources))]HOLDS_OPENED,
        [LocalizableDescription("txtHPFlowController", typeof(Resources))]FLOW_CONTROLLER,
        [LocalizableDescription("txtHPElbow45", typeof(Resources))]ELBOW_45,
        [LocalizableDescription("txtHPElbow90", typeof(Resources))]ELBOW_90,
        [LocalizableDescription("txtHPSieve", typeof(Resources))]SIEVE,
        [LocalizableDescription("txtHPBend22", typeof(Resources))]BEND_22,
        [LocalizableDescription("txtHPBend45", typeof(Resources))]BEND_45,
        [LocalizableDescription("txtHPBend90", typeof(Resources))]BEND_90,
        [LocalizableDescription("txtHPInputEdge", typeof(Resources))]INPUT_EDGE,
        [LocalizableDescription("txtHPInputEdgeNormal", typeof(Resources))]INPUT_EDGE_NORMAL,
        [LocalizableDescription("txtHPBranch", typeof(Resources))]BRANCH,
        [LocalizableDescription("txtHPPressureGauge", typeof(Resources))]PRESSURE_GAUGE,
        [LocalizableDescription("txtHPSmallDerivation", typeof(Resources))]SMALL_DERIVATION,
        [LocalizableDescription("txtHPGradualReduction", typeof(Resources))]GRADUAL_REDUCTION,
        [LocalizableDescription("txtHPOutputCanalization", typeof(Resources))]OUTPUT_CANALIZATION,
        [LocalizableDescription("txtHPTeeThru", typeof(Resources))]TEE_THRU,
        [LocalizableDescription("txtHPTeeBilateral", typeof(Resources))]TEE_BILATERAL,
        /// <summary>
        /// Keys are matched only through the attribute string. That is why TEE_SIDE can use
        /// "txtHPSide", and why renaming a member leaves its key unchanged.
        /// </summary>
        [LocalizableDescription("txtHPSide", typeof(Resources))]TEE_SIDE,
        [LocalizableDescription("txtHPButterflyValveOpen", typeof(Resources))]BUTTERFLY_VALVE_OPEN,
        [LocalizableDescription("txtHPAngularValveOpen", typeof(Resources))]ANGULAR_VALVE_OPEN,
        [LocalizableDescription("txtHPGateValve", typeof(Resources))]GATE_VALVE,
        [LocalizableDescription("txtHPFootValve", typeof(Resources))]FOOT_VALVE,
        [LocalizableDescription("txtHPCheckValve", typeof(Resources))]CHECK_VALVE,
        [LocalizableDescription("txtHPGlobeValve", typeof(Resources))]GLOBE_VALVE
    }
}
