// Stand-in for the CAD program's managed API: the application (documents, system variables, main
// window, modal windows).
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    public static class Application
    {
        private static readonly DocumentCollection _objDocumentManager = new DocumentCollection();
        private static readonly Windows.Window _objMainWindow = new Windows.Window();

        // The system variables the add-in reads, with the CAD program's defaults (plan view).
        private static readonly Dictionary<string, object> _dicSystemVariables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
        {
            { "VIEWDIR", new Point3d(0, 0, 1) },
            { "PICKBOX", (short)3 }
        };

        public static DocumentCollection DocumentManager
        {
            get { return _objDocumentManager; }
        }

        public static Windows.Window MainWindow
        {
            get { return _objMainWindow; }
        }

        public static object GetSystemVariable(string name)
        {
            object objValue;
            if (!_dicSystemVariables.TryGetValue(name, out objValue))
            {
                throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "unknown system variable " + name);
            }
            return objValue;
        }

        public static void SetSystemVariable(string name, object value)
        {
            if (!_dicSystemVariables.ContainsKey(name))
            {
                throw new Runtime.Exception(Runtime.ErrorStatus.InvalidInput, "unknown system variable " + name);
            }
            _dicSystemVariables[name] = value;
        }

        /// <summary>
        /// Shows a WPF window as a modal dialog (typed as object: the stand-in loads under Mono,
        /// where WPF is missing) and gives its dialog result.
        /// </summary>
        public static bool? ShowModalWindow(object formToShow)
        {
            return (bool?)formToShow.GetType().GetMethod("ShowDialog", Type.EmptyTypes).Invoke(formToShow, null);
        }
    }
}
