/*
 * Describes an opening in a septic tank. The type, geometry and first-opening flag are fixed at
 * construction, and subclasses compute SmallestDimension and Area. The circular opening chooses
 * its default diameter from the first-opening flag, and its parameterless constructor builds a
 * first opening on cylindrical geometry.
 */
using System;

namespace PELRIMEX.MEP.Interface.Calculation.SewageDisposal.Model
{
    public abstract class SepticTankOpening
    {
        protected  OpeningType  _eType;
        protected  bool         _bIsFirst;
        protected  GeometryType _eGeoType;
        protected  double       distance = 0.5;

        public SepticTankOpening(GeometryType eGeoType, OpeningType eType, bool bIsFirst)
        {
            this._eType     = eType;
            this._bIsFirst  = bIsFirst;
            _eGeoType       = eGeoType;
        }

        public OpeningType Type
        {
            get { return this._eType; }
        }

        public GeometryType GeoType
        {
            get { return this._eGeoType; }
        }

        public bool IsFirst
        {
            get { return this._bIsFirst; }
        }

        public double Distance { get; set; }

        public abstract double SmallestDimension { get; }
        public abstract double Area { get; }
    }

    public class CircularSepticTankOpening : SepticTankOpening
    {
        private double _dDiameter;

        /// <summary>
        /// The opening type passed to the base is always CIRCULAR. A first opening defaults to a
        /// diameter of 0.6 and any other to 0.2, and the Diameter setter can replace either.
        /// </summary>
        public CircularSepticTankOpening(GeometryType eGeoType, bool bIsFirst) : base(eGeoType, OpeningType.CIRCULAR, bIsFirst)
        {
            // Default diameter
            if (bIsFirst)
            {
                _dDiameter = 0.6;
            }
            else
            {
                _dDiameter = 0.2;
            }
        }

        /// <summary>
        /// Behaves the same as calling the other constructor with CYLINDRICAL geometry and a first
        /// opening.
        /// </summary>
        public CircularSepticTankOpening() : base(GeometryType.CYLINDRICAL, OpeningType.CIRCULAR, true)
        {
            // Default diameter
            _dDiameter = 0.6;
        }

        public double Diameter
        {
            get { return this._dDiameter; }
            set { this._dDiameter = value; }
        }

        public override double SmallestDimension
        {
            // For a circle, the diameter is the only dimension, so it is also the smallest.
            get { return _dDiameter; }
        }

        public override double Area
        {
            // Area is pi times the diameter squared over four, in the diameter's unit squared.
            // Example: a diameter of 0.6 gives 3.14159 * 0.36 / 4, about 0.2827.
            get { return 3.14159265359 * Math.Pow(Diameter, 2.0) / 4.0; }
        }
    }
}
