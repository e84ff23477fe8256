using System;
using System.Collections.Generic;
using System.Linq;
using PELRIMEX.IO.File.Data.Drawing.Util;

namespace PELRIMEX.IO.File.Data.Drawing.Shape {
	/// <summary>
	/// Holds the spline's control points and knots as lists, so both keep insertion order and allow
	/// duplicates. The tolerance and flag values are only stored here; nothing in this class reads
	/// them.
	/// </summary>
	public class PELRIMEXSpline : IDSIShape {
		private int _dDegree;
		private List<ControlPoint> _objControlPoints;
		private List<double> _objKnots;
		private double _dControlPointTolerance;
		private double _dKnotTolerance;
		private bool _bRational;
		private bool _bClosed;
		private bool _bPeriodic;

		/// <summary>
		/// Get/Set polynomial degree spline
		/// </summary>
		public int Degree {
			get { return _dDegree; }
			set { _dDegree = value; }
		}
		/// <summary>
		/// Get/Set control point tolerance error
		/// </summary>
		public double ControlPointTolerance {
			get { return _dControlPointTolerance; }
			set { _dControlPointTolerance = value; }
		}
		/// <summary>
		/// Get/Set knot tolerance error
		/// </summary>
		public double KnotTolerance {
			get { return _dKnotTolerance; }
			set { _dKnotTolerance = value; }
		}
		/// <summary>
		/// True if the spline is rational
		/// </summary>
		public bool Rational {
			get { return _bRational; }
			set { _bRational = value; }
		}
		/// <summary>
		/// True if the spline is closed
		/// </summary>
		public bool Closed {
			get { return _bClosed; }
			set { _bClosed = value; }
		}
		/// <summary>
		/// True if the spline is periodic
		/// </summary>
		public bool Periodic {
			get { return _bPeriodic; }
			set { _bPeriodic = value; }
		}

		/// <summary>
		/// Default constructor.
		/// </summary>
		public PELRIMEXSpline() {
			_objControlPoints = new List<ControlPoint>();
			_objKnots = new List<double>();
		}

		/// <summary>
		/// Add a control point given a point and a weight.
		/// </summary>
		/// <param name="objPoint">Control point</param>
		/// <param name="dWeight">Weight for control point</param>
		/// <returns>Added control point, or null if not added</returns>
		public ControlPoint AddControlPoint(PELRIMEXPoint objPoint, double dWeight) {
			// Only the coordinates are copied into a new control point, so later changes to
			// objPoint do not reach it. A null objPoint throws in the base constructor call.
			ControlPoint objControlPoint = new ControlPoint(objPoint, dWeight);
			if (!AddControlPoint(objControlPoint)) {
				return null;
			}
			return objControlPoint;
		}
		/// <summary>
		/// Add a control point.
		/// </summary>
		/// <param name="objControlPoint">Control point</param>
		/// <returns>True if added, false otherwise</returns>
		public bool AddControlPoint(ControlPoint objControlPoint) {
			// Duplicates are kept. A control point equal to an existing one becomes a second
			// entry.
			_objControlPoints.Add(objControlPoint);
			return true;
		}
		/// <summary>
		/// Remove an existing control point.
		/// </summary>
		/// <param name="objControlPoint">Control point to remove</param>
		/// <returns>True if removed, false otherwise (likely doesn't exist)</returns>
		public bool RemoveControlPoint(ControlPoint objControlPoint) {
			// Matching uses ControlPoint.Equals, so the weight must match as well as the position.
			// Only the first match is removed.
			return _objControlPoints.Remove(objControlPoint);
		}
		/// <summary>
		/// Remove all control points.
		/// </summary>
		public void ClearControlPoints() {
			_objControlPoints.Clear();
		}
		/// <summary>
		/// Check if a control point exists.
		/// </summary>
		/// <param name="objControlPoint">Control point to find</param>
		/// <returns>True if exists, false otherwise</returns>
		public bool HasControlPoint(ControlPoint objControlPoint) {
			return _objControlPoints.Contains(objControlPoint);
		}
		/// <summary>
		/// Get a control points that is exactly at a certain point.
		/// </summary>
		/// <param name="objPoint">Point of control point to find</param>
		/// <returns>Control point or null</returns>
		public ControlPoint GetControlPointForPoint(PELRIMEXPoint objPoint) {
			// Only the position is compared and the weight is ignored. The first match in
			// insertion order wins.
			foreach (ControlPoint objControlPoint in _objControlPoints) {
				if (objControlPoint.IsPoint(objPoint)) {
					return objControlPoint;
				}
			}
			return null;
		}
		/// <summary>
		/// Get a list of all control points.
		/// </summary>
		/// <returns>List of all control points</returns>
		public ControlPoint[] GetControlPoints() {
			return _objControlPoints.ToArray();
		}

