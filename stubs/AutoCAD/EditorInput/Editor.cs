// Stand-in for the CAD program's managed API: the command line of a document. Messages go to stdout.
using System;
using Autodesk.AutoCAD.ApplicationServices;

namespace Autodesk.AutoCAD.EditorInput
{
    public class Editor
    {
        private readonly Document _objDocument;

        internal Editor(Document objDocument)
        {
            _objDocument = objDocument;
        }

        public Document Document
        {
            get { return _objDocument; }
        }

        public void WriteMessage(string message, params object[] parameter)
        {
            Console.Out.Write(parameter.Length == 0 ? message : string.Format(message, parameter));
            Console.Out.Flush();
        }
    }
}
