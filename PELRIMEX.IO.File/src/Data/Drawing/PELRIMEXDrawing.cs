using System;
using System.Collections.Generic;
using System.Linq;
using PELRIMEX.IO.File.Data.Drawing.Operation;
using PELRIMEX.IO.File.Data.Drawing.Shape;
		
namespace PELRIMEX.IO.File.Data.Drawing {
	/// <summary>
	/// Holds a product's drawing as a set of shapes plus an ordered list of operations. Shapes are
	/// unique by their Equals, while operations may repeat.
	/// </summary>
	public class PELRIMEXDrawing {

		private HashSet<IDSIShape> _objShapes;
		private List<IDSIOperation> _objOperations;

		public static PELRIMEXDrawing Clone(PELRIMEXDrawing objDrawing) {
			if (objDrawing == null) {
				return null;
			}
			return new PELRIMEXDrawing {
				_objShapes = new HashSet<IDSIShape>(objDrawing._objShapes, objDrawing._objShapes.Comparer),
				_objOperations = new List<IDSIOperation>(objDrawing._objOperations)
			};
		}
		public PELRIMEXDrawing() {
			_objShapes = new HashSet<IDSIShape>();
			_objOperations = new List<IDSIOperation>();
		}

		/// <summary>
		/// Add a shape to the shape listing.
		/// </summary>
		/// <param name="objShape">New shape</param>
		/// <returns>True if added, false otherwise (likely a duplicate)</returns>
		public bool AddShape(IDSIShape objShape) {
			// A shape that is already present by Equals is not added again, and false is returned.
			return _objShapes.Add(objShape);
		}
		/// <summary>
		/// Remove an existing shape from the shape listing.
		/// </summary>
		/// <param name="objShape">Shape to remove</param>
		/// <returns>True if removed, false otherwise (likely doesn't exist)</returns>
		public bool RemoveShape(IDSIShape objShape) {
			return _objShapes.Remove(objShape);
		}
		/// <summary>
		/// Remove all shapes from the shape listing.
		/// </summary>
		public void ClearShapes() {
			_objShapes.Clear();
		}
		/// <summary>
		/// Check if a certain shape is contained in the shape listing
		/// </summary>
		/// <param name="objShape">Shape to find</param>
		/// <returns>True if exists, false otherwise</returns>
		public bool HasShape(IDSIShape objShape) {
			return _objShapes.Contains(objShape);
		}
		/// <summary>
		/// Get a list of all the shapes
		/// </summary>
		/// <returns>Array of all shapes</returns>
		public IDSIShape[] GetShapes() {
			// The array is a copy, so editing it leaves the drawing unchanged. Its order is not
			// defined, because it comes from a hash set.
			return _objShapes.ToArray();
		}

		/// <summary>
		/// Add an operation to the list of drawing operations.
		/// </summary>
		/// <param name="objOp">New operation</param>
		/// <returns>True if added, false otherwise</returns>
		public bool AddOperation(IDSIOperation objOp) {
			// Being a list, this keeps insertion order and accepts the same operation more than
			// once.
			_objOperations.Add(objOp);
			return true;
		}
		/// <summary>
		/// Remove an existing operation from the listing.
		/// </summary>
		/// <param name="objOp">Operation to remove</param>
		/// <returns>True if removed, false otherwise (likely didn't exist)</returns>
		public bool RemoveOperation(IDSIOperation objOp) {
			// Only the first matching operation is removed, so repeated entries need one call
			// each.
			return _objOperations.Remove(objOp);
		}
		/// <summary>
		/// Remove all operations from the operation listing.
		/// </summary>
		public void ClearOperations() {
			_objOperations.Clear();
		}
		/// <summary>
		/// Check if a certain operation is in the current listing
		/// </summary>
		/// <param name="objOp">Operation to find</param>
		/// <returns>True if exists, false otherwise</returns>
		public bool HasOperation(IDSIOperation objOp) {
			return _objOperations.Contains(objOp);
		}
		/// <summary>
		/// Get a list of all operations that make up the drawing
		/// </summary>
		/// <returns>Array of operations</returns>
		public IDSIOperation[] GetOperations() {
			return _objOperations.ToArray();
		}

		/// <summary>
		/// Attempt to add both a shape and an operation to the drawing.
		/// 
		/// If either part of the pair fails, the change is reverted, and false is returned.
		/// </summary>
		/// <param name="objShape">New shape</param>
		/// <param name="objOperation">New operation</param>
		/// <returns>True if added, false otherwise</returns>
		public bool AddShapeAndOperation(IDSIShape objShape, IDSIOperation objOperation) {
			// A shape that is already present fails the pair before the operation is touched.
			if (!AddShape(objShape)) {
				return false;
			}
			if (!AddOperation(objOperation)) {
				RemoveShape(objShape);
				return false;
			}
			return true;
		}

	}
}
