
/*
 * Two conductor materials numbered 1 and 2; the default 0 names neither.
 */
namespace ZenleRix.MEP.Electrical.Model
{
    public enum BRAVAFENElectricalWireMaterial
    {
        ewmCopper = 1,
        ewmAluminium = 2
    }
}
