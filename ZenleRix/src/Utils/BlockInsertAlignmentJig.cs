#region NAMESPACES

using System;

using AcAp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using AcDb = Autodesk.AutoCAD.DatabaseServices;
using AcDbEnt = Autodesk.AutoCAD.DatabaseServices.Entity;
using AcGe = Autodesk.AutoCAD.Geometry;
using AcGi = Autodesk.AutoCAD.GraphicsInterface;
using AcRtm = Autodesk.AutoCAD.Runtime;
using AcEd = Autodesk.AutoCAD.EditorInput;

using ZenleRix.Utils;

#endregion

namespace ZenleRix.Utils
{
	/// <summary>
	/// Places a block reference. Sampler gathers point, angle and distance input, and Update
	/// applies it to the block. The move step can align the block to the curve under the cursor.
	/// </summary>
	public class BlockInsertAlignmentJig : AcEd.EntityJig
	{
		#region PRIVATE MEMBERS

		/// <summary>
		/// Current jig factor number
		/// </summary>
		private int mCurJigFactorNumber = 1;

		/// <summary>
		/// Alignment angle
		/// </summary>
		private double mAlignmentAngle = 0;

		/// <summary>
		/// Rotation angle
		/// </summary>
		private double mRotation = 0;

		/// <summary>
		/// Offset angle
		/// </summary>
		private double mAngleOffset;

		/// <summary>
		/// Object Id
		/// </summary>
		private AcDb.ObjectId mObjectIdToAlignWith = AcDb.ObjectId.Null;

		/// <summary>
		/// When true, the move step rotates the block to follow a curve under the cursor. When
		/// false, the move step sets the rotation to 0.
		/// </summary>
		private bool mIsDynamicAlignment;

		/// <summary>
		/// Position of the block
		/// </summary>
		private AcGe.Point3d mPosition = new AcGe.Point3d (0, 0, 0);

		/// <summary>
		/// Scale factor of the block
		/// </summary>
		private double mScaleFactor = 1;

		#endregion

		#region CONSTRUCTORS

		/// <summary>
		/// Constructor for the BlockInsertAlignmentJig class
		/// </summary>
		/// <param name="ent">Entity Block Reference in the Jig</param>
		public BlockInsertAlignmentJig (AcDb.BlockReference ent)
			: base (ent)
		{
			// The block's starting rotation is kept as an offset. It is added to the aligned angle
			// and to the user's rotation.
			mAngleOffset = ent.Rotation;
			mIsDynamicAlignment = true;
		}

		/// <summary>
		/// Constructor for the BlockInsertAlignmentJig class
		/// </summary>
		/// <param name="ent"></param>
		/// <param name="useDynamicAligment"></param>
		public BlockInsertAlignmentJig (AcDb.BlockReference ent, bool useDynamicAligment)
			: base (ent)
		{
			mAngleOffset = ent.Rotation;
			mIsDynamicAlignment = useDynamicAligment;
		}

		#endregion

		#region PROTECTED PROPERTIES

		/// <summary>
		/// Curent AutoCAD editor
		/// </summary>
		protected static AcEd.Editor CurEditor
		{
			get
			{
				Autodesk.AutoCAD.ApplicationServices.DocumentCollection docMgr = AcAp.DocumentManager;
				return docMgr.MdiActiveDocument.Editor;
			}
		}

		/// <summary>
		/// Current AutoCAD UCS
		/// </summary>
		protected static AcGe.Matrix3d UCS
		{
			get { return CurEditor.CurrentUserCoordinateSystem; }
		}

		/// <summary>
		/// Current entiti of the Jig.
		/// </summary>
		protected new AcDb.BlockReference Entity
		{
			get { return (base.Entity as AcDb.BlockReference); }
		}

		#endregion

		#region PROTECTED METHODS

