/*
 * On construction, reads the active document's text style table inside one transaction and adds
 * one AcadTextStyle per record, with the record's name and ObjectId, in table enumeration order. A
 * null MdiActiveDocument makes the Editor access throw.
 */
using System.Collections.ObjectModel;

using Autodesk.AutoCAD.ApplicationServices;

namespace ZenleRix.Interface.AutoCAD
{
    public class AcadTextStyles : ObservableCollection<AcadTextStyle>
    {
        public AcadTextStyles()
        {
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.EditorInput.Editor ed = acDoc.Editor;
            Autodesk.AutoCAD.DatabaseServices.Database acCurDb;
            acCurDb = acDoc.Database;

            using (Autodesk.AutoCAD.DatabaseServices.Transaction acTrans = acCurDb.TransactionManager.StartTransaction())
            {
                Autodesk.AutoCAD.DatabaseServices.TextStyleTable acTxtStyleTbl = acTrans.GetObject(acCurDb.TextStyleTableId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.TextStyleTable;

                // The table yields ObjectIds, so each record is opened ForRead just long enough to
                // copy its name. Only the name and id outlive the transaction.
                foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId acObjId in acTxtStyleTbl)
                {
                    Autodesk.AutoCAD.DatabaseServices.TextStyleTableRecord acTxtStyleTblRec = acTrans.GetObject(acObjId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.TextStyleTableRecord;
                    Add(new AcadTextStyle(acTxtStyleTblRec.Name, acTxtStyleTblRec.ObjectId));
                }
                // Commit just ends the transaction; no record was opened for write.
                acTrans.Commit();
            }
        }
    }
}
