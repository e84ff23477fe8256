// Stand-in for the CAD program's managed API: the tolerances of geometric comparisons.
namespace Autodesk.AutoCAD.Geometry
{
    internal struct Tolerance
    {
        public Tolerance(double equalVector, double equalPoint)
        {
            EqualVector = equalVector;
            EqualPoint = equalPoint;
        }

        public static Tolerance Global
        {
            get { return new Tolerance(1e-12, 1e-10); }
        }

        public double EqualVector { get; private set; }
        public double EqualPoint { get; private set; }
    }
}
