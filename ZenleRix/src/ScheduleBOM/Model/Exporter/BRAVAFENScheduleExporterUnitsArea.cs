
/*
 * Two area unit codes, implicitly 0 and 1; SI is the default.
 */
namespace ZenleRix.ScheduleBOM.Model.Exporter
{
    public enum BRAVAFENScheduleExporterUnitsArea
    {
        SI,
        SF
    }
}
