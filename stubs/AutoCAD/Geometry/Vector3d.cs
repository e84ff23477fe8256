// Stand-in for the CAD program's managed API: a vector in 3D space.
using System;

namespace Autodesk.AutoCAD.Geometry
{
    public struct Vector3d
    {
        private readonly double _dX;
        private readonly double _dY;
        private readonly double _dZ;

        public Vector3d(double x, double y, double z)
        {
            _dX = x;
            _dY = y;
            _dZ = z;
        }

        public static Vector3d XAxis { get { return new Vector3d(1, 0, 0); } }
        public static Vector3d YAxis { get { return new Vector3d(0, 1, 0); } }
        public static Vector3d ZAxis { get { return new Vector3d(0, 0, 1); } }

        /// <summary>
        /// X, Y and Z are internal here, while AutoCAD's Vector3d exposes them publicly.
        /// </summary>
        internal double X { get { return _dX; } }
        internal double Y { get { return _dY; } }
        internal double Z { get { return _dZ; } }

        public double Length
        {
            get { return Math.Sqrt(_dX * _dX + _dY * _dY + _dZ * _dZ); }
        }

        public Vector3d GetNormal()
        {
            double dLength = Length;
            return dLength == 0 ? this : this / dLength;
        }

        /// <summary>
        /// DotProduct, CrossProduct, the one-argument GetAngleTo and IsEqualTo are internal here
        /// but public in AutoCAD.
        /// </summary>
        internal double DotProduct(Vector3d vector)
        {
            return _dX * vector._dX + _dY * vector._dY + _dZ * vector._dZ;
        }

        internal Vector3d CrossProduct(Vector3d vector)
        {
            return new Vector3d(_dY * vector._dZ - _dZ * vector._dY, _dZ * vector._dX - _dX * vector._dZ, _dX * vector._dY - _dY * vector._dX);
        }

        /// <summary>
        /// The angle between the vectors, 0 to pi.
        /// </summary>
        internal double GetAngleTo(Vector3d vector)
        {
            return Math.Atan2(CrossProduct(vector).Length, DotProduct(vector));
        }

        /// <summary>
        /// The angle from this vector to the other, counter-clockwise seen from the tip of the
        /// reference axis, 0 to 2 pi.
        /// </summary>
        public double GetAngleTo(Vector3d vector, Vector3d referenceVector)
        {
            double dAngle = GetAngleTo(vector);
            if (CrossProduct(vector).DotProduct(referenceVector) < 0)
            {
                dAngle = 2 * Math.PI - dAngle;
            }
            return dAngle;
        }

        public Vector3d TransformBy(Matrix3d leftSide)
        {
            return leftSide.Apply(this);
        }

        internal bool IsEqualTo(Vector3d vector)
        {
            return (this - vector).Length <= Tolerance.Global.EqualVector;
        }

        public static Vector3d operator +(Vector3d a, Vector3d b)
        {
            return new Vector3d(a._dX + b._dX, a._dY + b._dY, a._dZ + b._dZ);
        }

        public static Vector3d operator -(Vector3d a, Vector3d b)
        {
            return new Vector3d(a._dX - b._dX, a._dY - b._dY, a._dZ - b._dZ);
        }

        public static Vector3d operator *(Vector3d a, double d)
        {
            return new Vector3d(a._dX * d, a._dY * d, a._dZ * d);
        }

        public static Vector3d operator /(Vector3d a, double d)
        {
            return new Vector3d(a._dX / d, a._dY / d, a._dZ / d);
        }

        /// <summary>
        /// Equal within the global tolerance, as the CAD program compares vectors.
        /// </summary>
        public static bool operator ==(Vector3d a, Vector3d b)
        {
            return a.IsEqualTo(b);
        }

        public static bool operator !=(Vector3d a, Vector3d b)
        {
            return !a.IsEqualTo(b);
        }

        public override bool Equals(object obj)
        {
            return obj is Vector3d && IsEqualTo((Vector3d)obj);
        }

        public override int GetHashCode()
        {
            return 0;
        }
    }
}
