// Stand-in for the CAD program's managed API: a point in a plane.
using System.Globalization;

namespace Autodesk.AutoCAD.Geometry
{
    public struct Point2d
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

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0},{1})", _dX, _dY);
        }
    }
}
