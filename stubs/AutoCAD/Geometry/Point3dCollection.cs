// Stand-in for the CAD program's managed API: a list of points.
using System.Collections.Generic;

namespace Autodesk.AutoCAD.Geometry
{
    public class Point3dCollection
    {
        private readonly List<Point3d> _lstPoints = new List<Point3d>();

        public Point3dCollection()
        {
        }

        public int Count
        {
            get { return _lstPoints.Count; }
        }

        public Point3d this[int index]
        {
            get { return _lstPoints[index]; }
        }

        public int Add(Point3d value)
        {
            _lstPoints.Add(value);
            return _lstPoints.Count - 1;
        }
    }
}
