
/*
 * Two weight unit codes, implicitly 0 and 1; LB is the default.
 */
namespace ZenleRix.ScheduleBOM.Model.Exporter
{
    public enum BRAVAFENScheduleExporterUnitsWeight
    {
        LB,
        KG
    }
}
