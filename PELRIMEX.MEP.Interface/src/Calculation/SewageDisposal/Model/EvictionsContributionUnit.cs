/*
 * Lists the units a contribution is counted per: person, meal, place or sanitary basin, labelled
 * in Portuguese.
 */
using System.ComponentModel;

namespace PELRIMEX.MEP.Interface.Calculation.SewageDisposal.Model
{
    public enum EvictionsContributionUnit
    {
        [Description("Pessoa")]
        PERSON,
        [Description("Refeição")]
        MEAL,
        [Description("Lugar")]
        PLACE,
        [Description("Bacia Sanitária")]
        SANITARY_BASIN
    }
}
