// Stand-in for the CAD program's managed API: what a jig draws with. The stand-in shows no
// graphics: the geometry keeps the model transforms pushed.
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.GraphicsInterface
{
    public class WorldDraw
    {
        private readonly WorldGeometry _objGeometry = new WorldGeometry();

        internal WorldDraw()
        {
        }

        public WorldGeometry Geometry
        {
            get { return _objGeometry; }
        }

        public bool RegenAbort
        {
            get { return false; }
        }
    }

    public abstract class Geometry
    {
        private readonly Stack<Matrix3d> _stkTransforms = new Stack<Matrix3d>();

        public bool Draw(Drawable value)
        {
            return true;
        }

        public bool PushModelTransform(Matrix3d matrix)
        {
            _stkTransforms.Push(matrix);
            return true;
        }

        public bool PopModelTransform()
        {
            if (_stkTransforms.Count == 0)
            {
                return false;
            }
            _stkTransforms.Pop();
            return true;
        }
    }

    public class WorldGeometry : Geometry
    {
        internal WorldGeometry()
        {
        }
    }

    public struct FontDescriptor
    {
        /// <summary>
        /// Type face, bold and italic are ignored here, unlike AutoCAD's FontDescriptor, which
        /// keeps them.
        /// </summary>
        public FontDescriptor(string typeFace, bool bold, bool italic, int characterSet, int pitchAndFamily)
        {
            CharacterSet = characterSet;
            PitchAndFamily = pitchAndFamily;
        }

        public int CharacterSet { get; private set; }
        public int PitchAndFamily { get; private set; }
    }

    public enum VisualStyleType
    {
        Basic = 7
    }

    public class VisualStyle
    {
        public VisualStyle(VisualStyleType type)
        {
        }
    }
}
