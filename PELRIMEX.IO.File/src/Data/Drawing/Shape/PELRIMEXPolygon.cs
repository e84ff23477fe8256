/*
 * Keeps an ordered list of points for a shape and derives from it the segment count and whether
 * the outline closes back on its start.
 */
using System.Collections.Generic;

using PELRIMEX.IO.File.Data.Drawing.Util;

namespace PELRIMEX.IO.File.Data.Drawing.Shape
{
    public class PELRIMEXPolygon : IDSIShape
    {
        private List<PELRIMEXPoint> _objPoints = null;

        public int PointCount
        {
            get
            {
                return _objPoints.Count;
            }
        }

        /// <summary>
        /// Counts segments between neighbouring points: 4 points give 3 lines, and 0 or 1 point
        /// gives 0.
        /// </summary>
        public int LineCount
        {
            get
            {
                if (_objPoints.Count >= 2)
                    return _objPoints.Count - 1;

                return 0;
            }
        }

        /// <summary>
        /// Needs more than 3 points with the first equal to the last, so A, B, C, A closes while A,
        /// B, A does not.
        /// </summary>
        public bool Closed
        {
            get
            {
                return (_objPoints.Count > 3 && _objPoints[0].Equals(_objPoints[_objPoints.Count - 1]));
            }
        }

        public PELRIMEXPolygon()
        {
            _objPoints = new List<PELRIMEXPoint>();
        }

        public void AddPoint(PELRIMEXPoint objPoint)
        {
            _objPoints.Add(objPoint);
        }

        public bool RemovePoint(PELRIMEXPoint objPoint)
        {
            return _objPoints.Remove(objPoint);
        }

        public void ClearPoints()
        {
            _objPoints.Clear();
        }

        public bool HasPoint(PELRIMEXPoint objPoint)
        {
            return _objPoints.Contains(objPoint);
        }

        /// <summary>
        /// Returns a new array, so resizing or reordering it leaves the polygon's own list
        /// unchanged.
        /// </summary>
        public PELRIMEXPoint[] GetPoints()
        {
            return _objPoints.ToArray();
        }
    }
}
