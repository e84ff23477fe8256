// Stand-in for the CAD program's managed API: a drawing document with its editor. Text sent to the
// command line is queued and runs when the current command ends, as the CAD program runs it when idle.
using Autodesk.AutoCAD.EditorInput;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public class Document
    {
        private readonly Editor _objEditor;

        internal Document(string sName)
        {
            Name = sName;
            _objEditor = new Editor(this);
        }

        public string Name { get; private set; }

        public Editor Editor
        {
            get { return _objEditor; }
        }

        public void SendStringToExecute(string command, bool activate, bool wrapUpInactiveDoc, bool echoCommand)
        {
            CommandLine.Queue(command);
        }
    }
}
