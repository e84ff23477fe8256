// Stand-in for the CAD program's managed API: the application object and its documents.
namespace Autodesk.AutoCAD.ApplicationServices
{
    public static class Application
    {
        private static readonly DocumentCollection _objDocumentManager = new DocumentCollection();

        public static DocumentCollection DocumentManager
        {
            get { return _objDocumentManager; }
        }
    }
}
