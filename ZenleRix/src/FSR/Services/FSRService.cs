/*
 * Stores and reads parameter data in the AutoCAD drawing. Three static methods prompt for
 * polylines or dimensions, or show a filter dialog, to refresh a parameter's list of linked
 * ObjectIds. They then sum the area or measurement of those objects and pass the total through the
 * parameter's unit conversion. CreateTable asks for a point and inserts a five-column table built
 * by formatTable. Save and load keep sites in one-value Xrecords under a nested dictionary path
 * (…/AEC/FSR/SITES/<site name>) in the block table's extension dictionary, and GetData reads
 * values back one key at a time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

using PELRIMEX.Interface.Model.FSR;
using PELRIMEX.Interface.UI;
using PELRIMEX.Interface.UI.ViewModel;

namespace ZenleRix.FSR.Services
{
    /// <summary>
    /// Service regrouping all the requests relating to FSR's data.
    /// </summary>
    public class FSRService
    {
        /// <summary>
        /// Request to retrieve the area of the objects linked to a parameter from the Autodesk operation system.
        /// </summary>
        /// <param name="paramModel">Model of the parameter</param>
        /// <param name="SelectObjects">Parameter indicating that the user wants to select some objects</param>
        /// <param name="ret">Area of the selected objects</param>
        public static void GetAreaByLinkedObjects(ParameterModel paramModel, bool SelectObjects, out double ret)
        {
            // Every exception raised anywhere below, including from the prompt or from
            // TransformUnit, ends in the catch at the bottom, which sets ret to 0.0, so callers
            // cannot tell a failure from an empty selection.
            try
            {
                // When SelectObjects is false the stored ObjectIds are reused as they are and only
                // the total is recomputed.
                if (SelectObjects)
                {
                    Editor acEditor = AcadApp.DocumentManager.MdiActiveDocument.Editor;
                    // DxfCode.Start filters on entity type name; the comma-separated list lets
                    // either the heavyweight or the lightweight polyline entity through the
                    // selection.
                    TypedValue[] nArea = { new TypedValue((int)DxfCode.Start, "POLYLINE,LWPOLYLINE") };
                    SelectionFilter filterArea = new SelectionFilter(nArea);
                    PromptSelectionOptions pointOptions = new PromptSelectionOptions();
                    pointOptions.MessageForAdding = "\nSelect polylines: ";
                    // GetSelection blocks until the user finishes or cancels; the result carries
                    // both a status and a selection set that may be null.
                    PromptSelectionResult prResult = acEditor.GetSelection(pointOptions, filterArea);
                    //if the user didn't select anything we don't continue
                    if (prResult.Value != null)
                    {
                        // Only an OK result with a non-null selection replaces the stored list, so
                        // a cancelled prompt keeps the previous links untouched.
                        if (prResult.Status != PromptStatus.Cancel && prResult.Status == PromptStatus.OK)
                        {
                            paramModel.LstUniqueIdLinked.Clear();
                            //we wait to clear the list there to keep it if the user hit "Cancel" instead of "Accept"
                            foreach (ObjectId selectedID in prResult.Value.GetObjectIds())
                            {
                                paramModel.LstUniqueIdLinked.Add(selectedID);
                            }
                        }
                    }
                    //sinon on efface la liste
                    else if (prResult.Status != PromptStatus.Cancel)
                        paramModel.LstUniqueIdLinked.Clear();
                }

                // Running total in drawing units; it stays 0.0 when the list is empty, and that
                // 0.0 is still passed to TransformUnit.
                double val = 0.0;
                // Ids that can no longer be opened are collected here and removed after the loop,
                // because removing items from LstUniqueIdLinked inside the foreach would throw
                // InvalidOperationException.
                List<object> ObjsToDel = new List<object>();
                Document doc = AcadApp.DocumentManager.MdiActiveDocument;
                Database db = doc.Database;
                {
                    // The transaction is only used for reading and is disposed without Commit,
                    // which leaves the database unchanged.
                    Transaction tr = db.TransactionManager.StartTransaction();
                    try
                    {
                        foreach (ObjectId uniqueId in paramModel.LstUniqueIdLinked)
                        {
                            try
                            {
                                // GetObject throws for ids that are invalid in this database, for
                                // example ids stored from a different drawing; that case falls to
                                // the inner catch below.
                                DBObject obj = tr.GetObject(uniqueId, OpenMode.ForRead);
                                if (obj == null || obj.IsErased)
                                    ObjsToDel.Add(uniqueId);
                                // Casting to Curve lets any curve type contribute its Area; for
                                // example, two closed polylines of 12.0 and 8.5 give val = 20.5.
                                Curve curve = obj as Curve;
                                if (curve != null)
                                    val += curve.Area;

                            }
                            catch (Exception ex)
                            {
                                // A single failing id is dropped from the list while the remaining
                                // ids are still summed.
                                ObjsToDel.Add(uniqueId);
                            }
                        }
                    }
                    finally
                    {
                        // Disposal in finally releases the transaction even if iteration throws,
                        // before the cleanup and the conversion run.
                        tr.Dispose();
                    }

                    // Remove takes out the first matching entry, so each queued id is removed from
                    // the parameter's list once.
                    foreach (object id in ObjsToDel)
                        paramModel.LstUniqueIdLinked.Remove(id);

                    // The raw sum is passed to the parameter's own TransformUnit, which produces
                    // the value that is returned.
                    ret = paramModel.TransformUnit(val);
                }
                return;
            }
            catch (Exception e)
            {
                // Both branches return 0.0, so the exception type does not change the result.
                Type exType = e.GetType();
                if (String.Equals(exType.FullName, "Autodesk.Revit.Exceptions.OperationCanceledException", StringComparison.CurrentCultureIgnoreCase))
                {
                    ret = 0.0;
                    return;
                }
                else
                {
                    ret = 0.0;
                    return;
                }
            }
        }

        /// <summary>
        /// Request to retrieve a dimension from the Autodesk operation system.
        /// </summary>
        /// <param name="paramModel">Model of the parameter</param>
        /// <param name="SelectObjects">Parameter indicating that the user wants to select some objects</param>
        /// <param name="ret">Dimension</param>
        public static void GetDimensionByLinkedObjects(ParameterModel paramModel, bool SelectObjects, out double ret)
        {
            // Same flow as GetAreaByLinkedObjects, except that dimension entities are selected and
            // their measurements are summed.
            try
            {
                if (SelectObjects)
                {
                    Editor acEditor = AcadApp.DocumentManager.MdiActiveDocument.Editor;
                    // Only entities whose type name is DIMENSION pass the selection filter.
                    TypedValue[] nDim = { new TypedValue((int)DxfCode.Start, "DIMENSION") };
                    SelectionFilter filterDim = new SelectionFilter(nDim);
                    PromptSelectionOptions pointOptions = new PromptSelectionOptions();
                    pointOptions.MessageForAdding = "\nSelect dimensions: ";
                    PromptSelectionResult prResult = acEditor.GetSelection(pointOptions, filterDim);
                    //if the user didn't select anything we don't continue
                    if (prResult.Value != null)
                    {
                        // As in the area method, the stored list is replaced only on an OK result
                        // with a non-null selection.
                        if (prResult.Status != PromptStatus.Cancel && prResult.Status == PromptStatus.OK)
                        {
                            paramModel.LstUniqueIdLinked.Clear();
                            //we wait to clear the list there to keep it if the user hit "Cancel" instead of "Accept"
                            foreach (ObjectId selectedID in prResult.Value.GetObjectIds())
                            {
                                paramModel.LstUniqueIdLinked.Add(selectedID);
                            }
                        }
                    }
                    //sinon on efface la liste
                    else if (prResult.Status != PromptStatus.Cancel)
                        paramModel.LstUniqueIdLinked.Clear();
                }

                double val = 0.0;
                List<object> ObjsToDel = new List<object>();
                Document doc = AcadApp.DocumentManager.MdiActiveDocument;
                Database db = doc.Database;
                {
                    Transaction tr = db.TransactionManager.StartTransaction();
                    try
                    {
                        foreach (ObjectId uniqueId in paramModel.LstUniqueIdLinked)
                        {
                            try
                            {
                                DBObject obj = tr.GetObject(uniqueId, OpenMode.ForRead);
                                if (obj == null || obj.IsErased)
                                    ObjsToDel.Add(uniqueId);
                                // Linked objects that are not Dimension objects add nothing; for
                                // example, dimensions measuring 3.0 and 4.5 give val = 7.5.
                                Dimension dim = obj as Dimension;
                                if (dim != null)
                                    val += dim.Measurement;

                            }
                            catch (Exception ex)
                            {
                                ObjsToDel.Add(uniqueId);
                            }
                        }
                    }
                    finally
                    {
                        tr.Dispose();
                    }

                    foreach (object id in ObjsToDel)
                        paramModel.LstUniqueIdLinked.Remove(id);

                    // The summed measurement is converted by the parameter, the same way the area
                    // sum is converted in the area method.
                    ret = paramModel.TransformUnit(val);
                }
                return;
            }
            catch (Exception e)
            {
                // Any exception, whatever its type, gives a result of 0.0.
                Type exType = e.GetType();
                if (String.Equals(exType.FullName, "Autodesk.Revit.Exceptions.OperationCanceledException", StringComparison.CurrentCultureIgnoreCase))
                {
                    ret = 0.0;
                    return;
                }
                else
                {
                    ret = 0.0;
                    return;
                }
            }
        }

        /// <summary>
        /// Request to retrieve the BIM filter from the Autodesk operation system.
        /// </summary>
        /// <param name="paramModel">Model of the parameter</param>
        /// <param name="SelectObjects">Parameter indicating that the user wants to select some objects</param>
        /// <param name="ret">Area of the filtered polylines</param>
        public static void GetBimFilterByLinkedObjects(ParameterModel paramModel, bool SelectObjects, out double ret)
        {
            try
            {
                // The same database is used for the model-space scan that fills the dialog and for
                // the area sum afterwards.
                Database db = AcadApp.DocumentManager.MdiActiveDocument.Database;

                if (SelectObjects)
                {
                    // ask user to select objects using the BIM filter

                    WindowBimFilter wBimFil = new WindowBimFilter();


                    // The view model is filled with one item per polyline before the window is
                    // attached and shown.
                    MainWinBimFilVM mainWinBimFilVM = new MainWinBimFilVM(DialogMode.EditFilter);

                    // This transaction only reads model space and is aborted at the end, so
                    // building the list makes no change to the drawing.
                    using (Transaction trans = db.TransactionManager.StartTransaction())
                    {
                        BlockTable blockTable = (BlockTable)trans.GetObject(db.BlockTableId, OpenMode.ForRead, false);
                        BlockTableRecord btr = (BlockTableRecord)trans.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForRead, false);

                        // Iterating the model-space record yields the ObjectId of every entity in
                        // it, and each one is opened to test its type.
                        foreach (ObjectId oId in btr)
                        {
                            DBObject obj = trans.GetObject(oId, OpenMode.ForRead);
                            // Polyline is the lightweight polyline class, so other polyline
                            // classes and all other entities are left out of the dialog.
                            if (!(obj as Polyline == null))
                            {
                                Polyline polyline = obj as Polyline;
                                string sHandleSketch = "";
                                // The text from polyline.ToString() is shown as the item's handle
                                // column.
                                sHandleSketch = polyline.ToString();
                                string sElevation = polyline.Elevation.ToString();


                                // The list is empty here, so the loop finds no site and the site
                                // name stays "-".
                                List<Site> sites = new List<Site>();
                                string sParentSiteName = "-";
                                foreach (Site site in sites)
                                {
                                    if (site.ElementsUniqueIds.Contains(polyline.Id))
                                    {
                                        sParentSiteName = site.Name;
                                        break;
                                    }
                                }

                                string sParentBuildName = "-";

                                // The item keeps the Polyline object in ObjItem; only its Id is
                                // read later, after this transaction has ended.
                                BimFilItem bimClipFilterItem = new BimFilItem(BimFilItem_TYPE.FACADE_CLIPPING, sParentBuildName, sParentSiteName, sElevation, sHandleSketch);
                                bimClipFilterItem.ObjItem = polyline;

                                mainWinBimFilVM.AddBimFilItem(bimClipFilterItem);
                            }

                        }
                        // Abort is used because nothing was changed; the using block would also
                        // end the transaction on dispose.
                        trans.Abort();
                    }

                    mainWinBimFilVM.DlgCurrentBimFilter = wBimFil;
                    // ShowDialog returns a nullable bool, and only an explicit true changes the
                    // linked list; false or null keep the previous ids.
                    if (wBimFil.ShowDialog() == true)
                    {
                        //we wait to clear the list there to keep it if the user hit "Cancel" instead of "OK"
                        paramModel.LstUniqueIdLinked.Clear();

                        // The items left in LstBimFilItemFiltered when the dialog closes become
                        // the new links, in the order they appear in that list.
                        foreach (BimFilItem filteredItem in mainWinBimFilVM.LstBimFilItemFiltered)
                        {
                            Polyline polyFilteredItem = filteredItem.ObjItem as Polyline;
                            paramModel.LstUniqueIdLinked.Add(polyFilteredItem.Id);
                        }
                    }
                }

                double val = 0.0;
                List<object> ObjsToDel = new List<object>();
                // Summing works as in the area method, except that entries are dropped here only
                // when they are null or throw when opened.
                Transaction tr = db.TransactionManager.StartTransaction();
                try
                {
                    foreach (ObjectId uniqueId in paramModel.LstUniqueIdLinked)
                    {
                        try
                        {
                            DBObject obj = tr.GetObject(uniqueId, OpenMode.ForRead);
                            if (obj == null)
                                ObjsToDel.Add(uniqueId);
                            Polyline polyline = obj as Polyline;
                            // Only Polyline objects add area; ids of other types stay in the list
                            // but contribute nothing.
                            if (polyline != null)
                                val += polyline.Area;
                        }
                        catch (Exception ex)
                        {
                            ObjsToDel.Add(uniqueId);
                        }
                    }
                }
                finally
                {
                    tr.Dispose();
                }

                // Removal is deferred until after the loop for the same reason as in the other two
                // methods.
                foreach (object id in ObjsToDel)
                    paramModel.LstUniqueIdLinked.Remove(id);

                ret = paramModel.TransformUnit(val);
                return;
            }
            catch (Exception e)
            {
                // Any exception yields ret = 0.0, whichever branch is taken.
                Type exType = e.GetType();
                if (String.Equals(exType.FullName, "Autodesk.Revit.Exceptions.OperationCanceledException", StringComparison.CurrentCultureIgnoreCase))
                {
                    ret = 0.0;
                    return;
                }
                else
                {
                    ret = 0.0;
                    return;
                }
            }
        }

        /// <summary>
        /// Request to create the table from a collection of sites.
        /// </summary>
        /// <param name="lstSites">Collection of sites</param>
        /// <param name="oSelectedSite">Site</param>
        /// <param name="oTableUniqueId">Table id</param>
        /// <param name="ret">true if the table has been created</param>
        public static void CreateTable(IList<Site> lstSites, Site oSelectedSite, ref object oTableUniqueId, out bool ret)
        {
            // The active document supplies the editor for the prompt, the transaction and the
            // target space.
            Document doc = AcadApp.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // GetPoint returns a point in the current UCS; its status decides whether any table is
            // created.
            PromptPointResult ppr = ed.GetPoint("\nEnter table insertion point: ");

            // When the prompt is not OK, no transaction starts and execution goes straight to ret
            // = true.
            if (ppr.Status == PromptStatus.OK)
            {
                // The table is only added if Commit is reached; any exception rolls the whole
                // insertion back through the catch.
                using (Transaction tr = doc.TransactionManager.StartTransaction())
                {
                    try
                    {
                        BlockTable bt = (BlockTable)tr.GetObject(doc.Database.BlockTableId, OpenMode.ForRead);

                        // create a table
                        Table tb = new Table();

                        // use the current table style
                        tb.TableStyle = db.Tablestyle;

                        // by default the Table will have 1 row & 1 column and will be empty
                        tb.Position = ppr.Value;
                        // Rows are filled from the selected site's parameter list, and the Table
                        // object is filled in place through the ref parameter.
                        formatTable(oSelectedSite.Context.ParameterItems.ToList(), ref tb, db);
                        // GenerateLayout lays the table out again after the size, widths and text
                        // have been set, and before it is appended.
                        tb.GenerateLayout();

                        // add the Table to the drawing
                        BlockTableRecord btr = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);
                        // The table goes into the current space (model or paper space), not always
                        // into model space.
                        btr.AppendEntity(tb);
                        tr.AddNewlyCreatedDBObject(tb, true);

                        // Commit must come after AddNewlyCreatedDBObject so that the new table is
                        // saved with the drawing.
                        tr.Commit();
                    }
                    catch (Exception e)
                    {
                        // On failure ret is false and nothing is added; a null oSelectedSite or
                        // Context also ends up here.
                        tr.Abort();
                        ret = false;
                        return;
                    }
                }

            }
            // Reached both after a successful commit and when the point prompt did not return OK.
            ret = true;
            return;
        }

        /// <summary>
        /// Request to create and format the table.
        /// </summary>
        /// <param name="lstParameters">List of parameters</param>
        /// <param name="tb">Table to create</param>
        /// <param name="db">Data base</param>
        /// <returns>Created table</returns>
        private static Table formatTable(List<ParameterModel> lstParameters, ref Table tb, Database db)
        {
            // Cell text comes from the resource strings, so the title and headers follow the
            // resource culture.
            string titleProg = PELRIMEX.Interface.Properties.Resources.txtFSR;
            // Row 0 is the title and row 1 holds the headers, followed by one row per parameter;
            // for example, 3 parameters give 5 rows.
            int rows = lstParameters.Count + 2;
            int cols = 5;

            // Format the title row
            tb.SetSize(rows, cols);
            // Set the row height
            tb.SetRowHeight(3);
            // Set the column width
            tb.SetColumnWidth(15);

            // The array mirrors the table grid so that each cell's text is set in one place before
            // it is copied into tb.Cells.
            string[,] data = new string[rows, cols];

            data[0, 0] = titleProg;

            data[1, 0] = PELRIMEX.Interface.Properties.Resources.txtIndex;
            data[1, 1] = PELRIMEX.Interface.Properties.Resources.txtName;
            data[1, 2] = PELRIMEX.Interface.Properties.Resources.txtValue;
            data[1, 3] = PELRIMEX.Interface.Properties.Resources.txtRule;
            data[1, 4] = PELRIMEX.Interface.Properties.Resources.txtProjectValue;

            // Merge the header cells across a range of columns
            tb.MergeCells(CellRange.Create(tb, 0, 0, 0, cols - 1));
            // Text sizes step down from the title (3) to the headers (2) to the data rows (1.5).
            tb.Cells[0, 0].TextHeight = 3;
            tb.Cells[0, 0].TextString = data[0, 0];
            tb.Cells[0, 0].Alignment = CellAlignment.MiddleCenter;
            for (int i = 0; i < cols; i++)
            {
                tb.Cells[1, i].TextHeight = 2;
                tb.Cells[1, i].TextString = data[1, i];
                tb.Cells[1, i].Alignment = CellAlignment.MiddleCenter;
            }

            // These per-column widths replace the uniform width of 15 set above, for a total width
            // of 10 + 4 × 30 = 130.
            tb.Columns[0].Width = 10;
            tb.Columns[1].Width = 30;
            tb.Columns[2].Width = 30;
            tb.Columns[3].Width = 30;
            tb.Columns[4].Width = 30;

            for (int i = 2; i < rows; i++)
            {
                // The index column is numbered from 1, so table row i shows i - 1 and reads
                // parameter i - 2; row 2 shows "1" for the first parameter.
                data[i, 0] = (i - 1).ToString();
                data[i, 1] = lstParameters[i - 2].Name;
                data[i, 2] = lstParameters[i - 2].ValueWithUnit;
                data[i, 3] = lstParameters[i - 2].RuleFriendly;
                data[i, 4] = lstParameters[i - 2].ProjectValueWithUnit;

                for (int j = 0; j < cols; j++)
                {
                    tb.Cells[i, j].TextHeight = 1.5;
                    tb.Cells[i, j].TextString = data[i, j];
                    tb.Cells[i, j].Alignment = CellAlignment.MiddleCenter;
                }
            }

            // The same Table instance is returned that the caller passed in by ref.
            return tb;
        }

        /// <summary>
        /// Request to save the sites.
        /// </summary>
        /// <param name="lstSites">Collection of sites</param>
        /// <returns>true if every site is written</returns>
        public static bool SaveSiteExtensibleStorage(IList<Site> lstSites)
        {
            // Stays true only if every per-site write succeeds; a failed site does not stop the
            // later sites from being written.
            bool bSaved = true;
            //we clear the 'sites' category to avoid left overs from old sites
            ClearDictionary(MakeDictionaryStruct(lstSites));

            // Each site gets a fresh dictionary of key to single TypedValue, and
            // WriteInSitesDictionary stores each pair as its own Xrecord.
            Dictionary<string, TypedValue> dicTpeToWrite;
            foreach (Site site in lstSites)
            {
                dicTpeToWrite = new Dictionary<string, TypedValue>();
                dicTpeToWrite.Add("SITE_NAME", new TypedValue((int)DxfCode.Text, site.Name));
                dicTpeToWrite.Add("SITE_DESC", new TypedValue((int)DxfCode.Text, site.Description));
                // The fixed keys are not prefixed, but each site is written to its own
                // sub-dictionary, so they do not collide between sites.
                dicTpeToWrite.Add("CONSTRUCTION_TYPE_INDEX", new TypedValue((int)DxfCode.Int16, site.SelectedConstructionType));
                // Counts are stored as Int16; Convert.ToInt16 throws OverflowException for more
                // than 32767 parameters.
                dicTpeToWrite.Add("PARAM_COUNT", new TypedValue((int)DxfCode.Int16, Convert.ToInt16(site.Context.ParameterItems.Count)));

                int indexParam = 0;
                foreach (ParameterModel param in site.Context.ParameterItems)
                {
                    // Per-parameter keys are site name + field + index; for example, site "A" with
                    // parameter 0 named "P" stores "ANAME0", "AUNIT0" and so on, which
                    // LoadSiteExtensibleStorage rebuilds in the same way.
                    dicTpeToWrite.Add(site.Name + "NAME" + indexParam.ToString(), new TypedValue((int)DxfCode.Text, param.Name.ToString()));
                    dicTpeToWrite.Add(site.Name + "UNIT" + indexParam.ToString(), new TypedValue((int)DxfCode.Int16, Convert.ToInt16(param.Unit)));
                    dicTpeToWrite.Add(site.Name + "SELECTION_TYPE" + indexParam.ToString(), new TypedValue((int)DxfCode.Int16, Convert.ToInt16(param.SelectionType)));
                    dicTpeToWrite.Add(site.Name + "RULE" + indexParam.ToString(), new TypedValue((int)DxfCode.Int16, Convert.ToInt16(param.Rule)));
                    dicTpeToWrite.Add(site.Name + "VALUE" + indexParam.ToString(), new TypedValue((int)DxfCode.Text, param.Value));
                    dicTpeToWrite.Add(site.Name + "PROJECT_VALUE" + indexParam.ToString(), new TypedValue((int)DxfCode.Text, param.ProjectValue));
                    // This count tells the loader how many linked-id keys to read back for this
                    // parameter.
                    dicTpeToWrite.Add(site.Name + "PARAM_ELEM_LINKED_COUNT" + indexParam.ToString(), new TypedValue((int)DxfCode.Int16, Convert.ToInt16(param.LstUniqueIdLinked.Count)));

                    int cIndex = 0;
                    // Linked-id keys are site name + parameter name + position, e.g. "AP0" and
                    // "AP1" for two ids; entries that are not ObjectIds are skipped, but they
                    // still advance the position.
                    foreach (object uniqueId in param.LstUniqueIdLinked)
                    {
                        if (uniqueId is ObjectId)
                        {
                            ObjectId rUniqueId = (ObjectId)uniqueId;
                            // SoftPointerId stores a soft reference to the linked object, so the
                            // id is written as an object reference and not as text.
                            dicTpeToWrite.Add(site.Name + param.Name + cIndex.ToString(), new TypedValue((int)DxfCode.SoftPointerId, rUniqueId));
                        }
                        cIndex++;
                    }
                    indexParam++;
                }

                // Each site is written in its own transaction, so sites written before a failure
                // stay committed.
                if (!WriteInSitesDictionary(dicTpeToWrite, site.Name))
                    bSaved = false;
            }
            return bSaved;
        }

        /// <summary>
        /// Request to load the sites.
        /// </summary>
        /// <param name="lstSites">Collection of sites</param>
        /// <returns>true if the colllection of sites is loaded</returns>
        public static bool LoadSiteExtensibleStorage(ref IList<Site> lstSites)
        {
            // Found sites are appended to the caller's list; nothing already in the list is
            // removed.
            Database db = AcadApp.DocumentManager.MdiActiveDocument.Database;
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                try
                {
                    // The block table object carries the extension dictionary that holds all saved
                    // site data.
                    DBObject oDBObj = trans.GetObject(db.BlockTableId, OpenMode.ForRead, false);
                    // Without an extension dictionary nothing was ever saved, and the method
                    // returns false.
                    if (oDBObj.ExtensionDictionary.IsNull)
                    {
                        trans.Abort();
                        return false;
                    }

                    // Every lookup below is read-only, and the transaction is aborted on every
                    // exit path.
                    DBDictionary dicProp = trans.GetObject(oDBObj.ExtensionDictionary, OpenMode.ForRead, false) as DBDictionary;

                    // Each level of the path PelreNor/AEC/FSR/SITES is checked in turn. If the
                    // top level is missing, the method returns false; if a deeper level is
                    // missing, it still returns true with no sites added.
                    if (dicProp.Contains("PelreNor"))
                    {
                        DBDictionary dicCatBRAVAFEN = trans.GetObject(dicProp.GetAt("PelreNor"), OpenMode.ForRead, false) as DBDictionary;
                        if (dicCatBRAVAFEN.Contains("AEC"))
                        {
                            DBDictionary dicCatAEC = trans.GetObject(dicCatBRAVAFEN.GetAt("AEC"), OpenMode.ForRead, false) as DBDictionary;
                            if (dicCatAEC.Contains("FSR"))
                            {
                                DBDictionary dicCatFSR = trans.GetObject(dicCatAEC.GetAt("FSR"), OpenMode.ForRead, false) as DBDictionary;
                                if (dicCatFSR.Contains("SITES"))
                                {
                                    DBDictionary dicCatSITES = trans.GetObject(dicCatFSR.GetAt("SITES"), OpenMode.ForRead, false) as DBDictionary;
                                    // Each entry under SITES is one site's dictionary, as written
                                    // by WriteInSitesDictionary under the site's name.
                                    foreach (DBDictionaryEntry entry in dicCatSITES)
                                    {
                                        DBDictionary dicOfSite = trans.GetObject(entry.Value, OpenMode.ForRead, false) as DBDictionary;
                                        // GetData returns a TypedValue with a null Value for a
                                        // missing key; casting that null to Int16 throws, which
                                        // sends the load to the catch and returns false.
                                        String name = (String)GetData("SITE_NAME", trans, dicOfSite).Value;
                                        String desc = (String)GetData("SITE_DESC", trans, dicOfSite).Value;
                                        // CONSTRUCTION_TYPE_INDEX was stored as Int16, so it is
                                        // unboxed as Int16 first and then widened to int.
                                        Site site = new Site(name, desc, (int)(Int16)GetData("CONSTRUCTION_TYPE_INDEX", trans, dicOfSite).Value);

                                        //we retrieve the number of parameters for this site
                                        int paramCount = (Int16)GetData("PARAM_COUNT", trans, dicOfSite).Value;

                                        for (int i = 0; i < paramCount; i++)
                                        {
                                            ParameterModel param = new ParameterModel();

                                            // Keys are rebuilt from site.Name as read back from
                                            // SITE_NAME, so they match only if that name equals
                                            // the name used when saving.
                                            param.Name = GetData(site.Name + "NAME" + i.ToString(), trans, dicOfSite).Value.ToString();
                                            param.Unit = (FSRUnits)(Int16)GetData(site.Name + "UNIT" + i.ToString(), trans, dicOfSite).Value;
                                            param.SelectionType = (FSRSelection)(Int16)GetData(site.Name + "SELECTION_TYPE" + i.ToString(), trans, dicOfSite).Value;
                                            param.Rule = (FSRRule)(Int16)GetData(site.Name + "RULE" + i.ToString(), trans, dicOfSite).Value;
                                            param.Value = GetData(site.Name + "VALUE" + i.ToString(), trans, dicOfSite).Value.ToString();
                                            param.ProjectValue = GetData(site.Name + "PROJECT_VALUE" + i.ToString(), trans, dicOfSite).Value.ToString();

                                            // The saved count drives how many positional id keys
                                            // are read, which mirrors the positions written during
                                            // save.
                                            int nbElemLinked = (Int16)GetData(site.Name + "PARAM_ELEM_LINKED_COUNT" + i.ToString(), trans, dicOfSite).Value;

                                            for (int j = 0; j < nbElemLinked; j++)
                                            {
                                                // The stored SoftPointerId comes back as an
                                                // ObjectId, and the keys use the loaded parameter
                                                // name as their middle part.
                                                ObjectId val = (ObjectId)GetData(site.Name + param.Name + j.ToString(), trans, dicOfSite).Value;
                                                param.LstUniqueIdLinked.Add(val);
                                            }

                                            // Called once all linked ids are restored, so the
                                            // parameter sees its full list when it updates its
                                            // values.
                                            param.UpdateValuesIfIsLinked();
                                            site.Context.AddParameterItem(param);
                                        }

                                        // The site is added only after all of its parameters have
                                        // been read; a failure part-way leaves this site out but
                                        // keeps the sites added before it.
                                        lstSites.Add(site);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        trans.Abort();
                        return false;
                    }



                    // Reaching this point returns true even when a level below the top key is
                    // missing and no sites were added.
                    trans.Abort();
                    return true;
                }
                catch (Exception e)
                {
                    // Any failure, including a missing key inside a site, returns false; sites
                    // already appended stay in lstSites.
                    trans.Abort();
                    return false;
                }
            }
        }

        /// <summary>
        /// Request to make a dictionary.
        /// </summary>
        /// <param name="lstSites">Collection of sites</param>
        /// <returns>A key-value pair list</returns>
        private static List<String> MakeDictionaryStruct(IList<Site> lstSites)
        {
            // The first four names are the fixed dictionary path; ClearDictionary only uses the
            // entries up to "SITES", so the site names appended after it are not read there.
            List<string> dicNameStruct = new List<string>();
            dicNameStruct.Add("PelreNor");
            dicNameStruct.Add("AEC");
            dicNameStruct.Add("FSR");
            dicNameStruct.Add("SITES");
            foreach (Site site in lstSites)
            {
                dicNameStruct.Add(site.Name);
            }
            return dicNameStruct;
        }

        /// <summary>
        /// Request to write in sites dictionary.
        /// </summary>
        /// <param name="dicToWrite">Dictionary to write</param>
        /// <param name="sDictName">Name of the site dictionary</param>
        /// <returns>true if the site dictionary is written</returns>
        private static bool WriteInSitesDictionary(Dictionary<string, TypedValue> dicToWrite, String sDictName)
        {
            // A separate transaction per call means each site's data is committed on its own.
            Database db = AcadApp.DocumentManager.MdiActiveDocument.Database;
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                try
                {
                    // The block table is opened for write because CreateExtensionDictionary may
                    // have to add a dictionary to it.
                    DBObject oDBObj = trans.GetObject(db.BlockTableId, OpenMode.ForWrite, false);

                    if (oDBObj.ExtensionDictionary.IsNull)
                    {
                        // making the dictionary in the database
                        oDBObj.CreateExtensionDictionary();
                    }
                    // The extension dictionary is opened for write so that CreateDictionary can
                    // add the first level to it.
                    DBDictionary dicProp = trans.GetObject(oDBObj.ExtensionDictionary, OpenMode.ForWrite, false) as DBDictionary;

                    DBDictionary dicCatBRAVAFEN = null;
                    DBDictionary dicCatAEC = null;
                    DBDictionary dicCatFSR = null;
                    DBDictionary dicCatSITES = null;
                    DBDictionary dicCatSite = null;
                    // Each level is created only when missing and then fetched again through
                    // GetAt, so the later code works the same whether the level was just created
                    // or already existed.
                    if (!dicProp.Contains("PelreNor"))
                    {
                        dicCatBRAVAFEN = CreateDictionary("PelreNor", trans, dicProp);
                    }
                    // Intermediate levels are opened for read; CreateDictionary upgrades a parent
                    // to write only when a child has to be added.
                    dicCatBRAVAFEN = trans.GetObject(dicProp.GetAt("PelreNor"), OpenMode.ForRead, false) as DBDictionary;
                    if (!dicCatBRAVAFEN.Contains("AEC"))
                    {
                        dicCatAEC = CreateDictionary("AEC", trans, dicCatBRAVAFEN);
                    }
                    dicCatAEC = trans.GetObject(dicCatBRAVAFEN.GetAt("AEC"), OpenMode.ForRead, false) as DBDictionary;
                    if (!dicCatAEC.Contains("FSR"))
                    {
                        dicCatFSR = CreateDictionary("FSR", trans, dicCatAEC);
                    }
                    dicCatFSR = trans.GetObject(dicCatAEC.GetAt("FSR"), OpenMode.ForRead, false) as DBDictionary;
                    if (!dicCatFSR.Contains("SITES"))
                    {
                        dicCatSITES = CreateDictionary("SITES", trans, dicCatFSR);
                    }
                    dicCatSITES = trans.GetObject(dicCatFSR.GetAt("SITES"), OpenMode.ForRead, false) as DBDictionary;
                    // For example, saving site "A" creates SITES/A the first time; later saves
                    // reuse that entry.
                    if (!dicCatSITES.Contains(sDictName))
                    {
                        dicCatSite = CreateDictionary(sDictName, trans, dicCatSITES);
                    }

                    // The site dictionary is opened for write because every pair below is stored
                    // into it with SetAt.
                    dicCatSite = trans.GetObject(dicCatSITES.GetAt(sDictName), OpenMode.ForWrite, false) as DBDictionary;
                    foreach (KeyValuePair<string, TypedValue> paire in dicToWrite)
                    {
                        // Each Xrecord holds a ResultBuffer with exactly one TypedValue, which is
                        // why GetData reads only element 0.
                        ResultBuffer rb = new ResultBuffer(paire.Value);
                        Xrecord x = new Xrecord();
                        x.Data = rb;
                        // SetAt replaces any existing Xrecord with the same key, so writing a key
                        // again overwrites its value.
                        dicCatSite.SetAt(paire.Key, x);
                        // Every new Xrecord must be registered with the transaction so it is
                        // committed together with the dictionary change.
                        trans.AddNewlyCreatedDBObject(x, true);
                    }

                    // Nothing written above is kept unless this Commit runs, so the site's data is
                    // saved as a whole or not at all.
                    trans.Commit();
                    return true;
                }
                catch (Exception e)
                {
                    // The abort discards every level and Xrecord created in this call.
                    trans.Abort();
                    return false;
                }
            }
        }

        /// <summary>
        /// Request to create a dictionnary.
        /// </summary>
        /// <param name="sDictName">Dictionnary name</param>
        /// <param name="trans">Transaction on the database</param>
        /// <param name="dicObject">Parent object where the construct would be added</param>
        /// <returns>The created dictionnary</returns>
        private static DBDictionary CreateDictionary(String sDictName, Transaction trans, DBDictionary dicObject)
        {
            // The new dictionary is added to the parent and registered with the transaction; the
            // caller commits it.
            DBDictionary ret = new DBDictionary();
            // Parents are usually opened for read by the callers, so they are upgraded to write
            // before SetAt.
            dicObject.UpgradeOpen();
            dicObject.SetAt(sDictName, ret);
            trans.AddNewlyCreatedDBObject(ret, true);
            return ret;
        }

        /// <summary>
        /// Request to clear a dictionnary.
        /// </summary>
        /// <param name="lstDictName">Dictionnary name</param>
        private static void ClearDictionary(List<String> lstDictName)
        {
            // Removes the SITES entry before a save so that sites deleted since the last save do
            // not remain in the drawing.
            Database db = AcadApp.DocumentManager.MdiActiveDocument.Database;
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                try
                {
                    // The block table is opened for write here, although the method only reads its
                    // extension dictionary reference.
                    DBObject oDBObj = trans.GetObject(db.BlockTableId, OpenMode.ForWrite, false);
                    // Returning inside the using block disposes the transaction without Commit, so
                    // nothing changes when no data was ever saved.
                    if (oDBObj.ExtensionDictionary.IsNull)
                    {
                        return;
                    }

                    // Starting at the extension dictionary, dicProp moves one level down on each
                    // step of the loop below.
                    DBDictionary dicProp = trans.GetObject(oDBObj.ExtensionDictionary, OpenMode.ForWrite, false) as DBDictionary;

                    DBDictionary dicIntermediate = new DBDictionary();
                    // With the list built by MakeDictionaryStruct for sites "A" and "B", the names
                    // are PelreNor, AEC, FSR, SITES, A, B, so this loop descends through
                    // PelreNor, AEC and FSR, and then "SITES" is removed from the
                    // dictionary reached at that point, together with every site under it.
                    int iSites = lstDictName.IndexOf("SITES");
                    // iSites is 3 for the list from MakeDictionaryStruct, since "SITES" is its
                    // fourth entry even if a site has that name.
                    for (int i = 0; i < iSites; i++)
                    {
                        if (dicProp.Contains(lstDictName[i]))
                        {
                            dicIntermediate = trans.GetObject(dicProp.GetAt(lstDictName[i]), OpenMode.ForWrite, false) as DBDictionary;
                        }
                        else
                        {
                            // If any level of the path is missing there is nothing to clear, and
                            // the transaction ends without commit.
                            return;
                        }
                        dicProp = dicIntermediate;
                    }
                    dicProp.UpgradeOpen();
                    // Only the SITES entry is removed from its parent; the path above it stays, so
                    // the following writes recreate only SITES and the site dictionaries.
                    dicProp.Remove(lstDictName[iSites]);

                    // Commit makes the removal permanent before any site is written again.
                    trans.Commit();
                }
                catch (Exception e)
                {
                    // Errors are swallowed after the abort, so saving goes on with whatever site
                    // data is already stored.
                    trans.Abort();
                }
            }
        }

        /// <summary>
        /// Request to retrieve the data.
        /// </summary>
        /// <param name="sDicName">Name of the dictionary</param>
        /// <param name="trans">Transaction associated to the dictionary</param>
        /// <param name="dicProp">Dictionary</param>
        /// <returns>The value of the data retrieves (Only the value, the key is in the sDicName parameter)</returns>
        private static TypedValue GetData(String sDicName, Transaction trans, DBDictionary dicProp)
        {
            // A missing key is not an error here: the caller receives a default TypedValue.
            if (dicProp.Contains(sDicName))
            {
                Xrecord xRec = trans.GetObject(dicProp.GetAt(sDicName), OpenMode.ForRead, false) as Xrecord;
                ResultBuffer rb = xRec.Data;
                TypedValue[] tvs = rb.AsArray();
                // Only the first TypedValue is returned, matching the single value
                // WriteInSitesDictionary puts in each Xrecord.
                return tvs[0];
            }
            // The default TypedValue has type code 0 and a null Value, which callers that unbox
            // the value cannot handle.
            return new TypedValue();
        }
    }
}
