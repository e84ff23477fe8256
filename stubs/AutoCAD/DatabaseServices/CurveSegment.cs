// Stand-in only (no such type in the CAD program): a straight or circular piece of a curve, on
// which the stand-in's curves compute points, lengths, tangents and nearest points.
using System;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    internal abstract class CurveSegment
    {
        public abstract double Length { get; }

        /// <summary>
        /// The point at a fraction (0 start, 1 end) of the segment.
        /// </summary>
        public abstract Point3d PointAt(double dFraction);

        /// <summary>
        /// The derivative of PointAt by the fraction.
        /// </summary>
        public abstract Vector3d DerivativeAt(double dFraction);

        /// <summary>
        /// The fraction of the nearest point; with bExtend the segment's line or circle counts too.
        /// </summary>
        public abstract double ClosestFraction(Point3d objPoint, bool bExtend);

        /// <summary>
        /// Twice the signed area between the segment and the origin's projection (for polygon areas).
        /// </summary>
        public abstract double DoubleSignedArea { get; }

        public abstract Point3d[] BoxPoints();
    }

    internal class StraightSegment : CurveSegment
    {
        private readonly Point3d _ptStart;
        private readonly Point3d _ptEnd;

        public StraightSegment(Point3d ptStart, Point3d ptEnd)
        {
            _ptStart = ptStart;
            _ptEnd = ptEnd;
        }

        public override double Length
        {
            get { return _ptStart.DistanceTo(_ptEnd); }
        }

        public override Point3d PointAt(double dFraction)
        {
            return _ptStart + _ptStart.GetVectorTo(_ptEnd) * dFraction;
        }

        public override Vector3d DerivativeAt(double dFraction)
        {
            return _ptStart.GetVectorTo(_ptEnd);
        }

        public override double ClosestFraction(Point3d objPoint, bool bExtend)
        {
            Vector3d vecDirection = _ptStart.GetVectorTo(_ptEnd);
            double dLengthSquared = vecDirection.DotProduct(vecDirection);
            if (dLengthSquared == 0)
            {
                return 0;
            }
            double dFraction = _ptStart.GetVectorTo(objPoint).DotProduct(vecDirection) / dLengthSquared;
            return bExtend ? dFraction : Math.Max(0, Math.Min(1, dFraction));
        }

        public override double DoubleSignedArea
        {
            get { return _ptStart.X * _ptEnd.Y - _ptEnd.X * _ptStart.Y; }
        }

        public override Point3d[] BoxPoints()
        {
            return new[] { _ptStart, _ptEnd };
        }
    }

    internal class CircularSegment : CurveSegment
    {
        private readonly Point3d _ptCenter;
        private readonly double _dRadius;
        private readonly double _dStartAngle;
        private readonly double _dSweep;
        private readonly Plane _objPlane;

        /// <summary>
        /// A circular piece from the start angle through the sweep (positive counter-clockwise seen
        /// from the normal's tip), angles measured in the plane's axes.
        /// </summary>
        public CircularSegment(Point3d ptCenter, Vector3d vecNormal, double dRadius, double dStartAngle, double dSweep)
        {
            _ptCenter = ptCenter;
            _dRadius = dRadius;
            _dStartAngle = dStartAngle;
            _dSweep = dSweep;
            _objPlane = new Plane(ptCenter, vecNormal);
        }

        /// <summary>
        /// The piece from one point to the next that a polyline's bulge (tangent of a quarter of the
        /// included angle, positive counter-clockwise) describes.
        /// </summary>
        public static CircularSegment FromBulge(Point3d ptStart, Point3d ptEnd, double dBulge, Vector3d vecNormal)
        {
            double dSweep = 4 * Math.Atan(dBulge);
            Vector3d vecChord = ptStart.GetVectorTo(ptEnd);
            double dChord = vecChord.Length;
            double dRadius = dChord / (2 * Math.Abs(Math.Sin(dSweep / 2)));
            Vector3d vecLeft = vecNormal.CrossProduct(vecChord).GetNormal();
            Point3d ptCenter = ptStart + vecChord / 2 + vecLeft * (dChord / (2 * Math.Tan(dSweep / 2)));
            Plane objPlane = new Plane(ptCenter, vecNormal);
            Vector3d vecToStart = ptCenter.GetVectorTo(ptStart);
            double dStartAngle = Math.Atan2(vecToStart.DotProduct(objPlane.YAxis), vecToStart.DotProduct(objPlane.XAxis));
            return new CircularSegment(ptCenter, vecNormal, dRadius, dStartAngle, dSweep);
        }

        public double Sweep
        {
            get { return _dSweep; }
        }

        public override double Length
        {
            get { return _dRadius * Math.Abs(_dSweep); }
        }

        public override Point3d PointAt(double dFraction)
        {
            double dAngle = _dStartAngle + _dSweep * dFraction;
            return _ptCenter + _objPlane.XAxis * (_dRadius * Math.Cos(dAngle)) + _objPlane.YAxis * (_dRadius * Math.Sin(dAngle));
        }

        public override Vector3d DerivativeAt(double dFraction)
        {
            double dAngle = _dStartAngle + _dSweep * dFraction;
            return (_objPlane.XAxis * -Math.Sin(dAngle) + _objPlane.YAxis * Math.Cos(dAngle)) * (_dRadius * _dSweep);
        }

        public override double ClosestFraction(Point3d objPoint, bool bExtend)
        {
            Vector3d vecToPoint = _ptCenter.GetVectorTo(objPoint);
            double dAngle = Math.Atan2(vecToPoint.DotProduct(_objPlane.YAxis), vecToPoint.DotProduct(_objPlane.XAxis));
            if (_dSweep == 0)
            {
                return 0;
            }
            // The angle from the start in the sweep's direction, 0 to 2 pi.
            double dFromStart = Math.Sign(_dSweep) * (dAngle - _dStartAngle);
            dFromStart = ((dFromStart % (2 * Math.PI)) + 2 * Math.PI) % (2 * Math.PI);
            double dFraction = dFromStart / Math.Abs(_dSweep);
            if (dFraction <= 1)
            {
                return dFraction;
            }
            // Beyond the end: the nearer of going on past the end or back before the start.
            double dBefore = dFraction - 2 * Math.PI / Math.Abs(_dSweep);
            if (bExtend)
            {
                return dFraction - 1 < -dBefore ? dFraction : dBefore;
            }
            return PointAt(1).DistanceTo(objPoint) <= PointAt(0).DistanceTo(objPoint) ? 1 : 0;
        }

        public override double DoubleSignedArea
        {
            get
            {
                // The chord's part plus the circular segment between chord and arc.
                Point3d ptStart = PointAt(0), ptEnd = PointAt(1);
                double dSegment = _dRadius * _dRadius * (Math.Abs(_dSweep) - Math.Sin(Math.Abs(_dSweep)));
                return ptStart.X * ptEnd.Y - ptEnd.X * ptStart.Y + Math.Sign(_dSweep) * dSegment;
            }
        }

        public override Point3d[] BoxPoints()
        {
            // The ends and the quadrant points the piece passes through.
            System.Collections.Generic.List<Point3d> lstPoints = new System.Collections.Generic.List<Point3d> { PointAt(0), PointAt(1) };
            for (int i = -8; i <= 8; i++)
            {
                double dFraction = (i * Math.PI / 2 - _dStartAngle) / _dSweep;
                if (dFraction > 0 && dFraction < 1)
                {
                    lstPoints.Add(PointAt(dFraction));
                }
            }
            return lstPoints.ToArray();
        }
    }
}
