/*
 * Models a prismatic septic tank where width and working height are inputs and length is derived
 * from the calculation's useful volume. The length then feeds the area, the length-to-width ratio
 * and the checks on opening placement. The opening height and width depend on total height and on
 * the cleaning interval read from the calculation. Most getters dereference the calculation, so it
 * must be attached before they are read.
 */
using System;
using System.Linq;

namespace PELRIMEX.MEP.Interface.Calculation.SewageDisposal.Model
{
    public class SepticTankPrismaticGeometry : GeometrySewage
    {
        private double _dWorkingHeight;
        private double _dWidth;
        private int _iNumberOfChambers;

        public SepticTankPrismaticGeometry(SewageDisposalCalc objCalc) 
            : base(GeometryType.PRISMATIC, objCalc)
        {
            InitializeProperties();
        }
        public SepticTankPrismaticGeometry()
            : base(GeometryType.PRISMATIC, null)
        {
            InitializeProperties();
        }
        void InitializeProperties()
        {
            // Defaults: working height 1.2, width 1.3, the three vertical allowances, two chambers
            // and two openings. The chamber count only takes effect for a series tank.
            WorkingHeight = 1.2;
            Width = 1.3;
            MeasureA = 0.05;
            MeasureB = 0.05;
            IntakeTube = 0.02;
            NumberOfChambers = 2;
            NumberOfOpening = 2;
        }
        public double Width
        {
            get { return _dWidth; }
            set { _dWidth = value; }
        }
        public bool WidthIsValid
        {
            get { return Width >= 0.8; }
        }
        public double Length
        {
            get
            {
                // Volume in units of 0.001 m³ over cross-section. For example, 3120 × 0.001 = 3.12
                // / (1.2 × 1.3) = 2.0. Zero height or width makes it non-finite.
                return (ObjCalc.UsefulTotalVolume * 0.001) / (WorkingHeight * Width);
            }            
        }
        public string RelationCL
        {
            get
            {
                double dRet = Length / Width;
                // Rounds to two decimals using the current culture's formatting. For example, 2.0
                // / 1.3 gives "1.54".
                return Math.Round(dRet, 2, MidpointRounding.ToEven).ToString();
            }
        }
        public bool RelationCLIsValid
        {
            get
            {
                double dRet = Math.Round(Length / Width, 2, MidpointRounding.ToEven);
                
                // Inclusive range, so a ratio of 1.54 fails, while 2.0 and 4.0 pass.
                if(dRet >= 2 && dRet <= 4)
                {
                    return true;  
                }     
                return false;
            }
        }
        public bool NumberOfChambersIsValid
        {
            // False only when the tank is a series with fewer than two chambers. Single-chamber
            // tanks always pass.
            get { return !(_objCalc.SepticTankType == SepticTankType.SERIES_OF_CHAMBERS && NumberOfChambers < 2); }
        }
        public double VolumeOfEachChamber
        {
            // Divides by the effective chamber count. A series tank with 0 chambers stored gives a
            // non-finite value.
            get { return (ObjCalc.UsefulTotalVolume*0.001)/NumberOfChambers; }
        }
        public double AreaOfOpeningBetweenEchaChamber
        {
            // 5% of the width × total height face, for example 0.05 × 1.3 × 1.37 ≈ 0.089.
            get { return 0.05* (Width * TotalHeight); }
        }
        public double MinimalVerticalDistanceOfLiquidLevel
        {
            get { return 0.3; }
        }
        public override double WorkingHeight
        {
            get { return _dWorkingHeight; }
            set { _dWorkingHeight = value; }
        }
        public override bool DepthIsValid
        {
            get
            {
                double dVolumeInMeters3 = _objCalc.UsefulTotalVolume * 0.001;
                bool bIsBased = false;

                // Same depth bands as the cylindrical tank, but applied to the entered
                // WorkingHeight instead of a derived depth.
                if (dVolumeInMeters3 <= 6)
                {
                    if (WorkingHeight >= 1.2 && WorkingHeight <= 2.2)
                        bIsBased = true;
                }
                else if (dVolumeInMeters3 > 6 && dVolumeInMeters3 <= 10)
                {
                    if (WorkingHeight >= 1.5 && WorkingHeight <= 2.5)
                        bIsBased = true;
                }
                else if (dVolumeInMeters3 > 10)
                {
                    if (WorkingHeight >= 1.8 && WorkingHeight <= 2.8)
                        bIsBased = true;
                }
                return bIsBased;
            }
        }
        public override double TotalHeight
        {
            get
            {
                return WorkingHeight + MeasureA + MeasureB + IntakeTube + 0.05;
            }
        }
        public override double OpeningHeight
        {
            get
            {
                // With WH 1.2, TH 1.37 and a cleaning interval of 3 or less: 1.2 − 0.3 − 0.685 =
                // 0.215. With a longer interval: 0.9.
                return WorkingHeight - MinimalVerticalDistanceOfLiquidLevel - MinimalVerticalDistanceOfOpeningBetweenChambers;
            }
        }
        public override double OpeningWidth
        {
            get
            {
                return this.AreaOfOpeningBetweenEchaChamber / NumberOfOpening / OpeningHeight;
            }
        }
        public override int NumberOfChambers
        {
            get
            {
                if (_objCalc.SepticTankType == SepticTankType.SERIES_OF_CHAMBERS)
                    return _iNumberOfChambers;
                else
                    return 1;
            }
            set{ _iNumberOfChambers = value; }
        }
        public override double Area
        {
            get
            {
                return Length * Width;
            }
        }
        public override double MinimalVerticalDistanceOfOpeningBetweenChambers
        {
            get
            {
                // Half the total height for cleaning intervals of 3 or less. Any longer interval
                // yields 0.
                if (_objCalc.CleaningInterval <= 3)
                    return 0.5 * TotalHeight;
                else
                    return 0.0 * TotalHeight;
            }
        }
        public override bool IsFirstOpeningDimenstionValid
        {
            get
            {
                double dLength = 0.0;
                // Requires both the type tag and the runtime class to match before casting. If
                // neither branch matches, dLength stays 0 and the distance test passes.
                if(FirstOpening.Type == OpeningType.RECTANGULAR && FirstOpening as RectangularSepticTankOpening != null)
                {
                    RectangularSepticTankOpening oOpening = (RectangularSepticTankOpening)FirstOpening;
                    dLength = CalcRectangularOpeningDist(Width, Length, oOpening.Base, oOpening.Height);
                }
                else if (FirstOpening.Type == OpeningType.CIRCULAR && FirstOpening as CircularSepticTankOpening != null)
                {
                    CircularSepticTankOpening oOpening = (CircularSepticTankOpening)FirstOpening;
                    dLength = CalcCircularOpeningDist(Width, Length, oOpening.Diameter);
                }
                // The opening passes when its computed distance is at most 1.5 and its smallest
                // dimension is positive.
                return (dLength <= 1.5  && FirstOpening.SmallestDimension > 0.0);
            }
        }
        public override bool IsOtherOpeningDimenstionValid
        {
            get
            {
                // Rounds the area to two decimals and compares it with 0.2. For example, 0.2 × 1.0
                // passes, 0.2 × 1.02 = 0.204 rounds to 0.2 and passes, and 0.6 × 1.0 fails.
                return Math.Round(OtherOpening.Area,2,MidpointRounding.ToEven) == 0.2;
            }
        }
        public override bool EnalbeOtherOpening
        {
            get
            {
                // The other opening is enabled only for a series-of-chambers tank.
                return SepticTankType.SERIES_OF_CHAMBERS == _objCalc.SepticTankType;
            }
        }

        private double CalcCircularOpeningDist(double width, double length, double diameter)
        {
            // Half-diagonal of the tank minus the opening diameter. For example, tank 1.3 × 2.0
            // with diameter 0.6 gives √(0.4225 + 1) − 0.6 ≈ 0.593.
            return Math.Sqrt(Math.Pow(width / 2, 2) + Math.Pow(length / 2, 2)) - diameter;

        }
        private double CalcRectangularOpeningDist(double tankWidth, double tankLength, double openingWidth, double openingLength)
        {
            // Pairs the longer tank side with the longer opening side. For example, tank 1.3 × 2.0
            // and opening 0.6 × 1.0 give √(0.5² + 0.35²) ≈ 0.610.
            double dMaxTank = Math.Max(tankWidth,tankLength);
            double dMinTank = Math.Min(tankWidth,tankLength);
            double dMaxOp = Math.Max(openingWidth,openingLength);
            double dMinOp = Math.Min(openingWidth,openingLength);
            return Math.Sqrt(Math.Pow((dMaxTank - dMaxOp) / 2, 2) + Math.Pow((dMinTank - dMinOp) / 2, 2));

        }

    }
}