		/// <summary>
		/// Add a knot.
		/// </summary>
		/// <param name="dKnot">Knot value</param>
		/// <returns>True if added, false otherwise</returns>
		public bool AddKnot(double dKnot) {
			// Knots are kept in insertion order, and repeated values become separate entries.
			_objKnots.Add(dKnot);
			return true;
		}
		/// <summary>
		/// Remove an existing knot.
		/// </summary>
		/// <param name="dKnot">Knot value</param>
		/// <returns>True if removed, false otherwise (likely doesn't exist)</returns>
		public bool RemoveKnot(double dKnot) {
			// Matching is exact double equality with no use of KnotTolerance. Only the first equal
			// knot is removed, so 0.5 added twice needs two calls.
			return _objKnots.Remove(dKnot);
		}
		/// <summary>
		/// Clear all knots.
		/// </summary>
		public void ClearKnots() {
			_objKnots.Clear();
		}
		/// <summary>
		/// Check if a knot exsits
		/// </summary>
		/// <param name="dKont">Knot value to find</param>
		/// <returns>True if exists, false otherwise</returns>
		public bool HasKnot(double dKont) {
			// Exact equality, so a value that differs from a stored knot only by rounding is not
			// found.
			return _objKnots.Contains(dKont);
		}
		/// <summary>
		/// Get a list of all knots.
		/// </summary>
		/// <returns>List of all knots</returns>
		public double[] GetKnots() {
			return _objKnots.ToArray();
		}

		/// <summary>
		/// Utility class that represents a control point.
		/// </summary>
		public class ControlPoint : PELRIMEXPoint {
			private double _dWeight;

			/// <summary>
			/// Get or set weight of control point.
			/// </summary>
			public double Weight {
				get { return _dWeight; }
				set { _dWeight = value; }
			}

			/// <summary>
			/// Default constructor.
			/// </summary>
			public ControlPoint() {
			}
			/// <summary>
			/// Initial constructor.
			/// </summary>
			/// <param name="objPoint">3D point</param>
			/// <param name="dWeight">Weight of control point</param>
			public ControlPoint(PELRIMEXPoint objPoint, double dWeight)
					: base(objPoint.X, objPoint.Y, objPoint.Z) {
				_dWeight = dWeight;
			}

			/// <summary>
			/// Compare this control point against a 3D point.
			/// </summary>
			/// <param name="objPoint">Point to compare against</param>
			/// <returns>True if equal, false otherwise</returns>
			public bool IsPoint(PELRIMEXPoint objPoint) {
				// Exact coordinate equality, ignoring weight. For example, (1,2,3) with weight 2
				// matches the point (1,2,3).
				return (_dX == objPoint.X) && (_dY == objPoint.Y) && (_dZ == objPoint.Z);
			}

			/// <summary>
			/// Compare two control points to see if they are equal.
			/// </summary>
			/// <param name="obj">Object to compare against</param>
			/// <returns>True if equal, false otherwise</returns>
			public override bool Equals(object obj) {
				// Only another ControlPoint can be equal here. Position and weight must both
				// match.
				if ((obj == null) || !(obj is ControlPoint)) {
					return false;
				}
				ControlPoint objOther = (ControlPoint)obj;
				return base.Equals(objOther) && (_dWeight == objOther._dWeight);
			}
			/// <summary>
			/// Get hashcode of control point.
			/// </summary>
			/// <returns>Hashcode of control point</returns>
			public override int GetHashCode() {
				// Adds the weight into the coordinate hash so that hashing agrees with Equals,
				// which also compares weight.
				return base.GetHashCode() ^ _dWeight.GetHashCode();
			}
		}

	}
}
