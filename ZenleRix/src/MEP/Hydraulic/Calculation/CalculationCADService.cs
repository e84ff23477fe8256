/*
 * Places a cold water tank calculation report in the active AutoCAD drawing as rich text, and
 * gives back the active drawing's name. PositionReport asks the user for a point. It has the
 * calculation object build its final report, converts that report to an RTF string and puts it in
 * a new MText entity in model space, all inside one transaction. It returns true only after that
 * transaction commits. A cancelled prompt or a caught exception gives false.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using System;
using System.IO;
using System.Windows;
using System.Windows.Documents;
using PELRIMEX.MEP.Interface.Calculation.ColdWaterTank.Model;
using DataFormats = System.Windows.DataFormats;
using DragDropEffects = System.Windows.DragDropEffects;

namespace ZenleRix.MEP.Hydraulic.Calculation
{
    /// <summary>
    /// Class for manage the CAD process in the Hydraulic calculation package
    /// </summary>
    public class CalculationCADService
    {
        #region Position report

        /// <summary>
        /// Send results to CAD database.
        /// </summary>
        /// <returns>Bool status</returns>
        public static bool PositionReport(PELRIMEX.MEP.Interface.Calculation.ColdWaterTank.Model.OFCColdWaterTankCalc bravaFenColdWaterTankCalc)
        {
            // Stays false unless the commit below runs, so both a cancelled prompt and a caught
            // error report failure.
            bool bReturnFlag = false;
            //Get the current document and database
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database acCurDb = doc.Database;
            Editor ed = doc.Editor;
            PromptPointResult ppr = ed.GetPoint("\nSelecione o ponto de inserção do relatório: ");

            // Any status other than OK, such as the user pressing Escape, skips the transaction
            // and adds nothing.
            if (ppr.Status == PromptStatus.OK)
            {
                using (Transaction acTrans = doc.TransactionManager.StartTransaction())
                {
                    try
                    {
                        Point3d ptReportLocation = ppr.Value;
                        MText mText = new MText();
                        var rtfReport = bravaFenColdWaterTankCalc.GenerateFinalReport(true);
                        string rtfString = string.Empty;
                        TextRange txtRange = new TextRange(rtfReport.ContentStart, rtfReport.ContentEnd);
                        // If the range cannot be saved as RTF, rtfString stays empty and an MText
                        // with empty contents is still inserted.
                        if (txtRange.CanSave(DataFormats.Rtf))
                        {
                            var stream = new MemoryStream();
                            txtRange.Save(stream, DataFormats.Rtf);
                            // Save leaves the stream positioned at its end, so without this rewind
                            // ReadToEnd would return an empty string.
                            stream.Position = 0;
                            StreamReader reader = new StreamReader(stream);
                            rtfString = reader.ReadToEnd();
                        }
                        mText.Location = ptReportLocation;
                        mText.SetContentsRtf(rtfString);
                        // BottomLeft makes the picked point the lower-left corner of the text
                        // block.
                        mText.Attachment = AttachmentPoint.BottomLeft;
                        // Open the Block table record Model space for write
                        Autodesk.AutoCAD.DatabaseServices.BlockTable acBlkTbl;
                        // The block table is only read, and only the model space record is opened
                        // for write because the entity is appended there.
                        acBlkTbl = acTrans.GetObject(acCurDb.BlockTableId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.BlockTable;

                        Autodesk.AutoCAD.DatabaseServices.BlockTableRecord acBlkTblRec;
                        acBlkTblRec = acTrans.GetObject(acBlkTbl[Autodesk.AutoCAD.DatabaseServices.BlockTableRecord.ModelSpace], Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.BlockTableRecord;

                        acBlkTblRec.AppendEntity(mText);
                        // Registers the new entity with the transaction so it is committed or
                        // discarded together with it.
                        acTrans.AddNewlyCreatedDBObject(mText, true);
                        acTrans.Commit();
                        bReturnFlag = true;
                    }
                    catch (System.Exception)
                    {
                        // Rolls back the append so no partial entity remains, then shows a
                        // message, and the method returns false.
                        acTrans.Abort();
                        System.Windows.MessageBox.Show("Erro ao posicionar o texto", "Reservatório de àgua fria", MessageBoxButton.OK, MessageBoxImage.Hand);
                    }

                }
            }
            return bReturnFlag;
        }

        #endregion

        #region Add functions
        /// <summary>
        /// Get the name of the document without extension
        /// </summary>
        /// <param name="sDocName"></param>
        public static void GetDocumentName(ref string sDocName)
        {
            // Strips folder and extension from the active document's Name, so a name such as
            // Plans\Tank.dwg gives Tank through the ref parameter.
            sDocName = System.IO.Path.GetFileNameWithoutExtension(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Name);
        }

        #endregion
    }
}
