/*
 * Computes pipe head loss for the hydraulic pump calculation, as the sum of a length-based
 * friction term (DeltaLine) and a fittings term (DeltaTwoLine). The abstract base holds the pipe
 * length, the fittings list and the shared calculator. It derives K from the fittings and adds the
 * two terms in Delta. The repression and suction subclasses supply both terms from the
 * calculator's flow, plus their own pipe material and internal diameter. Every term is recomputed
 * on each read, so any change to the calculator or the fittings shows up at once. Copy builds a
 * new loss bound to the same calculator, with the length and the fittings duplicated.
 */
using System;
using System.Collections.Generic;

namespace PELRIMEX.MEP.Interface.Calculation.HydraulicPump.Model
{
    //Clase principal del nuevo diseño planteado, de carácter abstracto
    public abstract class OFCHeadLoss
    {
        /// <summary>
        /// Used by both subclasses to turn the internal diameter into the pipe cross-section area,
        /// PI·(D/2)².
        /// </summary>
        public const double PI = 3.14159265358979323846;
        /// <summary>
        /// Starts at 0.0 in the constructor, so DeltaLine evaluates to 0 until a length is set.
        /// </summary>
        protected double _dLength;
        /// <summary>
        /// Set only through the constructor: subclasses pass "r" for repression and "s" for
        /// suction, and Copy does not touch it.
        /// </summary>
        private readonly string _sDeltaLetter;
        /// <summary>
        /// Always starts as an empty list, but the public setter can replace it with null; K would
        /// then throw when its foreach reads the list.
        /// </summary>
        private List<OFCFitting> _lstFittings;
        //Campo readonly, representa la calculadora
        protected readonly OFCHydraulicPumpCalc _oHydraulicPumpCal;

        /// <summary>
        /// Only the reference to the calculator is stored. Flow, material and diameter are read
        /// from it on every evaluation, so the same calculator can feed several head-loss objects.
        /// </summary>
        public OFCHeadLoss(string sDeltaLetter, OFCHydraulicPumpCalc oHydraulicPumpCal)
        {
            _oHydraulicPumpCal = oHydraulicPumpCal;
            _lstFittings = new List<OFCFitting>();
            _sDeltaLetter = sDeltaLetter;
            _dLength = 0.0;
        }

        public double Length
        {
            get { return _dLength; }
            set { _dLength = value; }
        }

        public List<OFCFitting> Fittings
        {
            get { return _lstFittings; }
            set { _lstFittings = value; }
        }

        /// <summary>
        /// Recomputed on each read. For example, a DeltaLine of 1.2 and a DeltaTwoLine of 0.03 give
        /// 1.23.
        /// </summary>
        public double Delta
        {
            get 
            {
                return (DeltaLine + DeltaTwoLine);
            }
        }

        public string DeltaLetter
        {
            get { return _sDeltaLetter; }
        }

        /// <summary>
        /// Sums Coefficient × Quantity over the fittings. Two fittings of 0.5 × 2 and 1.0 × 1 give
        /// K = 2.0, and an empty list gives 0.
        /// </summary>
        public double K
        {
            get
            {
                double dRet = 0.0;
                foreach(OFCFitting fit in Fittings)
                {
                    dRet += (fit.Coefficient * fit.Quantity);
                }
                return dRet;
            }
        }

        public abstract double DeltaLine { get; }
        public abstract double DeltaTwoLine { get; }

        /// <summary>
        /// Copies the length and adds a new OFCFitting built from each source fitting, so the
        /// target gets its own list entries. A null source list is skipped and leaves the target's
        /// list empty. The target must already hold a non-null list, which the constructor
        /// provides.
        /// </summary>
        protected static OFCHeadLoss Copy(OFCHeadLoss objSource, OFCHeadLoss oReturn)
        {
            oReturn.Length = objSource.Length;
            if (objSource.Fittings != null)
            {
                foreach (OFCFitting fit in objSource.Fittings)
                {
                    oReturn.Fittings.Add(new OFCFitting(fit));
                }
            }

            return oReturn;
        }
    }


    public class HeadLossRepression : OFCHeadLoss
    {
        public HeadLossRepression(OFCHydraulicPumpCalc oHydraulicPumpCal)
            : base ("r", oHydraulicPumpCal)
        {
        }

        /// <summary>
        /// Friction term: 10.64·Q^1.85·L / (C^1.85·D^4.87), where C is the repression material's
        /// coefficient and D is the internal diameter after division by 1000.
        /// </summary>
        public override double DeltaLine 
        {
            get
            {
                // Flow is daily consumption divided by OperationRegime × 3600. For example, 36
                // with a regime of 10 gives 36 / 36000 = 0.001.
                double dQ = _oHydraulicPumpCal.DailyConsumption / (_oHydraulicPumpCal.OperationRegime * 60 * 60);
                double dL = Length;

                /*Coeficiente del material del tubo y diámetro interno se obtienen de la calculadora
                 */
                double dC = _oHydraulicPumpCal.RepressionMaterial.Coefficient;
                // Divides by 1000, so an internal diameter of 50 becomes 0.05 in the formula.
                double dInternalD = _oHydraulicPumpCal.RepressionInternalDiameter / 1000;

                double dRet = 0.0;
                double dResult = (10.64 * Math.Pow(dQ, 1.85) * dL) / (Math.Pow(dC, 1.85) * Math.Pow(dInternalD, 4.87));

                // A regime or diameter of zero gives an infinite result or NaN (0/0), and a
                // negative flow raised to 1.85 gives NaN. Each of these returns 0.0 instead.
                if (!double.IsNaN(dResult) && !double.IsNegativeInfinity(dResult) && !double.IsInfinity(dResult) && !double.IsPositiveInfinity(dResult))
                {
                    dRet = dResult;
                }

                return dRet;

            }
        }

