#region NAMESPACES

using System;
using System.Collections.Generic;

using AcAp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using AcDb = Autodesk.AutoCAD.DatabaseServices;
using AcDbEnt = Autodesk.AutoCAD.DatabaseServices.Entity;
using AcGe = Autodesk.AutoCAD.Geometry;
using AcGi = Autodesk.AutoCAD.GraphicsInterface;
using AcRtm = Autodesk.AutoCAD.Runtime;
using AcEd = Autodesk.AutoCAD.EditorInput;

#endregion

namespace ZenleRix.Utils
{
	/// <summary>
	/// Represents a Jig for moving, rotating or scaling entity
	/// </summary>
	public class MoveRotateScaleJig : AcEd.DrawJig
	{
		#region PRIVATE MEMBERS

		/// <summary>
		/// Base angle from the last cycle
		/// </summary>
		private double mLastAngle;

		/// <summary>
		/// Base point of the operation
		/// </summary>
		private AcGe.Point3d mBasePoint = AcGe.Point3d.Origin;

		/// <summary>
		/// Coordinates of the current point
		/// </summary>
		private AcGe.Point3d mPosition;

		/// <summary>
		/// Rotation angle
		/// </summary>
		private double mRotationAngle = 0;

		/// <summary>
		/// Factor of the current scale
		/// </summary>
		private double mScaleFactor;

		/// <summary>
		/// Scale factor from the last cycle
		/// </summary>
		private double mLastScaleFactor = 1;

		/// <summary>
		/// Last position picked by the move operation
		/// </summary>
		private static AcGe.Point3d mLastPosition;

		/// <summary>
		/// Entities affected by the jig
		/// </summary>
		private List<AcDbEnt> _lstEntities;

		#endregion

		#region PUBLIC MEMBERS
		/// <summary>
		/// Selects what Sampler asks for: 1 move, 2 rotate, 3 scale. Jig advances it after each
		/// Drag, so one instance runs the steps in that order.
		/// </summary>
		public int mCurJigFactorIndex = 1;
		#endregion

		#region CONSTRUCTORS

		/// <summary>
		/// Constructor for MoveRotateScaleJig class
		/// </summary>
		/// <param name="lstEnt">List of entity</param>
		public MoveRotateScaleJig (List<AcDbEnt> lstEnt)
		{
			mBasePoint = AcGe.Point3d.Origin;

			AcDb.Database database = AcAp.DocumentManager.MdiActiveDocument.Database;

			_lstEntities = lstEnt;

			// Each recognised axis-aligned view direction gets a fixed UCS rotation about the
			// origin. Any other view, or an empty entity list, leaves the UCS as it was. The UCS
			// chosen does not depend on the entity. Jig restores the UCS it saved before
			// construction.
			AcGe.Point3d viewDir = (AcGe.Point3d)AcAp.GetSystemVariable ("VIEWDIR");
			AcGe.Vector3d vViewDir = viewDir - AcGe.Point3d.Origin;
			vViewDir = vViewDir.GetNormal ();

			foreach (AcDbEnt ent in _lstEntities)
			{
				AcGe.Matrix3d matCS = new AcGe.Matrix3d ();
				if (vViewDir == new AcGe.Vector3d (0.0, 0.0, -1.0))
				{
					matCS = AcGe.Matrix3d.Rotation (3.14159265, AcGe.Vector3d.XAxis, mBasePoint);
					AcEd.Editor ed = AcAp.DocumentManager.MdiActiveDocument.Editor;
					ed.CurrentUserCoordinateSystem = matCS;
				}
				else if (vViewDir == new AcGe.Vector3d (-1.0, 0.0, 0.0))
				{
					matCS = AcGe.Matrix3d.Rotation (-1.57079633, AcGe.Vector3d.YAxis, mBasePoint);
					AcEd.Editor ed = AcAp.DocumentManager.MdiActiveDocument.Editor;
					ed.CurrentUserCoordinateSystem = matCS;
				}
				else if (vViewDir == new AcGe.Vector3d (1.0, 0.0, 0.0))
				{
					matCS = AcGe.Matrix3d.Rotation (1.57079633, AcGe.Vector3d.YAxis, mBasePoint);
					AcEd.Editor ed = AcAp.DocumentManager.MdiActiveDocument.Editor;
					ed.CurrentUserCoordinateSystem = matCS;
				}
				else if (vViewDir == new AcGe.Vector3d (0.0, -1.0, 0.0))
				{
					matCS = AcGe.Matrix3d.Rotation (1.57079633, AcGe.Vector3d.XAxis, mBasePoint);
					AcEd.Editor ed = AcAp.DocumentManager.MdiActiveDocument.Editor;
					ed.CurrentUserCoordinateSystem = matCS;
				}
				else if (vViewDir == new AcGe.Vector3d (0.0, 1.0, 0.0))
				{
					matCS = AcGe.Matrix3d.Rotation (-1.57079633, AcGe.Vector3d.XAxis, mBasePoint);
					AcEd.Editor ed = AcAp.DocumentManager.MdiActiveDocument.Editor;
					ed.CurrentUserCoordinateSystem = matCS;
				}

			}
		}

