/*
 * Registers the AUD and EAUD commands, which lay out rows of auditorium chair blocks along lines,
 * polylines or arcs picked in the active drawing. Initialize runs first: it fills the shared
 * supplier list from library files and prepares the chair and configuration objects. Run then
 * collects the picked curves as paths, copies them into the dialog's preview database and shows
 * the dialog modally. InsertBlocks places each chair block along its path, through the
 * OnRumInsertion callback, and adds length, quantity and number texts. All state lives in static
 * fields that the dialog and these helpers share, so only one auditorium session can be open at a
 * time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Colors;

using ZenleRix.Auditorium.Model;
using ZenleRix.Auditorium.Parser;
using ZenleRix.Auditorium.View;

using PELRIMEX.Common.Interface.Models;

namespace ZenleRix.Auditorium.Controler
{
    public class BRAVAFENAudService
    {
        /// <summary>
        /// Dialog of the current command; Run replaces it on each call, and the helpers below read
        /// its radio buttons and preview objects.
        /// </summary>
        private static OFCAudMain _dlgAudit;
        /// <summary>
        /// Suppliers read from the library files. It stays null when the service is not activated,
        /// so Run checks the mode before it reads Count.
        /// </summary>
        private static ObservableCollection<OFCAudAutor> _listAuditoriumSupplier;
        /// <summary>
        /// Keyed store of loaded products. Initialize creates it empty, and this class only hands
        /// it out through BagLoadedModelProduct.
        /// </summary>
        private static Dictionary<String, ModelProduct> _bagLoadedModelProduct;
        /// <summary>
        /// Chair whose selected library supplies the minimum arc radius checked by
        /// CheckArcMinIsValid. It is created only when at least one supplier was loaded.
        /// </summary>
        private static OFCAudChair _objMainChair;
        /// <summary>
        /// Chairs keyed by string for the models the user did not select. It is created together
        /// with _objMainChair.
        /// </summary>
        private static Dictionary<String, OFCAudChair> _dicNonSelModel;
        private static BRAVAFENAudConfigIluId _objCfgIluId;
        /// <summary>
        /// Backs IsertPt; Initialize sets it to 2 once suppliers are found.
        /// </summary>
        private static int iIsertPt;
        /// <summary>
        /// Backs Aligment, which InsertBlocks switches on: 0 and 1 shift the row by the slack, 3
        /// spreads the slack between chairs, and any other value leaves no offset.
        /// </summary>
        private static int iAligment;
        /// <summary>
        /// Set only by Initialize; false blocks Run with a limitation message.
        /// </summary>
        private static bool _bIsActivatedMode;

        /// <summary>
        /// Callback that inserts one block into the database behind the given native pointer.
        /// InsertBlocks calls it once for each block of each chair.
        /// </summary>
        public delegate void RumInsertion(IntPtr db, OFCAudInsertion objInsertion);
        /// <summary>
        /// Invoked without a null check. When it is unassigned the call throws, and InsertBlocks'
        /// catch aborts its transactions.
        /// </summary>
        public static RumInsertion OnRumInsertion;

        #region Comandos

        /// <summary>
        /// Starts a new layout from the picked curves.
        /// </summary>
        [CommandMethod("ZenleRix", "AUD", CommandFlags.Modal)]
        public static void CmdAudi()
        {
            Run(false);
        }

        /// <summary>
        /// Same flow as AUD, but also reloads the stored layout and redistributes every automatic
        /// path before the dialog opens.
        /// </summary>
        [CommandMethod("ZenleRix", "EAUD", CommandFlags.Modal)]
        public static void CmdEdAudi()
        {
            Run(true);
        }

        #endregion

        #region Service Methods

        /// <summary>
        /// Must run before either command. With false, only the flag is stored and all collections
        /// stay null.
        /// </summary>
        public static void Initialize(bool bIsActivatedMode)
        {
            _bIsActivatedMode = bIsActivatedMode;
            
            // Returns before any library is scanned, so Run's first check stops the command
            // without touching the null list.
            if (!_bIsActivatedMode) return;

            _listAuditoriumSupplier = new ObservableCollection<OFCAudAutor>();
            _bagLoadedModelProduct = new Dictionary<string, ModelProduct>();
            // Fills _listAuditoriumSupplier; the chair, the non-selected dictionary and the
            // configuration are created only if this found at least one supplier.
            ReadXMLLib();

            if (_listAuditoriumSupplier.Count != 0)
            {
                _objMainChair = new OFCAudChair();
                _dicNonSelModel = new Dictionary<string, OFCAudChair>();
                _objCfgIluId = new BRAVAFENAudConfigIluId();

                // Defaults used until the dialog changes them: insertion point option 2 and
                // alignment 0, so the first layout takes the slack at the start of a line.
                iIsertPt = 2;
                iAligment = 0;
            }
        }

        /// <summary>
        /// Scans every author's libraries for an auditorium catalogue and adds each one found to
        /// the shared supplier list.
        /// </summary>
        public static void ReadXMLLib()
        {
            var mainLocation = PELRIMEX.Common.Interface.Services.ServiceCache.MainLocation;

            // Without a main location or author list nothing is read, the list stays empty, and
            // Run later reports that no auditorium library is installed.
            if (mainLocation == null || mainLocation.Authors == null)
                return;

            foreach (ModelAuthor Author in mainLocation.Authors)
            {
                if (Author != null) // Null data
                {
                    if (Author.Libraries == null)
                        return;

                    foreach (ModelLibrary Library in Author.Libraries)
                    {
                        // Entries that are null, or that have a null Library, are skipped
                        // silently.
                        if (Library != null && Library.Library != null) // Null data
                        {
                            // The catalogue sits at a fixed relative path inside each library
                            // folder; libraries that lack the file are skipped.
                            String sFile = System.IO.Path.Combine(Library.Path, "Common", "AEC", "Auditorium", "Auditorium.pelrenor");

                            if (System.IO.File.Exists(sFile)){
                                // The list is passed by ref, so catalogues from several libraries
                                // build up in one collection.
                                BRAVAFENAudXMLReader.Read(sFile, ref _listAuditoriumSupplier);
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region RUN ...

        /// <summary>
        /// bIsEdit only changes the prompt and the reload and redistribute step before the dialog
        /// opens; the picking and preview setup are the same for both commands.
        /// </summary>
        public static void Run(bool bIsEdit)
        {
          
            // The limitation message is shown whenever Initialize was never called or was called
            // with false.
            if (!_bIsActivatedMode)
            {
                System.Windows.Forms.MessageBox.Show("This feature is only available in the PRO version.\n\nIf you would like to upgrade to the PRO version, please contact us at info@vendor.example."
                , "Version Limitation", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                return;
            }

            // Activated but with no catalogue found; opening the dialog would leave nothing to
            // choose from.
            if (_listAuditoriumSupplier.Count == 0)
            {
                System.Windows.Forms.MessageBox.Show("For this command to work you must install at least one library with auditorium products."
                , "Auditorium Libraries", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                return;
            }

            // A fresh dialog per run; every later helper reaches it through _dlgAudit.
            _dlgAudit = new OFCAudMain();
            Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor; 
            Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            //Setando os paramentros do filtro de seleção
            TypedValue[] filList = new TypedValue[1] { 
            new TypedValue((int)DxfCode.Start, "POLYLINE,LWPOLYLINE,LINE,ARC") };
            // The filter's DXF start code limits the pick to polyline, lightweight polyline, line
            // and arc entities, so each picked object can be read as a Curve.
            SelectionFilter filter = new SelectionFilter(filList); 
            PromptSelectionOptions opts = new PromptSelectionOptions();
            if (!bIsEdit)
            {
                opts.MessageForAdding = "\nSelect lines: ";
            }
            else {
                opts.MessageForAdding = "\nSelect auditorium lines to edit: ";
            }
            //Solicita ao usuario para selecionar trechos
            PromptSelectionResult psr = ed.GetSelection(opts, filter);
            // If nothing came back, the method ends without opening the dialog.
            if (psr.Value != null)
            {
                switch (psr.Status)
                {
                    case PromptStatus.Cancel: // Exit the method
                        return;
                    case PromptStatus.OK:
                        // The active drawing is read directly; dbPreview is just a second name for
                        // it here.
                        Database dbPreview = db;
                        {
                            // The transaction only reads the curves, so both paths end in Abort
                            // and nothing in the drawing changes.
                            using (Transaction trans = dbPreview.TransactionManager.StartTransaction())
                            {
                                try
                                {
                                    // Each picked entity becomes one OFCAudPath, in selection
                                    // order. SetBaseLinesInDB later relies on that order to pair
                                    // each path with its copied preview line.
                                    foreach (ObjectId objId in psr.Value.GetObjectIds())
                                    {
                                        DBObject objTemp = trans.GetObject(objId, OpenMode.ForRead);
                                        Curve objCurve = objTemp as Curve;
                                        // The distance at the end point equals the full curve
                                        // length; for example, a 6 m line gives dLenght 6.
                                        double dLenght = objCurve.GetDistAtPoint(objCurve.EndPoint);
                                        OFCAudPath objPath = new OFCAudPath(objId, dLenght);
                                        // Only arcs get ArcMin, set to their radius; the other
                                        // curve types keep whatever OFCAudPath gives them, which
                                        // CheckArcMinIsValid then compares.
                                        if (objCurve as Arc != null) { objPath.ArcMin = (objCurve as Arc).Radius; }
                                        _dlgAudit.ObjAudiView.LstPaths.Add(objPath);    
                                    }
                                    trans.Abort();
                                }
                                catch (System.Exception)
                                {
                                    // An exception ends the loop, so paths read before the failure
                                    // stay in LstPaths and later ones are dropped.
                                    trans.Abort();
                                }
                            }
                        }
                        
                        // Copies the original curves into the preview database and pairs each copy
                        // with its path. The combo box argument only collects the baseline items
                        // that the method creates.
                        SetBaseLinesInDB(_dlgAudit.ObjAudiView.DbPreview, _dlgAudit.ObjAudiView.LstPaths, new System.Windows.Controls.ComboBox());
                        // The preview control gets a Wblock copy of the preview database, so later
                        // changes to DbPreview need AtualizePreview to show up.
                        _dlgAudit._Preview.SetDB(_dlgAudit.ObjAudiView.DbPreview.Wblock());
                        _dlgAudit._Preview.ZoomExtents();
                      
                        break;
                }
                
             
                if (bIsEdit)
                {
                    // Edit mode loads the layout stored for these lines before distributing, so
                    // each path's IsManual flag and chairs come from that stored data.
                    _dlgAudit.ObjAudiView.ReadDictionary();

                    foreach (OFCAudPath objPath in _dlgAudit.ObjAudiView.LstPaths)
                    {
                        // Paths marked manual keep their stored chair arrangement; only the others
                        // are laid out again.
                        if (!objPath.IsManual)
                        {
                            _dlgAudit.ObjAudiView.AutomaticDistribute(objPath);
                        }
                    }
                    _dlgAudit.ObjAudiView.AtualizePreview();
                }

                // Blocks until the dialog closes. Inserting blocks into the drawing happens from
                // the dialog through InsertBlocks.
                Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(_dlgAudit);
                ed.WriteMessage("\n");
            }
          
        }

        /// <summary>
        /// Check if arc depth is smaller selected chair minimum arc
        /// </summary>
        public static bool CheckArcMinIsValid(OFCAudPath objPath)
        {
            // Check if arc depth is smaller selected chair minimum arc
            if (objPath.ArcMin != -1 && objPath.ArcMin < BRAVAFENAudService.MainChair.SelectedLibrary.ArcMin) {
                return false;
            } else {
                return true;
            }
        }

        /// <summary>
        /// Fills dbPrev with copies of the dialog's original curves. The nth entity of each block
        /// table record is paired with lstPath[n], which stores its preview id, and gets one
        /// "Baseline n" item, plus a final "All Baseline" item tagged with the whole list.
        /// </summary>
        public static void SetBaseLinesInDB(Database dbPrev, List<OFCAudPath> lstPath, System.Windows.Controls.ComboBox cbLineBase)
        {
            Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            //Copy lines to Prev database
            {
                // Wblock into an existing database with Ignore keeps any records already in
                // dbPrev, and the copies are placed with no displacement.
                db.Wblock(dbPrev, _dlgAudit.ObjAudiView.ObjOriginalIdColl, new Point3d(0, 0, 0), DuplicateRecordCloning.Ignore);
            }

            using (Transaction trans = dbPrev.TransactionManager.StartTransaction())
            {
                try
                {

                    BlockTable blockTable = trans.GetObject(dbPrev.BlockTableId, OpenMode.ForRead) as BlockTable;
                    foreach (ObjectId btrId in blockTable)
                    {
                        BlockTableRecord btr = trans.GetObject(btrId, OpenMode.ForRead) as BlockTableRecord;
                        // The counter starts again for every block table record, so pairing
                        // assumes the copied curves are the only entities and sit in the same
                        // order as lstPath.
                        int iPos = 0;
                        foreach (ObjectId objId in btr)
                        {
                            OFCAudPath objPath = lstPath[iPos];
                            objPath.ObjIdPreviewLine = objId;
                            iPos++;
                            System.Windows.Controls.ComboBoxItem cbItem = new System.Windows.Controls.ComboBoxItem();
                            List<OFCAudPath> listA = new List<OFCAudPath>();
                            listA.Add(objPath);
                            // Each single item's Tag is a one-element list, so a consumer can
                            // treat it exactly like the "All Baseline" item, whose Tag is lstPath
                            // itself.
                            cbItem.Tag = listA;
                            cbItem.Content = "Baseline " + iPos;
                            cbLineBase.Items.Add(cbItem);
                        }
                    }
                    System.Windows.Controls.ComboBoxItem cbItemAll = new System.Windows.Controls.ComboBoxItem();
                    cbItemAll.Tag = lstPath;
                    cbItemAll.Content = "All Baseline";
                    cbLineBase.Items.Add(cbItemAll);
                    trans.Commit();
                }
                catch (System.Exception)
                {
                    // Any failure, such as more entities than paths, aborts the transaction; combo
                    // items added before the failure remain.
                    trans.Abort();
                }
            }
        }

        /// <summary>
        /// Highlights the given paths in the preview: their preview lines get ACI colour 1 and
        /// every other entity in every block table record gets ACI colour 253.
        /// </summary>
        public static void ChangeBaseLineColor(Database db, List<OFCAudPath> lstPath )
        {
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                try
                {
                    // Preview ids are gathered first so each entity needs only a Contains test.
                    ObjectIdCollection objIdSelected = new ObjectIdCollection();
 
                    foreach (OFCAudPath objPath in lstPath)
                    {
                        objIdSelected.Add(objPath.ObjIdPreviewLine);
                    }


                    BlockTable blockTable = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                    foreach (ObjectId btrId in blockTable)
                    {
                        BlockTableRecord btr = trans.GetObject(btrId, OpenMode.ForWrite) as BlockTableRecord;
                        int iPos = 0;
                        foreach (ObjectId objId in btr)
                        {
                            Color objColor = new Color();
                            if (objIdSelected.Contains(objId))
                            {
                                objColor = Color.FromColorIndex(ColorMethod.ByAci, 1);
                            }
                            else {
                                objColor = Color.FromColorIndex(ColorMethod.ByAci, 253);
                            }
                            // Every entity is opened for write and cast to Curve, so the preview
                            // database is expected to hold only the copied baseline curves.
                            DBObject objTemp = trans.GetObject(objId, OpenMode.ForWrite);
                            Curve objCurve = objTemp as Curve;
                            objCurve.Color = objColor;
                            iPos++;
                        }
                    }
                    // The recolouring is committed as one unit or, on any exception, aborted as
                    // one unit.
                    trans.Commit();
                }
                catch (System.Exception)
                {
                    trans.Abort();
                }
            }
        }

        /// <summary>
        /// Lays out every chair block of each path into db's model space. With bIsPreview false,
        /// each path's earlier output is erased first and the new ids are recorded for the next
        /// run. Original curves are always read through a transaction on the active drawing, even
        /// when db is the preview database.
        /// </summary>
        public static void InsertBlocks(Database db, List<OFCAudPath> lstPath, bool bIsPreview)
        {
            Database dwb = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;
            {
                using (Transaction tr = dwb.TransactionManager.StartTransaction())
                {
                    Transaction trans;
                    // When db is the active drawing, both names share one transaction so the same
                    // database does not get two top transactions; otherwise db gets its own nested
                    // transaction.
                    if (dwb == db) { 
                        trans = tr;
                    }else {
                        trans = db.TransactionManager.StartTransaction();
                    }
                    using (trans)
                    {
                        try
                        {
                            BlockTable db_Blocos = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                            BlockTableRecord db_BlocodeDesenho = trans.GetObject(db_Blocos[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;
                            foreach (OFCAudPath objPath in lstPath)
                            {
                                if (!bIsPreview)
                                {
                                    // Old blocks belong to the active drawing, so they are erased
                                    // through tr. This happens in the same unit of work as the new
                                    // insertions, so a failure aborts the erase too.
                                    DeletOldBlocks2(tr, objPath, dwb);
                                }
                                // Starts as the user-set row width; it becomes the chairs' total
                                // width when they do not fit.
                                double dLineDepth = objPath.LineWidth;
                                DBObject objLine = tr.GetObject(objPath.ObjIdOrigLine, OpenMode.ForRead);
                                bool isArc = false;
                                if (objLine as Arc != null)
                                {
                                    isArc = true;
                                }
                                Curve objCurve = objLine as Curve;
                                if (objCurve != null)
                                {
                                    // When the chairs need more room than the row allows, a
                                    // working copy of the curve is lengthened so every block still
                                    // falls on it. The original entity is not changed.
                                    if (objPath.LineWidth < objPath.GetTotalWidth())
                                    {
                                        dLineDepth = objPath.GetTotalWidth();
                                        if (isArc)
                                        {
                                            Arc A = objCurve.Clone() as Arc;
                                            // The copy is rebuilt so its end angle lies one radian
                                            // before its start angle, which gives a sweep of 2π −
                                            // 1 radians. For example, radius 2 gives a length of
                                            // about 2 × 5.28 = 10.57.
                                            Arc newArc = new Arc(A.Center, A.Radius, A.StartAngle, A.StartAngle - 1);
                                            objCurve = newArc;
                                        }
                                        else
                                        {
                                            objCurve = objCurve.Clone() as Curve;
                                            // The missing length divided by the first-derivative
                                            // length gives the parameter step. For example, a 10
                                            // length at derivative length 1 with a total width of
                                            // 12 extends the end parameter by 2.
                                            objCurve.Extend(objCurve.EndParam + (dLineDepth - objCurve.GetDistanceAtParameter(objCurve.EndParam)) / objCurve.GetFirstDerivative(objCurve.EndParam).Length);
                                        }
                                    }
                                    double dx = 0;
                                    double dp = 0;
                                    // Slack left on the row, never negative after the extension
                                    // above. For example, a width of 10 with chairs totalling 8
                                    // leaves 2.
                                    double dAligAux = dLineDepth - (objPath.GetTotalWidth());
                                    switch (Aligment)
                                    {
                                        case 0: //ALINHA A ESQUERDA
                                            {
                                                // The first block starts after the whole slack, so
                                                // the row ends flush with the far end (for arcs, dx
                                                // is measured back from the end).
                                                dx = dx + dAligAux;
                                                break;
                                            }
                                        case 1: //ALINHA AO CENTRO
                                            {
                                                // Half the slack on each side; with a slack of 2,
                                                // the row starts at 1.
                                                dx = dx + (dAligAux / 2);
                                                break;
                                            }
                                        case 3: //ALINHA DISPERSO
                                            {
                                                // Spreads the slack over the gaps between chairs.
                                                // For example, a slack of 2 over 5 chairs gives 0.5
                                                // after each chair.
                                                dp = dAligAux / (objPath.LstAllChairs.Count - 1);
                                                break;
                                            }
                                    }
                                    // Legends are drawn once per path, from the first chair's
                                    // depth and the possibly lengthened curve. Their ids are kept
                                    // only for real insertions, so erasing old blocks removes them
                                    // too.
                                    ObjectId idLegend1 = DrawLegendLeght2(db_BlocodeDesenho, trans, objPath, objCurve, dLineDepth);
                                    ObjectId idLegend2 = DrawLegendQuant2(db_BlocodeDesenho, trans, objPath, objCurve, dLineDepth);
                                    if (idLegend1 != ObjectId.Null && !bIsPreview)
                                    {
                                        objPath.ObjIdCollOrigBlocks.Add(idLegend1);
                                    }
                                    if (idLegend2 != ObjectId.Null && !bIsPreview)
                                    {
                                        objPath.ObjIdCollOrigBlocks.Add(idLegend2);
                                    }
                                    int iTypeChair = 0;
                                    foreach (OFCAudChair objChair in objPath.LstAllChairs)
                                    {
                                        double dy = 0;
                                        // The radio buttons shift the chair off the baseline by
                                        // half its depth, one way for rb1 and the other for rb3;
                                        // any other choice leaves it centred on the line.
                                        if (_dlgAudit.rb1.IsChecked == true)
                                        {
                                            dy = dy + (-(objChair.SelectedModel.Depth / 2));
                                        }
                                        if (_dlgAudit.rb3.IsChecked == true)
                                        {
                                            dy = dy + (+(objChair.SelectedModel.Depth / 2));
                                        }

                                        iTypeChair++;

                                        foreach (OFCAudBlock objAudBlock in objChair.BlockList)
                                        {
                                            double dChangeX = 0;
                                            // dx moves to the block's centre before placement and
                                            // by the other half afterwards. For example, blocks
                                            // 0.5 and 0.6 wide are centred at 0.25 and 0.8.
                                            dChangeX = dChangeX + ((objAudBlock.Width / 2));
                                            dx = dx + dChangeX;
                                            double dAngle = 0;
                                            Point3d ptStart = new Point3d();
                                            if (isArc)
                                            {
                                                // On arcs, positions are taken from the curve's end
                                                // backwards. The direction point sits 0.00001 closer
                                                // to the start, so the angle follows the curve in
                                                // that reversed direction.
                                                ptStart = objCurve.GetPointAtDist((dLineDepth) - (dx));
                                                dAngle = ((dLineDepth) - dx) - 0.00001;
                                            }
                                            else
                                            {
                                                ptStart = objCurve.GetPointAtDist(dx);
                                                // On other curves the direction point is 0.00001
                                                // further along, so the block's X axis follows the
                                                // local tangent.
                                                dAngle = (dx) + 0.00001;
                                            }

                                            // Carries the block, the chair library's GUID and the
                                            // identification or lighting option set for this block
                                            // type.
                                            OFCAudInsertion objInsertion = new OFCAudInsertion(objAudBlock, objChair.SelectedLibrary.GUID, objChair.GetBlockConfig(objAudBlock.EnTypeBlock));
                                            // The curve point is given first and the local offset
                                            // (0, dy) second; the angle is the X axis's angle to
                                            // the tangent, about Z, turning around ptStart.
                                            objInsertion.SetPointToTransf(ptStart);
                                            objInsertion.SetPointToTransf(new Point3d(0, dy, 0));
                                            objInsertion.SetAngleToTransf(Vector3d.XAxis.GetAngleTo(ptStart.GetVectorTo(objCurve.GetPointAtDist(dAngle)), Vector3d.ZAxis), Vector3d.ZAxis, ptStart);

                                            // The native database pointer lets the handler insert
                                            // into either the drawing or the preview. The text
                                            // helpers right after this open objInsertion.ObjID and
                                            // use objInsertion.Transformation.
                                            OnRumInsertion(db.UnmanagedObject, objInsertion);

                                            
                                            ObjectId idAccessoryID = DrawAccessoryId2(db_BlocodeDesenho, trans, objChair, objInsertion);
                                            ObjectId idChairID = DrawChairId2(db_BlocodeDesenho, trans, objChair, objInsertion);
                                            // Ids are kept only for real insertions, so
                                            // DeletOldBlocks2 can remove this run's output on the
                                            // next non-preview run.
                                            if (objInsertion.ObjID != ObjectId.Null && !bIsPreview)
                                            {
                                                objPath.ObjIdCollOrigBlocks.Add(objInsertion.ObjID);
                                            }
                                            if (idAccessoryID != ObjectId.Null && !bIsPreview)
                                            {
                                                objPath.ObjIdCollOrigBlocks.Add(idAccessoryID);
                                            }
                                            if (idChairID != ObjectId.Null && !bIsPreview)
                                            {
                                                objPath.ObjIdCollOrigBlocks.Add(idChairID);
                                            }
                                            dx = dx + dChangeX;
                                        }
                                        // The dispersed spacing goes in after a chair's last
                                        // block, so it separates chairs and not the blocks within
                                        // one chair.
                                        dx = dx + dp;
                                    }
                                }
                            }
                            // tr is committed first. When it is a separate transaction from trans,
                            // the nested one follows, so the preview and drawing changes land
                            // together.
                            tr.Commit();
                            if (tr != trans)
                            {
                                trans.Commit();
                            }
                        }
                        catch (System.Exception)
                        {
                            // Any exception aborts both transactions, so erased old blocks come
                            // back and no partial row is kept.
                            tr.Abort();
                            if (tr != trans)
                            {
                                trans.Abort();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the length legend for a path and returns its id, or ObjectId.Null if appending
        /// failed. Text height is one seventh of the first chair's depth; for example, depth 0.7
        /// gives 0.1.
        /// </summary>
        public static ObjectId DrawLegendLeght2(BlockTableRecord currSpace, Transaction trans, OFCAudPath objPath, Curve objPoly, double dTotalLength)
        {
            // The first chair's depth sets both the text size and the offset, so the path must
            // hold at least one chair.
            double dDepthCurrB = objPath.LstAllChairs.First().SelectedModel.Depth;//Get Curve Current UCS depth
            Point3d ptStPoly = new Point3d();
            double dbaseAngle = 0;
            //--- DBText
            DBText objDBText = new DBText();
            objDBText.Height = (dDepthCurrB / 7);
            objDBText.ColorIndex = 1;
            objDBText.Justify = AttachmentPoint.TopLeft;
            // The decimal point is shown as a comma.
            objDBText.TextString = objPath.GetLegendLenght.Replace(".", ",");
            //--- Calculo da Posição do Texto

            double dLonSqText = ((objDBText.GeometricExtents.MaxPoint).DistanceTo(objDBText.GeometricExtents.MinPoint));
            //--- Calculo da Posição do Texto Correlacionado com a Curve
            dLonSqText = ((dLonSqText < dTotalLength) ? dLonSqText : dTotalLength);

            if (objPoly as Arc != null) //--- Curve Eh Arc
            {
                // For arcs, the text sits at the row's end and faces back along the curve,
                // matching the reversed chair order in InsertBlocks.
                ptStPoly = objPoly.GetPointAtDist(dTotalLength);
                dbaseAngle = ((Vector3d.XAxis).GetAngleTo(ptStPoly.GetVectorTo(objPoly.GetPointAtDist(dTotalLength - dLonSqText)), Vector3d.ZAxis)); //get angle between start point         
            }
            else
            {
                // For other curves, the text sits at the start point and faces a point one text
                // length along the curve.
                ptStPoly = objPoly.StartPoint;
                dbaseAngle = ((Vector3d.XAxis).GetAngleTo(ptStPoly.GetVectorTo(objPoly.GetPointAtDist(dLonSqText)), Vector3d.ZAxis)); //get angle between start point         
            }
            double dy = 0;
            // The text moves off the baseline by the full chair depth for rb1, half of it for rb2,
            // and not at all for rb3.
            if (_dlgAudit.rb1.IsChecked == true)
            {
                dy = dy + (+dDepthCurrB);
            }
            else if (_dlgAudit.rb2.IsChecked == true)
            {
                dy = dy + (+dDepthCurrB / 2);
            }
            else if (_dlgAudit.rb3.IsChecked == true)
            {
                dy = dy + 0;
            }

            // The text is built at the origin, so this displacement moves it to the anchor point
            // lowered by dy.
            Vector3d vec = new Vector3d(ptStPoly.X, ptStPoly.Y - dy, ptStPoly.Z);
            Matrix3d mat = Matrix3d.Displacement(vec);
            // The rotation is applied after the move and turns around the anchor, so the dy offset
            // turns with the curve's direction.
            mat = Matrix3d.Rotation(dbaseAngle, Vector3d.ZAxis, ptStPoly) * mat;
            objDBText.TransformBy(mat);
            ObjectId objId = ObjectId.Null;
            objId = currSpace.AppendEntity(objDBText);
            if (objId != ObjectId.Null)
            {
                trans.AddNewlyCreatedDBObject(objDBText, true);
            }
            return objId;
        }

        /// <summary>
        /// Adds the quantity legend at the opposite end of the row from the length legend, using
        /// the same size, offset and rotation rules.
        /// </summary>
        public static ObjectId DrawLegendQuant2(BlockTableRecord currSpace, Transaction trans, OFCAudPath objPath, Curve objPoly, double dTotalLength)
        {
            double dDepthCurrB = objPath.LstAllChairs.First().SelectedModel.Depth;//Get Curve Current UCS depth

            Point3d ptStPoly = new Point3d();
            double dbaseAngle = 0;
            //--- DBText
            DBText objDBText = new DBText();
            objDBText.Height = (dDepthCurrB / 7);
            objDBText.ColorIndex = 1;
            objDBText.Justify = AttachmentPoint.TopLeft;
            objDBText.TextString = objPath.GetLegendQuant;
            //--- Calculo da Posição do Texto

            double dLonSqText = ((objDBText.GeometricExtents.MaxPoint).DistanceTo(objDBText.GeometricExtents.MinPoint));
            //--- Calculo da Posição do Texto Correlacionado com a Curve
            dLonSqText = ((dLonSqText < dTotalLength) ? dLonSqText : dTotalLength);

            if (objPoly as Arc != null) //--- Curve Eh Arc
            {
                // For arcs, the anchor is one text length from the start and the text faces the
                // start point.
                ptStPoly = objPoly.GetPointAtDist(dLonSqText);
                dbaseAngle = ((Vector3d.XAxis).GetAngleTo(ptStPoly.GetVectorTo(objPoly.StartPoint), Vector3d.ZAxis)); //get angle between start point         
            }
            else
            {
                // For other curves, the anchor is one text length before the row's end and the
                // text faces the end.
                ptStPoly = objPoly.GetPointAtDist(dTotalLength - dLonSqText);
                dbaseAngle = ((Vector3d.XAxis).GetAngleTo(ptStPoly.GetVectorTo(objPoly.GetPointAtDist(dTotalLength)), Vector3d.ZAxis)); //get angle between start point         
            }
            double dy = 0;
            if (_dlgAudit.rb1.IsChecked == true)
            {
                dy = dy + (+dDepthCurrB);
            }
            else if (_dlgAudit.rb2.IsChecked == true)
            {
                dy = dy + (+dDepthCurrB / 2);
            }
            else if (_dlgAudit.rb3.IsChecked == true)
            {
                dy = dy + 0;
            }

            // Same displacement then rotation order as DrawLegendLeght2, so the offset follows the
            // curve direction.
            Vector3d vec = new Vector3d(ptStPoly.X, ptStPoly.Y - dy, ptStPoly.Z);
            Matrix3d mat = Matrix3d.Displacement(vec);
            mat = Matrix3d.Rotation(dbaseAngle, Vector3d.ZAxis, ptStPoly) * mat;
            objDBText.TransformBy(mat);
            ObjectId objId = ObjectId.Null;
            objId = currSpace.AppendEntity(objDBText);
            if (objId != ObjectId.Null)
            {
                trans.AddNewlyCreatedDBObject(objDBText, true);
            }
            return objId;
        }

        /// <summary>
        /// Draws the identification number beside a left, central or right accessory block, in the
        /// caller's transaction. It returns ObjectId.Null when the block type or its option carries
        /// no identification.
        /// </summary>
        public static ObjectId DrawAccessoryId2(BlockTableRecord currSpace, Transaction trans, OFCAudChair objChair, OFCAudInsertion objInsertion)
        {
            ObjectId objId = ObjectId.Null;

            // Opens the inserted block for read, which throws and aborts the caller's work if the
            // handler left no valid ObjID.
            DBObject objChairInserted = trans.GetObject(objInsertion.ObjID, OpenMode.ForRead);

            DBText objDBText = new DBText();
            double dHeigthText = (objChair.SelectedModel.Depth / 7);
            objDBText.Height = dHeigthText;
            objDBText.ColorIndex = 1;
            // Padding keeps the number clear of the accessory; simple models get a longer run of
            // spaces.
            String strAuxText = objChair.SelectedModel.IsSimpleModel ? "           " : "      ";
            switch (objInsertion.ObjBlock.EnTypeBlock)
            {
                case TypeBlock.AccessoryLeft:
                    switch (objChair.ConfIluIdLeft)
                    {
                        case ConfigBlock.Identification:
                        case ConfigBlock.Ilum_Ident:
                        case ConfigBlock.ID_Identification:
                        case ConfigBlock.ID_Ilum_Ident:
                            // Left numbers are padded on their right and right-justified; right
                            // numbers are padded on their left and left-justified, so both grow
                            // away from the block.
                            objDBText.TextString = objChair.NumbIdLeft + strAuxText;
                            objDBText.Justify = AttachmentPoint.MiddleRight;
                            // The block's insertion transform places the text at the block's
                            // position and angle.
                            objDBText.TransformBy(objInsertion.Transformation);
                            currSpace.UpgradeOpen();
                            objId = currSpace.AppendEntity(objDBText);
                            break;
                    }
                    break;
                case TypeBlock.AccessoryCentral:
                    switch (objChair.ConfIluIdCenter)
                    {
                        case ConfigBlock.Identification:
                        case ConfigBlock.Ilum_Ident:
                        case ConfigBlock.ID_Identification:
                        case ConfigBlock.ID_Ilum_Ident:
                            // A simple model labels its centre accessory with the centre number;
                            // other models use the chair number there.
                            if (objChair.SelectedModel.IsSimpleModel)
                            {
                                objDBText.TextString = objChair.NumbIdCenter;
                            }
                            else {
                                objDBText.TextString = objChair.NumbIdChair;
                            }

                            objDBText.Justify = AttachmentPoint.MiddleMid;
                            objDBText.TransformBy(objInsertion.Transformation);
                            currSpace.UpgradeOpen();
                            objId = currSpace.AppendEntity(objDBText);
                            break;
                    }
                    break;
                case TypeBlock.AccessoryRight:
                    switch (objChair.ConfIluIdRight)
                    {
                        case ConfigBlock.Identification:
                        case ConfigBlock.Ilum_Ident:
                        case ConfigBlock.ID_Identification:
                        case ConfigBlock.ID_Ilum_Ident:
                            objDBText.TextString = strAuxText + objChair.NumbIdRight;
                            objDBText.Justify = AttachmentPoint.MiddleLeft;
                            objDBText.TransformBy(objInsertion.Transformation);
                            currSpace.UpgradeOpen();
                            objId = currSpace.AppendEntity(objDBText);
                            break;
                    }
                    break;
            }
            if (objId != ObjectId.Null)
            {
                trans.AddNewlyCreatedDBObject(objDBText, true);
            }
            return objId;
        }

        /// <summary>
        /// Draws the seat number for one placed block in the caller's transaction. It returns
        /// ObjectId.Null when nothing qualifies.
        /// </summary>
        public static ObjectId DrawChairId2 (BlockTableRecord currSpace, Transaction trans, OFCAudChair objChair, OFCAudInsertion objInsertion)
        {
            ObjectId objId = ObjectId.Null;

            DBObject objChairInserted = trans.GetObject(objInsertion.ObjID, OpenMode.ForRead);

            DBText objDBText = new DBText();
            double dHeigthText = (objChair.SelectedModel.Depth / 7);
            objDBText.Height = dHeigthText;
            objDBText.ColorIndex = 1;
            // Simple models take the option of the accessory block being placed, and only the ID_
            // options write the chair number.
            if (objChair.SelectedModel.IsSimpleModel)
            {
                ConfigBlock enTypeBlock = ConfigBlock.None;
                switch (objInsertion.ObjBlock.EnTypeBlock)
                {
                    case TypeBlock.AccessoryLeft:
                        enTypeBlock = objChair.ConfIluIdLeft;
                        break;
                    case TypeBlock.AccessoryCentral:
                        enTypeBlock = objChair.ConfIluIdCenter;
                        break;
                    case TypeBlock.AccessoryRight:
                        enTypeBlock = objChair.ConfIluIdRight;
                        break;
                }
                switch (enTypeBlock)
                {
                    case ConfigBlock.ID_None:
                    case ConfigBlock.ID_Iluminate:
                    case ConfigBlock.ID_Identification:
                    case ConfigBlock.ID_Ilum_Ident:
                        objDBText.TextString = objChair.NumbIdChair;
                        objDBText.Justify = AttachmentPoint.MiddleMid;
                        objDBText.TransformBy(objInsertion.Transformation);
                        // After the insertion transform, the text is flattened to Z = 0.
                        objDBText.Position = new Point3d(objDBText.Position.X, objDBText.Position.Y, 0);
                        currSpace.UpgradeOpen();
                        objId = currSpace.AppendEntity(objDBText);
                        break;
                }
            }
            else
            {
                // Non-simple models label only the chair block, and only for the Identification
                // and Ilum_Ident options.
                if (objInsertion.ObjBlock.EnTypeBlock == TypeBlock.Chair)
                {
                    switch (objChair.ConfIluIdChair)
                    {
                        case ConfigBlock.Identification:
                        case ConfigBlock.Ilum_Ident:
                            objDBText.TextString = objChair.NumbIdChair;
                            objDBText.Justify = AttachmentPoint.MiddleMid;
                            objDBText.TransformBy(objInsertion.Transformation);
                            currSpace.UpgradeOpen();
                            objId = currSpace.AppendEntity(objDBText);
                            break;
                    }
                }
            }
            if (objId != ObjectId.Null)
            {
                trans.AddNewlyCreatedDBObject(objDBText, true);
            }
            return objId;
        }

        /// <summary>
        /// Erases every id recorded for the path through the caller's transaction, then empties the
        /// list so the ids are not erased twice.
        /// </summary>
        public static void DeletOldBlocks2(Transaction trans, OFCAudPath objPath, Database db)
        {
            foreach (ObjectId objId in objPath.ObjIdCollOrigBlocks)
            {
                try
                {
                    // Ids that cannot be opened for write are passed over without stopping the
                    // loop.
                    DBObject objTemp = trans.GetObject(objId, OpenMode.ForWrite);
                    objTemp.Erase();
                }
                catch (System.Exception)
                {
                }
            }
            objPath.ObjIdCollOrigBlocks.Clear();
        }

        /// <summary>
        /// Self-contained version of DrawLegendLeght2 with its own transaction on db. It commits
        /// only when the text was appended and returns ObjectId.Null after any exception.
        /// </summary>
        public static ObjectId DrawLegendLeght(Database db, OFCAudPath objPath, Curve objPoly, double dTotalLength)
        {
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                try
                {
                    BlockTable db_Blocos = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                    BlockTableRecord db_BlocodeDesenho = trans.GetObject(db_Blocos[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                    double dDepthCurrB = objPath.LstAllChairs.First().SelectedModel.Depth;//Get Curve Current UCS depth
                    Point3d ptStPoly = new Point3d();
                    double dbaseAngle = 0;
                    //--- DBText
                    DBText objDBText = new DBText();
                    objDBText.Height = (dDepthCurrB / 7);
                    objDBText.ColorIndex = 1;
                    objDBText.Justify = AttachmentPoint.TopLeft;
                    objDBText.TextString = objPath.GetLegendLenght.Replace(".", ",");
                    //--- Calculo da Posição do Texto

                    double dLonSqText = ((objDBText.GeometricExtents.MaxPoint).DistanceTo(objDBText.GeometricExtents.MinPoint));
                    //--- Calculo da Posição do Texto Correlacionado com a Curve
                    dLonSqText = ((dLonSqText < dTotalLength) ? dLonSqText : dTotalLength);

                    // Placement rules match DrawLegendLeght2: at the row end facing backwards for
                    // arcs, at the start facing forwards otherwise.
                    if (objPoly as Arc != null) //--- Curve Eh Arc
                    {
                        ptStPoly = objPoly.GetPointAtDist(dTotalLength);
                        dbaseAngle = ((Vector3d.XAxis).GetAngleTo(ptStPoly.GetVectorTo(objPoly.GetPointAtDist(dTotalLength - dLonSqText)), Vector3d.ZAxis)); //get angle between start point         
                    }
                    else
                    {
                        ptStPoly = objPoly.StartPoint;
                        dbaseAngle = ((Vector3d.XAxis).GetAngleTo(ptStPoly.GetVectorTo(objPoly.GetPointAtDist(dLonSqText)), Vector3d.ZAxis)); //get angle between start point         
                    }
                    double dy = 0;
                    if (_dlgAudit.rb1.IsChecked == true)
                    {
                        dy = dy + (+dDepthCurrB);
                    }
                    else if (_dlgAudit.rb2.IsChecked == true)
                    {
                        dy = dy + (+dDepthCurrB / 2);
                    }
                    else if (_dlgAudit.rb3.IsChecked == true)
                    {
                        dy = dy + 0;
                    }

                    Vector3d vec = new Vector3d(ptStPoly.X, ptStPoly.Y - dy, ptStPoly.Z);
                    Matrix3d mat = Matrix3d.Displacement(vec);
                    mat = Matrix3d.Rotation(dbaseAngle, Vector3d.ZAxis, ptStPoly) * mat;
                    objDBText.TransformBy(mat);
                    ObjectId objId = ObjectId.Null;
                    objId = db_BlocodeDesenho.AppendEntity(objDBText);
                    if (objId != ObjectId.Null)
                    {
                        trans.AddNewlyCreatedDBObject(objDBText, true);
                        trans.Commit();
                    }
                    else { trans.Abort(); }
                    return objId;
                }
                catch (System.Exception)
                {
                    trans.Abort();
                    return ObjectId.Null;
                }
            }
        }

        /// <summary>
        /// Self-contained version of DrawLegendQuant2. It commits only when the text was appended
        /// and otherwise aborts.
        /// </summary>
        public static ObjectId DrawLegendQuant(Database db, OFCAudPath objPath, Curve objPoly, double dTotalLength)
        {
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                try
                {
                    BlockTable db_Blocos = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                    BlockTableRecord db_BlocodeDesenho = trans.GetObject(db_Blocos[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                    double dDepthCurrB = objPath.LstAllChairs.First().SelectedModel.Depth;//Get Curve Current UCS depth

                    Point3d ptStPoly = new Point3d();
                    double dbaseAngle = 0;
                    //--- DBText
                    DBText objDBText = new DBText();
                    objDBText.Height = (dDepthCurrB / 7);
                    objDBText.ColorIndex = 1;
                    objDBText.Justify = AttachmentPoint.TopLeft;
                    objDBText.TextString = objPath.GetLegendQuant;
                    //--- Calculo da Posição do Texto

                    double dLonSqText = ((objDBText.GeometricExtents.MaxPoint).DistanceTo(objDBText.GeometricExtents.MinPoint));
                    //--- Calculo da Posição do Texto Correlacionado com a Curve
                    dLonSqText = ((dLonSqText < dTotalLength) ? dLonSqText : dTotalLength);

                    // For arcs, the anchor is one text length from the start, facing the start
                    // point; otherwise it sits one text length before the row end, facing the end.
                    if (objPoly as Arc != null) //--- Curve Eh Arc
                    {
                        ptStPoly = objPoly.GetPointAtDist(dLonSqText);
                        dbaseAngle = ((Vector3d.XAxis).GetAngleTo(ptStPoly.GetVectorTo(objPoly.StartPoint), Vector3d.ZAxis)); //get angle between start point         
                    }
                    else
                    {
                        ptStPoly = objPoly.GetPointAtDist(dTotalLength - dLonSqText);
                        dbaseAngle = ((Vector3d.XAxis).GetAngleTo(ptStPoly.GetVectorTo(objPoly.GetPointAtDist(dTotalLength)), Vector3d.ZAxis)); //get angle between start point         
                    }
                    double dy = 0;
                    if (_dlgAudit.rb1.IsChecked == true)
                    {
                        dy = dy + (+dDepthCurrB);
                    }
                    else if (_dlgAudit.rb2.IsChecked == true)
                    {
                        dy = dy + (+dDepthCurrB / 2);
                    }
                    else if (_dlgAudit.rb3.IsChecked == true)
                    {
                        dy = dy + 0;
                    }

                    Vector3d vec = new Vector3d(ptStPoly.X, ptStPoly.Y - dy, ptStPoly.Z);
                    Matrix3d mat = Matrix3d.Displacement(vec);
                    mat = Matrix3d.Rotation(dbaseAngle, Vector3d.ZAxis, ptStPoly) * mat;
                    objDBText.TransformBy(mat);
                    ObjectId objId = ObjectId.Null;
                    objId = db_BlocodeDesenho.AppendEntity(objDBText);
                    if (objId != ObjectId.Null)
                    {
                        trans.AddNewlyCreatedDBObject(objDBText, true);
                        trans.Commit();
                    }
                    else { trans.Abort(); }
                    return objId;
                }
                catch (System.Exception)
                {
                    trans.Abort();
                    return ObjectId.Null;
                }
            }
        }

        /// <summary>
        /// Own-transaction version of DrawAccessoryId2. Model space is opened for read and upgraded
        /// only when text is actually added.
        /// </summary>
        public static ObjectId DrawAccessoryId(Database db, OFCAudChair objChair, OFCAudInsertion objInsertion)
        {
           
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                try
                {
               
                    BlockTable db_Blocos = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                    BlockTableRecord db_BlocodeDesenho = trans.GetObject(db_Blocos[BlockTableRecord.ModelSpace], OpenMode.ForRead) as BlockTableRecord;
                    ObjectId objId = ObjectId.Null;

                    DBObject objChairInserted = trans.GetObject(objInsertion.ObjID, OpenMode.ForRead);
                   
                    DBText objDBText = new DBText();
                    double dHeigthText = (objChair.SelectedModel.Depth / 7);
                    objDBText.Height = dHeigthText;
                    objDBText.ColorIndex = 1;
                    String strAuxText = objChair.SelectedModel.IsSimpleModel ? "           " : "      ";
                    switch (objInsertion.ObjBlock.EnTypeBlock)
                    {
                        case TypeBlock.AccessoryLeft:
                            switch (objChair.ConfIluIdLeft)
                            {
                                case ConfigBlock.Identification:
                                case ConfigBlock.Ilum_Ident:
                                case ConfigBlock.ID_Identification:
                                case ConfigBlock.ID_Ilum_Ident:
                                    objDBText.TextString = objChair.NumbIdLeft + strAuxText;
                                    objDBText.Justify = AttachmentPoint.MiddleRight;
                                    objDBText.TransformBy(objInsertion.Transformation);
                                    db_BlocodeDesenho.UpgradeOpen();
                                    objId = db_BlocodeDesenho.AppendEntity(objDBText);
                                    break;
                            }
                            break;
                        case TypeBlock.AccessoryCentral:
                            switch (objChair.ConfIluIdCenter)
                            {
                                case ConfigBlock.Identification:
                                case ConfigBlock.Ilum_Ident:
                                case ConfigBlock.ID_Identification:
                                case ConfigBlock.ID_Ilum_Ident:
                                    if (objChair.SelectedModel.IsSimpleModel)
                                    {
                                        objDBText.TextString = objChair.NumbIdCenter;
                                    }
                                    else {
                                        objDBText.TextString = objChair.NumbIdChair;
                                    }

                                    objDBText.Justify = AttachmentPoint.MiddleMid;
                                    objDBText.TransformBy(objInsertion.Transformation);
                                    db_BlocodeDesenho.UpgradeOpen();
                                    objId = db_BlocodeDesenho.AppendEntity(objDBText);
                                    break;
                            }
                            break;
                        case TypeBlock.AccessoryRight:
                            switch (objChair.ConfIluIdRight)
                            {
                                case ConfigBlock.Identification:
                                case ConfigBlock.Ilum_Ident:
                                case ConfigBlock.ID_Identification:
                                case ConfigBlock.ID_Ilum_Ident:
                                    objDBText.TextString = strAuxText + objChair.NumbIdRight;
                                    objDBText.Justify = AttachmentPoint.MiddleLeft;
                                    objDBText.TransformBy(objInsertion.Transformation);
                                    db_BlocodeDesenho.UpgradeOpen();
                                    objId = db_BlocodeDesenho.AppendEntity(objDBText);
                                    break;
                            }
                            break;
                    }
                    // Nothing appended means the transaction is aborted, so a label-less block
                    // leaves the database unchanged.
                    if (objId != ObjectId.Null)
                    {
                        trans.AddNewlyCreatedDBObject(objDBText, true);
                        trans.Commit();
                    }
                    else { trans.Abort(); }
                    return objId;

                }
                catch (System.Exception)
                {
                    trans.Abort();
                    return ObjectId.Null;
                }
            }
        }

        /// <summary>
        /// Own-transaction version of DrawChairId2, with the same choice between ID_ options for
        /// simple models and the chair block for the rest.
        /// </summary>
        public static ObjectId DrawChairId(Database db, OFCAudChair objChair, OFCAudInsertion objInsertion)
        {
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                try
                {

                    BlockTable db_Blocos = trans.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                    BlockTableRecord db_BlocodeDesenho = trans.GetObject(db_Blocos[BlockTableRecord.ModelSpace], OpenMode.ForRead) as BlockTableRecord;
                    ObjectId objId = ObjectId.Null;

                    DBObject objChairInserted = trans.GetObject(objInsertion.ObjID, OpenMode.ForRead);

                    DBText objDBText = new DBText();
                    double dHeigthText = (objChair.SelectedModel.Depth / 7);
                    objDBText.Height = dHeigthText;
                    objDBText.ColorIndex = 1;
                    if (objChair.SelectedModel.IsSimpleModel)
                    {
                        ConfigBlock enTypeBlock = ConfigBlock.None;
                        switch (objInsertion.ObjBlock.EnTypeBlock)
                        {
                            case TypeBlock.AccessoryLeft:
                                enTypeBlock = objChair.ConfIluIdLeft;
                                break;
                            case TypeBlock.AccessoryCentral:
                                enTypeBlock = objChair.ConfIluIdCenter;
                                break;
                            case TypeBlock.AccessoryRight:
                                enTypeBlock = objChair.ConfIluIdRight;
                                break;
                        }
                        switch(enTypeBlock)
                        {
                            case ConfigBlock.ID_None:
                            case ConfigBlock.ID_Iluminate:
                            case ConfigBlock.ID_Identification:
                            case ConfigBlock.ID_Ilum_Ident:
                                objDBText.TextString = objChair.NumbIdChair;
                                objDBText.Justify = AttachmentPoint.MiddleMid;
                                objDBText.TransformBy(objInsertion.Transformation);
                                objDBText.Position = new Point3d(objDBText.Position.X, objDBText.Position.Y, 0);
                                db_BlocodeDesenho.UpgradeOpen();
                                objId = db_BlocodeDesenho.AppendEntity(objDBText);
                                break;
                        }
                    }else{
                        if (objInsertion.ObjBlock.EnTypeBlock == TypeBlock.Chair)
                        {
                            switch (objChair.ConfIluIdChair)
                            {
                                case ConfigBlock.Identification:
                                case ConfigBlock.Ilum_Ident:
                                    objDBText.TextString = objChair.NumbIdChair;
                                    objDBText.Justify = AttachmentPoint.MiddleMid;
                                    objDBText.TransformBy(objInsertion.Transformation);
                                    db_BlocodeDesenho.UpgradeOpen();
                                    objId = db_BlocodeDesenho.AppendEntity(objDBText);
                                    break;
                            }
                        }
                    }
                   
                    // Commits only when a number was appended; otherwise it aborts and returns
                    // ObjectId.Null.
                    if (objId != ObjectId.Null)
                    {
                        trans.AddNewlyCreatedDBObject(objDBText, true);
                        trans.Commit();
                    }
                    else { trans.Abort(); }
                    return objId;

                }
                catch (System.Exception)
                {
                    trans.Abort();
                    return ObjectId.Null;
                }
            }
        }

        /// <summary>
        /// Own-transaction version of DeletOldBlocks2. It commits after trying every id, so one
        /// failed erase does not undo the others.
        /// </summary>
        public static void DeletOldBlocks(OFCAudPath objPath, Database db)
        {
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                foreach (ObjectId objId in objPath.ObjIdCollOrigBlocks)
                {
                    try
                    {
                        DBObject objTemp = trans.GetObject(objId, OpenMode.ForWrite);
                        objTemp.Erase();
                    }
                    catch (System.Exception)
                    {
                    }
                }
                trans.Commit();
            }
            // Cleared after the commit, so the path no longer refers to erased entities.
            objPath.ObjIdCollOrigBlocks.Clear();
        }
        #endregion

        #region Get & Set

        /// <summary>
        /// The chair whose selected library's ArcMin gates arcs in CheckArcMinIsValid; it is null
        /// until Initialize finds a supplier.
        /// </summary>
        public static OFCAudChair MainChair
        {
            get { return BRAVAFENAudService._objMainChair; }
            set { BRAVAFENAudService._objMainChair = value; }
        }

        /// <summary>
        /// List of products non selected by the user.
        /// </summary>
        public static Dictionary<string, OFCAudChair> DicNonSelModel
        {
            get { return BRAVAFENAudService._dicNonSelModel; }
            set { BRAVAFENAudService._dicNonSelModel = value; }
        }

        public static OFCAudMain DlgAudit
        {
            get { return BRAVAFENAudService._dlgAudit; }
            set { BRAVAFENAudService._dlgAudit = value; }
        }

        /// <summary>
        /// Loaded Products
        /// </summary>
        public static Dictionary<String, ModelProduct> BagLoadedModelProduct
        {
            get { return BRAVAFENAudService._bagLoadedModelProduct; }
            set { BRAVAFENAudService._bagLoadedModelProduct = value; }
        }

        public static ObservableCollection<OFCAudAutor> ListAuditoriumSupplier
        {
            get { return BRAVAFENAudService._listAuditoriumSupplier; }
            set { BRAVAFENAudService._listAuditoriumSupplier = value; }
        }

        /// <summary>
        /// Builds a new flat collection of every supplier's libraries on each read, so adding to or
        /// removing from the result does not change the suppliers.
        /// </summary>
        public static ObservableCollection<OFCAudLibrary> ListAuditoriumLibrary
        {
            get
            {
                ObservableCollection<OFCAudLibrary> listLib = new ObservableCollection<OFCAudLibrary>();
                foreach (OFCAudAutor objAudAutor in BRAVAFENAudService._listAuditoriumSupplier)
                {
                    foreach (OFCAudLibrary objLibrary in objAudAutor.ListLibrary)
                    {
                        listLib.Add(objLibrary);
                    }
                }        
                return listLib;
            }
        }

        public static BRAVAFENAudConfigIluId CfgIluId
        {
            get { return BRAVAFENAudService._objCfgIluId; }
            set { BRAVAFENAudService._objCfgIluId = value; }
        }

        public static int IsertPt
        {
            get { return BRAVAFENAudService.iIsertPt; }
            set { BRAVAFENAudService.iIsertPt = value; }
        }

        /// <summary>
        /// Read by InsertBlocks to choose how slack is placed.
        /// </summary>
        public static int Aligment
        {
            get { return BRAVAFENAudService.iAligment; }
            set { BRAVAFENAudService.iAligment = value; }
        }
        #endregion
    }
}
