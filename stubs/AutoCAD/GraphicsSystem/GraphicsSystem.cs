// Stand-in for the CAD program's managed API: the graphics system (views on devices, rendering
// models). The CAD program's renderer is not rebuilt: a view's snapshot is a blank picture of the
// requested size in the device's background.
using System;
using System.Collections.Generic;
using System.Drawing;
using Autodesk.AutoCAD.GraphicsInterface;

namespace Autodesk.AutoCAD
{
    public sealed class UniqueString
    {
        private static readonly Dictionary<string, UniqueString> _dicStrings = new Dictionary<string, UniqueString>();

        private UniqueString(string sValue)
        {
            Value = sValue;
        }

        internal string Value { get; private set; }

        public static UniqueString Intern(string value)
        {
            lock (_dicStrings)
            {
                UniqueString objString;
                if (!_dicStrings.TryGetValue(value, out objString))
                {
                    objString = new UniqueString(value);
                    _dicStrings[value] = objString;
                }
                return objString;
            }
        }
    }
}

namespace Autodesk.AutoCAD.GraphicsSystem
{
    public class KernelDescriptor : Runtime.DisposableWrapper
    {
        /// <summary>
        /// The capability is ignored here, while AutoCAD records it as a requirement for acquiring
        /// a kernel.
        /// </summary>
        public void addRequirement(UniqueString capability)
        {
        }
    }

    public class GraphicsKernel : Runtime.DisposableWrapper
    {
        internal GraphicsKernel()
        {
        }
    }

    public class Model : Runtime.DisposableWrapper
    {
        internal Model()
        {
        }
    }

    public class Manager : Runtime.DisposableWrapper
    {
        internal Manager()
        {
        }

        public static GraphicsKernel AcquireGraphicsKernel(KernelDescriptor descriptor)
        {
            return new GraphicsKernel();
        }

        public static void ReleaseGraphicsKernel(GraphicsKernel kernel)
        {
        }

        public Device CreateAutoCADOffScreenDevice(GraphicsKernel graphicsKernel)
        {
            return new Device();
        }

        public Model CreateAutoCADModel(GraphicsKernel kernel)
        {
            return new Model();
        }
    }

    public class Device : Runtime.DisposableWrapper
    {
        private readonly List<View> _lstViews = new List<View>();

        internal Device()
        {
            BackgroundColor = Color.Black;
        }

        public Color BackgroundColor { get; set; }

        public void OnSize(Size size)
        {
        }

        public bool Add(View view)
        {
            _lstViews.Add(view);
            view.Device = this;
            return true;
        }

        public bool Erase(View view)
        {
            view.Device = null;
            return _lstViews.Remove(view);
        }

        public void Update()
        {
        }
    }

    public class View : Runtime.DisposableWrapper
    {
        internal Device Device { get; set; }

        public VisualStyle VisualStyle { get; set; }

        /// <summary>
        /// Reports success but keeps nothing, while AutoCAD's view adds the drawable for display.
        /// </summary>
        public bool Add(Drawable drawable, Model model)
        {
            return true;
        }

        public void EraseAll()
        {
        }

        public void SetView(Geometry.Point3d position, Geometry.Point3d target, Geometry.Vector3d upVector, double fieldWidth, double fieldHeight)
        {
        }

        public void ZoomExtents(Geometry.Point3d minPoint, Geometry.Point3d maxPoint)
        {
        }

        public void Zoom(double factor)
        {
        }

        public Bitmap GetSnapshot(Rectangle region)
        {
            Bitmap objPicture = new Bitmap(Math.Max(1, region.Width), Math.Max(1, region.Height));
            using (Graphics objGraphics = Graphics.FromImage(objPicture))
            {
                objGraphics.Clear(Device == null ? Color.Black : Device.BackgroundColor);
            }
            return objPicture;
        }
    }
}
