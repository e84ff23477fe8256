// Stand-in for the CAD program's managed API: leaders, hatches and dimensions.
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>
    /// A leader: a polyline of vertices, with an arrowhead of size Dimasz at its first vertex.
    /// </summary>
    public class Leader : Curve
    {
        private List<Point3d> _lstVertices = new List<Point3d>();

        public Leader()
        {
            Dimasz = 2.5;
        }

        public bool HasArrowHead { get; set; }
        public double Dimasz { get; set; }

        public bool AppendVertex(Point3d vertex)
        {
            _lstVertices.Add(vertex);
            return true;
        }

        internal override List<KeyValuePair<CurveSegment, double[]>> Pieces()
        {
            if (_lstVertices.Count == 0)
            {
                throw new Runtime.Exception(ErrorStatus.InvalidInput, "the leader has no vertices");
            }
            List<KeyValuePair<CurveSegment, double[]>> lstPieces = new List<KeyValuePair<CurveSegment, double[]>>();
            for (int i = 0; i < Math.Max(1, _lstVertices.Count - 1); i++)
            {
                int iNext = Math.Min(i + 1, _lstVertices.Count - 1);
                lstPieces.Add(new KeyValuePair<CurveSegment, double[]>(new StraightSegment(_lstVertices[i], _lstVertices[iNext]), new double[] { i, iNext }));
            }
            return lstPieces;
        }

        public override void TransformBy(Matrix3d transform)
        {
            _lstVertices = _lstVertices.ConvertAll(ptVertex => ptVertex.TransformBy(transform));
            Dimasz *= transform.ScaleFactor;
        }

        internal override void CopyCollections()
        {
            _lstVertices = new List<Point3d>(_lstVertices);
        }
    }

    /// <summary>
    /// A hatch: a pattern filling loops taken from boundary curves.
    /// </summary>
    public class Hatch : Entity
    {
        private List<Curve> _lstLoops = new List<Curve>();
        private List<ObjectId> _lstBoundaryIds = new List<ObjectId>();

        internal string PatternName { get; private set; }
        public bool Associative { get; set; }

        /// <summary>
        /// The pattern type is ignored and the name is only stored, while AutoCAD's Hatch uses the
        /// type to find the pattern and exposes PatternName publicly.
        /// </summary>
        public void SetHatchPattern(HatchPatternType patType, string patName)
        {
            PatternName = patName;
        }

        /// <summary>
        /// Adds a loop from each boundary curve.
        /// </summary>
        public void AppendLoop(HatchLoopTypes loopType, ObjectIdCollection dbObjIds)
        {
            foreach (ObjectId id in dbObjIds)
            {
                Curve objBoundary = id.Target as Curve;
                if (objBoundary == null)
                {
                    throw new Runtime.Exception(ErrorStatus.InvalidInput, "a hatch boundary must be a curve");
                }
                _lstLoops.Add((Curve)objBoundary.Clone());
                _lstBoundaryIds.Add(id);
            }
        }

        /// <summary>
        /// Refills an associative hatch from its boundaries as they are now.
        /// </summary>
        public void EvaluateHatch(bool underEstimateNumLines)
        {
            if (!Associative)
            {
                return;
            }
            for (int i = 0; i < _lstBoundaryIds.Count; i++)
            {
                Curve objBoundary = _lstBoundaryIds[i].Target as Curve;
                if (objBoundary != null && !objBoundary.IsErased)
                {
                    _lstLoops[i] = (Curve)objBoundary.Clone();
                }
            }
        }

        public override Extents3d GeometricExtents
        {
            get
            {
                if (_lstLoops.Count == 0)
                {
                    throw new Runtime.Exception(ErrorStatus.NullExtents);
                }
                Extents3d objExtents = _lstLoops[0].GeometricExtents;
                _lstLoops.ForEach(objLoop => objExtents.AddExtents(objLoop.GeometricExtents));
                return objExtents;
            }
        }

        public override void TransformBy(Matrix3d transform)
        {
            _lstLoops.ForEach(objLoop => objLoop.TransformBy(transform));
        }

        internal override void CopyCollections()
        {
            _lstLoops = _lstLoops.ConvertAll(objLoop => (Curve)objLoop.Clone());
            _lstBoundaryIds = new List<ObjectId>(_lstBoundaryIds);
        }

        internal override void MapIds(Func<ObjectId, ObjectId> funcMap)
        {
            base.MapIds(funcMap);
            _lstBoundaryIds = _lstBoundaryIds.ConvertAll(id => funcMap(id));
        }

        internal override string DescribeData()
        {
            return "pattern=" + PatternName + " loops=" + _lstLoops.Count;
        }
    }

    /// <summary>
    /// A dimension; each kind measures in its own way.
    /// </summary>
    public abstract class Dimension : Entity
    {
        public abstract double Measurement { get; }
    }
}
