/*
 * Defines a rectangular septic tank opening given by base and height. Its area and smallest
 * dimension feed the geometry validity checks.
 */
using System;
using System.Linq;

namespace PELRIMEX.MEP.Interface.Calculation.SewageDisposal.Model
{
    public class RectangularSepticTankOpening : SepticTankOpening
    {
        double _dBase;
        double _dHeight;
        public RectangularSepticTankOpening(GeometryType eGeoType, bool bIsFirst) : 
            base(eGeoType, OpeningType.RECTANGULAR,bIsFirst)
        {
            // The first opening defaults to 0.6 × 1.0 and the others to 0.2 × 1.0. The latter has
            // an area of 0.2, which is the value the prismatic other-opening check looks for.
            if (bIsFirst)
            {
                _dHeight = 1.0;
                _dBase = 0.6;
            }
            else
            {
                _dHeight = 1.0;
                _dBase = 0.2;
            }
        }
        /// <summary>
        /// Parameterless form, which builds a first opening for a prismatic tank with the 0.6 × 1.0
        /// defaults.
        /// </summary>
        public RectangularSepticTankOpening() :
            base(GeometryType.PRISMATIC, OpeningType.RECTANGULAR, true)
        {
            _dHeight = 1.0;
            _dBase = 0.6;
        }
        public double Base
        {
            get { return _dBase; }
            set { _dBase = value; }

        }
        public double Height
        {
            get { return _dHeight; }
            set { _dHeight = value; }

        }
        public override double SmallestDimension
        {
            get
            {
                // For the 0.6 × 1.0 default this gives 0.6.
                return Math.Min(_dBase, _dHeight);
            }
        }
        public override double Area
        {
            get { 
                return Base * Height; 
            }
        }
    }
}
