
/*
 * Two length unit codes, implicitly 0 and 1; IN is the default.
 */
namespace ZenleRix.ScheduleBOM.Model.Exporter
{
    public enum BRAVAFENScheduleExporterUnitsMeasure
    {
        IN,
        CM
    }
}
