/*
 * Picks how download progress is turned into percentage reports. Totals above 100 get a strategy
 * that reports only when the whole percentage rises. Smaller totals get one that reports on every
 * increase in bytes read, since each unit is then at least one percent.
 */
using System;

namespace PELRIMEX.Common.Interface
{
    public class ProgressStrategyFactory
    {
        public static ProgressStrategy GetProgressStrategy(IReportProgress objReporter, long lTotal)
        {
            // A total of exactly 100 goes to the small strategy.
            if (lTotal > 100)
            {
                return new LargePackageProgressStrategy(objReporter, lTotal);
            }
            else
            {
                return new SmallPackageProgressStrategy(objReporter, lTotal);
            }
        }
    }

    public class SmallPackageProgressStrategy : ProgressStrategy
    {
        private long _lLastPosition;
        private long _lTotal;
        private IReportProgress _objReporter;

        public SmallPackageProgressStrategy(IReportProgress objReporter, long lTotal)
        {
            _lLastPosition = 0;
            _lTotal = lTotal;
            _objReporter = objReporter;
        }

        public void DoReportProgress(long lTotalRead)
        {
            if (lTotalRead > _lLastPosition)
            {
                // A total of zero or less reports 100. Example: total 50 and 10 read give
                // 10*100/50 = 20.
                _objReporter.ReportProgress(_lTotal > 0 ? (int)(lTotalRead * 100 / _lTotal) : 100);
                _lLastPosition = lTotalRead;
            }
        }
    }

    public class LargePackageProgressStrategy : ProgressStrategy
    {
        private long _lTotal;
        private int _iLastPositionPct;
        private IReportProgress _objReporter;

        public LargePackageProgressStrategy(IReportProgress objReporter, long lTotal)
        {
            _lTotal = lTotal;
            _iLastPositionPct = 0;
            _objReporter = objReporter;
        }

        public void DoReportProgress(long lTotalRead)
        {
            // Safe from division by zero because the factory only uses this for totals above 100.
            // Example: total 1000 with 15 read gives 1, and with 19 read still gives 1, so no
            // second report is sent.
            int iPercentage = (int)(lTotalRead * 100 / _lTotal);
            if (iPercentage > _iLastPositionPct)
            {
                _objReporter.ReportProgress(iPercentage);
                _iLastPositionPct = iPercentage;
            }
        }
    }
}