		#endregion

		#region PRIVATE PROPERTIES

		/// <summary>
		/// Cureent AutoCAD editor
		/// </summary>
		private static AcEd.Editor Editor
		{
			get
			{
				Autodesk.AutoCAD.ApplicationServices.DocumentCollection docMgr = AcAp.DocumentManager;
				return docMgr.MdiActiveDocument.Editor;
			}
		}

		#endregion

		#region PUBLIC PROPERTY

		/// <summary>
		/// Last positiom
		/// </summary>
		public static AcGe.Point3d LastPosition
		{
			get { return mLastPosition; }
		}

		#endregion

		#region PROTECTED METHODS

		/// <summary>
		/// Draws the transient graphics assoсiated with the operation.
		/// </summary>
		/// <param name="wd">WorldDraw class</param>
		/// <returns>True if is drawn true, otherwise false</returns>
		protected override bool WorldDraw (Autodesk.AutoCAD.GraphicsInterface.WorldDraw wd)
		{
			// Sampler has already transformed the entities in place, so drawing them as they are
			// shows the current state. Returns true even when regen is aborted.
			if (wd.RegenAbort == false)
			{
				foreach (AcDbEnt ent in _lstEntities)
				{
					wd.Geometry.Draw (ent);
				}
			}
			return true;
		}

