/*
 * Writes a schedule export to disk. When the wrapped exportable reports that it can export, the
 * text it builds from the active AutoCAD drawing's name is written to the given path. The outcome
 * comes back as a bool instead of an exception. The exportable decides the format, while this
 * class handles only the file and the error handling.
 */
using Autodesk.AutoCAD.ApplicationServices;
using System;
using System.Linq.Expressions;
using System.Text;
using System.IO;

using PELRIMEX.Common.Interface.Classes;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using ApplicationServices = Autodesk.AutoCAD.ApplicationServices;
using ZenleRix.ScheduleBOM.Model.Exporter;

namespace ZenleRix.ScheduleBOM.Model.Exporter
{
    public class BRAVAFENScheduleExporter
    {
       #region Variables

        private PELRIMEX.Common.Interface.Classes.IEXPORTABLE<OFCScheduleItem> _objExportable;

        #endregion

        #region Construtor

        /// <summary>
        /// Initializes a new instance of the BRAVAFENScheduleExporter class.
        /// </summary>
        public BRAVAFENScheduleExporter(PELRIMEX.Common.Interface.Classes.IEXPORTABLE<OFCScheduleItem> objExportable)
        {
            _objExportable = objExportable;
        }
        #endregion

        /// <summary>
        /// Defers wholly to the wrapped exportable; Export repeats this check itself, so calling it
        /// first is optional.
        /// </summary>
        public bool CanExport()
        {
            return _objExportable.CanExport();
        }

        public bool Export(string sFullPath)
        {
            bool bResult = false;

            if (_objExportable.CanExport())
            {
                try
                {
                    // FileMode.Create truncates an existing file or creates a new one, so an
                    // earlier export at this path is replaced; the file is opened only after
                    // CanExport has passed.
                    using (StreamWriter objFile = new StreamWriter(new FileStream(sFullPath, FileMode.Create, FileAccess.ReadWrite)))
                    {
                        ApplicationServices.Document document = ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

                       System.Text.Encoding utf8 = System.Text.Encoding.UTF8;
                       // The exportable receives the active document's name, not sFullPath; with
                       // no active document the dereference throws and Export returns false.
                       byte[] encodedBytes = System.Text.Encoding.UTF8.GetBytes(_objExportable.Export(document.Name));
                       objFile.Write(System.Text.Encoding.UTF8.GetString(encodedBytes)); 
                    }
                    // Reached only after the using block has disposed the writer, so a failure
                    // while flushing still yields false.
                    bResult = true;
                }
                catch (Exception)
                {
                    bResult = false;
                }
            }

            return bResult;
        }
    }
}
