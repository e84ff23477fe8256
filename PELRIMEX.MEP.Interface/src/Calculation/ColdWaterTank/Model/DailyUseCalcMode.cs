/*
 * Chooses between two daily use calculation modes, MANUAL and SITE_NATURE.
 */
namespace PELRIMEX.MEP.Interface.Calculation.ColdWaterTank.Model
{
    public enum DailyUseCalcMode
    {
        MANUAL, SITE_NATURE
    }
}
