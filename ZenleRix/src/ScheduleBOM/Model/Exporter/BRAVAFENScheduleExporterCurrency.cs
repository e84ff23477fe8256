
/*
 * Two currency codes, implicitly 0 and 1; USD is the default.
 */
namespace ZenleRix.ScheduleBOM.Model.Exporter
{
    public enum BRAVAFENScheduleExporterCurrency
    {
        USD,
        CAD
    }
}
