using System;

namespace PELRIMEX.Common.Interface
{
    public class ProgressStrategyFactory
    {
        public static ProgressStrategy GetProgressStrategy(IReportProgress objReporter, long lTotal)
        {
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
        private long _lStepQuantity;
        private long _lLastPosition;
        private IReportProgress _objReporter;

        public SmallPackageProgressStrategy(IReportProgress objReporter, long lTotal)
        {
            _lLastPosition = 0;
            _lStepQuantity = (long)Math.Floor(100.0 / lTotal);
            _objReporter = objReporter;
        }

        public void DoReportProgress(long lTotalRead)
        {
            if (lTotalRead > _lLastPosition)
            {
                _objReporter.ReportProgress((int)(lTotalRead * _lStepQuantity));
                _lLastPosition = lTotalRead;
            }
        }
    }

    public class LargePackageProgressStrategy : ProgressStrategy
    {
        private long _lStepQuantity;
        private int _iLastPositionPct;
        private IReportProgress _objReporter;

        public LargePackageProgressStrategy(IReportProgress objReporter, long lTotal)
        {
            _lStepQuantity = (long)Math.Ceiling((double)lTotal / 100);
            _iLastPositionPct = 0;
            _objReporter = objReporter;
        }

        public void DoReportProgress(long lTotalRead)
        {
            int iPercentage = (int)(lTotalRead / _lStepQuantity);
            if (iPercentage > _iLastPositionPct)
            {
                _objReporter.ReportProgress(iPercentage);
                _iLastPositionPct = iPercentage;
            }
        }
    }
}
