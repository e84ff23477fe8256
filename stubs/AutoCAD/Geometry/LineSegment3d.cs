// Stand-in for the CAD program's managed API: a bounded line segment.
namespace Autodesk.AutoCAD.Geometry
{
    public class LineSegment3d
    {
        public LineSegment3d(Point3d startPoint, Point3d endPoint)
        {
            StartPoint = startPoint;
            EndPoint = endPoint;
        }

        /// <summary>
        /// Internal here; public in AutoCAD.
        /// </summary>
        internal Point3d StartPoint { get; private set; }
        internal Point3d EndPoint { get; private set; }

        public Point3d MidPoint
        {
            get { return StartPoint + StartPoint.GetVectorTo(EndPoint) / 2; }
        }

        public double Length
        {
            get { return StartPoint.DistanceTo(EndPoint); }
        }
    }
}
