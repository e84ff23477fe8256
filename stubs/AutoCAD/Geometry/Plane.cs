// Stand-in for the CAD program's managed API: a plane by a point and its normal. Its in-plane axes
// follow the CAD program's arbitrary axis rule.
namespace Autodesk.AutoCAD.Geometry
{
    public class Plane
    {
        public Plane(Point3d origin, Vector3d normal)
        {
            PointOnPlane = origin;
            Normal = normal.GetNormal();
            Vector3d vecX = (System.Math.Abs(Normal.X) < 1.0 / 64 && System.Math.Abs(Normal.Y) < 1.0 / 64)
                ? Vector3d.YAxis.CrossProduct(Normal)
                : Vector3d.ZAxis.CrossProduct(Normal);
            XAxis = vecX.GetNormal();
            YAxis = Normal.CrossProduct(XAxis).GetNormal();
        }

        internal Point3d PointOnPlane { get; private set; }
        internal Vector3d Normal { get; private set; }
        internal Vector3d XAxis { get; private set; }
        internal Vector3d YAxis { get; private set; }
    }
}