		/// <summary>
		/// Performs the interactive operation, interacting geometrically with the user.
		/// </summary>
		/// <param name="prompts">Object which encapsulates user interaction options</param>
		/// <returns>Sample status</returns>
		protected override AcEd.SamplerStatus Sampler (AcEd.JigPrompts prompts)
		{
			// Entities are transformed in place by the change since the previous sample, not from
			// a saved original. So each case keeps the last applied value and applies only the
			// difference.
			Autodesk.AutoCAD.ApplicationServices.Document doc = AcAp.DocumentManager.MdiActiveDocument;
			AcDb.Database db = doc.Database;

			AcGe.Point3d viewDir = (AcGe.Point3d)AcAp.GetSystemVariable ("VIEWDIR");
			AcGe.Vector3d vViewDir = viewDir - AcGe.Point3d.Origin;
			vViewDir = vViewDir.GetNormal ();

			AcGe.Matrix3d mat = new AcGe.Matrix3d ();

			switch (mCurJigFactorIndex)
			{
				case 1:
					{
						AcEd.JigPromptPointOptions jigOpts =
						  new AcEd.JigPromptPointOptions (
							 "\n" + Properties.Resources.msgBasePointJIG
						  );
						jigOpts.UserInputControls =
						   AcEd.UserInputControls.Accept3dCoordinates
						   | AcEd.UserInputControls.NullResponseAccepted;

						AcEd.PromptPointResult promptPointResult = prompts.AcquirePoint (jigOpts);
						// Enter at the base point prompt ends the move as a cancel. In the rotate
						// and scale steps Enter keeps the result.
						if (promptPointResult.Status == AcEd.PromptStatus.None)
						{
							return AcEd.SamplerStatus.Cancel;
						}
						else if (promptPointResult.Status == AcEd.PromptStatus.Cancel)
						{
							return AcEd.SamplerStatus.Cancel;
						}

						AcGe.Point3d tempValue = promptPointResult.Value;
						AcGe.Point3d newPosition = tempValue.TransformBy (Editor.CurrentUserCoordinateSystem.Inverse ());
						if (newPosition.Equals (mPosition))
						{
							return AcEd.SamplerStatus.NoChange;
						}
						else
						{
							mPosition = newPosition;
							// Static so LastPosition still returns it after the jig instance is
							// gone.
							mLastPosition = newPosition;
							// Positions are held in UCS coordinates; the UCS matrix turns the
							// vector back into a world displacement. Example: base (0,0,0),
							// samples (5,0,0) then (7,0,0) move by 5 and then by 2, and the base
							// point follows the cursor.
							AcGe.Vector3d distance = mBasePoint.GetVectorTo (mPosition);
							mat = AcGe.Matrix3d.Displacement (distance.TransformBy (Editor.CurrentUserCoordinateSystem));
							mBasePoint = mPosition;
						}
						break;
					}
				case 2:
					{
						AcEd.JigPromptAngleOptions jigOpts =
							new AcEd.JigPromptAngleOptions (
							   "\n" + Properties.Resources.msgRotationJIG
						   );
						jigOpts.BasePoint = mBasePoint.TransformBy (Editor.CurrentUserCoordinateSystem);
						jigOpts.UseBasePoint = true;
						jigOpts.UserInputControls =
							AcEd.UserInputControls.GovernedByOrthoMode |
							AcEd.UserInputControls.NullResponseAccepted;
						jigOpts.Cursor = AcEd.CursorType.RubberBand;

						AcEd.PromptDoubleResult value = prompts.AcquireAngle (jigOpts);
						if (value.Status == AcEd.PromptStatus.None)
						{
							return AcEd.SamplerStatus.OK;
						}
						else if (value.Status == AcEd.PromptStatus.Cancel)
						{
							// mLastAngle is the total rotation applied so far, so turning back by
							// it restores the orientation held before this step.
							mat = AcGe.Matrix3d.Rotation (-mLastAngle, AcGe.Vector3d.ZAxis.TransformBy (Editor.CurrentUserCoordinateSystem),
								mBasePoint.TransformBy (Editor.CurrentUserCoordinateSystem));
							foreach (AcDbEnt ent in _lstEntities)
								ent.TransformBy (mat);

							return AcEd.SamplerStatus.Cancel;
						}

						double temp = value.Value;
						if (temp.Equals (mRotationAngle))
						{
							return AcEd.SamplerStatus.NoChange;
						}
						else
						{
							mRotationAngle = value.Value;
							// Rotates about the UCS Z axis through the base point. Example:
							// samples of 30° then 45° rotate by 30° and then by 15°.
							mat = AcGe.Matrix3d.Rotation (mRotationAngle - mLastAngle, AcGe.Vector3d.ZAxis.TransformBy (Editor.CurrentUserCoordinateSystem),
								mBasePoint.TransformBy (Editor.CurrentUserCoordinateSystem));
							mLastAngle = mRotationAngle;
						}
						break;
					}
				case 3:
					{
						AcEd.JigPromptDistanceOptions jigOpts =
							new AcEd.JigPromptDistanceOptions (
							   "\n" + Properties.Resources.msgScaleJIG
						 );
						jigOpts.BasePoint = mBasePoint.TransformBy (Editor.CurrentUserCoordinateSystem);
						jigOpts.UseBasePoint = true;
						jigOpts.UserInputControls =
							AcEd.UserInputControls.GovernedByOrthoMode |
							AcEd.UserInputControls.NullResponseAccepted;
						jigOpts.Cursor = AcEd.CursorType.RubberBand;

						AcEd.PromptDoubleResult value = prompts.AcquireDistance (jigOpts);
						if (value.Status == AcEd.PromptStatus.None)
						{
							return AcEd.SamplerStatus.OK;
						}
						else if (value.Status == AcEd.PromptStatus.Cancel)
						{
							mat = AcGe.Matrix3d.Scaling (1.0 / mLastScaleFactor, mBasePoint.TransformBy (Editor.CurrentUserCoordinateSystem));
							foreach (AcDbEnt ent in _lstEntities)
								ent.TransformBy (mat);

							return AcEd.SamplerStatus.Cancel;
						}

						if (value.Value.Equals (mScaleFactor))
						{
							return AcEd.SamplerStatus.NoChange;
						}
						else
						{
							mScaleFactor = value.Value;
							// Ratio to the factor already applied, which starts at 1. Samples 2
							// then 3 scale by 2 and then by 1.5, a total of 3.
							mat = AcGe.Matrix3d.Scaling (mScaleFactor / mLastScaleFactor, mBasePoint.TransformBy (Editor.CurrentUserCoordinateSystem));
							mLastScaleFactor = mScaleFactor;
						}
						break;
					}
			}

			foreach (AcDbEnt ent in _lstEntities)
				ent.TransformBy (mat);

			return AcEd.SamplerStatus.OK;
		}

