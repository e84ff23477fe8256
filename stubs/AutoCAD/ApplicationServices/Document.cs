// Stand-in for the CAD program's managed API: a drawing document with its database and editor.
// Text sent to the command line is queued and runs when the current command ends, as the CAD
// program runs it when idle.
using System;
using System.IO;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public class Document
    {
        private readonly Editor _objEditor;
        private readonly Database _objDatabase;
        private readonly GraphicsSystem.Manager _objGraphicsManager = new GraphicsSystem.Manager();

        internal Document(string sName)
        {
            Name = sName;
            _objDatabase = new Database(true, false);
            _objDatabase.Filename = Path.GetFullPath(sName);
            _objEditor = new Editor(this);
        }

        public string Name { get; private set; }

        public Editor Editor
        {
            get { return _objEditor; }
        }

        public Database Database
        {
            get { return _objDatabase; }
        }

        public DatabaseServices.TransactionManager TransactionManager
        {
            get { return _objDatabase.TransactionManager; }
        }

        public GraphicsSystem.Manager GraphicsManager
        {
            get { return _objGraphicsManager; }
        }

        public DocumentLock LockDocument()
        {
            return new DocumentLock();
        }

        public void SendStringToExecute(string command, bool activate, bool wrapUpInactiveDoc, bool echoCommand)
        {
            CommandLine.Queue(command);
        }
    }

    /// <summary>
    /// A document lock; the stand-in runs one command at a time, so it guards nothing.
    /// </summary>
    public class DocumentLock : IDisposable
    {
        internal DocumentLock()
        {
        }

        public void Dispose()
        {
        }
    }
}
