
/*
 * Two volume unit codes, implicitly 0 and 1; CI is the default.
 */
namespace ZenleRix.ScheduleBOM.Model.Exporter
{
    public enum BRAVAFENScheduleExporterUnitsVolume
    {
        CI,
        CF
    }
}