		#endregion

		#region PRIVATE / PUBLIC METHODS

		/// <summary>
		/// Execute Move - Rotate - Sclae of an entity by given Id
		/// </summary>
		/// <param name="ent">Entity to be affected.</param>
		/// <param name="useMove">Indicates is needed to be executed moving of the entity.</param>
		/// <param name="useRotate">Indicates is needed to be executed rotation of the entity.</param>
		/// <param name="useScale">Indicates is needed to be executed scaling of the entity.</param>
		/// <returns>True if success</returns>
		public static bool JigById (ref AcDbEnt ent,
		   bool useMove, bool useRotate, bool useScale)
		{
			// On a false result the entity has been disposed by CleanUp.
			AcDb.Database database = AcDb.HostApplicationServices.WorkingDatabase;
			List<AcDbEnt> lstEnt = new List<AcDbEnt> ();
			lstEnt.Add (ent);
			return Jig ( lstEnt , useMove, useRotate, useScale);
		}

		/// <summary>
		/// Execute Move - Rotate - Sclae of an entity
		/// </summary>
		/// <param name="lstEnt">Collection of entities</param>
		/// <param name="useMove">Indicates is needed to be executed moving of the entity.</param>
		/// <param name="useRotate">Indicates is needed to be executed rotation of the entity.</param>
		/// <param name="useScale">Indicates is needed to be executed scaling of the entity.</param>
		/// <returns>Return true if all operation was executet successfully, otherwise false.</returns>
		public static bool Jig (List<AcDbEnt> lstEnt,
		bool useMove, bool useRotate, bool useScale)
		{
			MoveRotateScaleJig jigger = null;
			// The constructor may replace the UCS, so the saved matrix is put back on both the
			// normal and the exception path.
			AcGe.Matrix3d CS = Editor.CurrentUserCoordinateSystem;
			try
			{
				jigger = new MoveRotateScaleJig (lstEnt);

				AcEd.PromptResult res;
				bool result = false;
				if (useMove)
				{
					res = Editor.Drag (jigger);
					// Advanced before the status check so the next Drag asks for the next input.
					jigger.mCurJigFactorIndex++;
					if (res.Status == AcEd.PromptStatus.Cancel ||
						 res.Status == AcEd.PromptStatus.Error ||
						 res.Status == AcEd.PromptStatus.None)
					{
						result = true;
					}
				}

				// A cancelled rotation does not stop the sequence, since Sampler has already
				// undone it. Only Error or None skip scaling.
				if (useRotate && !result)
				{
					jigger.mCurJigFactorIndex = 2;
					res = Editor.Drag (jigger);
					jigger.mCurJigFactorIndex++;
					if (res.Status == AcEd.PromptStatus.Error ||
						 res.Status == AcEd.PromptStatus.None)
					{
						result = true;
					}
				}

				if (useScale && !result)
				{
					jigger.mCurJigFactorIndex = 3;
					res = Editor.Drag (jigger);
					if (res.Status == AcEd.PromptStatus.Cancel ||
						 res.Status == AcEd.PromptStatus.Error ||
						 res.Status == AcEd.PromptStatus.None)
					{
						result = true;
					}
				}

				// Any step ending in Cancel, Error or None disposes the entities and returns
				// false. Callers must not use them afterwards.
				Editor.CurrentUserCoordinateSystem = CS;
				// check for Cancel, Error and None
				if (result)
					return jigger.CleanUp (jigger);

				return true;
			}
			catch
			{
				// An exception also disposes the entities once the jig exists.
				Editor.CurrentUserCoordinateSystem = CS;
				if (jigger != null)
					return jigger.CleanUp (jigger);
				return false;
			}
		}

		/// <summary>
		/// Clean Up
		/// </summary>
		/// <param name="jigger">MoveRotateScaleJig</param>
		/// <returns>False</returns>
		private bool CleanUp (MoveRotateScaleJig jigger)
		{
			// The list is the caller's own list, so the caller's entities are disposed. Always
			// returns false so callers can pass it on as the failure result.
			if (jigger != null)
			{
				foreach (AcDbEnt ent in _lstEntities)
				{
					if (ent != null)
						ent.Dispose ();
				}
			}
			return false;
		}
		#endregion
	}
}
