// Stand-in for the CAD program's managed API: curves (line, polyline, arc, circle) and their
// measures. A curve is a chain of straight and circular pieces; its parameter runs over each piece
// from one whole number to the next for polylines, along the length for lines and along the angle
// for arcs and circles, as in the CAD program.
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public abstract class Curve : Entity
    {
        private const double CONST_D_ON_CURVE = 1e-6;

        /// <summary>
        /// The pieces of the curve, each with the parameters at its start and end.
        /// </summary>
        internal abstract List<KeyValuePair<CurveSegment, double[]>> Pieces();

        public virtual double StartParam
        {
            get { return Pieces()[0].Value[0]; }
        }

        public virtual double EndParam
        {
            get
            {
                List<KeyValuePair<CurveSegment, double[]>> lstPieces = Pieces();
                return lstPieces[lstPieces.Count - 1].Value[1];
            }
        }

        public virtual bool Closed
        {
            get { return false; }
            set { throw new Runtime.Exception(ErrorStatus.NotApplicable); }
        }

        public virtual Point3d StartPoint
        {
            get { return GetPointAtParameter(StartParam); }
        }

        public virtual Point3d EndPoint
        {
            get { return GetPointAtParameter(EndParam); }
        }

        /// <summary>
        /// The area the curve encloses, closed by the chord from its end to its start.
        /// </summary>
        public virtual double Area
        {
            get
            {
                double dDouble = 0;
                foreach (KeyValuePair<CurveSegment, double[]> objPiece in Pieces())
                {
                    dDouble += objPiece.Key.DoubleSignedArea;
                }
                dDouble += new StraightSegment(EndPoint, StartPoint).DoubleSignedArea;
                return Math.Abs(dDouble) / 2;
            }
        }

        public override Extents3d GeometricExtents
        {
            get
            {
                List<Point3d> lstPoints = new List<Point3d>();
                foreach (KeyValuePair<CurveSegment, double[]> objPiece in Pieces())
                {
                    lstPoints.AddRange(objPiece.Key.BoxPoints());
                }
                return Extents3d.Of(lstPoints.ToArray());
            }
        }

        private KeyValuePair<CurveSegment, double[]> PieceAt(double dParam, out double dFraction)
        {
            List<KeyValuePair<CurveSegment, double[]>> lstPieces = Pieces();
            KeyValuePair<CurveSegment, double[]> objPiece = lstPieces[lstPieces.Count - 1];
            foreach (KeyValuePair<CurveSegment, double[]> objCandidate in lstPieces)
            {
                if (dParam <= objCandidate.Value[1])
                {
                    objPiece = objCandidate;
                    break;
                }
            }
            double dSpan = objPiece.Value[1] - objPiece.Value[0];
            dFraction = dSpan == 0 ? 0 : (dParam - objPiece.Value[0]) / dSpan;
            return objPiece;
        }

        public Point3d GetPointAtParameter(double value)
        {
            CheckParameter(value);
            double dFraction;
            return PieceAt(value, out dFraction).Key.PointAt(dFraction);
        }

        public Vector3d GetFirstDerivative(double value)
        {
            CheckParameter(value);
            double dFraction;
            KeyValuePair<CurveSegment, double[]> objPiece = PieceAt(value, out dFraction);
            double dSpan = objPiece.Value[1] - objPiece.Value[0];
            return objPiece.Key.DerivativeAt(dFraction) / (dSpan == 0 ? 1 : dSpan);
        }

        public Vector3d GetFirstDerivative(Point3d point)
        {
            return GetFirstDerivative(GetParameterAtPoint(point));
        }

        public double GetDistanceAtParameter(double value)
        {
            CheckParameter(value);
            double dDistance = 0;
            foreach (KeyValuePair<CurveSegment, double[]> objPiece in Pieces())
            {
                if (value >= objPiece.Value[1])
                {
                    dDistance += objPiece.Key.Length;
                }
                else
                {
                    double dSpan = objPiece.Value[1] - objPiece.Value[0];
                    dDistance += objPiece.Key.Length * (dSpan == 0 ? 0 : (value - objPiece.Value[0]) / dSpan);
                    break;
                }
            }
            return dDistance;
        }

        /// <summary>
        /// Internal here, as is GetParameterAtPoint, while AutoCAD's Curve exposes both publicly.
        /// </summary>
        internal double GetParameterAtDistance(double dist)
        {
            double dRemaining = dist;
            List<KeyValuePair<CurveSegment, double[]>> lstPieces = Pieces();
            double dTotal = 0;
            foreach (KeyValuePair<CurveSegment, double[]> objPiece in lstPieces)
            {
                dTotal += objPiece.Key.Length;
            }
            if (dist < -CONST_D_ON_CURVE || dist > dTotal + CONST_D_ON_CURVE)
            {
                throw new Runtime.Exception(ErrorStatus.InvalidInput, "the distance is not on the curve");
            }
            foreach (KeyValuePair<CurveSegment, double[]> objPiece in lstPieces)
            {
                double dLength = objPiece.Key.Length;
                if (dRemaining <= dLength || objPiece.Equals(lstPieces[lstPieces.Count - 1]))
                {
                    double dFraction = dLength == 0 ? 0 : Math.Max(0, Math.Min(1, dRemaining / dLength));
                    return objPiece.Value[0] + (objPiece.Value[1] - objPiece.Value[0]) * dFraction;
                }
                dRemaining -= dLength;
            }
            return EndParam;
        }

        public Point3d GetPointAtDist(double value)
        {
            return GetPointAtParameter(GetParameterAtDistance(value));
        }

        public double GetDistAtPoint(Point3d point)
        {
            return GetDistanceAtParameter(GetParameterAtPoint(point));
        }

        /// <summary>
        /// The parameter of a point on the curve; a point off the curve throws.
        /// </summary>
        internal double GetParameterAtPoint(Point3d point)
        {
            double dParam = ClosestParameter(point, false);
            if (GetPointAtParameter(dParam).DistanceTo(point) > CONST_D_ON_CURVE)
            {
                throw new Runtime.Exception(ErrorStatus.InvalidInput, "the point is not on the curve");
            }
            return dParam;
        }

        public Point3d GetClosestPointTo(Point3d givenPoint, bool extend)
        {
            double dParam = ClosestParameter(givenPoint, extend);
            double dFraction;
            return PieceAt(Math.Max(StartParam, Math.Min(EndParam, dParam)), out dFraction).Key.PointAt(ExtendedFraction(dParam, dFraction));
        }

        /// <summary>
        /// The point of the curve nearest to givenPoint as seen along direction: the curve and the
        /// point are projected onto the plane normal to direction. Straight pieces are solved
        /// exactly (and extended at the open ends when asked); circular ones by search.
        /// </summary>
        public Point3d GetClosestPointTo(Point3d givenPoint, Vector3d direction, bool extend)
        {
            Vector3d vecNormal = direction.GetNormal();
            Func<Vector3d, Vector3d> funcFlat = objVector => objVector - vecNormal * objVector.DotProduct(vecNormal);
            List<KeyValuePair<CurveSegment, double[]>> lstPieces = Pieces();
            Point3d ptBest = StartPoint;
            double dBestDistance = double.MaxValue;
            for (int i = 0; i < lstPieces.Count; i++)
            {
                CurveSegment objSegment = lstPieces[i].Key;
                bool bExtendHere = extend && !Closed && (i == 0 || i == lstPieces.Count - 1);
                List<double> lstFractions = new List<double>();
                if (objSegment is StraightSegment)
                {
                    Vector3d vecStart = funcFlat(givenPoint.GetVectorTo(objSegment.PointAt(0)));
                    Vector3d vecAlong = funcFlat(objSegment.PointAt(0).GetVectorTo(objSegment.PointAt(1)));
                    double dSquared = vecAlong.DotProduct(vecAlong);
                    double dFraction = dSquared == 0 ? 0 : -vecStart.DotProduct(vecAlong) / dSquared;
                    bool bBefore = bExtendHere && i == 0, bAfter = bExtendHere && i == lstPieces.Count - 1;
                    lstFractions.Add(Math.Max(bBefore ? dFraction : 0, Math.Min(bAfter ? dFraction : 1, dFraction)));
                }
                else
                {
                    // Coarse samples, then a finer search around the best one.
                    double dStep = 1.0 / 64, dBestFraction = 0, dBestSample = double.MaxValue;
                    for (double dFraction = 0; dFraction <= 1 + 1e-12; dFraction += dStep)
                    {
                        double dSample = funcFlat(givenPoint.GetVectorTo(objSegment.PointAt(dFraction))).Length;
                        if (dSample < dBestSample)
                        {
                            dBestSample = dSample;
                            dBestFraction = dFraction;
                        }
                    }
                    for (int iPass = 0; iPass < 40; iPass++)
                    {
                        dStep /= 2;
                        foreach (double dCandidate in new[] { dBestFraction - dStep, dBestFraction + dStep })
                        {
                            double dFraction = Math.Max(0, Math.Min(1, dCandidate));
                            double dSample = funcFlat(givenPoint.GetVectorTo(objSegment.PointAt(dFraction))).Length;
                            if (dSample < dBestSample)
                            {
                                dBestSample = dSample;
                                dBestFraction = dFraction;
                            }
                        }
                    }
                    lstFractions.Add(dBestFraction);
                }
                foreach (double dFraction in lstFractions)
                {
                    Point3d ptCandidate = objSegment.PointAt(dFraction);
                    double dDistance = funcFlat(givenPoint.GetVectorTo(ptCandidate)).Length;
                    if (dDistance < dBestDistance)
                    {
                        dBestDistance = dDistance;
                        ptBest = ptCandidate;
                    }
                }
            }
            return ptBest;
        }

        private double ExtendedFraction(double dParam, double dFraction)
        {
            // A parameter beyond either end stays on the first or last piece's line or circle.
            List<KeyValuePair<CurveSegment, double[]>> lstPieces = Pieces();
            double[] arrFirst = lstPieces[0].Value, arrLast = lstPieces[lstPieces.Count - 1].Value;
            if (dParam < StartParam && arrFirst[1] != arrFirst[0])
            {
                return (dParam - arrFirst[0]) / (arrFirst[1] - arrFirst[0]);
            }
            if (dParam > EndParam && arrLast[1] != arrLast[0])
            {
                return (dParam - arrLast[0]) / (arrLast[1] - arrLast[0]);
            }
            return dFraction;
        }

        private double ClosestParameter(Point3d objPoint, bool bExtend)
        {
            List<KeyValuePair<CurveSegment, double[]>> lstPieces = Pieces();
            double dBestParam = StartParam;
            double dBestDistance = double.MaxValue;
            for (int i = 0; i < lstPieces.Count; i++)
            {
                KeyValuePair<CurveSegment, double[]> objPiece = lstPieces[i];
                // Only the open ends of the curve extend.
                bool bExtendHere = bExtend && !Closed && (i == 0 || i == lstPieces.Count - 1);
                double dFraction = objPiece.Key.ClosestFraction(objPoint, bExtendHere);
                if (bExtendHere && ((i == 0 && dFraction > 1 && lstPieces.Count > 1) || (i == lstPieces.Count - 1 && dFraction < 0 && lstPieces.Count > 1)))
                {
                    dFraction = Math.Max(0, Math.Min(1, dFraction));
                }
                double dDistance = objPiece.Key.PointAt(dFraction).DistanceTo(objPoint);
                if (dDistance < dBestDistance)
                {
                    dBestDistance = dDistance;
                    dBestParam = objPiece.Value[0] + (objPiece.Value[1] - objPiece.Value[0]) * dFraction;
                }
            }
            return dBestParam;
        }

        private void CheckParameter(double dParam)
        {
            if (dParam < StartParam - CONST_D_ON_CURVE || dParam > EndParam + CONST_D_ON_CURVE)
            {
                throw new Runtime.Exception(ErrorStatus.InvalidInput, "the parameter is not on the curve");
            }
        }

        /// <summary>
        /// Lengthens the curve to the parameter (beyond its end, or before its start).
        /// </summary>
        public virtual void Extend(double newParameter)
        {
            throw new Runtime.Exception(ErrorStatus.NotApplicable);
        }

        internal override string DescribeData()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "start={0} end={1} length={2:0.######}", StartPoint, EndPoint, GetDistanceAtParameter(EndParam));
        }
    }

    public class Line : Curve
    {
        private Point3d _ptStart;
        private Point3d _ptEnd;

        public Line(Point3d pointer1, Point3d pointer2)
        {
            _ptStart = pointer1;
            _ptEnd = pointer2;
        }

        public override Point3d StartPoint
        {
            get { return _ptStart; }
        }

        public override Point3d EndPoint
        {
            get { return _ptEnd; }
        }

        /// <summary>
        /// Internal here, while AutoCAD's Line has a public Length.
        /// </summary>
        internal double Length
        {
            get { return _ptStart.DistanceTo(_ptEnd); }
        }

        public override double Area
        {
            get { return 0; }
        }

        internal override List<KeyValuePair<CurveSegment, double[]>> Pieces()
        {
            return new List<KeyValuePair<CurveSegment, double[]>> { new KeyValuePair<CurveSegment, double[]>(new StraightSegment(_ptStart, _ptEnd), new[] { 0, Length }) };
        }

        public override void Extend(double newParameter)
        {
            Vector3d vecDirection = _ptStart.GetVectorTo(_ptEnd).GetNormal();
            if (newParameter > Length)
            {
                _ptEnd = _ptStart + vecDirection * newParameter;
            }
            else if (newParameter < 0)
            {
                _ptStart = _ptStart + vecDirection * newParameter;
            }
        }

        public override void TransformBy(Matrix3d transform)
        {
            _ptStart = _ptStart.TransformBy(transform);
            _ptEnd = _ptEnd.TransformBy(transform);
        }
    }

    public class Arc : Curve
    {
        public Arc(Point3d center, double radius, double startAngle, double endAngle)
            : this(center, Vector3d.ZAxis, radius, startAngle, endAngle)
        {
        }

        /// <summary>
        /// Private here, while AutoCAD's Arc has a public constructor that takes a normal; its
        /// Center, Radius, StartAngle, EndAngle and Normal are public with setters in AutoCAD, but
        /// internal or read-only from outside here.
        /// </summary>
        private Arc(Point3d center, Vector3d normal, double radius, double startAngle, double endAngle)
        {
            Center = center;
            Normal = normal;
            Radius = radius;
            StartAngle = startAngle;
            EndAngle = endAngle;
        }

        public Point3d Center { get; private set; }
        internal Vector3d Normal { get; private set; }
        public double Radius { get; private set; }
        public double StartAngle { get; private set; }
        internal double EndAngle { get; private set; }

        /// <summary>
        /// The angle swept from start to end, counter-clockwise (0 to 2 pi).
        /// </summary>
        internal double TotalAngle
        {
            get
            {
                double dSweep = (EndAngle - StartAngle) % (2 * Math.PI);
                return dSweep <= 0 ? dSweep + 2 * Math.PI : dSweep;
            }
        }

        /// <summary>
        /// Internal here, as is TotalAngle, while AutoCAD's Arc exposes both publicly.
        /// </summary>
        internal double Length
        {
            get { return Radius * TotalAngle; }
        }

        internal override List<KeyValuePair<CurveSegment, double[]>> Pieces()
        {
            return new List<KeyValuePair<CurveSegment, double[]>> {
                new KeyValuePair<CurveSegment, double[]>(new CircularSegment(Center, Normal, Radius, StartAngle, TotalAngle), new[] { StartAngle, StartAngle + TotalAngle }) };
        }

        public override void Extend(double newParameter)
        {
            if (newParameter > StartParam + TotalAngle)
            {
                EndAngle = newParameter;
            }
            else if (newParameter < StartParam)
            {
                StartAngle = newParameter;
            }
        }

        public override void TransformBy(Matrix3d transform)
        {
            Point3d ptStart = StartPoint.TransformBy(transform), ptEnd = EndPoint.TransformBy(transform);
            Vector3d vecNormal = Normal.TransformBy(transform);
            Center = Center.TransformBy(transform);
            Radius = Radius * transform.ScaleFactor;
            // A mirrored arc runs the other way round its (flipped) normal.
            Normal = vecNormal.GetNormal();
            Plane objPlane = new Plane(Center, Normal);
            Vector3d vecToStart = Center.GetVectorTo(ptStart), vecToEnd = Center.GetVectorTo(ptEnd);
            StartAngle = Math.Atan2(vecToStart.DotProduct(objPlane.YAxis), vecToStart.DotProduct(objPlane.XAxis));
            EndAngle = Math.Atan2(vecToEnd.DotProduct(objPlane.YAxis), vecToEnd.DotProduct(objPlane.XAxis));
        }

        internal override string DescribeData()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "center={0} radius={1:0.######} ", Center, Radius) + base.DescribeData();
        }
    }

    public class Circle : Curve
    {
        public Circle(Point3d center, Vector3d normal, double radius)
        {
            Center = center;
            Normal = normal;
            Radius = radius;
        }

        /// <summary>
        /// Internal and read-only from outside here, while AutoCAD's Circle has public Center,
        /// Normal and Radius with setters.
        /// </summary>
        internal Point3d Center { get; private set; }
        internal Vector3d Normal { get; private set; }
        internal double Radius { get; private set; }

        public override bool Closed
        {
            get { return true; }
        }

        public override double Area
        {
            get { return Math.PI * Radius * Radius; }
        }

        internal override List<KeyValuePair<CurveSegment, double[]>> Pieces()
        {
            return new List<KeyValuePair<CurveSegment, double[]>> {
                new KeyValuePair<CurveSegment, double[]>(new CircularSegment(Center, Normal, Radius, 0, 2 * Math.PI), new[] { 0, 2 * Math.PI }) };
        }

        public override void TransformBy(Matrix3d transform)
        {
            Center = Center.TransformBy(transform);
            Radius = Radius * transform.ScaleFactor;
            Normal = Normal.TransformBy(transform).GetNormal();
        }

        internal override string DescribeData()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "center={0} radius={1:0.######}", Center, Radius);
        }
    }
}
