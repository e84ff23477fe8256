// Stand-in for the CAD program's managed API: the lightweight polyline, vertices in its plane
// (normal Z, at its elevation) joined by straight or circular pieces (by each vertex's bulge).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class Polyline : Curve
    {
        private struct Vertex
        {
            public Point2d Point;
            public double Bulge;
            public double StartWidth;
            public double EndWidth;
        }

        private List<Vertex> _lstVertices = new List<Vertex>();
        private bool _bClosed;

        public Polyline()
        {
        }

        public double Elevation { get; set; }

        public override bool Closed
        {
            get { return _bClosed; }
            set { _bClosed = value; }
        }

        /// <summary>
        /// Internal in this stub; AutoCAD's Polyline.Length is public.
        /// </summary>
        internal double Length
        {
            get { return _lstVertices.Count < 2 ? 0 : GetDistanceAtParameter(EndParam); }
        }

        public void AddVertexAt(int index, Point2d pt, double bulge, double startWidth, double endWidth)
        {
            _lstVertices.Insert(index, new Vertex { Point = pt, Bulge = bulge, StartWidth = startWidth, EndWidth = endWidth });
        }

        /// <summary>
        /// Private in this stub; AutoCAD's Polyline.SetPointAt is public.
        /// </summary>
        private void SetPointAt(int index, Point2d pt)
        {
            Vertex objVertex = _lstVertices[index];
            objVertex.Point = pt;
            _lstVertices[index] = objVertex;
        }

        private Point3d To3d(Point2d pt)
        {
            return new Point3d(pt.X, pt.Y, Elevation);
        }

        internal override List<KeyValuePair<CurveSegment, double[]>> Pieces()
        {
            if (_lstVertices.Count == 0)
            {
                throw new Runtime.Exception(ErrorStatus.InvalidInput, "the polyline has no vertices");
            }
            List<KeyValuePair<CurveSegment, double[]>> lstPieces = new List<KeyValuePair<CurveSegment, double[]>>();
            int iCount = _bClosed ? _lstVertices.Count : _lstVertices.Count - 1;
            for (int i = 0; i < iCount; i++)
            {
                Point3d ptStart = To3d(_lstVertices[i].Point);
                Point3d ptEnd = To3d(_lstVertices[(i + 1) % _lstVertices.Count].Point);
                double dBulge = _lstVertices[i].Bulge;
                CurveSegment objSegment = dBulge == 0 || ptStart.IsEqualTo(ptEnd)
                    ? (CurveSegment)new StraightSegment(ptStart, ptEnd)
                    : CircularSegment.FromBulge(ptStart, ptEnd, dBulge, Vector3d.ZAxis);
                lstPieces.Add(new KeyValuePair<CurveSegment, double[]>(objSegment, new double[] { i, i + 1 }));
            }
            if (lstPieces.Count == 0)
            {
                Point3d ptOnly = To3d(_lstVertices[0].Point);
                lstPieces.Add(new KeyValuePair<CurveSegment, double[]>(new StraightSegment(ptOnly, ptOnly), new double[] { 0, 0 }));
            }
            return lstPieces;
        }

        /// <summary>
        /// Lengthens a straight first or last piece along its direction to the parameter.
        /// </summary>
        public override void Extend(double newParameter)
        {
            int iLast = _lstVertices.Count - 1;
            if (_bClosed || iLast < 1)
            {
                throw new Runtime.Exception(ErrorStatus.NotApplicable);
            }
            if (newParameter > iLast && _lstVertices[iLast - 1].Bulge == 0)
            {
                Point2d ptFrom = _lstVertices[iLast - 1].Point, ptTo = _lstVertices[iLast].Point;
                double dFactor = newParameter - (iLast - 1);
                SetPointAt(iLast, new Point2d(ptFrom.X + (ptTo.X - ptFrom.X) * dFactor, ptFrom.Y + (ptTo.Y - ptFrom.Y) * dFactor));
            }
            else if (newParameter < 0 && _lstVertices[0].Bulge == 0)
            {
                Point2d ptFrom = _lstVertices[0].Point, ptTo = _lstVertices[1].Point;
                SetPointAt(0, new Point2d(ptFrom.X + (ptTo.X - ptFrom.X) * newParameter, ptFrom.Y + (ptTo.Y - ptFrom.Y) * newParameter));
            }
            else if (newParameter > iLast || newParameter < 0)
            {
                throw new Runtime.Exception(ErrorStatus.NotApplicable, "an end piece that is an arc does not extend");
            }
        }

        /// <summary>
        /// Moves each vertex (the polyline stays in a plane parallel to XY); a mirror turns the
        /// bulges round.
        /// </summary>
        public override void TransformBy(Matrix3d transform)
        {
            // The normal stays Z in this stub, while AutoCAD turns it with the transform, so a
            // matrix that tilts the XY plane gives a different polyline here.
            Vector3d vecX = Vector3d.XAxis.TransformBy(transform), vecY = Vector3d.YAxis.TransformBy(transform);
            bool bMirrored = vecX.X * vecY.Y - vecX.Y * vecY.X < 0;
            double dScale = transform.ScaleFactor;
            for (int i = 0; i < _lstVertices.Count; i++)
            {
                Vertex objVertex = _lstVertices[i];
                Point3d ptMoved = To3d(objVertex.Point).TransformBy(transform);
                objVertex.Point = new Point2d(ptMoved.X, ptMoved.Y);
                objVertex.Bulge = bMirrored ? -objVertex.Bulge : objVertex.Bulge;
                objVertex.StartWidth *= dScale;
                objVertex.EndWidth *= dScale;
                _lstVertices[i] = objVertex;
                if (i == 0)
                {
                    Elevation = ptMoved.Z;
                }
            }
        }

        internal override void CopyCollections()
        {
            _lstVertices = new List<Vertex>(_lstVertices);
        }

        internal override string DescribeData()
        {
            StringBuilder objText = new StringBuilder("vertices=");
            foreach (Vertex objVertex in _lstVertices)
            {
                objText.Append(objVertex.Point.ToString());
                if (objVertex.Bulge != 0)
                {
                    objText.AppendFormat(CultureInfo.InvariantCulture, "b{0:0.######}", objVertex.Bulge);
                }
            }
            return objText + (_bClosed ? " closed" : "") + string.Format(CultureInfo.InvariantCulture, " length={0:0.######}", Length);
        }
    }
}
