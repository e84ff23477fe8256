/*
 * Lists the filter bed materials: gravel number 4 or 5, or plastic pieces in rings or in
 * structured form, labelled in Portuguese.
 */
using System.ComponentModel;

namespace PELRIMEX.MEP.Interface.Calculation.SewageDisposal.Model
{
    public enum EnFilterMaterialEspecification
    {
        [Description("Brita nº4")]
        GRAVEL4,
        [Description("Brita nº5")]
        GRAVEL5,
        [Description("Peças plásticas em anéis")]
        PLASTIC_RINGS,
        [Description("Peças plásticas estruturadas")]
        PLASTIC_STRUTURED,
    }
}
