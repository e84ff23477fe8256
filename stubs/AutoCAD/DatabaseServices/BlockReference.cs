// Stand-in for the CAD program's managed API: an insertion of a block definition at a position,
// turned and scaled.
using System;
using System.Collections.Generic;
using System.Globalization;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class BlockReference : Entity
    {
        private ObjectId _idBlockTableRecord;

        public BlockReference(Point3d position, ObjectId blockTableRecord)
        {
            Position = position;
            _idBlockTableRecord = blockTableRecord;
            ScaleFactors = new Scale3d(1);
            Normal = Vector3d.ZAxis;
        }

        public Point3d Position { get; set; }
        public double Rotation { get; set; }
        public Scale3d ScaleFactors { get; set; }
        /// <summary>
        /// The normal stays the Z axis here, even through TransformBy, while AutoCAD's
        /// BlockReference has a settable Normal that a 3D rotation tilts.
        /// </summary>
        internal Vector3d Normal { get; private set; }

        public ObjectId BlockTableRecord
        {
            get { return _idBlockTableRecord; }
        }

        internal string Name
        {
            get
            {
                SymbolTableRecord objBlock = _idBlockTableRecord.Target as SymbolTableRecord;
                return objBlock == null ? "" : objBlock.Name;
            }
        }

        /// <summary>
        /// Block coordinates to drawing coordinates: scale, turn about Z, move to the position.
        /// </summary>
        internal Matrix3d BlockTransform
        {
            get
            {
                Matrix3d objScale = new Matrix3d(new double[] { ScaleFactors.X, 0, 0, 0, 0, ScaleFactors.Y, 0, 0, 0, 0, ScaleFactors.Z, 0, 0, 0, 0, 1 });
                return Matrix3d.Displacement(Position.GetAsVector())
                    * Matrix3d.Rotation(Rotation, Vector3d.ZAxis, Point3d.Origin)
                    * objScale;
            }
        }

        /// <summary>
        /// Applies the matrix after the block's own transform and reads back position, rotation and
        /// scale factors (a mirror gives a negative X scale).
        /// </summary>
        public override void TransformBy(Matrix3d transform)
        {
            Point3d ptPosition = Position.TransformBy(transform);
            Matrix3d objTurnScale = transform * Matrix3d.Rotation(Rotation, Vector3d.ZAxis, Point3d.Origin);
            Vector3d vecX = Vector3d.XAxis.TransformBy(objTurnScale) * ScaleFactors.X;
            Vector3d vecY = Vector3d.YAxis.TransformBy(objTurnScale) * ScaleFactors.Y;
            Vector3d vecZ = Vector3d.ZAxis.TransformBy(objTurnScale) * ScaleFactors.Z;
            bool bMirrored = vecX.X * vecY.Y - vecX.Y * vecY.X < 0;
            double dScaleX = vecX.Length * (bMirrored ? -1 : 1);
            double dRotation = Math.Atan2(vecX.Y, vecX.X) + (bMirrored ? Math.PI : 0);
            dRotation = ((dRotation % (2 * Math.PI)) + 2 * Math.PI) % (2 * Math.PI);
            Position = ptPosition;
            Rotation = dRotation;
            ScaleFactors = new Scale3d(dScaleX, vecY.Length, vecZ.Length);
        }

        public override Extents3d GeometricExtents
        {
            get
            {
                BlockTableRecord objBlock = _idBlockTableRecord.Target as BlockTableRecord;
                List<Point3d> lstPoints = new List<Point3d>();
                if (objBlock != null)
                {
                    Matrix3d objTransform = BlockTransform;
                    foreach (ObjectId id in objBlock)
                    {
                        Entity objEntity = id.Target as Entity;
                        try
                        {
                            foreach (Point3d ptCorner in objEntity.GeometricExtents.Corners())
                            {
                                lstPoints.Add(ptCorner.TransformBy(objTransform));
                            }
                        }
                        catch (Runtime.Exception)
                        {
                            // An entity without extents adds nothing.
                        }
                    }
                }
                if (lstPoints.Count == 0)
                {
                    throw new Runtime.Exception(ErrorStatus.NullExtents);
                }
                return Extents3d.Of(lstPoints.ToArray());
            }
        }

        internal override void MapIds(Func<ObjectId, ObjectId> funcMap)
        {
            base.MapIds(funcMap);
            _idBlockTableRecord = funcMap(_idBlockTableRecord);
        }

        internal override string DescribeData()
        {
            return string.Format(CultureInfo.InvariantCulture, "block=\"{0}\" at={1} rotation={2:0.######} scale={3:0.######}", Name, Position, Rotation, ScaleFactors.X);
        }
    }
}