        public override double DeltaTwoLine
        {
            get
            {
                double dQ = _oHydraulicPumpCal.DailyConsumption / (_oHydraulicPumpCal.OperationRegime * 60 * 60);
                double dInternalD = _oHydraulicPumpCal.RepressionInternalDiameter / 1000;

                // Cross-section area, for example PI·(0.05/2)² ≈ 0.0019635 for a converted
                // diameter of 0.05.
                double dTube = PI * Math.Pow((dInternalD / 2), 2);
                // Velocity is flow over area: 0.001 / 0.0019635 ≈ 0.509.
                double dHeadLossVelocity = dQ / dTube;
                double dRet = 0.0;

                // K·v²/19.62. With v ≈ 0.509 and K = 2, this gives 2 × 0.2594 / 19.62 ≈ 0.0264. If
                // there are no fittings, K is 0 and the term is 0.
                double dResult = K * (Math.Pow(dHeadLossVelocity, 2) / 19.62);

                if (!double.IsNaN(dResult) && !double.IsNegativeInfinity(dResult) && !double.IsInfinity(dResult) && !double.IsPositiveInfinity(dResult))
                {
                    dRet = dResult;
                }

                return dRet;

                
            }
        }
       
        //Método para copiar HeadLossRepression.
        public static HeadLossRepression Copy(HeadLossRepression objSourceRepression)
        {
            // The copy is bound to the same calculator instance as the source, not to a duplicate
            // of it.
            HeadLossRepression oReturn = new HeadLossRepression(objSourceRepression._oHydraulicPumpCal);
            // The base Copy returns the oReturn passed in, so the 'as' cast gets back the
            // HeadLossRepression created on the line above.
            return OFCHeadLoss.Copy(objSourceRepression, oReturn) as HeadLossRepression;
        }

    }

    /// <summary>
    /// Uses the same formulas as HeadLossRepression, but reads SuctionMaterial and
    /// SuctionInternalDiameter from the calculator.
    /// </summary>
    public class HeadLossSuction : OFCHeadLoss
    {
        public HeadLossSuction(OFCHydraulicPumpCalc oHydraulicPumpCal)
            : base("s", oHydraulicPumpCal)
        {
        }

        public override double DeltaLine
        {
            get
            {
                double dQ = _oHydraulicPumpCal.DailyConsumption / (_oHydraulicPumpCal.OperationRegime * 60 * 60);
                double dL = Length;

                double dC = _oHydraulicPumpCal.SuctionMaterial.Coefficient;
                double dInternalD = _oHydraulicPumpCal.SuctionInternalDiameter / 1000;

                double dResult = ((10.64 * Math.Pow(dQ, 1.85) * dL) / (Math.Pow(dC, 1.85) * Math.Pow(dInternalD, 4.87)));
                double dRet = 0.0;

                if (!double.IsNaN(dResult) && !double.IsNegativeInfinity(dResult) && !double.IsInfinity(dResult) && !double.IsPositiveInfinity(dResult))
                {
                    dRet = dResult;
                }

                return dRet;
            }
        }

        public override double DeltaTwoLine
        {
            get
            {
                double dQ = _oHydraulicPumpCal.DailyConsumption / (_oHydraulicPumpCal.OperationRegime * 60 * 60);
                double dInternalD = _oHydraulicPumpCal.SuctionInternalDiameter / 1000;

                double dTube = PI * Math.Pow((dInternalD / 2), 2);
                // Folds the velocity step into one expression: K·(Q/area)²/19.62, with the same
                // non-finite fallback to 0.0.
                double dResult = K * (Math.Pow((dQ / dTube), 2) / 19.62);
                double dRet = 0.0;

                
                if (!double.IsNaN(dResult) && !double.IsNegativeInfinity(dResult) && !double.IsInfinity(dResult) && !double.IsPositiveInfinity(dResult))
                {
                    dRet = dResult;
                }

                return dRet;
            }
        }


        public static HeadLossSuction Copy(HeadLossSuction objSourceSuction)
        {
            // Shares the source's calculator. Only the length and the fittings are duplicated by
            // the base Copy.
            HeadLossSuction oReturn = new HeadLossSuction(objSourceSuction._oHydraulicPumpCal);
            return OFCHeadLoss.Copy(objSourceSuction, oReturn) as HeadLossSuction;
        }
    }
}
