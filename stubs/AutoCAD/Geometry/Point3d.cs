// Stand-in for the CAD program's managed API: a point in 3D space.
using System;
using System.Globalization;

namespace Autodesk.AutoCAD.Geometry
{
    public struct Point3d : IEquatable<Point3d>
    {
        private readonly double _dX;
        private readonly double _dY;
        private readonly double _dZ;

        public Point3d(double x, double y, double z)
        {
            _dX = x;
            _dY = y;
            _dZ = z;
        }

        /// <summary>
        /// Internal here, while AutoCAD's Point3d takes a coordinate array through a public
        /// constructor.
        /// </summary>
        internal Point3d(double[] xyz)
            : this(xyz[0], xyz[1], xyz[2])
        {
        }

        public static Point3d Origin
        {
            get { return new Point3d(0, 0, 0); }
        }

        public double X { get { return _dX; } }
        public double Y { get { return _dY; } }
        public double Z { get { return _dZ; } }

        internal double this[int i]
        {
            get { return i == 0 ? _dX : i == 1 ? _dY : _dZ; }
        }

        public Point3d TransformBy(Matrix3d leftSide)
        {
            return leftSide.Apply(this);
        }

        public Vector3d GetVectorTo(Point3d point)
        {
            return new Vector3d(point._dX - _dX, point._dY - _dY, point._dZ - _dZ);
        }

        public Vector3d GetAsVector()
        {
            return new Vector3d(_dX, _dY, _dZ);
        }

        public double DistanceTo(Point3d point)
        {
            return GetVectorTo(point).Length;
        }

        public bool IsEqualTo(Point3d point)
        {
            return DistanceTo(point) <= Tolerance.Global.EqualPoint;
        }

        /// <summary>
        /// The point's coordinates in the plane's own 2D system (projected onto the plane).
        /// </summary>
        public Point2d Convert2d(Plane plane)
        {
            Vector3d vecFromOrigin = plane.PointOnPlane.GetVectorTo(this);
            return new Point2d(vecFromOrigin.DotProduct(plane.XAxis), vecFromOrigin.DotProduct(plane.YAxis));
        }

        public static Point3d operator +(Point3d point, Vector3d vector)
        {
            return new Point3d(point._dX + vector.X, point._dY + vector.Y, point._dZ + vector.Z);
        }

        public static Vector3d operator -(Point3d a, Point3d b)
        {
            return b.GetVectorTo(a);
        }

        /// <summary>
        /// Equal within the global tolerance, as the CAD program compares points.
        /// </summary>
        public bool Equals(Point3d other)
        {
            return IsEqualTo(other);
        }

        public override bool Equals(object obj)
        {
            return obj is Point3d && Equals((Point3d)obj);
        }

        public override int GetHashCode()
        {
            return 0;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0},{1},{2})", _dX, _dY, _dZ);
        }
    }
}
