
/*
 * Two language codes, implicitly 0 and 1; EN is the default.
 */
namespace ZenleRix.ScheduleBOM.Model.Exporter
{
    public enum BRAVAFENScheduleExporterLanguage
    {
        EN,
        PT
    }
}
