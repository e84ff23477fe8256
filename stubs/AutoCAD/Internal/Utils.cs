// Stand-in for the CAD program's managed API: internal helpers. The stand-in host has no drawing
// view, so there is no focus to move.
namespace Autodesk.AutoCAD.Internal
{
    public static class Utils
    {
        public static void SetFocusToDwgView()
        {
        }
    }
}