		/// <summary>
		/// Update entity position and angle.
		/// </summary>
		/// <returns>True if enity is updated, othervise false.</returns>
		protected override bool Update ()
		{
			switch (mCurJigFactorNumber)
			{
				case 1:
					{
						// mPosition is in UCS coordinates, the block position in world
						// coordinates.
						Entity.Position = mPosition.TransformBy (UCS);
						if (mIsDynamicAlignment && mObjectIdToAlignWith.IsValid)
						{
							// Only curves supply a tangent. Any other object clears the id, so no
							// alignment is applied until the next sample assigns one.
							if (mObjectIdToAlignWith.ObjectClass.IsDerivedFrom (AcRtm.RXObject.GetClass (typeof (AcDb.Curve))))
							{
								// Needs an open transaction; JigByEntity runs the jig inside one.
								AcDb.Curve curve = Entity.Database.TransactionManager.TopTransaction.GetObject (
									mObjectIdToAlignWith, AcDb.OpenMode.ForRead) as AcDb.Curve;
								AcGe.Point3d p_Close = curve.GetClosestPointTo (Entity.Position, false);
								AcGe.Vector3d vTangent = curve.GetFirstDerivative (p_Close);
								AcGe.Vector3d vTangentDir = vTangent.TransformBy (UCS.Inverse ());
								AcGe.Vector3d temp = (Entity.Position - p_Close).TransformBy (UCS.Inverse ());
								// GetAngleTo with a reference axis returns 0 to 2π,
								// counter-clockwise from the tangent around Z. Above π the block
								// lies clockwise of the curve direction, and its rotation is
								// turned a half-turn for that side.
								double test = vTangentDir.GetAngleTo (temp, AcGe.Vector3d.ZAxis);
								mAlignmentAngle = AcGe.Vector3d.XAxis.GetAngleTo (vTangentDir, AcGe.Vector3d.ZAxis);

								if ((test > Math.PI) || (test < 0.0))
									Entity.Rotation = mAlignmentAngle + mAngleOffset - Math.PI;
								else
									Entity.Rotation = mAlignmentAngle + mAngleOffset;
							}
							else
							{ 
								mObjectIdToAlignWith = AcDb.ObjectId.Null;
							}
						}
						else
						{
							Entity.Rotation = 0;
						}

						break;
					}

				case 2:
					{
						// The angle prompt result replaces any alignment from the move step and
						// keeps the starting offset.
						Entity.Rotation = mRotation + mAngleOffset;
						break;
					}

				case 3:
					{
						// Uniform scale: the distance from the base point becomes the factor on
						// all three axes.
						Entity.ScaleFactors = new AcGe.Scale3d (mScaleFactor);
						break;
					}
			}
			return true;
		}

		/// <summary>
		/// Performs the interactive operation, interacting geometrically with the user.
		/// </summary>
		/// <param name="prompts">Object which encapsulates user interaction options.</param>
		/// <returns>Sampler status</returns>
		protected override AcEd.SamplerStatus Sampler (AcEd.JigPrompts prompts)
		{
			switch (mCurJigFactorNumber)
			{
				case 1:
					{
						AcEd.JigPromptPointOptions jigOpts =
							  new AcEd.JigPromptPointOptions ("\n" + Properties.Resources.msgBasePointJIG);
						jigOpts.UserInputControls =
							AcEd.UserInputControls.Accept3dCoordinates
							| AcEd.UserInputControls.NullResponseAccepted;
						jigOpts.Cursor = AcEd.CursorType.NoSpecialCursor;

						AcEd.PromptPointResult promptPointResult = prompts.AcquirePoint (jigOpts);

						if (promptPointResult.Status == AcEd.PromptStatus.Cancel)
						{
							return AcEd.SamplerStatus.Cancel;
						}

						// Stored in UCS coordinates; Update converts it back.
						AcGe.Point3d newPos = promptPointResult.Value.TransformBy(UCS.Inverse());

						if (newPos.IsEqualTo(mPosition))
						{
							return AcEd.SamplerStatus.NoChange;
						}
						else
						{
							mPosition = newPos;
							// The object under the cursor at this sample becomes the alignment
							// target, so moving off a curve drops the alignment.
							mObjectIdToAlignWith = pickObjId;
						}
						break;
					}

				case 2:
					{
						AcEd.JigPromptAngleOptions jigOpts =
							new AcEd.JigPromptAngleOptions ("\n" + Properties.Resources.msgRotationJIG);
						jigOpts.BasePoint = mPosition.TransformBy (UCS);
						jigOpts.UseBasePoint = true;
						jigOpts.UserInputControls =
							AcEd.UserInputControls.GovernedByOrthoMode
							| AcEd.UserInputControls.NullResponseAccepted;
						jigOpts.Cursor = AcEd.CursorType.RubberBand;

						AcEd.PromptDoubleResult promptDoubleResult = prompts.AcquireAngle (jigOpts);

						if (promptDoubleResult.Status == AcEd.PromptStatus.Cancel)
						{
							return AcEd.SamplerStatus.Cancel;
						}

						if (promptDoubleResult.Value.Equals(mRotation))
						{
							return AcEd.SamplerStatus.NoChange;
						}
						else
						{
							mRotation = promptDoubleResult.Value;
						}
						break;
					}

				case 3:
					{
						AcEd.JigPromptDistanceOptions jigOpts =
							new AcEd.JigPromptDistanceOptions ("\n" + Properties.Resources.msgScaleJIG);
						jigOpts.BasePoint = mPosition.TransformBy (UCS);
						jigOpts.UseBasePoint = true;
						jigOpts.UserInputControls =
							AcEd.UserInputControls.GovernedByOrthoMode
							| AcEd.UserInputControls.NullResponseAccepted;
						jigOpts.Cursor = AcEd.CursorType.RubberBand;

						AcEd.PromptDoubleResult promptDoubleResult = prompts.AcquireDistance (jigOpts);

						if (promptDoubleResult.Status == AcEd.PromptStatus.Cancel)
						{
							return AcEd.SamplerStatus.Cancel;
						}

						if (promptDoubleResult.Value.Equals(mScaleFactor))
						{
							return AcEd.SamplerStatus.NoChange;
						}
						else
						{
							mScaleFactor = promptDoubleResult.Value;
						}
						break;
					}
			}
			return AcEd.SamplerStatus.OK;
		}				
		#endregion

