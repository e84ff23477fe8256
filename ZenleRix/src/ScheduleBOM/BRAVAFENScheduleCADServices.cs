using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.GraphicsInterface;
using ZenleRix.ScheduleBOM.Model;
using ZenleRix.Dictionary;
using ZenleRix.Utils;
using System.Collections.Generic;
using ZenleRix.Properties;
using System.Linq;
using PELRIMEX.IO.File.Data;
using System.IO;
using System.Globalization;
using ZenleRix.Interface.ScheduleBOM.Data;
using System.Windows;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace ZenleRix.ScheduleBOM
{
    /// <summary>
    /// Provides methods that operate database entities from schedules and bills of materials.
    /// </summary>
    public class BRAVAFENScheduleCADServices : OFCCADServices
    {
        //Keys of the schedule dictionaries in the drawing database
        private const string KEY_DIC_SCHEDULE_FILTER            = "Filter";
        /// <summary>
        /// Each key names one typed-value array in a schedule's dictionary. SaveBOMDictionary
        /// writes them, loadScheduleData reads them, and the key lists in LoadSchedules and
        /// LoadScheduleByName decide which are fetched, so changing a value here stops drawings
        /// saved under the old value from loading that entry.
        /// </summary>
        private const string KEY_DIC_SCHEDULE_FIELD             = "Field";

        /// <summary>
        /// Category holds only the category name; ClassName holds name and inheritance pairs for
        /// that category's classes.
        /// </summary>
        private const string KEY_DIC_SCHEDULE_CATEGORY          = "Category";
        private const string KEY_DIC_SCHEDULE_CLASS_NAME        = "ClassName";
        /// <summary>
        /// EntitySel and EntityOrder are written only when the schedule has an Entities collection,
        /// and both are removed before every save, so a schedule without entities keeps no stale
        /// ids.
        /// </summary>
        private const string KEY_DIC_SCHEDULE_ENTITY_SEL        = "EntitySel";
        private const string KEY_DIC_SCHEDULE_ENTITY_ORDER      = "EntityOrder";
        private const string KEY_DIC_SCHEDULE_GROUP_BY          = "GroupBy";
        private const string KEY_DIC_SCHEDULE_GROUP_BY_TYPES    = "GroupByValues";
        private const string KEY_DIC_SCHEDULE_SORT_FIELDS       = "SortFields";
        private const string KEY_DIC_SCHEDULE_SORT_ORDER_TYPES  = "SortOrderTypes";
        /// <summary>
        /// TableId is written by the full save and also on its own by SaveTableId right after a
        /// table is placed.
        /// </summary>
        private const string KEY_DIC_SCHEDULE_TABLE_ID          = "TableId";
        private const string KEY_DIC_SCHEDULE_TABLE_STYLE       = "TableStyle";
        private const string KEY_DIC_SCHEDULE_AUTO_UPDATE       = "AutoUpdate";
        private const string KEY_DIC_SCHEDULE_IS_DEFAULT        = "IsDefault";
        /// <summary>
        /// SelectionType and Filter are stored as 16-bit integers and cast back to their enums on
        /// load.
        /// </summary>
        private const string KEY_DIC_SCHEDULE_SEL_TYPE          = "SelectionType";
        private const string KEY_DIC_SCHEDULE_GROUP_DEP         = "GroupDep";
        /// <summary>
        /// SelCorners holds two points, first corner then second, matching the order
        /// loadScheduleData reads them at indexes 0 and 1.
        /// </summary>
        private const string KEY_DIC_SCHEDULE_SEL_CORNERS       = "SelCorners";
        private const string KEY_DIC_SCHEDULE_USERHASDEFINEDNAME= "UserHasDefinedName";
        /// <summary>
        /// The keynote keys each hold one bool or text value, read back with Convert.ToBoolean or
        /// ToString.
        /// </summary>
        private const string KEY_DIC_SCHEDULE_KEYNOTE_VISIBLE   = "KeynoteVisible";
        private const string KEY_DIC_SCHEDULE_KEYNOTE_USE_LEADER = "KeynoteUseLeader";
        private const string KEY_DIC_SCHEDULE_KEYNOTE_COLOR     = "KeynoteColor";
        private const string KEY_DIC_SCHEDULE_KEYNOTE_TAG       = "KeynoteTag";
        private const string KEY_DIC_SCHEDULE_KEYNOTE_TEXT      = "KeynoteText";

        //Values to anotations
        private const string CONST_S_COLUMN_ITEMNUMBER          = "Item Nº";
        /// <summary>
        /// Text style that CreateTextStyle adds, with a fixed font and height, the first time the
        /// BOM table style is built.
        /// </summary>
        private const string CONST_S_TEXT_STYLE_BOM             = "BRAVAFEN_ELEC_TEXT_TABLE_BOM";
        /// <summary>
        /// Table style used for electrical MEP schedules; SetStyle and CreateDefaultSchedule create
        /// it on demand through CreateTableStyle.
        /// </summary>
        private const string CONST_S_TABLE_STYLE_BOM            = "BRAVAFEN_MEP_ELEC_BOM";
        /// <summary>
        /// Fallback table style applied when the requested style is missing and the electrical
        /// style does not apply.
        /// </summary>
        private const string CONST_S_TABLE_STYLE_STANDARD       = "Standard";

        //Delegates
        #region Delegates
        public delegate void SearchItems(ref OFCSchedule oSchedule, out List<OFCScheduleItem> lstItems);
        /// <summary>
        /// Called only by UpdateTable(schedule, tableId) to replace the schedule's Items before the
        /// table is rebuilt; when it is null that overload redraws from the data already on the
        /// schedule.
        /// </summary>
        public static SearchItems OnSearchItems;

        public delegate void FieldsFromCategory(List<String> lstClasses, out List<OFCScheduleField> lstFields);
        /// <summary>
        /// Used by CreateDefaultSchedule to turn the category's field classes into fields; when
        /// null, no fields are assigned from the category and the pre and post fields are not
        /// added.
        /// </summary>
        public static FieldsFromCategory DoFieldsFromCategory;

        public delegate void DirReport(ref string sDir);
        public static DirReport GetDirReport;

        public delegate void SearchGroupName(IntPtr ptrId, ref string sGroupName);
        /// <summary>
        /// Called for each entity found by the grouping SelectAllEntities, with the entity's
        /// OldIdPtr; the name left in the ref string becomes the dictionary key that groups the
        /// entity.
        /// </summary>
        public static SearchGroupName GetGroupName;

        public delegate void ReadEntitiesAssocArray(ObjectIdCollection lstSelectedEntities, ref ObjectIdCollection lstItems);
        /// <summary>
        /// Receives the selected ids and fills the second collection; a non-empty result replaces
        /// the plain selection as the return value, while an empty one leaves the plain selection
        /// in place.
        /// </summary>
        public static ReadEntitiesAssocArray OnReadEntitiesAssocArray;

        public delegate void CreatePELRIMEXProject(ObjectIdCollection colIds, out PELRIMEXProject objProject);
        public static CreatePELRIMEXProject OnCreatePELRIMEXProject;
        #endregion

        /// <summary>
        /// Selects entities for a schedule.
        /// </summary>
        /// <param name="oSchedule">The schedule whose classes are used to filter entities.</param>
        /// <returns>A list of entity ids.</returns>
        public static ObjectIdCollection SelectScheduleEntities(OFCSchedule oSchedule)
        {
            //Check
            if (oSchedule == null)
            {
                // A null schedule yields null rather than an empty collection, so callers must
                // check before using the result.
                return null;
            }

            //Update entities
            ObjectIdCollection lstOldEntities = oSchedule.Entities;
            // Copied so that the category classes and block references added below change only the
            // filter, never the schedule's own EntityClassNames.
            List<string> lstClassNames = new List<string>(oSchedule.EntityClassNames);
            ObjectIdCollection objAllEntities = null;

            //Verify if "Classes" is empty
            if (oSchedule.EntityClassNames.Count == 0)
            {
                // With no explicit classes, the filter falls back to the parent class names of the
                // schedule's category.
                lstClassNames.AddRange(ZenleRix.Interface.ScheduleBOM.Data.XMLDataReader.ParentEntityClassName(oSchedule.Category));
            }

            //Verify if exists blocks in name
            lstClassNames.Add("AcDbBlockReference");

            //Filter bravafen special entities
            SelectionFilter ssFilter = ZenleRix.Utils.OFCCADServices.getGenericClassFilter(lstClassNames);

            //Select entities
            PromptSelectionOptions options = new PromptSelectionOptions();
            // Prompts shown while the user adds entities to the pick set and while removing them
            // from it.
            options.MessageForAdding = Resources.dlgBomSelectItems;
            options.MessageForRemoval = Resources.dlgBomRemoveItems;
            // Interactive pick; the filter keeps the user from picking anything outside the class
            // list plus block references.
            PromptSelectionResult es = Application.DocumentManager.MdiActiveDocument.Editor.GetSelection(options, ssFilter);

            //Get entities
            if (es.Status == PromptStatus.Cancel)
            {
                // Cancelling keeps the schedule's previous entities, so pressing Esc never empties
                // an existing schedule; for a new default schedule this is the empty collection
                // CreateDefaultSchedule assigned beforehand.
                objAllEntities = lstOldEntities;
            }
            else if (es.Status == PromptStatus.OK || es.Value != null)
            {
                // A successful pick replaces the old set with the selected ids; when neither
                // branch applies, objAllEntities stays null and null is returned.
                objAllEntities = new ObjectIdCollection(es.Value.GetObjectIds());
            }

            //Checking selected entities
            ObjectIdCollection objSelectedEntities = new ObjectIdCollection();
            // The hook runs only when it is set and there is a collection to check.
            if (OnReadEntitiesAssocArray != null && objAllEntities != null)
            {
                // A fresh empty collection is passed by ref so the hook can fill it or replace it.
                OnReadEntitiesAssocArray(objAllEntities, ref objSelectedEntities);

                // Only a non-empty hook result wins; otherwise the unfiltered selection below is
                // returned.
                if (objSelectedEntities.Count > 0)
                {
                    return objSelectedEntities;
                }
            }

            //Return
            return objAllEntities;
        }

        /// <summary>
        /// Selects all bravafen entities.
        /// </summary>
        /// <param name="oSchedule"></param>
        /// <returns></returns>
        public static ObjectIdCollection SelectAllEntities(OFCSchedule oSchedule)
        {
            //Check
            if (oSchedule == null)
            {
                // Same null contract as the interactive selection: no schedule, no result.
                return null;
            }

            //Update entities
            List<string> lstClassNames = new List<string>(oSchedule.EntityClassNames);
            // Stays null unless SelectAll succeeds with a selection set.
            ObjectIdCollection objAllEntities = null;

            //Verify if "Classes" is empty
            if (oSchedule.EntityClassNames.Count == 0)
            {
                // An empty class list falls back to the category's parent classes, as in the
                // interactive selection.
                lstClassNames.AddRange(ZenleRix.Interface.ScheduleBOM.Data.XMLDataReader.ParentEntityClassName(oSchedule.Category));
            }

            //Verify if exists blocks in name
            lstClassNames.Add("AcDbBlockReference");

            //Filter bravafen special entities
            SelectionFilter ssFilter = ZenleRix.Utils.OFCCADServices.getGenericClassFilter(lstClassNames);

            //Select entities
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            // Any exception from the selection is printed to the command line, and the method
            // still goes on to the hook step and return.
            try
            {
                PromptSelectionResult es = null;
                // SelectAll scans the whole drawing with no user input, limited only by the class
                // filter.
                es = ed.SelectAll(ssFilter);
                // A non-OK status, such as nothing matching the filter, skips the copy and leaves
                // the result null.
                if (es.Status == PromptStatus.OK)
                {
                    SelectionSet set = es.Value;
                    if (set != null)
                    {
                        // The ids are copied one by one into a new collection owned by the caller.
                        objAllEntities = new ObjectIdCollection();
                        foreach (ObjectId id in es.Value.GetObjectIds())
                        {
                            objAllEntities.Add(id);
                        }
                    }
                    else
                    {
                        // An OK status without a selection set only prints a message; the result
                        // stays null.
                        ed.WriteMessage("\n" + Resources.dlgBomBadSelectionSet);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // The full exception text is printed; the result is whatever was built before the
                // failure.
                ed.WriteMessage(Environment.NewLine + ex.ToString());
            }

            //Checking selected entities
            ObjectIdCollection objSelectedEntities = new ObjectIdCollection();
            // Same hook step as the interactive selection: a non-empty result replaces the
            // selection.
            if (OnReadEntitiesAssocArray != null && objAllEntities != null)
            {
                OnReadEntitiesAssocArray(objAllEntities, ref objSelectedEntities);

                if (objSelectedEntities.Count > 0)
                {
                    return objSelectedEntities;
                }
            }

            //Return
            return objAllEntities;
        }

        /// <summary>
        /// Selects all bravafen entities and groups by "PELRIMEX_GROUP_NAME" dependance.
        /// </summary>
        /// <param name="objSchedule"></param>
        /// <param name="dicGroups"></param>
        public static void SelectAllEntities(OFCSchedule objSchedule, ref Dictionary<string, List<IntPtr>> dicGroups)
        {
            //Check
            if (objSchedule == null)
            {
                // A null schedule leaves dicGroups untouched.
                return;
            }

            //Update entities
            List<string> lstClassNames = new List<string>(objSchedule.EntityClassNames);

            //Verify if "Classes" is empty
            if (objSchedule.EntityClassNames.Count == 0)
            {
                // Unlike the other selection methods, block references are not added here, so only
                // the schedule's or category's classes are selected.
                lstClassNames.AddRange(ZenleRix.Interface.ScheduleBOM.Data.XMLDataReader.ParentEntityClassName(objSchedule.Category));
            }

            //Filter bravafen special entities
            SelectionFilter ssFilter = ZenleRix.Utils.OFCCADServices.getGenericClassFilter(lstClassNames);
            // Filled by SelectAll below, with no user prompt.
            PromptSelectionResult objPromptSelectionResult;

            //Select entities
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            objPromptSelectionResult = ed.SelectAll(ssFilter);

            //Get entities
            if (objPromptSelectionResult.Status != PromptStatus.Cancel)
            {
                // Errors while grouping are logged and printed; groups already added to dicGroups
                // stay.
                try
                {
                    // Proceeds when the status is OK or a value exists; otherwise the failing
                    // status is printed.
                    if (objPromptSelectionResult.Status == PromptStatus.OK || objPromptSelectionResult.Value != null)
                    {
                        string sGroupName;
                        List<IntPtr> lstOldIds;
                        // Each selected entity is filed under its group name by its OldIdPtr, the
                        // same pointer form that SetEntitiesByOldIds turns back into ids.
                        foreach (ObjectId objId in objPromptSelectionResult.Value.GetObjectIds())
                        {
                            // Checked per entity, so a missing hook shows one warning box for each
                            // selected entity and nothing is grouped.
                            if (GetGroupName != null)
                            {
                                // Reset before each call so a name from the previous entity cannot
                                // carry over if the hook leaves the string unchanged.
                                sGroupName = string.Empty;
                                GetGroupName(objId.OldIdPtr, ref sGroupName);

                                //Add it
                                if (dicGroups.ContainsKey(sGroupName))
                                {
                                    // dicGroups must be non-null; existing keys, including ones
                                    // from earlier calls, are extended rather than replaced. For
                                    // example two entities for which the hook returns the same
                                    // name end up in one list of two pointers.
                                    dicGroups[sGroupName].Add(objId.OldIdPtr);
                                }
                                else
                                {
                                    // The first entity of a new group starts its own list.
                                    lstOldIds = new List<IntPtr>();
                                    lstOldIds.Add(objId.OldIdPtr);
                                    dicGroups.Add(sGroupName, lstOldIds);
                                }
                            }
                            else
                            {
                                // Modal warning shown when the hook is missing.
                                MessageBox.Show("WARNING: the delegate BRAVAFENScheduleCADServices.GetGroupName is NULL. Please contact the support team at support@vendor.example", "System Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            }
                        }
                    }
                    else
                    {
                        // The failure status is formatted into the resource message.
                        ed.WriteMessage("\n" + string.Format(Resources.dlgBomSelecFail, objPromptSelectionResult.Status));
                    }
                }
                catch (System.Exception ex)
                {
                    // Exceptions are written to the service log with details and also reported on
                    // the command line.
                    PELRIMEX.Common.Interface.Services.ServiceLogger.LogMessage(string.Format("*** ERROR trying to select all entities to list in the Bill of Materials. See details below."));
                    PELRIMEX.Common.Interface.Services.ServiceLogger.LogError(ex);

                    ed.WriteMessage("\n" + string.Format(Resources.dlgBomSelecError, ex.Message));
                }
            }
            else
            {
                // A cancelled SelectAll only prints the status and adds nothing.
                ed.WriteMessage("\n" + string.Format(Resources.dlgBomSelectionCancelled, objPromptSelectionResult.Status));
            }
        }

        /// <summary>
        /// Selects entities by old ids.
        /// </summary>
        /// <param name="oSchedule"></param>
        /// <param name="lstOldIds"></param>
        public static void SetEntitiesByOldIds(OFCSchedule oSchedule, List<IntPtr> lstOldIds)
        {
            // Rebuilds ObjectIds from pointers in the same order and replaces the schedule's whole
            // entity set; it pairs with the pointer lists collected by the grouping
            // SelectAllEntities.
            ObjectIdCollection objEntities = new ObjectIdCollection();
            foreach (IntPtr ptr in lstOldIds)
            {
                // Each pointer is wrapped back into an ObjectId without any check that it refers
                // to a live object.
                ObjectId objId = new ObjectId(ptr);

                //Add it
                objEntities.Add(objId);
            }

            //Save it
            oSchedule.Entities = objEntities;
        }


        /// <summary>
        /// Selects entities defined in schedule object
        /// </summary>
        /// <param name="oSchedule">The schedule whose classes are used to filter entities.</param>
        /// <param name="bCrossing">True to use a crossing window.</param>
        /// <returns>A list of entity ids.</returns>
        public static ObjectIdCollection SelectScheduleEntities(ref OFCSchedule oSchedule, bool bCrossing)
        {
            //Check
            if (oSchedule == null)
            {
                // A null schedule returns null without prompting.
                return null;
            }

            //Update entities
            ObjectIdCollection lstOldEntities = oSchedule.Entities;
            // Copied so the category fallback below changes only the filter.
            List<string> lstClassNames = new List<string>(oSchedule.EntityClassNames);
            // Stays null unless the window selection succeeds; a non-OK status sets it to the
            // previous entities.
            ObjectIdCollection objAllEntities = null;

            //See if "Classes" is empty
            if (oSchedule.EntityClassNames.Count == 0)
            {
                // Category parent classes stand in for an empty class list; block references are
                // not added in this window variant.
                lstClassNames.AddRange(ZenleRix.Interface.ScheduleBOM.Data.XMLDataReader.ParentEntityClassName(oSchedule.Category));
            }
            
            //Filter bravafen special entities
            SelectionFilter ssFilter = ZenleRix.Utils.OFCCADServices.getGenericClassFilter(lstClassNames);

            //Select entities
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            // Exceptions are printed, and the method returns whatever was set before the failure.
            try
            {
                // The collector is disposed by the using block once the corners have been read.
                using (PointCollector pc = new PointCollector(PointCollector.Shape.Window))
                {
                    // Collect runs the point input; the code then reads points 0 and 1 as the
                    // window corners.
                    pc.Collect();

                    Point3dCollection selectCoord = pc.CollectedPoints;
                    PromptSelectionResult es = null;
                    // A crossing window also takes entities that only touch the window; a plain
                    // window takes only entities lying fully inside it.
                    if (bCrossing)
                    {
                        es = ed.SelectCrossingWindow(selectCoord[0], selectCoord[1], ssFilter);
                    }
                    else
                    {
                        es = ed.SelectWindow(selectCoord[0], selectCoord[1], ssFilter);
                    }
                    // Corners are stored before the status is checked, so even a failed selection
                    // records them for SelectScheduleEntitiesWithCorners to replay later.
                    oSchedule.Sel1stCorner = selectCoord[0];
                    oSchedule.Sel2ndCorner = selectCoord[1];
                    // An OK status copies the ids into the return value; oSchedule.Entities itself
                    // is not set here.
                    if (es.Status == PromptStatus.OK)
                    {
                        SelectionSet set = es.Value;
                        if (set != null)
                        {
                            objAllEntities = new ObjectIdCollection();
                            foreach (ObjectId id in es.Value.GetObjectIds())
                            {
                                objAllEntities.Add(id);
                            }
                        }
                        else
                        {
                            // An OK status without a selection set prints a message and returns
                            // null.
                            ed.WriteMessage("\n" + Resources.dlgBomBadSelectionSet);
                        }
                    }
                    else
                    {
                        // Any non-OK status keeps the previous entities and prints a message.
                        objAllEntities = lstOldEntities;
                        ed.WriteMessage("\n" + Resources.dlgBomCrossingFailed);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // The exception text is printed; the schedule keeps any corners already stored.
                ed.WriteMessage(Environment.NewLine + ex.ToString());
            }

            //Return
            return objAllEntities;
        }

        /// <summary>
        /// Selects entities saved in schedules corners
        /// </summary>
        /// <param name="oSchedule">The schedule with the saved corners.</param>
        /// <param name="bCrossing">True to use a crossing window.</param>
        /// <returns>A list of entity ids.</returns>
        public static ObjectIdCollection SelectScheduleEntitiesWithCorners(OFCSchedule oSchedule, bool bCrossing)
        {
            //Check
            if (oSchedule == null)
            {
                // A null schedule returns null without selecting.
                return null;
            }

            //Update entities
            List<string> lstClassNames = new List<string>(oSchedule.EntityClassNames);
            // Stays null on a failed selection; unlike the interactive window method there is no
            // fallback to the old entities.
            ObjectIdCollection objAllEntities = null;

            //See if "Classes" is empty
            if (oSchedule.EntityClassNames.Count == 0)
            {
                // An empty class list falls back to the category's parent classes; block
                // references are not added.
                lstClassNames.AddRange(ZenleRix.Interface.ScheduleBOM.Data.XMLDataReader.ParentEntityClassName(oSchedule.Category));
            }

            //Filter bravafen special entities
            SelectionFilter ssFilter = ZenleRix.Utils.OFCCADServices.getGenericClassFilter(lstClassNames);

            //Select entities
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            // Exceptions are printed and null, or the partial result, is returned.
            try
            {
                PromptSelectionResult es = null;
                if (bCrossing)
                {
                    // Replays the stored corners without user input, so the same area is selected
                    // again after entities move or are added.
                    es = ed.SelectCrossingWindow(oSchedule.Sel1stCorner, oSchedule.Sel2ndCorner, ssFilter);
                }
                else
                {
                    es = ed.SelectWindow(oSchedule.Sel1stCorner, oSchedule.Sel2ndCorner, ssFilter);
                }
                // Only an OK status yields ids; any other status returns null.
                if (es.Status == PromptStatus.OK)
                {
                    SelectionSet set = es.Value;
                    if (set != null)
                    {
                        objAllEntities = new ObjectIdCollection();
                        foreach (ObjectId id in es.Value.GetObjectIds())
                        {
                            objAllEntities.Add(id);
                        }
                    }
                    else
                    {
                        // An OK status without a selection set only prints a message.
                        ed.WriteMessage("\n" + Resources.dlgBomBadSelectionSet);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // The exception text is printed to the command line.
                ed.WriteMessage(Environment.NewLine + ex.ToString());
            }

            //Return
            return objAllEntities;
        }

        /// <summary>
        /// Load system tebles styles.
        /// </summary>
        /// <returns></returns>
        public static List<string> LoadAllTableStyles()
        {
            // Names come back in dictionary order; an empty list means the dictionary is empty or
            // the read failed.
            List<string> lstTableNames = new List<string>();
            Document oDocument = Application.DocumentManager.MdiActiveDocument;
            Database oDB = oDocument.Database;
            // Read-only transaction; it is never committed, which has no effect on the drawing for
            // reads.
            using (Transaction tr = oDocument.TransactionManager.StartTransaction())
            {
                try
                {
                    // The dictionary's entry keys are the table style names.
                    DBDictionary tstyleDict = (DBDictionary)tr.GetObject(oDB.TableStyleDictionaryId, OpenMode.ForRead);
                    foreach (DBDictionaryEntry entry in tstyleDict)
                    {
                        // Only the key is kept, not the style's object id.
                        lstTableNames.Add(entry.Key);
                    }
                }
                catch (System.Exception ex)
                {
                    // On failure the names read so far are still returned.
                    tr.Abort();
                }
            }

            return lstTableNames;
        }

        /// <summary>
        /// Set style to a table.
        /// </summary>
        /// <param name="tb"></param>
        public static void SetStyle(ref Table tb, string sTableStyleKey)
        {
            //Check
            if (string.IsNullOrEmpty(sTableStyleKey) || tb == null)
            {
                // A null table or empty key leaves the table as it is.
                return;
            }

            //Get document info
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;

            //Start transaction
            Transaction tr = doc.TransactionManager.StartTransaction();
            // When FormatTable calls this, the transaction here is nested inside the caller's, so
            // its changes take effect only when the outer transaction commits.
            if (tr != null)
            {
                try
                {
                    //Get table style dictionary
                    DBDictionary tstyleDict = (DBDictionary)tr.GetObject(db.TableStyleDictionaryId, OpenMode.ForRead);
                    // Order of preference: the requested style, then the electrical BOM style for
                    // electrical MEP (created first if missing), then Standard; if none applies
                    // the table keeps its current style.
                    if (tstyleDict.Contains(sTableStyleKey))
                    {
                        tb.TableStyle = tstyleDict.GetAt(sTableStyleKey);
                    }
                    else if (ZenleRix.Interface.ScheduleBOM.Service.ScheduleWizardService.IsMEPElectrical)
                    {
                        if (!tstyleDict.Contains(CONST_S_TABLE_STYLE_BOM))
                        {
                            // CreateTableStyle runs its own transaction and also makes the new
                            // style the database's current table style.
                            CreateTableStyle(CONST_S_TABLE_STYLE_BOM);
                        }
                        // The new style is looked up by name in the dictionary opened before it
                        // was created.
                        tb.TableStyle = tstyleDict.GetAt(CONST_S_TABLE_STYLE_BOM);
                    }
                    else if (tstyleDict.Contains(CONST_S_TABLE_STYLE_STANDARD))
                    {
                        // Standard is used only when it exists in this drawing.
                        tb.TableStyle = tstyleDict.GetAt(CONST_S_TABLE_STYLE_STANDARD);
                    }

                    //Comit transaction
                    tr.Commit();
                }
                catch (System.Exception ex)
                {
                    // A failure aborts this transaction and is not reported to the user.
                    tr.Abort();
                }
            }
        }


        /// <summary>
        /// Renames a placed table after its schedule: writes the new name into the merged title
        /// cell and renames the extension dictionary entry that links the table to its schedule
        /// dictionary; rows and columns are not rebuilt.
        /// </summary>
        public static void UpdateTable(OFCSchedule objSchedule, string sOldName)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                try
                {
                    // Opened for read and upgraded only once it is known to be a table; an id that
                    // is not a table just commits with no change.
                    Table objTable = tr.GetObject(objSchedule.TableId, OpenMode.ForRead) as Table;
                    if (objTable != null)
                    {
                        objTable.UpgradeOpen();
                        // Cell 0,0 is the title cell that FormatTable merges across the top row.
                        objTable.Cells[0, 0].TextString = objSchedule.Name;

                        // The extension dictionary carries one entry keyed by schedule name, as
                        // written by PositionTable or SetTableOwner.
                        DBDictionary objDicExtension = tr.GetObject(objTable.ExtensionDictionary, OpenMode.ForRead) as DBDictionary;
                        if (objDicExtension != null)
                        {
                            objDicExtension.UpgradeOpen();
                            // Renames the key in place, keeping the pointer to the schedule
                            // dictionary; for example an entry "Panel A" becomes "Panel B" when
                            // the schedule is renamed.
                            objDicExtension.SetName(sOldName, objSchedule.Name);
                        }
                    }

                    tr.Commit();
                }
                catch (System.Exception ex)
                {
                    // Any failure aborts the whole transaction, undoing the title change too.
                    tr.Abort();
                }
            }
        }


        /// <summary>
        /// Update a table.
        /// </summary>
        /// <param name="objSchedule"></param>
        public static void UpdateTable(OFCSchedule objSchedule)
        {
            //Check
            if ((objSchedule.TableId.IsNull) || (!objSchedule.TableId.IsValid))
            {
                // Returns when the schedule has no table id or the id is not valid.
                return;
            }

            //Initializes variables
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;

            // Not wrapped in using; it is committed or aborted explicitly below.
            Transaction tr = db.TransactionManager.StartTransaction();
            if (tr != null)
            {
                try
                {
                    //Save properties
                    Table objTable = tr.GetObject(objSchedule.TableId, OpenMode.ForRead) as Table;
                    // Widths are keyed by header text and read before the columns are deleted, so
                    // widths set by hand survive the rebuild for any column whose header text
                    // stays the same.
                    Dictionary<string, double> dicColumnsWidths = new Dictionary<string, double>();
                    GetColumnsWidths(objTable, ref dicColumnsWidths);

                    //Verify table
                    if (objTable != null)
                    {
                        //Get block
                        BlockTable bt = (BlockTable)tr.GetObject(doc.Database.BlockTableId, OpenMode.ForRead);

                        //Remove content
                        objTable.UpgradeOpen();
                        // Deleting count-1 columns from index 0 leaves a single column; SetSize in
                        // FormatTable then resizes the table to the needed column count.
                        if (objTable.Columns.Count > 1)
                        {
                            objTable.DeleteColumns(0, objTable.Columns.Count - 1);
                        }
                        // Rows likewise shrink to one before the content is rebuilt.
                        if (objTable.Rows.Count > 1)
                        {
                            objTable.DeleteRows(0, objTable.Rows.Count - 1);
                        }

                        //Update content
                        FormatTable(objSchedule, ref objTable, db, bt, dicColumnsWidths);

                        //Refresh table block
                        objTable.GenerateLayout();
                        // Regenerates the table's display block so the drawing shows the new
                        // contents.
                        objTable.RecomputeTableBlock(true);
                    }

                    // Commits the deletions and the new content together.
                    tr.Commit();
                }
                catch (System.Exception ex)
                {
                    // A failure aborts, so the old table contents remain.
                    tr.Abort();
                }
            }
        }

        /// <summary>
        /// Rebuilds the given table like UpdateTable(schedule), but first refreshes the schedule's
        /// items through the OnSearchItems hook; the id is not checked first, and a bad id ends in
        /// the abort path.
        /// </summary>
        public static void UpdateTable(OFCSchedule objSchedule, ObjectId objTableId)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                try
                {
                    //Get table
                    Table objTable = tr.GetObject(objTableId, OpenMode.ForRead) as Table;
                    
                    //Save properties
                    Dictionary<string, double> dicColumnsWidths = new Dictionary<string, double>();
                    // Same width capture by header text as the other rebuild, taken before any
                    // column is deleted.
                    GetColumnsWidths(objTable, ref dicColumnsWidths);

                    //See reference
                    if (OnSearchItems != null)
                    {
                        List<OFCScheduleItem> oItems = null;
                        // The schedule is passed by ref so the hook can replace it; the items it
                        // returns replace the old Items wholesale.
                        OnSearchItems(ref objSchedule, out oItems);

                        objSchedule.Items = oItems;
                    }


                    //Verify table
                    if (objTable != null)
                    {
                        //Get block
                        BlockTable bt = (BlockTable)tr.GetObject(doc.Database.BlockTableId, OpenMode.ForRead);

                        //Remove content
                        objTable.UpgradeOpen();
                        // Leaves a single column before FormatTable resizes the table.
                        if (objTable.Columns.Count > 1)
                        {
                            objTable.DeleteColumns(0, objTable.Columns.Count - 1);
                        }
                        // Leaves a single row before the content is rebuilt.
                        if (objTable.Rows.Count > 1)
                        {
                            objTable.DeleteRows(0, objTable.Rows.Count - 1);
                        }

                        //Update content
                        FormatTable(objSchedule, ref objTable, db, bt, dicColumnsWidths);

                        //Refresh table block
                        objTable.GenerateLayout();
                        // Regenerates the table's display block so the drawing shows the new
                        // contents.
                        objTable.RecomputeTableBlock(true);
                    }

                    tr.Commit();
                }
                catch (System.Exception ex)
                {
                    // A failure aborts, so the old table contents remain.
                    tr.Abort();
                }
            }
        }

        /// <summary>
        /// Places a table into the current drawing.
        /// </summary>
        /// <param name="objSchedule">The object with the data to generate a schedule list.</param>
        public static ObjectId PositionTable(OFCSchedule objSchedule)
        {
            //Initializes variables
            Document doc = Application.DocumentManager.MdiActiveDocument;
            // The table is placed in the active document's current space.
            Database db = doc.Database;
            Editor ed = doc.Editor;
            ObjectId tableId = ObjectId.Null;

            //See number os entities
            int iNumberOfGroups = objSchedule.NonHierarchicalGroups.Count;
            // More than 50 rows with auto-update on triggers a question; for example 51 groups
            // asks, 50 does not. Answering Yes turns auto-update off and saves that setting at
            // once, before any table exists.
            if (iNumberOfGroups > 50 && objSchedule.AutoUpdate)
            {
                MessageBoxResult resYesNo = MessageBox.Show(Properties.Resources.dlgBomAutoUpdateMsg, Properties.Resources.dlgBomAutoUpdate, MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (resYesNo == MessageBoxResult.Yes)
                {
                    objSchedule.AutoUpdate = false;
                    SaveBOMDictionary(objSchedule);
                }
            }

            // Any status other than OK, such as Esc, skips creation and returns ObjectId.Null.
            PromptPointResult res = ed.GetPoint("\n" + Properties.Resources.dlgBomTablePoint);

            //If point has been selected
            if (res.Status == PromptStatus.OK)
            {
                // Disposed by the using block below; an exception aborts it, so nothing is added
                // to the drawing.
                Transaction tr = doc.TransactionManager.StartTransaction();
                using (tr)
                {
                    try
                    {
                        //Get block
                        BlockTable bt = (BlockTable)tr.GetObject(doc.Database.BlockTableId, OpenMode.ForRead);

                        //Create the table and set its position
                        Table objTable = new Table();
                        // Widths are read from the freshly created table rather than from any
                        // earlier one, so FormatTable sizes the columns from their text; the
                        // database's current style is set next and may be replaced by SetStyle
                        // inside FormatTable.
                        Dictionary<string, double> dicColumnsWidths = new Dictionary<string, double>();
                        GetColumnsWidths(objTable, ref dicColumnsWidths);

                        //Set table style
                        objTable.TableStyle = db.Tablestyle;

                        //Set position
                        objTable.Position = res.Value;

                        //Update content
                        FormatTable(objSchedule, ref objTable, db, bt, dicColumnsWidths);

                        //Refresh table block
                        objTable.GenerateLayout();

                        //Add table                    
                        BlockTableRecord btr = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);
                        // The table goes into whichever space is current, model or a layout.
                        btr.AppendEntity(objTable);
                        // Registered with the transaction so it is committed or discarded with it.
                        tr.AddNewlyCreatedDBObject(objTable, true);

                        //Create a dictionary (DictionaryName) to save the objSchedule settings                        
                        ObjectId objDictId = ObjectId.Null;
                        // The back-link is written only when the schedule's dictionary already
                        // exists; otherwise the table gets no extension dictionary entry here.
                        if (BRAVAFENDictionaryUtils.FindScheduleObjectIdByName(objSchedule.Name, ref objDictId))
                        {
                            if (objTable.ExtensionDictionary.IsNull)
                            {
                                // The extension dictionary is created only when the table has
                                // none.
                                objTable.CreateExtensionDictionary();
                            }

                            DBDictionary dictScheduleName = tr.GetObject(objTable.ExtensionDictionary, OpenMode.ForWrite) as DBDictionary;

                            // A soft pointer to the schedule dictionary; SetTableOwner writes the
                            // same link later as a hard pointer.
                            ResultBuffer rbScheduleName = new ResultBuffer(new TypedValue((int)DxfCode.SoftPointerId, objDictId));
                            Xrecord xRecScheduleName = new Xrecord();
                            xRecScheduleName.Data = rbScheduleName;

                            //Save owner
                            dictScheduleName.SetAt(objSchedule.Name, xRecScheduleName);
                            // The xrecord is registered so it is committed with the table.
                            tr.AddNewlyCreatedDBObject(xRecScheduleName, true);
                        }
                        
                        //Get id
                        tableId = objTable.ObjectId;

                        //Save table id
                        SaveTableId(tableId, objSchedule.Name);

                        //Commit
                        tr.Commit();
                    }
                    catch (System.Exception ex)
                    {
                        // Any failure aborts, so neither the table nor its link is added.
                        tr.Abort();
                    }
                }
            }

            //Return
            return tableId;
        }

        /// <summary>
        /// Maps each column's header text (row 1) to its width. Header texts must be unique because
        /// Add throws on a repeated key; the callers catch that and abort their transaction.
        /// </summary>
        private static void GetColumnsWidths(Table tb, ref Dictionary<string, double> dicColumnsWidths)
        {            
            for (int i = 0; i < tb.Columns.Count; i++)
            {
                //Add store width
                double dWidth = tb.Columns[i].Width;

                //Add store width
                string sField = tb.Cells[1, i].TextString;
                // The header text is the key FormatTable later looks up for each column.
                dicColumnsWidths.Add(sField, dWidth);
            }            
        }

        /// <summary>
        /// Lays out a title row 0 holding the schedule name merged across all columns, a header row
        /// 1 with each field's ShowName, and one data row per non-hierarchical group from row 2 on.
        /// A column takes its saved width when its header matches the width map; otherwise it grows
        /// with text length.
        /// </summary>
        private static Table FormatTable(OFCSchedule objSchedule, ref Table tb, Database db, BlockTable bt, Dictionary<string, double> dicColumnsWidths)
        {

            //Get columns and rows number
            string sName = objSchedule.Name;
            // Name of the preview field, used below to find the column that shows block images.
            string sBlockPreviewName = OFCScheduleField.CreateBlockPreviewField().Name;
            // Two extra rows for title and header; for example 3 groups give 5 rows.
            int iRows = objSchedule.NonHierarchicalGroups.Count + 2;
            // Only fields that can be positioned count as columns.
            int iColumns = objSchedule.NonHierarchicalGroupFields.FindAll(x => { return x.CanPosition; }).Count;

            //Get units
            UnitsValue units = Application.DocumentManager.MdiActiveDocument.Database.Insunits;

            //Configure table
            tb.SetSize(iRows, iColumns);
            // Divisor for drawing units: 10 for meters, 5 for centimeters, 1 for every other unit.
            double dMeterFactor = 1;

            if (units == UnitsValue.Meters)
            {
                dMeterFactor = 10;
            }
            else if (units == UnitsValue.Centimeters)
            {
                dMeterFactor = 5;
            }

            // Base sizes before content: with divisor 1 a row height of 1.6 and column width of
            // 10; in meters 0.16 and 1.0; in centimeters 0.32 and 2.0.
            tb.SetRowHeight(1.6 / dMeterFactor);
            tb.SetColumnWidth(10 / dMeterFactor);

            //Configure style
            if (!string.IsNullOrEmpty(objSchedule.TableStyleKey))
            {
                // Applied after sizing and only when the schedule names a style; otherwise the
                // table keeps the style the caller set.
                SetStyle(ref tb, objSchedule.TableStyleKey);
            }

            //Add content            
            string[,] arrScheduleData = new string[iRows, iColumns];

            //Add header data
            arrScheduleData[0, 0] = sName;

            //Add field data
            for (int col = 0; col < iColumns; col++)
            {
                // Header texts; these are what GetColumnsWidths reads back as keys on the next
                // rebuild.
                arrScheduleData[1, col] = objSchedule.NonHierarchicalGroupFields[col].ShowName;
            }

            //Set Header
            tb.MergeCells(CellRange.Create(tb, 0, 0, 0, iColumns - 1));
            // The title goes into the merged cell, so it spans the full table width.
            tb.Cells[0, 0].TextString = arrScheduleData[0, 0];
            // The title is centered across the merged row.
            tb.Cells[0, 0].Alignment = CellAlignment.MiddleCenter;

            //Set Fields
            for (int j = 0; j < iColumns; j++)
            {
                // Each header is written before its width is decided, since the saved width is
                // looked up by this text.
                tb.Cells[1, j].TextString = arrScheduleData[1, j];
                tb.Cells[1, j].Alignment = CellAlignment.MiddleCenter;

                //Verify if column has cell preview
                if (dicColumnsWidths.ContainsKey(tb.Cells[1, j].TextString))
                {
                    // A saved width wins and skips the text-based growth.
                    tb.Columns[j].Width = dicColumnsWidths[tb.Cells[1, j].TextString];
                    continue;
                }

                // The width grows to text length divided by the divisor when that exceeds the
                // current width and stays under 150/divisor. For example with divisor 1 and width
                // 10, a 19-character header makes the width 19, while a 200-character one leaves
                // it at 10.
                if ((tb.Cells[1, j].TextString.Length / dMeterFactor > tb.Columns[j].Width) && (tb.Cells[1, j].TextString.Length / dMeterFactor < 150 / dMeterFactor))
                {
                    // Each header can only widen its column, never narrow it.
                    tb.Columns[j].Width = tb.Cells[1, j].TextString.Length / dMeterFactor;
                }


            }

            //Add datas            
            for (int i = 2; i < iRows; i++)
            {
                // Each data row is filled cell by cell from the group at index i-2.
                for (int j = 0; j < iColumns; j++)
                {
                    //Add item values
                    if (objSchedule.NonHierarchicalGroups[i - 2].FieldsAndValues.Contains(objSchedule.NonHierarchicalGroupFields[j].Name))
                    {
                        // The "Qt.Factor" column shows the group's QtFactorView instead of its
                        // stored value.
                        if (objSchedule.NonHierarchicalGroupFields[j].Name.CompareTo("Qt.Factor") == 0)
                            arrScheduleData[i, j] = objSchedule.NonHierarchicalGroups[i - 2].QtFactorView;
                        else
                            arrScheduleData[i, j] = objSchedule.NonHierarchicalGroups[i - 2].FieldsAndValues[objSchedule.NonHierarchicalGroupFields[j].Name].ToString();
                    }
                    else
                    {
                        //Add default values
                        arrScheduleData[i, j] = string.Empty;
                    }

                    // The text is written before the width check so the check reads the final cell
                    // text.
                    tb.Cells[i, j].TextString = arrScheduleData[i, j];
                    // Data cells are centered like the headers.
                    tb.Cells[i, j].Alignment = CellAlignment.MiddleCenter;

                    //Verify if column has cell preview
                    if (dicColumnsWidths.ContainsKey(tb.Cells[1, j].TextString))
                    {
                        // A saved width also overrides growth for data rows.
                        tb.Columns[j].Width = dicColumnsWidths[tb.Cells[1, j].TextString];
                        continue;
                    }

                    // Data cells widen their column by the same rule as headers, so the widest
                    // text under the cap decides the width.
                    if ((tb.Cells[i, j].TextString.Length / dMeterFactor > tb.Columns[j].Width) && (tb.Cells[i, j].TextString.Length / dMeterFactor < 150 / dMeterFactor))
                    {
                        // Growth never shrinks a column already widened by an earlier row.
                        tb.Columns[j].Width = tb.Cells[i, j].TextString.Length / dMeterFactor;
                    }
                }

                //Set value cells
                int iBlockPrevIndex = -1;
                // Index of the preview column by case-insensitive name match, or -1 when the
                // schedule has no preview field; the lookup is repeated for every row with the
                // same result.
                iBlockPrevIndex = objSchedule.NonHierarchicalGroupFields.IndexOf(objSchedule.NonHierarchicalGroupFields.Find(x => { return x.Name.Equals(sBlockPreviewName, StringComparison.CurrentCultureIgnoreCase); }));
                if (iBlockPrevIndex >= 0)
                {
                    // Handle of the block to preview, stored on the group as a hexadecimal string.
                    string sBlRecHandle = objSchedule.NonHierarchicalGroups[i - 2].HandleBlockId;
                    if (!string.IsNullOrEmpty(sBlRecHandle))
                    {
                        // A handle not present in the database gives ObjectId.Null, which fails
                        // the block table check below.
                        ObjectId objBlId = GetObjectId(db, sBlRecHandle);
                        // Only ids of block table records in this drawing's block table are shown,
                        // so the cell never points at another object type.
                        if (bt.Has(objBlId))
                        {
                            // The cell displays the block instead of text.
                            tb.Cells[i, iBlockPrevIndex].BlockTableRecordId = objBlId;
                        }
                    }
                }
            }

            //Return
            return tb;
        }

        /// <summary>
        /// Gets an object id from a hexadecimal handle.
        /// </summary>
        /// <param name="db"></param>
        /// <param name="handle"></param>
        /// <returns></returns>
        public static ObjectId GetObjectId(Database db, string handle)
        {
            //Convert string to handle
            Handle dwgHandle = new Handle(long.Parse(handle, NumberStyles.AllowHexSpecifier));

            //Verify if exists
            ObjectId objID = ObjectId.Null;
            // The handle text is parsed as hex without a 0x prefix, so "1F4" becomes handle 500
            // and non-hex text throws; when the handle is not in the database TryGetObjectId
            // leaves ObjectId.Null, which is then returned.
            db.TryGetObjectId(dwgHandle, out objID);

            //Return
            return objID;
        }

        /// <summary>
        /// Remove table block
        /// </summary>
        /// <param name="tableId"></param>
        public static void RemoveTable(ObjectId tableId)
        {
            // Works on the active document only.
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // The using block disposes the transaction whether or not it was committed.
            using (Transaction tr = doc.TransactionManager.StartTransaction())
            {
                try
                {
                    //Verify if table ids is associated to a dictionary
                    Table objTable = tr.GetObject(tableId, OpenMode.ForWrite) as Table;
                    // Ids that are not tables are skipped without a commit, and disposing the
                    // uncommitted transaction leaves the drawing unchanged.
                    if (objTable != null)
                    {
                        // Erasing removes only the table; the schedule dictionary's TableId entry
                        // is left as it was.
                        objTable.Erase();
                        tr.Commit();
                    }
                }
                catch (System.Exception e)
                {
                    // A failure aborts and is not reported.
                    tr.Abort();
                }
            }
        }

        /// <summary>
        /// Save a table id
        /// </summary>
        /// <param name="tableId"></param>
        /// <param name="DictName">Dictionary Name</param>
        public static void SaveTableId(ObjectId tableId, string DictName)
        {
            // Writes a dictionary holding only the TableId key, encoded as a soft pointer the same
            // way the full save encodes it.
            BRAVAFENDictionaryUtils.WriteScheduleDictionary(new Dictionary<string, TypedValue[]>()
                {
                    { KEY_DIC_SCHEDULE_TABLE_ID, getTableIdTypeValues(tableId) }
                }, DictName);
        }

        /// <summary>
        /// Create table style.
        /// </summary>
        /// <param name="styleName"></param>
        public static bool CreateTableStyle(string styleName)
        {
            // Stays false when the style already exists, so the return value tells whether this
            // call created it.
            bool bRet = false;

            //Get document
            Document oDocument = Application.DocumentManager.MdiActiveDocument;
            Database db = oDocument.Database;
            Editor ed = oDocument.Editor;
            ObjectId myTableStyleId = ObjectId.Null;
            // All style changes happen inside one transaction that is always committed.
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // The table style dictionary is read to check for an existing name.
                DBDictionary tsDict = (DBDictionary)tr.GetObject(db.TableStyleDictionaryId, OpenMode.ForRead);
                // An existing style is left unchanged, and the transaction commits with no edits.
                if (!tsDict.Contains(styleName))
                {
                    // The database's current table style is cloned so the new style starts from
                    // its settings.
                    TableStyle curTableStyle = tr.GetObject(db.Tablestyle, OpenMode.ForRead) as TableStyle;

                    //Clone table style
                    TableStyle myTableStyle = curTableStyle.Clone() as TableStyle;

                    //Create custom text style
                    ObjectId idTextStyleNormal = CreateTextStyle(db, tr, CONST_S_TEXT_STYLE_BOM, false);

                    //Set title                    
                    myTableStyle.SetAlignment(CellAlignment.MiddleCenter, (int)RowType.TitleRow);
                    // "_TITLE", "_HEADER" and "_DATA" are the table style's built-in cell style
                    // names; title margins are 0.1 left and 0.4 top.
                    myTableStyle.SetMargin(CellMargins.Left, 0.1, "_TITLE");
                    myTableStyle.SetMargin(CellMargins.Top, 0.4, "_TITLE");
                    // The text style id is valid only when CreateTextStyle has just created it; if
                    // the text style already existed it returns ObjectId.Null and these rows keep
                    // the cloned text style.
                    if (idTextStyleNormal.IsValid)
                    {
                        myTableStyle.SetTextStyle(idTextStyleNormal, (int)RowType.TitleRow);
                    }

                    //Set header                    
                    myTableStyle.SetAlignment(CellAlignment.MiddleCenter, (int)RowType.HeaderRow);
                    // Header rows use a smaller top margin than the title, 0.25 against 0.4.
                    myTableStyle.SetMargin(CellMargins.Left, 0.1, "_HEADER");
                    myTableStyle.SetMargin(CellMargins.Top, 0.25, "_HEADER");
                    if (idTextStyleNormal.IsValid)
                    {
                        myTableStyle.SetTextStyle(idTextStyleNormal, (int)RowType.HeaderRow);
                    }

                    //Set data
                    myTableStyle.SetAlignment(CellAlignment.MiddleCenter, (int)RowType.DataRow);
                    // Data rows get the smallest top margin, 0.15.
                    myTableStyle.SetMargin(CellMargins.Left, 0.1, "_DATA");
                    myTableStyle.SetMargin(CellMargins.Top, 0.15, "_DATA");
                    if (idTextStyleNormal.IsValid)
                    {
                        myTableStyle.SetTextStyle(idTextStyleNormal, (int)RowType.DataRow);
                    }

                    // Add table style to database
                    myTableStyleId = myTableStyle.PostTableStyleToDatabase(db, styleName);

                    //Add table to transaction
                    tr.AddNewlyCreatedDBObject(myTableStyle, true);

                    //Set current
                    db.Tablestyle = myTableStyleId;

                    // Reached only after the style was posted, registered and made current.
                    bRet = true;
                }

                // Commits on both paths, created or not.
                tr.Commit();
            }

            // True only for a newly created style.
            return bRet;
        }

        /// <summary>
        /// Create a text style.
        /// </summary>
        /// <param name="db"></param>
        /// <param name="tr"></param>
        /// <param name="sTextStyleName"></param>
        /// <param name="bSetAsCurrent"></param>
        /// <returns></returns>
        private static ObjectId CreateTextStyle(Database db, Transaction tr, string sTextStyleName, bool bSetAsCurrent)
        {
            // Fixed font and height for the BOM text style.
            string fontName = "Arial";
            double textSize = 0.2;

            //Obtain text style table
            TextStyleTable textStyleTable = tr.GetObject(db.TextStyleTableId, OpenMode.ForWrite, false) as TextStyleTable;
            // Remains null when the style already exists, which tells the caller nothing was
            // created.
            ObjectId textStyleTableRecordId = ObjectId.Null;
            // An existing style of this name is left as it is, whatever font it has.
            if (!textStyleTable.Has(sTextStyleName))
            {
                // The record is added to the table before its font and size are set; those
                // properties are filled on the open record afterwards.
                TextStyleTableRecord textRec = new TextStyleTableRecord();

                //Add name
                textRec.Name = sTextStyleName;

                //Add table
                textStyleTableRecordId = textStyleTable.Add(textRec);

                //Add font
                FontDescriptor fontDesc = new FontDescriptor(fontName, false, false, 0, 0);
                // Regular weight, not italic, default character set and pitch.
                textRec.Font = fontDesc;

                //Add size
                textRec.TextSize = textSize;

                // Registered so it is committed with the caller's transaction.
                tr.AddNewlyCreatedDBObject(textRec, true);

                // CreateTableStyle passes false, so the current text style is left alone there.
                if (bSetAsCurrent)
                {
                    db.Textstyle = textRec.ObjectId;
                }
            }

            //Return
            return textStyleTableRecordId;
        }

        /// <summary>
        /// Rename dictionary name.
        /// </summary>
        /// <param name="sOldName"></param>
        /// <param name="sNewName"></param>
        public static void RenameDictionary(string sOldName, string sNewName)
        {
            // Renames only when the dictionary exists and loads into a schedule; the loaded
            // schedule serves only as that check.
            if (HasDictionary(sOldName))
            {
                // LoadScheduleByName indexes by name, so the HasDictionary check keeps it from
                // being called for a missing name.
                OFCSchedule objItem = LoadScheduleByName(sOldName);
                if (objItem != null)
                {
                    // The rename result is not returned to the caller.
                    RenameBOMDictionary(sOldName, sNewName);
                }
            }
        }

        /// <summary>
        /// Save a object in bom dictionary.
        /// </summary>
        /// <param name="objSchedule"></param>
        public static void SaveBOMDictionary(OFCSchedule objSchedule)
        {
            // One entry per key; each value is the typed-value array built by the matching helper
            // below.
            Dictionary<string, TypedValue[]> dicScheduleContent = new Dictionary<string, TypedValue[]>();
            dicScheduleContent.Add(KEY_DIC_SCHEDULE_FILTER, getFilterTypeValues(objSchedule));
            dicScheduleContent.Add(KEY_DIC_SCHEDULE_FIELD, getFieldTypeValues(objSchedule));
            dicScheduleContent.Add(KEY_DIC_SCHEDULE_CATEGORY, getCategoryTypeValues(objSchedule));
            dicScheduleContent.Add(KEY_DIC_SCHEDULE_CLASS_NAME, getClassNameTypeValues(objSchedule));
            // Entity ids and their order are saved only when the schedule has an Entities
            // collection.
            if (objSchedule.Entities != null)
            {
                dicScheduleContent.Add(KEY_DIC_SCHEDULE_ENTITY_SEL, getEntitySelTypeValues(objSchedule));
            }
            if (objSchedule.Entities != null)
            {
                dicScheduleContent.Add(KEY_DIC_SCHEDULE_ENTITY_ORDER, getEntityOrderTypeValues(objSchedule));
            }
            dicScheduleContent.Add(KEY_DIC_SCHEDULE_GROUP_BY, getGroupByTypeValues(objSchedule));
            dicScheduleContent.Add(KEY_DIC_SCHEDULE_GROUP_BY_TYPES, getGroupByTypesTypeValues(objSchedule));
            dicScheduleContent.Add(KEY_DIC_SCHEDULE_SORT_FIELDS, getSortFieldsTypeValues(objSchedule));
            dicScheduleContent.Add(KEY_DIC_SCHEDULE_SORT_ORDER_TYPES, getSortOrderTypesTypeValues(objSchedule));
            // The table style key is written only when one is set.
            if (objSchedule.TableStyleKey != null)
            {
                dicScheduleContent.Add(KEY_DIC_SCHEDULE_TABLE_STYLE, getTableStyleSelTypeValues(objSchedule));
            }

            ObjectId objId = objSchedule.TableId;
            // A null table id writes no TableId entry, and the removal below clears any older one.
            if (!objId.IsNull)
            {
                dicScheduleContent.Add(KEY_DIC_SCHEDULE_TABLE_ID, getTableIdTypeValues(objSchedule.TableId));
            }
            
            // Flags and keynote values are always written, so they overwrite the stored ones on
            // every save.
            dicScheduleContent.Add(KEY_DIC_SCHEDULE_AUTO_UPDATE, getAutoUpdateTypeValues(objSchedule.AutoUpdate));
            dicScheduleContent.Add(KEY_DIC_SCHEDULE_IS_DEFAULT, getIsDefaultTypeValues(objSchedule.IsDefault));
            dicScheduleContent.Add(KEY_DIC_SCHEDULE_SEL_TYPE, getSelectionTypeValues(objSchedule));
            dicScheduleContent.Add(KEY_DIC_SCHEDULE_GROUP_DEP, getGroupDepTypeValues(objSchedule));
            dicScheduleContent.Add(KEY_DIC_SCHEDULE_SEL_CORNERS, getCornersTypeValues(objSchedule));
            dicScheduleContent.Add(KEY_DIC_SCHEDULE_USERHASDEFINEDNAME, getUserHasDefinedNameTypeValues(objSchedule.UserHasDefinedName));
            dicScheduleContent.Add(KEY_DIC_SCHEDULE_KEYNOTE_VISIBLE, getBoolTypeValues(objSchedule.KeynoteVisible));
            dicScheduleContent.Add(KEY_DIC_SCHEDULE_KEYNOTE_USE_LEADER, getBoolTypeValues(objSchedule.UseLeaderInKeynote));
            dicScheduleContent.Add(KEY_DIC_SCHEDULE_KEYNOTE_COLOR, getTextTypeValues(objSchedule.KeynoteColor));
            dicScheduleContent.Add(KEY_DIC_SCHEDULE_KEYNOTE_TAG, getTextTypeValues(objSchedule.KeynoteTagName));
            dicScheduleContent.Add(KEY_DIC_SCHEDULE_KEYNOTE_TEXT, getTextTypeValues(objSchedule.KeynoteText));

            // Optional keys are removed first so an entry left out of this save does not survive
            // from an earlier one; for example a schedule whose TableId is now null loses its
            // stored id.
            BRAVAFENDictionaryUtils.RemoveScheduleDictionaryKey(objSchedule.Name, KEY_DIC_SCHEDULE_ENTITY_SEL);
            BRAVAFENDictionaryUtils.RemoveScheduleDictionaryKey(objSchedule.Name, KEY_DIC_SCHEDULE_ENTITY_ORDER);
            BRAVAFENDictionaryUtils.RemoveScheduleDictionaryKey(objSchedule.Name, KEY_DIC_SCHEDULE_TABLE_STYLE);
            BRAVAFENDictionaryUtils.RemoveScheduleDictionaryKey(objSchedule.Name, KEY_DIC_SCHEDULE_TABLE_ID);
            // All collected keys are written under the schedule's name.
            BRAVAFENDictionaryUtils.WriteScheduleDictionary(dicScheduleContent, objSchedule.Name);


            //Set table dictionary owner
            ObjectId objDict = ObjectId.Null;
            // When the schedule has a table and its dictionary can be found, the table's extension
            // dictionary is rewritten to point at it.
            if (!objSchedule.TableId.IsNull && BRAVAFENDictionaryUtils.FindScheduleObjectIdByName(objSchedule.Name, ref objDict))
            {
                SetTableOwner(objSchedule.Name, objSchedule.TableId, objDict);
            }
        }

        /// <summary>
        /// Replaces the table's back-link with one entry keyed by the schedule name, holding a hard
        /// pointer to the schedule dictionary.
        /// </summary>
        private static void SetTableOwner(string sScheduleName, ObjectId oTableId, ObjectId dictOwnerId)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            using (Transaction tr = doc.TransactionManager.StartTransaction())
            {
                try
                {
                    Table tbSchedule = tr.GetObject(oTableId, OpenMode.ForWrite) as Table;
                    // The extension dictionary is created on first use.
                    if (tbSchedule.ExtensionDictionary.IsNull)
                    {
                        tbSchedule.CreateExtensionDictionary();
                    }

                    DBDictionary dict = tr.GetObject(tbSchedule.ExtensionDictionary, OpenMode.ForWrite) as DBDictionary;

                    // Only the first entry is removed, and the loop exits before enumeration
                    // continues; since each link is written as a single entry, this drops the
                    // previous link, for example an entry saved as "Old" before the new name is
                    // added.
                    foreach (DBDictionaryEntry entry in dict)
                    {
                        dict.Remove(entry.Key);
                        break;
                    }

                    Xrecord xRecScheduleName = new Xrecord();
                    // A hard pointer here, where PositionTable uses a soft pointer for the same
                    // link.
                    ResultBuffer rbScheduleName = new ResultBuffer(new TypedValue((int)DxfCode.HardPointerId, dictOwnerId));
                    xRecScheduleName.Data = rbScheduleName;

                    // The entry key is the schedule name, which GetScheduleNameByTableId reads
                    // back as the first key.
                    dict.SetAt(sScheduleName, xRecScheduleName);
                    tr.AddNewlyCreatedDBObject(xRecScheduleName, true);

                    // Commits the removal and the new link together.
                    tr.Commit();
                }
                catch (System.Exception ex)
                {
                    // A failure aborts both the removal and the new link.
                    tr.Abort();
                }
            }
        }

        /// <summary>
        /// Get type values to filter.
        /// </summary>
        /// <param name="objSchedule"></param>
        /// <returns></returns>
        private static TypedValue[] getFilterTypeValues(OFCSchedule objSchedule)
        {
            // The filter is stored as a 16-bit integer; loadScheduleData unboxes it as Int16
            // before casting back to the enum.
            TypedValue[] values = new TypedValue[] { 
                new TypedValue((int)DxfCode.Int16, objSchedule.ScheduleProductFilter) 
            };
            return values;
        }

        /// <summary>
        /// Get type values to selection type.
        /// </summary>
        /// <param name="objSchedule"></param>
        /// <returns></returns>
        private static TypedValue[] getSelectionTypeValues(OFCSchedule objSchedule)
        {
            // Same Int16 encoding for the selection type.
            TypedValue[] values = new TypedValue[] { 
                new TypedValue((int)DxfCode.Int16, objSchedule.SelectionType) 
            };
            return values;
        }

        /// <summary>
        /// Get type values to fields.
        /// </summary>
        /// <param name="objSchedule"></param>
        /// <returns></returns>
        private static TypedValue[] getFieldTypeValues(OFCSchedule objSchedule)
        {
            // Field names in order; on load, names matching the item, quantity or preview fields
            // are rebuilt from their factory methods.
            TypedValue[] values = new TypedValue[objSchedule.Fields.Count];
            for (int i = 0; i < objSchedule.Fields.Count; i++)
            {
                values[i] = new TypedValue((int)DxfCode.Text, objSchedule.Fields[i].Name);
            }
            return values;
        }

        /// <summary>
        /// Get type values to category.
        /// </summary>
        /// <param name="objSchedule"></param>
        /// <returns></returns>
        private static TypedValue[] getCategoryTypeValues(OFCSchedule objSchedule)
        {
            // Only the category name is stored; loading passes it through the culture service's
            // GetCategoryName.
            TypedValue[] values = new TypedValue[] { 
                new TypedValue((int)DxfCode.Text, objSchedule.Category.Name)
            };
            return values;
        }

        /// <summary>
        /// Get type values to classes (and inherit values).
        /// </summary>
        /// <param name="objSchedule"></param>
        /// <returns></returns>
        private static TypedValue[] getClassNameTypeValues(OFCSchedule objSchedule)
        {
            // Two entries per class, name then inheritance type; for example 3 classes give 6
            // values, and the loader reads Length/2 pairs.
            TypedValue[] values = new TypedValue[objSchedule.Category.Classes.Count * 2];
            for (int i = 0; i < objSchedule.Category.Classes.Count; i++)
            {
                values[i * 2] = new TypedValue((int)DxfCode.Text, objSchedule.Category.Classes[i].Name);
                values[(i * 2) + 1] = new TypedValue((int)DxfCode.Int16, objSchedule.Category.Classes[i].InheritType);
            }
            return values;
        }

        /// <summary>
        /// Type value to entity selections.
        /// </summary>
        /// <param name="objSchedule"></param>
        /// <returns></returns>
        private static TypedValue[] getEntitySelTypeValues(OFCSchedule objSchedule)
        {
            // Null and invalid ids are skipped, so this array can be shorter than Entities.
            List<TypedValue> lstTypeValues = new List<TypedValue>();
            
            for (int i = 0; i < objSchedule.Entities.Count; i++)
            {
                ObjectId objId = objSchedule.Entities[i];

                if (!objId.IsNull)
                {
                    if (objSchedule.Entities[i].IsValid)
                    {
                        // Soft pointers, which the loader casts straight back to ObjectIds.
                        lstTypeValues.Add(new TypedValue((int)DxfCode.SoftPointerId, objSchedule.Entities[i]));
                    }
                }
            }

            //Return
            return lstTypeValues.ToArray();
        }

        /// <summary>
        /// Get type values to entity order.
        /// </summary>
        /// <param name="objSchedule"></param>
        /// <returns></returns>
        private static TypedValue[] getEntityOrderTypeValues(OFCSchedule objSchedule)
        {
            //Init values
            TypedValue[] values = new TypedValue[objSchedule.Entities.Count];
            // Any field with GroupBy set switches the lookup to the grouped rows.
            bool bHasGroupFields = objSchedule.GroupFields.Where(x => { return x.GroupBy == true; }).Count() > 0;

            //Geth order save value of each iten.
            for (int i = 0; i < objSchedule.Entities.Count; i++)
            {
                // -1 means no number has been found for this entity yet.
                int iIndexOf = -1;
                if (!bHasGroupFields)
                {
                    // Ungrouped: the matching item's "Item Nº" value is used when present,
                    // otherwise the entity's position in Entities.
                    foreach (OFCScheduleItem item in objSchedule.Items)
                    {
                        if (item.ObjId == objSchedule.Entities[i])
                        {
                            if (item.FieldsAndValues.ContainsKey(CONST_S_COLUMN_ITEMNUMBER))
                            {
                                // Parsed as a short, so the column must hold a plain integer.
                                iIndexOf = short.Parse(item.FieldsAndValues[CONST_S_COLUMN_ITEMNUMBER].ToString());
                                break;
                            }


                            //Set index
                            iIndexOf = objSchedule.Entities.IndexOf(item.ObjId);
                            // Stops at the first item with this id.
                            break;
                        }
                    }
                }
                else
                {
                    // Grouped: the entity is found among a group's children and takes the group's
                    // "Item Nº", or else the position of the group's own ObjectId in Entities.
                    foreach (OFCScheduleItem item in objSchedule.NonHierarchicalGroups)
                    {
                        foreach (OFCScheduleItem childItem in item.ChildItems)
                        {
                            if (childItem.ObjId == objSchedule.Entities[i])
                            {
                                if (item.FieldsAndValues.ContainsKey(CONST_S_COLUMN_ITEMNUMBER))
                                {
                                    iIndexOf = short.Parse(item.FieldsAndValues[CONST_S_COLUMN_ITEMNUMBER].ToString());
                                    break;
                                }
                                //Set index
                                iIndexOf = objSchedule.Entities.IndexOf(item.ObjId);
                                // This break leaves only the child loop; the search over the
                                // remaining groups continues.
                                break;
                            }
                        }
                    }
                }

                // Entities with no match keep the default array value in their slot, so the array
                // always has one slot per entity; for example entities A and B whose items carry
                // Item Nº 1 and 2 give values 1 and 2.
                if (iIndexOf > -1)
                {
                    values[i] = new TypedValue((int)DxfCode.Int16, iIndexOf);
                }
            }

            //Return values
            return values;
        }

        /// <summary>
        /// Get type values to group by.
        /// </summary>
        /// <param name="objSchedule"></param>
        /// <returns></returns>
        private static TypedValue[] getGroupByTypeValues(OFCSchedule objSchedule)
        {
            // Group field names in order; getGroupByTypesTypeValues stores their GroupBy flags at
            // the same indexes, and the loader pairs them by index.
            TypedValue[] values = new TypedValue[objSchedule.GroupFields.Count];
            for (int i = 0; i < objSchedule.GroupFields.Count; i++)
            {
                values[i] = new TypedValue((int)DxfCode.Text, objSchedule.GroupFields[i].Name);
            }
            return values;
        }

        /// <summary>
        /// Get type values to group by types.
        /// </summary>
        /// <param name="objSchedule"></param>
        /// <returns></returns>
        private static TypedValue[] getGroupByTypesTypeValues(OFCSchedule objSchedule)
        {
            // One bool per group field, matching the name array index for index.
            TypedValue[] values = new TypedValue[objSchedule.GroupFields.Count];
            for (int i = 0; i < objSchedule.GroupFields.Count; i++)
            {
                values[i] = new TypedValue((int)DxfCode.Bool, objSchedule.GroupFields[i].GroupBy);
            }
            return values;
        }

        /// <summary>
        /// Get type values to sort fields.
        /// </summary>
        /// <param name="objSchedule"></param>
        /// <returns></returns>
        private static TypedValue[] getSortFieldsTypeValues(OFCSchedule objSchedule)
        {
            // Sort field names; getSortOrderTypesTypeValues stores their order types at the same
            // indexes.
            TypedValue[] values = new TypedValue[objSchedule.SortFields.Count];
            for (int i = 0; i < objSchedule.SortFields.Count; i++)
            {
                values[i] = new TypedValue((int)DxfCode.Text, objSchedule.SortFields[i].Name);
            }
            return values;
        }

        /// <summary>
        /// Get type values to sort order types.
        /// </summary>
        /// <param name="objSchedule"></param>
        /// <returns></returns>
        private static TypedValue[] getSortOrderTypesTypeValues(OFCSchedule objSchedule)
        {
            // Order types as Int16, unboxed as Int16 and cast back to the enum on load.
            TypedValue[] values = new TypedValue[objSchedule.SortFields.Count];
            for (int i = 0; i < objSchedule.SortFields.Count; i++)
            {
                values[i] = new TypedValue((int)DxfCode.Int16, objSchedule.SortFields[i].OrderType);
            }
            return values;
        }

        /// <summary>
        /// Get type values to auto update.
        /// </summary>
        /// <param name="bAutoUpdate"></param>
        /// <returns></returns>
        private static TypedValue[] getAutoUpdateTypeValues(bool bAutoUpdate)
        {
            // A single bool entry, read back with Convert.ToBoolean.
            TypedValue[] values = new TypedValue[] { 
                new TypedValue((int)DxfCode.Bool, bAutoUpdate) 
            };
            return values;
        }

        /// <summary>
        /// Get type values to default schedule type.
        /// </summary>
        /// <param name="bIsDefault"></param>
        /// <returns></returns>
        private static TypedValue[] getIsDefaultTypeValues(bool bIsDefault)
        {
            // A single bool entry; CreateDefaultSchedule sets it to true for the default schedule.
            TypedValue[] values = new TypedValue[] { 
                new TypedValue((int)DxfCode.Bool, bIsDefault) 
            };
            return values;
        }

        /// <summary>
        /// Get type value to table id.
        /// </summary>
        /// <param name="tableId"></param>
        /// <returns></returns>
        private static TypedValue[] getTableIdTypeValues(ObjectId tableId)
        {
            // A soft pointer to the table, cast back to ObjectId on load.
            TypedValue[] values = new TypedValue[] { 
                new TypedValue((int)DxfCode.SoftPointerId, tableId) 
            };
            return values;
        }

        /// <summary>
        /// Get type values to table style type.
        /// </summary>
        /// <param name="objSchedule"></param>
        /// <returns></returns>
        private static TypedValue[] getTableStyleSelTypeValues(OFCSchedule objSchedule)
        {
            // A single text entry holding the style name, read back with a string cast.
            TypedValue[] values = new TypedValue[] { 
                new TypedValue((int)DxfCode.Text, objSchedule.TableStyleKey) 
            };
            return values;
        }

        /// <summary>
        /// Get type values to group dependency.
        /// </summary>
        /// <param name="objSchedule"></param>
        /// <returns></returns>
        private static TypedValue[] getGroupDepTypeValues(OFCSchedule objSchedule)
        {
            // Group dependency text, read back with a plain string cast.
            TypedValue[] values = new TypedValue[] { 
                new TypedValue((int)DxfCode.Text, objSchedule.GroupDep) 
            };
            return values;
        }

        /// <summary>
        /// Get type values to selection corners.
        /// </summary>
        /// <param name="objSchedule"></param>
        /// <returns></returns>
        private static TypedValue[] getCornersTypeValues(OFCSchedule objSchedule)
        {
            // Both corners are stored as 3D points under the extended-data X coordinate code,
            // first then second; the loader casts entries 0 and 1 back to Point3d.
            TypedValue[] values = new TypedValue[]
            { 
                new TypedValue((int)DxfCode.ExtendedDataXCoordinate, objSchedule.Sel1stCorner),
                new TypedValue((int)DxfCode.ExtendedDataXCoordinate, objSchedule.Sel2ndCorner)
            };
            return values;
        }


        /// <summary>
        /// A single bool entry, same layout as the other flag helpers.
        /// </summary>
        private static TypedValue[] getUserHasDefinedNameTypeValues(bool bValue)
        {
            TypedValue[] values = new TypedValue[]{    
                new TypedValue((int)DxfCode.Bool, bValue)  
            };            
            return values;
        }

        /// <summary>
        /// Shared by the keynote visibility and leader flags.
        /// </summary>
        private static TypedValue[] getBoolTypeValues(bool bAutoUpdate)
        {
            TypedValue[] values = new TypedValue[] { 
                new TypedValue((int)DxfCode.Bool, bAutoUpdate) 
            };
            return values;
        }

        /// <summary>
        /// A single text entry, used for the keynote color, tag name and text.
        /// </summary>
        private static TypedValue[] getTextTypeValues(string sText)
        {
            TypedValue[] values = new TypedValue[] { 
                new TypedValue((int)DxfCode.Text, sText) 
            };
            return values;
        }

        /// <summary>
        /// Verifies if a schedule dictionary exists in .dwg
        /// </summary>
        /// <returns></returns>
        public static bool HasDictionary(string sDicName)
        {
            // Checks only for a schedule dictionary under this name; its content is not read.
            return BRAVAFENDictionaryUtils.hasScheduleDictionaryByName(sDicName);
        }

        /// <summary>
        /// Load schedules saved in .dwg
        /// </summary>
        /// <returns></returns>
        public static OFCSchedule[] LoadSchedules()
        {
            //Theirs keys
            List<string> lstKeys = new List<string>() { 
                KEY_DIC_SCHEDULE_FILTER, 
                KEY_DIC_SCHEDULE_FIELD,
                KEY_DIC_SCHEDULE_CATEGORY, 
                KEY_DIC_SCHEDULE_CLASS_NAME,
                KEY_DIC_SCHEDULE_ENTITY_SEL, 
                KEY_DIC_SCHEDULE_ENTITY_ORDER, 
                KEY_DIC_SCHEDULE_GROUP_BY,
                KEY_DIC_SCHEDULE_GROUP_BY_TYPES, 
                KEY_DIC_SCHEDULE_SORT_FIELDS,
                KEY_DIC_SCHEDULE_SORT_ORDER_TYPES, 
                KEY_DIC_SCHEDULE_TABLE_ID,
                KEY_DIC_SCHEDULE_TABLE_STYLE, 
                KEY_DIC_SCHEDULE_AUTO_UPDATE,
                KEY_DIC_SCHEDULE_IS_DEFAULT, 
                KEY_DIC_SCHEDULE_SEL_TYPE,
                KEY_DIC_SCHEDULE_GROUP_DEP, 
                KEY_DIC_SCHEDULE_SEL_CORNERS,
                KEY_DIC_SCHEDULE_USERHASDEFINEDNAME,
                KEY_DIC_SCHEDULE_KEYNOTE_VISIBLE,
                KEY_DIC_SCHEDULE_KEYNOTE_USE_LEADER,
                KEY_DIC_SCHEDULE_KEYNOTE_COLOR,
                KEY_DIC_SCHEDULE_KEYNOTE_TAG,
                KEY_DIC_SCHEDULE_KEYNOTE_TEXT
            };

            //Get dictionary
            Dictionary<string, Dictionary<string, TypedValue[]>> dictLoaded = new Dictionary<string, Dictionary<string, TypedValue[]>>();
            // Fills dictLoaded with one inner dictionary per schedule name, holding those
            // requested keys that are present.
            BRAVAFENDictionaryUtils.loadScheduleDictionaryByName(lstKeys, "", ref dictLoaded);

            //Verify schedules count            
            int iNumOfSchedules = dictLoaded.Keys.Count;
            // One array slot per loaded schedule; no schedules give an empty array.
            OFCSchedule[] arrSchedules = new OFCSchedule[iNumOfSchedules];

            //Get schedules name
            string[] strSchedulesName = new string[iNumOfSchedules];
            // Names are copied out first so the loop can index dictLoaded by them.
            dictLoaded.Keys.CopyTo(strSchedulesName, 0);

            //Fill properties
            iNumOfSchedules = 0;
            // Reused for each schedule; every iteration creates a new object.
            OFCSchedule objSchedule;
            foreach (string sSchedulesName in strSchedulesName)
            {
                objSchedule = new OFCSchedule();
                // Keys missing from a schedule's dictionary leave the new schedule's defaults in
                // place.
                loadScheduleData(ref objSchedule, dictLoaded[sSchedulesName]);
                // The name comes from the dictionary key, since it is not stored as a value.
                objSchedule.Name = sSchedulesName;
                arrSchedules[iNumOfSchedules] = objSchedule;
                // Array order follows the key order of dictLoaded.
                iNumOfSchedules++;
            }

            //Return schedule
            return arrSchedules;
        }

        /// <summary>
        /// Gets the schedule name associated to a table.
        /// </summary>
        /// <param name="tbId"></param>
        /// <param name="sName"></param>
        public static void GetScheduleNameByTableId(ObjectId tbId, ref string sName)
        {
            // Works on the active document only.
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                try
                {
                    // Ids that are not tables leave sName unchanged.
                    Table tbSchedule = tr.GetObject(tbId, OpenMode.ForRead) as Table;
                    if (tbSchedule != null)
                    {
                        //Open the dictionary
                        DBDictionary dicExtension = tr.GetObject(tbSchedule.ExtensionDictionary, OpenMode.ForRead) as DBDictionary;
                        // The first key of the table's extension dictionary is taken as the
                        // schedule name, relying on the single-entry link written by PositionTable
                        // and SetTableOwner; sName stays unchanged when there are no entries.
                        foreach (string sKey in ((System.Collections.IDictionary)dicExtension).Keys)
                        {
                            sName = sKey;
                            break;
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    // A failure aborts and leaves sName as it was.
                    tr.Abort();
                }
            }
        }

        /// <summary>
        /// Load a schedule
        /// </summary>
        /// <param name="sName"></param>
        /// <returns></returns>
        public static OFCSchedule LoadScheduleByName(string sName)
        {
            //Theirs keys
            List<string> lstKeys = new List<string>() { 
                KEY_DIC_SCHEDULE_FILTER, 
                KEY_DIC_SCHEDULE_FIELD,
                KEY_DIC_SCHEDULE_CATEGORY, 
                KEY_DIC_SCHEDULE_CLASS_NAME,
                KEY_DIC_SCHEDULE_ENTITY_SEL, 
                KEY_DIC_SCHEDULE_ENTITY_ORDER, 
                KEY_DIC_SCHEDULE_GROUP_BY,
                KEY_DIC_SCHEDULE_GROUP_BY_TYPES, 
                KEY_DIC_SCHEDULE_SORT_FIELDS,
                KEY_DIC_SCHEDULE_SORT_ORDER_TYPES, 
                KEY_DIC_SCHEDULE_TABLE_ID,
                KEY_DIC_SCHEDULE_TABLE_STYLE, 
                KEY_DIC_SCHEDULE_AUTO_UPDATE,
                KEY_DIC_SCHEDULE_IS_DEFAULT, 
                KEY_DIC_SCHEDULE_SEL_TYPE,
                KEY_DIC_SCHEDULE_GROUP_DEP, 
                KEY_DIC_SCHEDULE_SEL_CORNERS,
                KEY_DIC_SCHEDULE_USERHASDEFINEDNAME,
                KEY_DIC_SCHEDULE_KEYNOTE_VISIBLE,
                KEY_DIC_SCHEDULE_KEYNOTE_USE_LEADER,
                KEY_DIC_SCHEDULE_KEYNOTE_COLOR,
                KEY_DIC_SCHEDULE_KEYNOTE_TAG,
                KEY_DIC_SCHEDULE_KEYNOTE_TEXT
            };

            //Get dictionary
            Dictionary<string, Dictionary<string, TypedValue[]>> dictLoaded = new Dictionary<string, Dictionary<string, TypedValue[]>>();
            // Requests the same keys as LoadSchedules, restricted to the given schedule name.
            BRAVAFENDictionaryUtils.loadScheduleDictionaryByName(lstKeys, sName, ref dictLoaded);

            //Verify schedules count
            OFCSchedule objSchedule = new OFCSchedule();
            // The indexer throws when no schedule has this name, so callers check HasDictionary
            // first, as RenameDictionary and CreateDefaultSchedule do.
            loadScheduleData(ref objSchedule, dictLoaded[sName]);
            // The name is set from the argument, since it is not stored as a value.
            objSchedule.Name = sName;

            //Return schedule
            return objSchedule;
        }

        /// <summary>
        /// Fill a bravafen schedule object with dictionary content.
        /// </summary>
        /// <param name="objSchedule"></param>
        /// <param name="dictLoaded"></param>
        private static void loadScheduleData(ref OFCSchedule objSchedule, Dictionary<string, TypedValue[]> dictLoaded)
        {
            //Get dictionary items
            if (dictLoaded.ContainsKey(KEY_DIC_SCHEDULE_IS_DEFAULT))
            {
                // Every key is optional; absent keys leave the schedule's current values.
                objSchedule.IsDefault = Convert.ToBoolean(dictLoaded[KEY_DIC_SCHEDULE_IS_DEFAULT][0].Value);
            }

            if (dictLoaded.ContainsKey(KEY_DIC_SCHEDULE_USERHASDEFINEDNAME))
            {
                objSchedule.UserHasDefinedName = Convert.ToBoolean(dictLoaded[KEY_DIC_SCHEDULE_USERHASDEFINEDNAME][0].Value);
            }            

            if (dictLoaded.ContainsKey(KEY_DIC_SCHEDULE_FILTER))
            {
                // The boxed value is an Int16, so it is unboxed as Int16 before the enum cast.
                objSchedule.ScheduleProductFilter = (BRAVAFENScheduleProductFilterView)(Int16)dictLoaded[KEY_DIC_SCHEDULE_FILTER][0].Value;
            }
            if (dictLoaded.ContainsKey(KEY_DIC_SCHEDULE_FIELD))
            {
                string sFieldName;
                OFCScheduleField oFieldItem;
                OFCScheduleField oFieldQt;
                OFCScheduleField oFieldPreview;
                foreach (TypedValue val in dictLoaded[KEY_DIC_SCHEDULE_FIELD])
                {
                    sFieldName = val.Value.ToString();
                    // The factory fields are built fresh for each name and compared by Name.
                    oFieldItem = OFCScheduleField.CreateItemField();
                    oFieldQt = OFCScheduleField.CreateQuantField();
                    oFieldPreview = OFCScheduleField.CreateBlockPreviewField();
                    // Matching a special field keeps the factory's settings instead of a bare
                    // field with only a name.
                    if (sFieldName.Equals(oFieldItem.Name))
                    {
                        objSchedule.Fields.Add(oFieldItem);
                    }
                    else if (sFieldName.Equals(oFieldQt.Name))
                    {
                        objSchedule.Fields.Add(oFieldQt);
                    }
                    else if (sFieldName.Equals(oFieldPreview.Name))
                    {
                        objSchedule.Fields.Add(oFieldPreview);
                    }
                    else
                    {
                        // Any other name becomes a plain field carrying only that name.
                        OFCScheduleField oNewField = new OFCScheduleField();
                        oNewField.Name = sFieldName;
                        objSchedule.Fields.Add(oNewField);
                    }
                }
            }
            if (dictLoaded.ContainsKey(KEY_DIC_SCHEDULE_CATEGORY))
            {
                objSchedule.Category = new OFCScheduleCategory();
                // The stored name is passed through the culture service before being set.
                objSchedule.Category.Name = BRAVAFENScheduleCultureService.GetCategoryName(dictLoaded[KEY_DIC_SCHEDULE_CATEGORY][0].Value.ToString());

            }
            // Classes are appended to objSchedule.Category, so a category must be present when
            // this key is read.
            if (dictLoaded.ContainsKey(KEY_DIC_SCHEDULE_CLASS_NAME))
            {
                // Reads the name and inheritance pairs written by getClassNameTypeValues; an odd
                // trailing entry is ignored.
                for (int i = 0; i < (dictLoaded[KEY_DIC_SCHEDULE_CLASS_NAME].Length / 2); i++)
                {
                    OFCScheduleClassType objClassType = new OFCScheduleClassType();
                    TypedValue objValue1 = dictLoaded[KEY_DIC_SCHEDULE_CLASS_NAME][i * 2];
                    TypedValue objValue2 = dictLoaded[KEY_DIC_SCHEDULE_CLASS_NAME][(i * 2) + 1];
                    objClassType.Name = objValue1.Value.ToString();
                    // Unboxed as Int16 first, matching how the type was stored.
                    objClassType.InheritType = (BRAVAFENScheduleInherits)(Int16)objValue2.Value;
                    objSchedule.Category.Classes.Add(objClassType);
                }
            }
            if (dictLoaded.ContainsKey(KEY_DIC_SCHEDULE_ENTITY_SEL))
            {
                objSchedule.Entities = new ObjectIdCollection();
                foreach (TypedValue val in dictLoaded[KEY_DIC_SCHEDULE_ENTITY_SEL])
                {
                    // Each soft pointer comes back as an ObjectId.
                    objSchedule.Entities.Add((ObjectId)val.Value);
                }
            }

            //Read fields and group by values
            if (dictLoaded.ContainsKey(KEY_DIC_SCHEDULE_GROUP_BY) && dictLoaded.ContainsKey(KEY_DIC_SCHEDULE_GROUP_BY_TYPES))
            {
                // Names and flags are read into separate arrays and paired below.
                string[] strLstGpBy = new string[dictLoaded[KEY_DIC_SCHEDULE_GROUP_BY].Length];
                bool[] arrLstGpByTypes = new bool[dictLoaded[KEY_DIC_SCHEDULE_GROUP_BY_TYPES].Length];

                int i = 0;
                foreach (TypedValue val in dictLoaded[KEY_DIC_SCHEDULE_GROUP_BY])
                {
                    // Group names that contain a space are read without the double quotes that earlier loads
                    // wrapped them in and saved back, so they match the field names.
                    strLstGpBy[i] = val.Value.ToString().Contains(' ') == true ? val.Value.ToString().Trim('"') : val.Value.ToString();
                    i++;
                }

                i = 0;
                foreach (TypedValue val in dictLoaded[KEY_DIC_SCHEDULE_GROUP_BY_TYPES])
                {
                    // Each flag is converted to bool whatever integer form it was stored in.
                    arrLstGpByTypes[i] = Convert.ToBoolean(val.Value);
                    i++;
                }

                i = 0;
                OFCScheduleField bravafenGpByValue;
                // Names and flags are paired by index up to the shorter array; for example 3 names
                // and 2 flags give 2 group fields.
                while (i < strLstGpBy.Length && i < arrLstGpByTypes.Length)
                {
                    bravafenGpByValue = new OFCScheduleField();
                    bravafenGpByValue.Name = strLstGpBy[i];
                    bravafenGpByValue.GroupBy = arrLstGpByTypes[i];
                    objSchedule.GroupFields.Add(bravafenGpByValue);
                    i++;
                }
            }
            else if (dictLoaded.ContainsKey(KEY_DIC_SCHEDULE_GROUP_BY))
            {
                // When only names were stored, every field is treated as grouped.
                bool[] arrLstGpByTypes = new bool[dictLoaded[KEY_DIC_SCHEDULE_GROUP_BY].Length];
                OFCScheduleField bravafenGpByValue;
                foreach (TypedValue val in dictLoaded[KEY_DIC_SCHEDULE_GROUP_BY])
                {
                    bravafenGpByValue = new OFCScheduleField();
                    // Same quote trimming as the paired branch above.
                    bravafenGpByValue.Name = val.Value.ToString().Contains(' ') == true ? val.Value.ToString().Trim('"') : val.Value.ToString();
                    bravafenGpByValue.GroupBy = true;
                    objSchedule.GroupFields.Add(bravafenGpByValue);
                }
            }

            //Read sort and sort order values
            if (dictLoaded.ContainsKey(KEY_DIC_SCHEDULE_SORT_FIELDS) && dictLoaded.ContainsKey(KEY_DIC_SCHEDULE_SORT_ORDER_TYPES))
            {
                string[] strSortFieldsValue = new string[dictLoaded[KEY_DIC_SCHEDULE_SORT_FIELDS].Length];
                BRAVAFENScheduleFieldOrderType[] arrOrderTypes = new BRAVAFENScheduleFieldOrderType[dictLoaded[KEY_DIC_SCHEDULE_SORT_ORDER_TYPES].Length];

                int i = 0;
                foreach (TypedValue val in dictLoaded[KEY_DIC_SCHEDULE_SORT_FIELDS])
                {
                    // Same quote trimming as the group names.
                    strSortFieldsValue[i] = val.Value.ToString().Contains(' ') == true ? val.Value.ToString().Trim('"') : val.Value.ToString();
                    i++;
                }

                i = 0;
                foreach (TypedValue val in dictLoaded[KEY_DIC_SCHEDULE_SORT_ORDER_TYPES])
                {
                    // Unboxed as Int16 before the enum cast, matching how
                    // getSortOrderTypesTypeValues stores it.
                    arrOrderTypes[i] = (BRAVAFENScheduleFieldOrderType)(Int16)val.Value;
                    i++;
                }

                i = 0;
                OFCScheduleField oSortValue;
                // Names and order types are paired by index up to the shorter array.
                while (i < strSortFieldsValue.Length && i < arrOrderTypes.Length)
                {
                    oSortValue = new OFCScheduleField();
                    oSortValue.Name = strSortFieldsValue[i];
                    oSortValue.OrderType = arrOrderTypes[i];
                    objSchedule.SortFields.Add(oSortValue);
                    i++;
                }
            }
            if (dictLoaded.ContainsKey(KEY_DIC_SCHEDULE_TABLE_ID))
            {
                objSchedule.TableId = new ObjectId();
                // The stored soft pointer is cast back to ObjectId.
                objSchedule.TableId = (ObjectId)dictLoaded[KEY_DIC_SCHEDULE_TABLE_ID][0].Value;
            }
            if (dictLoaded.ContainsKey(KEY_DIC_SCHEDULE_TABLE_STYLE))
            {
                // Read with a plain string cast.
                objSchedule.TableStyleKey = (string)dictLoaded[KEY_DIC_SCHEDULE_TABLE_STYLE][0].Value;
            }
            if (dictLoaded.ContainsKey(KEY_DIC_SCHEDULE_AUTO_UPDATE))
            {
                // Converted to bool from the stored value.
                objSchedule.AutoUpdate = Convert.ToBoolean(dictLoaded[KEY_DIC_SCHEDULE_AUTO_UPDATE][0].Value);
            }
            if (dictLoaded.ContainsKey(KEY_DIC_SCHEDULE_SEL_TYPE))
            {
                // Unboxed as Int16 before the enum cast, as stored by getSelectionTypeValues.
                objSchedule.SelectionType = (BRAVAFENScheduleSelectionType)(Int16)dictLoaded[KEY_DIC_SCHEDULE_SEL_TYPE][0].Value;
            }
            if (dictLoaded.ContainsKey(KEY_DIC_SCHEDULE_GROUP_DEP))
            {
                // Read with a plain string cast.
                objSchedule.GroupDep = (string)dictLoaded[KEY_DIC_SCHEDULE_GROUP_DEP][0].Value;
            }
            if (dictLoaded.ContainsKey(KEY_DIC_SCHEDULE_SEL_CORNERS))
            {
                // The key must hold both corners, read in the order they were written.
                objSchedule.Sel1stCorner = (Point3d)dictLoaded[KEY_DIC_SCHEDULE_SEL_CORNERS][0].Value;
                objSchedule.Sel2ndCorner = (Point3d)dictLoaded[KEY_DIC_SCHEDULE_SEL_CORNERS][1].Value;
            }
            
            if (dictLoaded.ContainsKey(KEY_DIC_SCHEDULE_KEYNOTE_VISIBLE))
            {
                // Keynote flags are converted to bool.
                objSchedule.KeynoteVisible = Convert.ToBoolean(dictLoaded[KEY_DIC_SCHEDULE_KEYNOTE_VISIBLE][0].Value);
            }            
            if (dictLoaded.ContainsKey(KEY_DIC_SCHEDULE_KEYNOTE_USE_LEADER))
            {
                objSchedule.UseLeaderInKeynote = Convert.ToBoolean(dictLoaded[KEY_DIC_SCHEDULE_KEYNOTE_USE_LEADER][0].Value);
            }            
            if (dictLoaded.ContainsKey(KEY_DIC_SCHEDULE_KEYNOTE_COLOR))
            {
                // Keynote text values are read with ToString.
                objSchedule.KeynoteColor = dictLoaded[KEY_DIC_SCHEDULE_KEYNOTE_COLOR][0].Value.ToString();
            }            
            if (dictLoaded.ContainsKey(KEY_DIC_SCHEDULE_KEYNOTE_TAG))
            {
                objSchedule.KeynoteTagName = dictLoaded[KEY_DIC_SCHEDULE_KEYNOTE_TAG][0].Value.ToString();
            }            
            if (dictLoaded.ContainsKey(KEY_DIC_SCHEDULE_KEYNOTE_TEXT))
            {
                objSchedule.KeynoteText = dictLoaded[KEY_DIC_SCHEDULE_KEYNOTE_TEXT][0].Value.ToString();
            }
        }

        /// <summary>
        /// Remove dictionary from database.
        /// </summary>
        /// <param name="sScheduleName"></param>
        /// <returns></returns>
        public static bool RemoveBOMDictionary(string sScheduleName)
        {
            // Removes the named schedule's dictionary and returns the result of that removal.
            return BRAVAFENDictionaryUtils.RemoveDictInScheduleDictionary(sScheduleName);
        }

        /// <summary>
        /// Rename a bom dictionary by name.
        /// </summary>
        /// <param name="sOldName"></param>
        /// <param name="sNewName"></param>
        public static bool RenameBOMDictionary(string sOldName, string sNewName)
        {
            // Renames the schedule's dictionary and returns the result; the linked table is not
            // updated here.
            return BRAVAFENDictionaryUtils.RenameScheduleDictionary(sOldName, sNewName);
        }

        /// <summary>
        /// Returns the file name of the active drawing's database.
        /// </summary>
        public static string GetDirActiveFile()
        {
            return Application.DocumentManager.MdiActiveDocument.Database.Filename;
        }

        /// <summary>
        /// Create default schedule.
        /// </summary>
        /// <returns></returns>
        public static OFCSchedule CreateDefaultSchedule()
        {
            // Null means the user is asked to pick entities.
            return CreateDefaultSchedule(null);
        }

        /// <summary>
        /// Create default schedule.
        /// </summary>
        /// <param name="arrSelectedObjects"></param>
        /// <returns></returns>
        public static OFCSchedule CreateDefaultSchedule(ObjectIdCollection arrSelectedObjects)
        {
            //Verify if "Default Schedule" exists in database
            OFCSchedule objDefSchedule;
            // The default schedule is built and saved only the first time; later calls load it
            // instead.
            if (!HasDictionary("Default Schedule"))
            {
                objDefSchedule = new OFCSchedule();
                objDefSchedule.Name = "Default Schedule";
                // Marked as named by the user so its fixed name is kept.
                objDefSchedule.UserHasDefinedName = true;

                //Get first category recorded in XML
                OFCScheduleCategory objCategory = ZenleRix.Interface.ScheduleBOM.Data.XMLDataReader.FirstFoundCategory();
                // The first category in the data becomes the default schedule's category.
                objDefSchedule.Category = objCategory;
                if (DoFieldsFromCategory != null)
                {
                    List<OFCScheduleField> lstFields = null;
                    // The hook turns the category's field classes into a field list.
                    DoFieldsFromCategory(ZenleRix.Interface.ScheduleBOM.Data.XMLDataReader.FieldClassesFromCategory(objCategory), out lstFields);

                    // MEP products drop the names listed in FilterFields.
                    if (ZenleRix.Interface.ScheduleBOM.Service.ScheduleWizardService.IsMEPProduct)
                    {
                        //Filter fields
                        objDefSchedule.Fields = FilterFields(lstFields);
                    }
                    else
                    {
                        objDefSchedule.Fields = lstFields;
                    }

                    //Add preview and count
                    objDefSchedule.Fields.InsertRange(0, OFCScheduleField.CreatePreFields());
                    objDefSchedule.Fields.InsertRange(objDefSchedule.Fields.Count, OFCScheduleField.CreatePosFields());
                }

                //Add default style
                if (ZenleRix.Interface.ScheduleBOM.Service.ScheduleWizardService.IsMEPElectrical && CreateTableStyle(CONST_S_TABLE_STYLE_BOM))
                {
                    // For electrical MEP the BOM table style is created and used.
                    objDefSchedule.TableStyleKey = CONST_S_TABLE_STYLE_BOM;
                }
                else
                {
                    // Otherwise the schedule uses the Standard style.
                    objDefSchedule.TableStyleKey = CONST_S_TABLE_STYLE_STANDARD;
                }

                //Add filter
                objDefSchedule.ScheduleProductFilter = BRAVAFENScheduleProductFilterView.None | BRAVAFENScheduleProductFilterView.Special;

                //Set as default schedule
                objDefSchedule.IsDefault = true;

                //Set Selection
                if (arrSelectedObjects == null)
                {
                    // Entities is set to an empty collection first, so cancelling the pick in
                    // SelectScheduleEntities returns that empty collection rather than null.
                    arrSelectedObjects = new ObjectIdCollection();
                    objDefSchedule.Entities = arrSelectedObjects;
                    objDefSchedule.Entities = SelectScheduleEntities(objDefSchedule);
                }
                else
                {
                    // Ids passed in are used as they are, with no class filtering.
                    objDefSchedule.Entities = arrSelectedObjects;
                }
                // The selection type is recorded the same way for both branches.
                objDefSchedule.SelectionType = BRAVAFENScheduleSelectionType.Selected;

                //Save dictionary
                SaveBOMDictionary(objDefSchedule);
            }
            else
            {
                //Load default dictionary
                objDefSchedule = LoadScheduleByName("Default Schedule");
                // These flags are set on the loaded object only and are not saved back here.
                objDefSchedule.UserHasDefinedName = true;
                objDefSchedule.IsDefault = true;
            }

            // Either the newly saved schedule or the loaded one.
            return objDefSchedule;
        }

        /// <summary>
        /// Filter fields out bom.
        /// </summary>
        /// <param name="lstFields"></param>
        /// <returns></returns>
        private static List<OFCScheduleField> FilterFields(List<OFCScheduleField> lstFields)
        {
            // Returns a new list in the original order without fields whose names exactly match
            // the listed ones.
            List<OFCScheduleField> lstRes = new List<OFCScheduleField>();

            foreach (OFCScheduleField field in lstFields)
            {
                // Comparisons are exact and case-sensitive, so a differently cased name is kept.
                if (!field.Name.Equals("Group") &&
                        !field.Name.Equals("Finishes") &&
                        !field.Name.Equals("State") &&
                        !field.Name.Equals("GUID") &&
                        !field.Name.Equals("Parent GUID") &&
                        !field.Name.Equals("XData") &&
                        !field.Name.Equals("Author_Library") &&
                        !field.Name.Equals("Typical") &&
                        !field.Name.Equals("Keynote"))
                {
                    // Kept fields are the same objects, not copies.
                    lstRes.Add(field);
                }
            }

            //Return
            return lstRes;
        }

        /// <summary>
        /// Create quotes.
        /// </summary>
        /// <param name="objSchedule"></param>
        public static void CreateQuote(OFCSchedule objSchedule)
        {
            // Works on the active document only.
            Document doc = Application.DocumentManager.MdiActiveDocument;
            // The command is queued on the active document rather than run at once; the trailing
            // space ends the command name like Enter, and the false flags neither activate the
            // document, wrap up an inactive one nor echo the command.
            doc.SendStringToExecute("_QUOTE ", false, false, false);
        }
    }
}
