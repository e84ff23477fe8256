using PELRIMEX.IO.File.Data.Drawing.Shape;
using PELRIMEX.IO.File.Data.Drawing.Util;

namespace PELRIMEX.IO.File.Data.Drawing.Operation {
	/// <summary>
	/// Pairs an orientation plan with a height. No range or null check is made on either value.
	/// </summary>
	public class PELRIMEXExtrusion : IDSIOperation {
		private PELRIMEXPlan _objPlan;
		private double _dHeight;

		/// <summary>
		/// Get or set the plan that specifies the extrusions orientation.
		/// </summary>
		public PELRIMEXPlan Plan {
			get { return _objPlan; }
			set { _objPlan = value; }
		}
		/// <summary>
		/// Get or set the height of the extrusion.
		/// </summary>
		public double Height {
			get { return _dHeight; }
			set { _dHeight = value; }
		}

		/// <summary>
		/// Default constructor.
		/// </summary>
		public PELRIMEXExtrusion() {
		}
		/// <summary>
		/// Construct a new extrusion operation.
		/// </summary>
		/// <param name="objPlan">Orientation plan</param>
		/// <param name="dHeight">Extrusion height</param>
		public PELRIMEXExtrusion(PELRIMEXPlan objPlan, double dHeight) {
			// The plan is kept by reference, so later changes to it show in this extrusion.
			_objPlan = objPlan;
			_dHeight = dHeight;
		}

	}
}