		#region PRIVATE / PUBLIC METHODS

		/// <summary>
		/// Runs on every cursor move and records the first picked object, or Null when nothing is
		/// under the cursor. For nested picks, the first id in a path is the outermost container.
		/// </summary>
		private static void Editor_PointMonitor(object sender, AcEd.PointMonitorEventArgs e)
		{
			AcGe.Point3d pt = e.Context.ComputedPoint;
			AcDb.FullSubentityPath[] paths = e.Context.GetPickedEntities();
			if (paths != null && paths.Length > 0)
			{
				pickObjId = paths[0].GetObjectIds()[0];
			}
			else
			{
				pickObjId = AcDb.ObjectId.Null;
			}
		}

		/// <summary>
		/// Execute a Jig function over a given Block Reference.
		/// </summary>
		/// <param name="ent">Block Reference to be jigged</param>
		/// <param name="useDynamicAligment">This indicates is needed to be executed a pre-jigging function</param>
		/// <param name="useMove">Indicates is needed to be executed moving of the entity</param>
		/// <param name="useScale">Indicates is needed to be executed scaling of the entity</param>
		public static bool Jig (AcDb.BlockReference ent,
			bool useDynamicAligment, bool useMove,
			bool useScale)
		{
			BlockInsertAlignmentJig jigger = null;
			try
			{
				jigger = new BlockInsertAlignmentJig (ent,
					useDynamicAligment);

				AcEd.PromptResult res;
				bool result = false;
				if (useMove)
				{
					res = CurEditor.Drag (jigger);
					jigger.mCurJigFactorNumber++;
					if (res.Status == AcEd.PromptStatus.Cancel ||
						 res.Status == AcEd.PromptStatus.Error ||
						 res.Status == AcEd.PromptStatus.None)
					{
						result = true;
					}
				}
				// The rotation step is skipped when the move ended on an object to align with,
				// because alignment already set the angle.
				if (!jigger.mIsDynamicAlignment || !jigger.mObjectIdToAlignWith.IsValid)
				{
					if (!result)
					{
						// A cancelled rotation does not stop the sequence. Only Error or None end
						// it.
						jigger.mCurJigFactorNumber = 2;
						res = CurEditor.Drag (jigger);
						jigger.mCurJigFactorNumber++;
						if (res.Status == AcEd.PromptStatus.Error ||
							 res.Status == AcEd.PromptStatus.None)
						{
							result = true;
						}
					}
				}

				if (useScale && !result)
				{
					jigger.mCurJigFactorNumber = 3;
					res = CurEditor.Drag (jigger);
					if (res.Status == AcEd.PromptStatus.Cancel ||
						 res.Status == AcEd.PromptStatus.Error ||
						 res.Status == AcEd.PromptStatus.None)
					{
						result = true;
					}
				}

				ent = jigger.Entity;

				// check for Cancel, Error and None
				if (result)
				{
					// Any step ending in Cancel, Error or None reports false, and so does an
					// exception.
					return false;
				}
				
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Execute a Jig function over a given Entity
		/// </summary>
		/// <param name="ent">The Entity.</param>
		/// <param name="blockId">Block object Id.</param>
		/// <param name="useDynamicAligment">This indicates is needed to be executed a pre-jigging function.</param>
		/// <param name="useMove">Indicates is needed to be executed moving of the entity.</param>
		/// <param name="useScale">Indicates is needed to be executed scaling of the entity.</param>
		/// <returns>True if all operation was executet successfully, otherwise false.</returns>
		public static bool JigByEntity (ref AcDbEnt ent, AcDb.ObjectId blockId,
			bool useDynamicAligment, 
			bool useMove, bool useScale)
		{
			bool result = false;
			AcDb.Database database = AcDb.HostApplicationServices.WorkingDatabase;
			// Enlarged so the point monitor finds objects near the cursor. The original value is
			// restored on both the normal and the exception path.
			object originalPICKBOX = AcAp.GetSystemVariable ("PICKBOX");
			AcAp.SetSystemVariable ("PICKBOX", 20);
			try
			{
				using (AcDb.Transaction trans =
				database.TransactionManager.StartTransaction ())
				{
					AcDb.BlockTable blockTable =
					trans.GetObject (database.BlockTableId,
					AcDb.OpenMode.ForRead) as AcDb.BlockTable;

					// A temporary block reference at the origin serves as the preview. It is
					// appended to model space so the jig can draw it and Update can reach its
					// database and transaction.
					using (AcDb.BlockReference blockRef = new AcDb.BlockReference (new AcGe.Point3d (0.0, 0.0, 0.0), blockId))
					{
						blockRef.TransformBy (UCS);
						AcDb.BlockTableRecord currentSpace = trans.GetObject (
							blockTable [AcDb.BlockTableRecord.ModelSpace],
							AcDb.OpenMode.ForWrite
						) as AcDb.BlockTableRecord;

						currentSpace.AppendEntity (blockRef);
						trans.AddNewlyCreatedDBObject (blockRef, true);

						// add pre-jig functionalities
						CurEditor.TurnForcedPickOn ();
						// Forced picking makes the point monitor context report entities under the
						// cursor without a click.
						CurEditor.PointMonitor += new AcEd.PointMonitorEventHandler(Editor_PointMonitor);
						bool jigRes = BlockInsertAlignmentJig.Jig (blockRef,
							useDynamicAligment,
							useMove, useScale);

						// add post-jig functionalities

						if (jigRes)
						{
							// Create a transform for taking object from its current UCS to WCS
							AcGe.Matrix3d currentUcsToWcs = AcGe.Matrix3d.AlignCoordinateSystem (AcGe.Point3d.Origin,
																														  AcGe.Vector3d.XAxis,
																														  AcGe.Vector3d.YAxis,
																														  AcGe.Vector3d.ZAxis,
																														  blockRef.Position,
																														  AcGe.Vector3d.XAxis,
																														  AcGe.Vector3d.YAxis,
																														  AcGe.Vector3d.ZAxis);
							AcGe.Matrix3d rotation = AcGe.Matrix3d.Rotation (blockRef.Rotation,
																											AcGe.Vector3d.ZAxis,
																											blockRef.Position);
							// The block's placement is copied to ent in this order: move from the
							// origin to the block position, rotate about it, then scale by the X
							// factor about it. Example: position (10,5,0), rotation 0.5 and scale
							// 2 move ent by (10,5,0), then turn and scale it about (10,5,0).
							// Rotating or scaling before the move would pivot about a different
							// point.
							ent.TransformBy (currentUcsToWcs);
							ent.TransformBy (rotation);
							ent.TransformBy (AcGe.Matrix3d.Scaling (blockRef.ScaleFactors.X, blockRef.Position));
							// The preview is erased once its placement has been copied to ent.
							blockRef.Erase ();

							trans.Commit ();
							result = true;
						}
						else
						{
							// Without Commit, disposing the transaction aborts it, which also
							// removes the preview block from model space.
							result = false;
						}
						// remove pre-jig functionalities
						CurEditor.PointMonitor -= new Autodesk.AutoCAD.EditorInput.PointMonitorEventHandler(Editor_PointMonitor);
						CurEditor.TurnForcedPickOff();
					}
				}
				AcAp.SetSystemVariable ("PICKBOX", originalPICKBOX);
				return result;
			}
			catch (Exception ex)
			{
				AcAp.SetSystemVariable ("PICKBOX", originalPICKBOX);
				CurEditor.WriteMessage (ex.Message);
				return result;
			}
		}

		/// <summary>
		/// Shared by the static point monitor handler and every jig instance. It holds the object
		/// last seen under the cursor.
		/// </summary>
		private static AcDb.ObjectId pickObjId = AcDb.ObjectId.Null;
		#endregion
	}
}
