/*
 * Subclass with no members of its own; it only inherits OFCAcadDrawingUtils' static helpers.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace ZenleRix.AutoCAD
{
    public class OFCAcadTableDrawing : OFCAcadDrawingUtils
    {
    }
}
