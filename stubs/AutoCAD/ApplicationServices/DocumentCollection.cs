// Stand-in for the CAD program's managed API: the open documents; the stand-in has one.
namespace Autodesk.AutoCAD.ApplicationServices
{
    public class DocumentCollection
    {
        private Document _objActive = new Document("Drawing1.dwg");

        public Document MdiActiveDocument
        {
            get { return _objActive; }
        }
    }
}
