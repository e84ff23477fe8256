/*
 * Abstract base for daily-use calculations: each subclass reports its mode, capacity and AskQ.
 */
namespace PELRIMEX.MEP.Interface.Calculation.ColdWaterTank.Model
{
    public abstract class IDailyUse
    {
        public abstract DailyUseCalcMode DailyUseCalcMode { get; }
        public abstract double Capacity { get; }
        public abstract bool AskQ { get; }
    }
}
