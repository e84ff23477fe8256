namespace PELRIMEX.IO.File.Data.Drawing.Operation {
	/// <summary>
	/// An operation applied to the shapes of a product's drawing (extrusion).
	/// </summary>
	public interface IDSIOperation {
	}
}
