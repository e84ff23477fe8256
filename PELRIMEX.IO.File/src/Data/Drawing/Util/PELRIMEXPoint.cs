using System;
using System.Linq;

namespace PELRIMEX.IO.File.Data.Drawing.Util {
	/// <summary>
	/// A 3D coordinate compared by exact value equality. Its hash is built from the same three
	/// values, so it stays consistent with Equals.
	/// </summary>
	public class PELRIMEXPoint {
		protected double _dX;
		protected double _dY;
		protected double _dZ;

		/// <summary>
		/// Get or set the X-axis cordinate.
		/// </summary>
		public double X {
			get { return _dX; }
			set { _dX = value; }
		}
		/// <summary>
		/// Get or set the Y-axis cordinate.
		/// </summary>
		public double Y {
			get { return _dY; }
			set { _dY = value; }
		}
		/// <summary>
		/// Get or set the Z-axis cordinate.
		/// </summary>
		public double Z {
			get { return _dZ; }
			set { _dZ = value; }
		}

		/// <summary>
		/// Default constructor.
		/// </summary>
		public PELRIMEXPoint() {
		}
		/// <summary>
		/// Construct a new point given values from array.
		/// </summary>
		/// <param name="arrPoint">Point array cordinates</param>
		public PELRIMEXPoint(double[] arrPoint) {
			// Missing entries become 0 and extra entries are ignored. For example, {4, 5} gives
			// (4, 5, 0) and {} gives the origin. A null array throws.
			_dX = (arrPoint.Length > 0) ? arrPoint[0] : 0.0;
			_dY = (arrPoint.Length > 1) ? arrPoint[1] : 0.0;
			_dZ = (arrPoint.Length > 2) ? arrPoint[2] : 0.0;
		}
		/// <summary>
		/// Construct a new point from cordinates.
		/// </summary>
		/// <param name="dX">X-axis cordinate</param>
		/// <param name="dY">Y-axis cordinate</param>
		/// <param name="dZ">Z-axis cordinate</param>
		public PELRIMEXPoint(double dX, double dY, double dZ) {
			_dX = dX;
			_dY = dY;
			_dZ = dZ;
		}

		/// <summary>
		/// Compare two points to see if they are equal.
		/// </summary>
		/// <param name="obj">Object to compare against</param>
		/// <returns>True if equal, false otherwise</returns>
		public override bool Equals(object obj) {
			if ((obj == null) || !(obj is PELRIMEXPoint)) {
				return false;
			}
			PELRIMEXPoint objOtherPoint = (PELRIMEXPoint)obj;
			// Exact double comparison, so values that differ only by rounding are not equal.
			return _dX == objOtherPoint._dX && _dY == objOtherPoint._dY && _dZ == objOtherPoint._dZ;
		}
		/// <summary>
		/// Get the hashcode of point.
		/// </summary>
		/// <returns>Hashcode of point</returns>
		public override int GetHashCode() {
			// XOR makes the order of coordinates irrelevant to the hash. For example, (1,2,3) and
			// (3,2,1) share a hash, and Equals tells them apart.
			return _dX.GetHashCode() ^ _dY.GetHashCode() ^ _dZ.GetHashCode();
		}

		/// <summary>
		/// Convert point to array.
		/// </summary>
		/// <returns>Point as array</returns>
		public double[] ToArray() {
			return new double[] {
				_dX, _dY, _dZ
			};
		}

	}
}
