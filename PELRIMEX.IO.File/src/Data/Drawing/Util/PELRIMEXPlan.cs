/*
 * Holds three points with no checks on them. The extrusion operation stores one of these as its
 * Plan.
 */
namespace PELRIMEX.IO.File.Data.Drawing.Util {
	public class PELRIMEXPlan {
		private PELRIMEXPoint _objP1;
		private PELRIMEXPoint _objP2;
		private PELRIMEXPoint _objP3;

		public PELRIMEXPoint P1 {
			get { return _objP1; }
			set { _objP1 = value; }
		}
		public PELRIMEXPoint P2 {
			get { return _objP2; }
			set { _objP2 = value; }
		}
		public PELRIMEXPoint P3 {
			get { return _objP3; }
			set { _objP3 = value; }
		}

		/// <summary>
		/// Default constructor.
		/// </summary>
		public PELRIMEXPlan() {
		}
		/// <summary>
		/// Initial constructor.
		/// </summary>
		/// <param name="objP3">p3</param>
		/// <param name="objP1">p1</param>
		/// <param name="objP2">p2</param>
		public PELRIMEXPlan(PELRIMEXPoint objP1, PELRIMEXPoint objP2, PELRIMEXPoint objP3) {
			// Points are kept by reference, so later changes to a passed point's X, Y or Z show
			// through P1, P2 and P3.
			_objP1 = objP1;
			_objP2 = objP2;
			_objP3 = objP3;
		}

	}
}
