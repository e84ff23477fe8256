// Stand-in for the CAD program's managed API: an axis-aligned box.
using System;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public struct Extents3d
    {
        /// <summary>
        /// Internal in this stub, like AddPoint; in AutoCAD both the constructor and AddPoint are
        /// public.
        /// </summary>
        internal Extents3d(Point3d min, Point3d max)
        {
            MinPoint = min;
            MaxPoint = max;
        }

        public Point3d MinPoint { get; private set; }
        public Point3d MaxPoint { get; private set; }

        internal void AddPoint(Point3d point)
        {
            MinPoint = new Point3d(Math.Min(MinPoint.X, point.X), Math.Min(MinPoint.Y, point.Y), Math.Min(MinPoint.Z, point.Z));
            MaxPoint = new Point3d(Math.Max(MaxPoint.X, point.X), Math.Max(MaxPoint.Y, point.Y), Math.Max(MaxPoint.Z, point.Z));
        }

        public void AddExtents(Extents3d source)
        {
            AddPoint(source.MinPoint);
            AddPoint(source.MaxPoint);
        }

        /// <summary>
        /// The box around the points (at least one).
        /// </summary>
        internal static Extents3d Of(params Point3d[] arrPoints)
        {
            Extents3d objExtents = new Extents3d(arrPoints[0], arrPoints[0]);
            foreach (Point3d objPoint in arrPoints)
            {
                objExtents.AddPoint(objPoint);
            }
            return objExtents;
        }

        internal Point3d[] Corners()
        {
            Point3d objMin = MinPoint, objMax = MaxPoint;
            return new[] {
                objMin, new Point3d(objMax.X, objMin.Y, objMin.Z), new Point3d(objMin.X, objMax.Y, objMin.Z), new Point3d(objMin.X, objMin.Y, objMax.Z),
                new Point3d(objMax.X, objMax.Y, objMin.Z), new Point3d(objMax.X, objMin.Y, objMax.Z), new Point3d(objMin.X, objMax.Y, objMax.Z), objMax };
        }
    }
}
