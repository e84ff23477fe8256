namespace PELRIMEX.IO.File.Data.Drawing.Shape {
	/// <summary>
	/// A shape of a product's drawing (polygon, arc, spline).
	/// </summary>
	public interface IDSIShape {
	}
}
