/*
 * Lists the kinds of surface that shed rainwater, from roof and three pavings to two lawn soils;
 * each label comes from a resource key on the project's Resources class through
 * LocalizableDescription.
 */
using PELRIMEX.Common.Interface.General.FriendlyEnumValues;

namespace PELRIMEX.MEP.Interface.Calculation.Rainwater.Model
{
    public enum OFCSurfaceType
    {
        [LocalizableDescription("txtRWRoof", typeof(PELRIMEX.MEP.Interface.Properties.Resources))]
        ROOF,
        [LocalizableDescription("txtRWAsphaltPaving", typeof(PELRIMEX.MEP.Interface.Properties.Resources))]
        ASPHALT_PAVING,
        [LocalizableDescription("txtRWParallelepipedPaving", typeof(PELRIMEX.MEP.Interface.Properties.Resources))]
        PARALLELEPIPED_PAVING,
        [LocalizableDescription("txtRWConcretePaving", typeof(PELRIMEX.MEP.Interface.Properties.Resources))]
        CONCRETE_PAVING,
        /// <summary>
        /// Lawn is split by soil, sandy versus clay, into two separate members.
        /// </summary>
        [LocalizableDescription("txtRWSandySoilsLawn", typeof(PELRIMEX.MEP.Interface.Properties.Resources))]
        SANDY_SOILS_LAWN,
        [LocalizableDescription("txtRWClaySoilsLawn", typeof(PELRIMEX.MEP.Interface.Properties.Resources))]
        CLAY_SOILS_LAWN
    };
}
