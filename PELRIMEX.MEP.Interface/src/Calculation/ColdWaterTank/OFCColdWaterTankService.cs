/*
 * Static delegate hooks that a host assigns so calculation code can report a cold water tank
 * calculation's position, read the current document name, or disable positioning. Each hook stays
 * null until it is assigned.
 */
using PELRIMEX.MEP.Interface.Calculation.ColdWaterTank.Model;

namespace PELRIMEX.MEP.Interface.Calculation.ColdWaterTank
{
    public class OFCColdWaterTankService
    {
        public delegate void PositionReport(OFCColdWaterTankCalc objCalculation, out bool ret);

        public delegate void CurrentDocName(ref string sDocName);

        public delegate void DisablePosition(out bool ret);

        public static PositionReport OnPositionReport;
        public static CurrentDocName OnCurrentDocName;
        public static DisablePosition OnDisablePosition;
    }
}
