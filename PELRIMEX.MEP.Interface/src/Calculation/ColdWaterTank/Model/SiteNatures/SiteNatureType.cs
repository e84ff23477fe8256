/*
 * Five site nature kinds: two simple numeric ones and three named building types.
 */
namespace PELRIMEX.MEP.Interface.Calculation.ColdWaterTank.Model.SiteNatures
{
    public enum SiteNatureType
    {
        SIMPLE_INTEGER, SIMPLE_DOUBLE, APARTMENT_BUILDING, RESIDENCE, SLAUGHTERHOUSE
    }
}
