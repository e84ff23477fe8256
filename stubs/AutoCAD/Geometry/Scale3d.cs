// Stand-in for the CAD program's managed API: scale factors along X, Y and Z.
namespace Autodesk.AutoCAD.Geometry
{
    public struct Scale3d
    {
        public Scale3d(double factor)
            : this(factor, factor, factor)
        {
        }

        internal Scale3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; private set; }
        internal double Y { get; private set; }
        internal double Z { get; private set; }
    }
}
