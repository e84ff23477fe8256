// Stand-in for the CAD program's managed API: a point in a plane.
using System;
using System.Globalization;

namespace Autodesk.AutoCAD.Geometry
{
    public struct Point2d : IEquatable<Point2d>
    {
        private readonly double _dX;
        private readonly double _dY;

        public Point2d(double x, double y)
        {
            _dX = x;
            _dY = y;
        }

        public double X { get { return _dX; } }
        public double Y { get { return _dY; } }

        public static bool operator ==(Point2d a, Point2d b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(Point2d a, Point2d b)
        {
            return !a.Equals(b);
        }

        public bool Equals(Point2d other)
        {
            return _dX == other._dX && _dY == other._dY;
        }

        public override bool Equals(object obj)
        {
            return obj is Point2d && Equals((Point2d)obj);
        }

        public override int GetHashCode()
        {
            return _dX.GetHashCode() ^ (_dY.GetHashCode() * 397);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0},{1})", _dX, _dY);
        }
    }
}
