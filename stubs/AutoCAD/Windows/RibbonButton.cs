// Stand-in for the CAD program's ribbon API: a ribbon button whose parameter is its command macro.
namespace Autodesk.Windows
{
    public class RibbonButton
    {
        public object CommandParameter { get; set; }
    }
}
