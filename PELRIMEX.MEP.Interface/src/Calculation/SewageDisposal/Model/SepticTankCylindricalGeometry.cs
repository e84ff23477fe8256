/*
 * Models a cylindrical septic tank whose working height is derived from the calculation's useful
 * volume and the circular area. The working height then drives the total height, the opening
 * height, the opening width and the chamber distance values. The type of tank and the cleaning
 * interval are read from the calculation on each access. The calculation must therefore be
 * attached before any of these are read.
 */
using System;

namespace PELRIMEX.MEP.Interface.Calculation.SewageDisposal.Model
{
    public class SepticTankCylindricalGeometry : GeometrySewage
    {
        private double _dDiameter;
        public SepticTankCylindricalGeometry(SewageDisposalCalc objCalc)
            : base(GeometryType.CYLINDRICAL, objCalc)
        {
            InitializeProperties();
        }
        public SepticTankCylindricalGeometry()
            : base(GeometryType.CYLINDRICAL, null)
        {
            InitializeProperties();
        }
        void InitializeProperties() {
            // Defaults give a 1.0 diameter and 0.05 + 0.05 + 0.02 of vertical allowances, with two
            // openings.
            Diameter = 1.0;
            MeasureA = 0.05;
            MeasureB = 0.05;
            IntakeTube = 0.02;
            NumberOfOpening = 2;
        }
        public double Diameter
        {
            get { return _dDiameter; }
            set { _dDiameter = value; }
        }
        public override double WorkingHeight
        {
            get { 
                // A useful volume in units of 0.001 m³ divided by area. For example, 3000 × 0.001
                // = 3 over a diameter-1 area of 0.7854 gives ≈3.82. A zero area or volume returns
                // 0.0 instead of dividing.
                if ((Area == 0) || (ObjCalc.UsefulTotalVolume == 0)) return 0.0;
                return (ObjCalc.UsefulTotalVolume * 0.001) / (Area); }
            // Assignments are ignored, because the value is always derived.
            set { }
        }
        public override bool DepthIsValid
        {
            get
            {
                double dVolumeInMeters3 = (ObjCalc.UsefulTotalVolume * 0.001);
                double depth = dVolumeInMeters3 / Area;
                bool bIsBased = false;
                // Allowed depth bands are 1.2–2.2 up to 6, 1.5–2.5 above 6 up to 10, and 1.8–2.8
                // above 10. A zero area gives an infinite depth or NaN, so the result is false.
                if (dVolumeInMeters3 <= 6)
                {
                    if (depth >= 1.2 && depth <= 2.2)
                        bIsBased = true;
                }
                else if (dVolumeInMeters3 > 6 && dVolumeInMeters3 <= 10)
                {
                    if (depth >= 1.5 && depth <= 2.5)
                        bIsBased = true;
                }
                else if (dVolumeInMeters3 > 10)
                {
                    if (depth >= 1.8 && depth <= 2.8)
                        bIsBased = true;
                }                
                return bIsBased;
            }
        }
        public override double TotalHeight
        {
            get
            {
                // With the defaults this is WorkingHeight + 0.17, for example 2.0 + 0.17 = 2.17.
                return WorkingHeight + MeasureA + MeasureB + IntakeTube + 0.05;
            }
        }
        public override double OpeningHeight
        {
            get
            {
                // With a cleaning interval of 3 or less, this is 0.5·WH − 0.3, for example 0.7 at
                // WH = 2. Otherwise it is about 0.3333·WH − 0.3.
                return WorkingHeight - 0.3 - MinimalVerticalDistanceOfOpeningBetweenChambers;
            }
        }
        public override double OpeningWidth
        {
            get
            {
                // For example, 0.05 × 1 × 2.17 / 2 / 0.7 ≈ 0.0775. An OpeningHeight of 0 makes the
                // division non-finite.
                return ((0.05) * Diameter * TotalHeight) / NumberOfOpening / OpeningHeight;
            }
        }
        public override int NumberOfChambers
        {
            get
            {
                // A fixed count, 3 for a series of chambers and 1 otherwise. Assignments are
                // ignored.
                if (ObjCalc.SepticTankType == SepticTankType.SERIES_OF_CHAMBERS)
                    return 3;
                else
                    return 1;
            }
            set { }
        }
        public override double MinimalVerticalDistanceOfOpeningBetweenChambers
        {
            get
            {
                double dRet = 0.0;
                // Half the working height for cleaning intervals of 3 or less, and 0.6667 of it
                // otherwise.
                if (ObjCalc.CleaningInterval <= 3)
                    dRet = 0.5 * WorkingHeight;
                else
                    dRet = 0.6667 * WorkingHeight;
                return dRet;
            }
        }
        public override double Area
        {
            get
            {
                // π·(d/2)², for example ≈0.7854 for d = 1. A zero diameter returns 0.0 directly.
                if (_dDiameter == 0.0) return 0.0;
                return Math.PI * Math.Pow(_dDiameter / 2, 2.0);
            }
        }
        public override bool IsFirstOpeningDimenstionValid
        {
            get
            {
                return FirstOpening.SmallestDimension >= 0.60;
            }
        }
        public override bool IsOtherOpeningDimenstionValid
        {
            get
            {
                return OtherOpening.SmallestDimension >= 0.20;
            }
        }
        public override bool EnalbeOtherOpening
        {
            get
            {
                bool benable = false;
                // A single chamber needs a diameter above 2.1. A series needs a diameter above 3.6
                // and a working height above 0.8, that is WH − 0.3 > 0.5.
                if (SepticTankType.SINGLE_CHAMBER == ObjCalc.SepticTankType
                            && Diameter > 2.1)
                {
                    benable = true;
                }
                else if (SepticTankType.SERIES_OF_CHAMBERS == ObjCalc.SepticTankType
                            && Diameter > 3.6 && ((WorkingHeight - 0.3) > 0.5))
                {
                    benable = true;
                }
                return benable;
            }
        }

    }
}
