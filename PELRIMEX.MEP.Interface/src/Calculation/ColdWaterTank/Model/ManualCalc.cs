/*
 * Manual daily-use calculation in which P and Q are both set directly and the capacity is their
 * product.
 */
namespace PELRIMEX.MEP.Interface.Calculation.ColdWaterTank.Model
{
    internal class ManualCalc : IDailyUse
    {
        private int _iP;
        private double _dQ;

        public ManualCalc()
        {
            _iP = 0;
            _dQ = 0.0d;
        }

        public int P
        {
            get
            {
                return _iP;
            }
            set
            {
                _iP = value;
            }
        }

        public double Q
        {
            get
            {
                return _dQ;
            }
            set
            {
                _dQ = value;
            }
        }

        public override DailyUseCalcMode DailyUseCalcMode
        {
            get
            {
                return DailyUseCalcMode.MANUAL;
            }
        }

        /// <summary>
        /// Both values start at zero, so the capacity is 0 until they are set; for example, P = 120
        /// and Q = 150.0 give 18000.0.
        /// </summary>
        public override double Capacity
        {
            get
            {
                return Q * P;
            }
        }

        /// <summary>
        /// Returns false here because Q is set directly through its property.
        /// </summary>
        public override bool AskQ
        {
            get
            {
                return false;
            }
        }
    }
}
