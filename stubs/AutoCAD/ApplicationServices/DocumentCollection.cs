// Stand-in for the CAD program's managed API: the open documents; the stand-in has one at a time
// (NEW on the host's command line replaces it).
namespace Autodesk.AutoCAD.ApplicationServices
{
    public class DocumentCollection
    {
        private int _iDrawings = 1;
        private Document _objActive = new Document("Drawing1.dwg");

        internal DocumentCollection()
        {
        }

        public Document MdiActiveDocument
        {
            get { return _objActive; }
        }

        /// <summary>
        /// Replaces the drawing by a new, empty one.
        /// </summary>
        internal Document NewDrawing()
        {
            _objActive = new Document("Drawing" + (++_iDrawings) + ".dwg");
            return _objActive;
        }
    }
}
