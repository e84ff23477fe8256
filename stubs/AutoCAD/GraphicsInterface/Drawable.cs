// Stand-in for the CAD program's managed API: what can be drawn (the drawing's objects).
namespace Autodesk.AutoCAD.GraphicsInterface
{
    public abstract class Drawable : Runtime.RXObject
    {
    }
}
