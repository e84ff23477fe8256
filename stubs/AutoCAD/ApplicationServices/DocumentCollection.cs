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
        /// Raised when a document becomes the current one (a new drawing does).
        /// </summary>
        public event DocumentCollectionEventHandler DocumentBecameCurrent;

        /// <summary>
        /// Replaces the drawing by a new, empty one, which becomes current.
        /// </summary>
        internal Document NewDrawing()
        {
            _objActive = new Document("Drawing" + (++_iDrawings) + ".dwg");
            if (DocumentBecameCurrent != null)
            {
                DocumentBecameCurrent(this, new DocumentCollectionEventArgs(_objActive));
            }
            return _objActive;
        }
    }

    public class DocumentCollectionEventArgs : System.EventArgs
    {
        internal DocumentCollectionEventArgs(Document objDocument)
        {
            Document = objDocument;
        }

        public Document Document { get; private set; }
    }

    public delegate void DocumentCollectionEventHandler(object sender, DocumentCollectionEventArgs e);
}
