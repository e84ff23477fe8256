using PELRIMEX.IO.File.Data.Drawing.Util;

namespace PELRIMEX.IO.File.Data.Drawing.Shape {
	/// <summary>
	/// Holds a center, a vertex and a total angle. Nothing here bounds the angle or relates the
	/// points to each other.
	/// </summary>
	public class PELRIMEXArc : IDSIShape {
		private PELRIMEXPoint _objVertex;
		private PELRIMEXPoint _objCenter;

		private double _dAngle;

		/// <summary>
		/// Get or set the vertex of the arc.
		/// </summary>
		public PELRIMEXPoint Vertex {
			get { return _objVertex; }
			set { _objVertex = value; }
		}
		/// <summary>
		/// Get or set the central point of the arc.
		/// </summary>
		public PELRIMEXPoint Center {
			get { return _objCenter; }
			set { _objCenter = value; }
		}

		/// <summary>
		/// Get or set the total angle of the arc
		/// </summary>
		public double Angle {
			get { return _dAngle; }
			set { _dAngle = value; }
		}

		/// <summary>
		/// Default constructor.
		/// </summary>
		public PELRIMEXArc() {
		}
	}
}
