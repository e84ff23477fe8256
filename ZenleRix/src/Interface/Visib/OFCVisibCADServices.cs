/*
 * Stores named sets of visibility items in the drawing's dictionaries and reads them back through
 * BRAVAFENDictionaryUtils; each item is encoded as a five-value TypedValue array on save and
 * decoded on load. Loading keeps only keys found in VisibListKeys. FillVisibItems then prunes
 * stored entries whose keys are not in that list and adds every missing key with the default layer
 * and text style, so a set saved first gets the full key set. SaveVisibDictionary must run before
 * FillVisibItems on a new set, because the fill needs the NODObjId that the save assigns. A static
 * delegate, subscribed through onCheckComponents, decides which selected entities
 * SetLayerByClassName moves to a new layer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenleRix.Visib.Model;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using ZenleRix.AutoCAD;

namespace ZenleRix.Interface.Visib
{
    /// <summary>
    /// All members are static: the class keeps no per-instance state, only the key list, the key
    /// constants, an electrical flag and the component-check delegate.
    /// </summary>
    public class OFCVisibCADServices
    {
        /// <summary>
        /// Supplies the layer id that FillVisibItems gives every item it adds; LoadVisibs and
        /// CreateVisib fetch it before any fill.
        /// </summary>
        public static ObjectId GetVisibDefaultLayer()
        {
            // Colour index 256 with the ByLayer method, so the colour follows the layer's own
            // setting.
            Color objColor = Color.FromColorIndex(ColorMethod.ByLayer, 0x100);

            // The layer name is fixed, so every call asks the drawing utilities for the same
            // layer.
            return OFCAcadDrawingUtils.CreateLayer("OFC-VISIB-LAYER", objColor, "CONTINUOUS", false, false, false, LineWeight.ByLayer);
        }

		/// <summary>
		/// Supplies the text style id that FillVisibItems gives every item it adds, passed
		/// alongside the default layer.
		/// </summary>
		public static ObjectId GetVisibDefaultTextStyle()
		{
			// The style name and font are fixed, so every call asks for the same style.
			return OFCAcadDrawingUtils.CreateTextStyle("OFC-VISIB-TEXT", 0, "Arial");
        }

        /// <summary>
        /// True when the dictionary helper returns a valid ObjectId for the name; no visib data is
        /// read.
        /// </summary>
        public static bool HasDictionary(string sDicName)
        {
            return ZenleRix.Dictionary.BRAVAFENDictionaryUtils.hasVisibDictionaryByName(sDicName).IsValid ;
        }

        /// <summary>
        /// Passes the name straight to the dictionary helper and returns its result.
        /// </summary>
        public static bool RemoveVisibDictionary(string sVisibName)
        {
           return ZenleRix.Dictionary.BRAVAFENDictionaryUtils.RemoveDictInVisibDictionary(sVisibName);
        }

        /// <summary>
        /// Passes both names straight to the dictionary helper; unlike RenameDictionary it does not
        /// check that the old name exists.
        /// </summary>
        public static bool RenameVisibDictionary(string sOldName, string sNewName)
        {
            return ZenleRix.Dictionary.BRAVAFENDictionaryUtils.RenameVisibDictionary(sOldName, sNewName);
        }

        /// <summary>
        /// Renames only after HasDictionary finds the old name and LoadVisibByName returns a set;
        /// the rename result is dropped, so callers cannot tell whether it worked.
        /// </summary>
        public static void RenameDictionary(string sOldName, string sNewName)
        {
            if (HasDictionary(sOldName) == true)
            {
                // LoadVisibByName indexes the loaded data by this name, so it runs only once
                // HasDictionary has confirmed the name.
                OFCVisib visib = LoadVisibByName(sOldName);
                if (visib != null)
                {
                    RenameVisibDictionary(sOldName, sNewName);

                }
            }
        }

        /// <summary>
        /// Encodes one item as exactly five values in a fixed order: category as Int16, name as
        /// Text, enabled flag as Bool, then the layer and text style ids as hard pointers.
        /// getVisibItemFromTypedValues reads the same positions back.
        /// </summary>
        private static TypedValue[] getVisibTypeValues(ZenleRix.Visib.Model.OFCVisibItem objVisibItem)
        {
            TypedValue[] retvalue = new TypedValue[5];

            // The enum is cast to int before it is stored as an Int16 value.
            retvalue[0] = new TypedValue((int)DxfCode.Int16, (int)(objVisibItem.Category));
            retvalue[1] = new TypedValue((int)DxfCode.Text, objVisibItem.VisibName);
            retvalue[2] = new TypedValue((int)DxfCode.Bool, objVisibItem.IsVisbItemEnabled);
            // With no layer object the slot still holds ObjectId.Null, so the array keeps its five
            // entries and stays readable by the decoder.
            if (objVisibItem.oAcadLayer != null)
                retvalue[3] = new TypedValue((int)DxfCode.HardPointerId, objVisibItem.oAcadLayer.LID);
            else
                retvalue[3] = new TypedValue((int)DxfCode.HardPointerId , ObjectId.Null );

            // Same rule as the layer slot: a missing text style becomes ObjectId.Null rather than
            // a shorter array.
            if (objVisibItem.oAcadTextStyle != null)
                retvalue[4] = new TypedValue((int)DxfCode.HardPointerId, objVisibItem.oAcadTextStyle.TID);
            else
                retvalue[4] = new TypedValue((int)DxfCode.HardPointerId, ObjectId.Null );



            return retvalue;
        }

        /// <summary>
        /// Turns a stored five-value array back into an item tied to oParent; any other length
        /// returns null and builds no item.
        /// </summary>
        private static OFCVisibItem getVisibItemFromTypedValues(TypedValue[] arrValues, ref ZenleRix.Visib.Model.OFCVisib oParent)
        {
            // The length test is the only check; the value types at each position are taken as
            // getVisibTypeValues wrote them.
            if (arrValues.Count() != 5)
                return null;

            // The positions do not match the argument order: category from 0, name from 1, layer
            // from 3, text style from 4, and enabled from 2 last, converted with
            // Convert.ToBoolean.
            return new ZenleRix.Visib.Model.OFCVisibItem(ref oParent,(VisibItemCategory)(short)arrValues[0].Value, (string)arrValues[1].Value, (ObjectId)arrValues[3].Value, (ObjectId)arrValues[4].Value, Convert.ToBoolean ( arrValues[2].Value ));
        }

        /// <summary>
        /// Encodes every item of the set and writes them under the set's name; bOverwrite goes
        /// straight to the dictionary helper.
        /// </summary>
        public static void SaveVisibDictionary(ref ZenleRix.Visib.Model.OFCVisib objVisib, bool bOverwrite)
        {
            // The dictionary keys are the item keys of objVisib.Items, so each stored entry keeps
            // the key it had in memory.
            Dictionary<string, TypedValue[]> dictSaving = new Dictionary<string, TypedValue[]>();
            foreach (KeyValuePair<string, ZenleRix.Visib.Model.OFCVisibItem> pair in objVisib.Items)
            {
                dictSaving.Add(pair.Key, getVisibTypeValues(pair.Value));
            }
            
            // The id returned by the write becomes the set's NODObjId, which FillVisibItems needs
            // to be valid before it will open the stored dictionary.
            objVisib.NODObjId = ZenleRix.Dictionary.BRAVAFENDictionaryUtils.WriteVisibDictionary(dictSaving,  objVisib.Name,  bOverwrite);
        }


        /// <summary>
        /// Replaces the set's items with a new dictionary built from the loaded entries, so items
        /// held before the call are dropped.
        /// </summary>
        private static void loadVisibData(ref ZenleRix.Visib.Model.OFCVisib objVisib, Dictionary<string, TypedValue[]> dictLoaded)
        {
            objVisib.Items = new Dictionary<string, ZenleRix.Visib.Model.OFCVisibItem>();
            foreach (KeyValuePair<string, TypedValue[]> pair in dictLoaded)
            {
				// Entries whose key is not in VisibListKeys are skipped here, and FillVisibItems
				// later removes such entries from the drawing.
				if (VisibListKeys.Contains(pair.Key))
                    objVisib.Items.Add(pair.Key, getVisibItemFromTypedValues(pair.Value, ref objVisib));
            }
        }
        /// <summary>
        /// Loads one set by name and returns a new OFCVisib with its items, name and dictionary id.
        /// </summary>
        public static ZenleRix.Visib.Model.OFCVisib LoadVisibByName(string sName)
        {
            Dictionary<string, Dictionary<string, TypedValue[]>> dictLoaded = new Dictionary<string, Dictionary<string, TypedValue[]>>();

            // VisibListKeys is passed to the helper as well, and the result is keyed by set name
            // and then by item key.
            ZenleRix.Dictionary.BRAVAFENDictionaryUtils.loadVisibDictionaryByName(VisibListKeys, sName, ref dictLoaded);
            // Only one key
            ZenleRix.Visib.Model.OFCVisib retVal = new OFCVisib();
            // Indexing by sName throws KeyNotFoundException when the helper loaded nothing under
            // that name, so callers check HasDictionary first, as RenameDictionary and CreateVisib
            // do.
            loadVisibData(ref retVal, dictLoaded[sName]);
            retVal.Name = sName;
            // The id is looked up again by name instead of being taken from the load result.
            retVal.NODObjId = ZenleRix.Dictionary.BRAVAFENDictionaryUtils.hasVisibDictionaryByName(sName);
            return retVal;
        }

        /// <summary>
        /// Loads every stored set, fills in any missing items with the default layer and text
        /// style, saves the sets that changed and returns them all.
        /// </summary>
        public static ZenleRix.Visib.Model.OFCVisib[] LoadVisibs()
        {
            // Both default ids are fetched once here and shared by every set filled in the loop
            // below.
            ObjectId idDefaultLayer = GetVisibDefaultLayer();
            ObjectId idDefaultTextStyle = GetVisibDefaultTextStyle();
            Dictionary<string, Dictionary<string, TypedValue[]>> dictLoaded = new Dictionary<string, Dictionary<string, TypedValue[]>>();
            // The empty name is passed where LoadVisibByName passes one name, and every key of the
            // result is then treated as a set name.
            ZenleRix.Dictionary.BRAVAFENDictionaryUtils.loadVisibDictionaryByName(VisibListKeys, "", ref dictLoaded);

            // The array is sized to the number of sets loaded; when none are found the method
            // returns an empty array.
            int iFound = dictLoaded.Keys.Count;
            ZenleRix.Visib.Model.OFCVisib[] retValue = new ZenleRix.Visib.Model.OFCVisib[iFound];
            string[] arrkeys = new string[iFound];
            // The keys are copied out before the loop, which then reads dictLoaded only by these
            // copied names.
            dictLoaded.Keys.CopyTo(arrkeys, 0);
            
            // The counter is reused as the write index: with three sets loaded the array has
            // length 3 and the loop fills slots 0, 1 and 2 in key order.
            iFound = 0;

            foreach (string key in arrkeys)
            {
                OFCVisib oVisib = new OFCVisib();
                loadVisibData(ref oVisib, dictLoaded[key]);
                oVisib.Name = key;
                oVisib.NODObjId = ZenleRix.Dictionary.BRAVAFENDictionaryUtils.hasVisibDictionaryByName(key);

                // FillVisibItems reports true only when it added at least one item to
                // oVisib.Items.
                bool bFilled =FillVisibItems(ref oVisib, idDefaultLayer, idDefaultTextStyle);

                // Only changed sets are written, and bOverwrite is false here, unlike the second
                // save in CreateVisib.
                if (bFilled == true)
                    SaveVisibDictionary(ref oVisib, false);

                retValue[iFound] = oVisib;
                iFound++;
                
            }
            return retValue;


		}

        /// <summary>
        /// Brings a stored set in line with VisibListKeys: it deletes stored entries whose key is
        /// not in the list, then adds each of the 48 keys that neither the stored dictionary nor
        /// oV.Items holds. Returns true when any key was added. Nothing is done, and false is
        /// returned, when NODObjId is not valid.
        /// </summary>
        public static bool FillVisibItems(ref ZenleRix.Visib.Model.OFCVisib oV,ObjectId idLayer, ObjectId idTextStandard)
        {
            bool bChanged = false;

            // A set that has never been saved has no valid id, which is why CreateVisib saves a
            // new set before calling this.
            if (oV.NODObjId.IsValid == true)
            {
                // The work is done in the database of the active document, whatever drawing the
                // set was loaded from.
                Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                Database db = doc.Database;
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {

                    try
                    {
                        // Opened for write because entries may be removed from it below.
                        DBDictionary dictNODMain = trans.GetObject(oV.NODObjId, OpenMode.ForWrite) as DBDictionary;

                        var listEnum = dictNODMain.GetEnumerator();
                        while (listEnum.MoveNext())
                        {
                            // Any stored key that VisibListKeys lacks is removed, for example one
                            // left behind by an earlier key list.
                            if (VisibListKeys.Contains(listEnum.Current.Key) != true)
                            {
                                // Remove returns the id of the object the entry pointed to; that
                                // object is then opened and erased so it does not stay in the
                                // database unreferenced.
                                ObjectId oItem = dictNODMain.Remove(listEnum.Current.Key);

                                //// if item found remove the from database
                                if (oItem.IsValid == true)
                                {
                                    var dbo = trans.GetObject (oItem , OpenMode.ForWrite);
                                    dbo.Erase();
                                }
                            }

                        }


                        ////Now fillup the rest
                        string skey = "";



                        // Each key below is added with the category that was set last; the
                        // category changes at the start of each group.
                        VisibItemCategory oCat = VisibItemCategory.vcCAD_Generic;
                        oCat = VisibItemCategory.vcCAD_Generic;

                        skey = vcCAD_Generic_LOCAL_SYSTEM;

                        // A key is added only when it is missing both from the stored dictionary
                        // and from the in-memory items, so calling this twice on the same set adds
                        // nothing the second time.
                        if ((dictNODMain.Contains(skey) == false) && (!oV.Items.ContainsKey(skey)))
                        {
                            // New items get the default layer and text style passed in, and false
                            // as their enabled value unless that argument shows true.
                            oV.Items.Add(skey, new OFCVisibItem(ref oV,oCat, skey, idLayer, idTextStandard, false));
                            bChanged = true;
                        }


                        skey = vcCAD_Generic_PART_NUMBER;
                        if ((dictNODMain.Contains(skey) == false) && (!oV.Items.ContainsKey(skey)))
                        {
                            oV.Items.Add(skey, new OFCVisibItem(ref oV, oCat, skey, idLayer, idTextStandard, false));
                            bChanged = true;
                        }

                        skey = vcCAD_Generic_PART_NUMBER_MIRROR;
                        if ((dictNODMain.Contains(skey) == false) && (!oV.Items.ContainsKey(skey)))
                        {
                            oV.Items.Add(skey, new OFCVisibItem(ref oV, oCat, skey, idLayer, idTextStandard, false));
                            bChanged = true;
                        }

                        skey = vcCAD_Generic_DESCRIPTION;
                        if ((dictNODMain.Contains(skey) == false) && (!oV.Items.ContainsKey(skey)))
                        {
                            oV.Items.Add(skey, new OFCVisibItem(ref oV, oCat, skey, idLayer, idTextStandard, false));
                            bChanged = true;
                        }

                        skey = vcCAD_Generic_DESCRIPTION_MIRROR;
                        if ((dictNODMain.Contains(skey) == false) && (!oV.Items.ContainsKey(skey)))
                        {
                            oV.Items.Add(skey, new OFCVisibItem(ref oV, oCat, skey, idLayer, idTextStandard, false));
                            bChanged = true;
                        }

                        skey = vcCAD_Generic_XDATA;
                        if ((dictNODMain.Contains(skey) == false) && (!oV.Items.ContainsKey(skey)))
                        {
                            oV.Items.Add(skey, new OFCVisibItem(ref oV, oCat, skey, idLayer, idTextStandard, false));
                            bChanged = true;
                        }

                        skey = vcCAD_Generic_FILL_2DGEOMETRY;
                        if ((dictNODMain.Contains(skey) == false) && (!oV.Items.ContainsKey(skey)))
                        {
                            oV.Items.Add(skey, new OFCVisibItem(ref oV, oCat, skey, idLayer, idTextStandard, false));
                            bChanged = true;
                        }

                        skey = vcCAD_Generic_3D_SOLID;
                        if ((dictNODMain.Contains(skey) == false) && (!oV.Items.ContainsKey(skey)))
                        {
                            // This key and the others passed true are added as enabled: 3D_SOLID
                            // here, PIPE_DIAMETER, COLOR_BY_FINISH and every electrical key.
                            oV.Items.Add(skey, new OFCVisibItem(ref oV, oCat, skey, idLayer, idTextStandard, true));
                            bChanged = true;
                        }

                        skey = vcCAD_Generic_ENTITY_RULERS;
                        if ((dictNODMain.Contains(skey) == false) && (!oV.Items.ContainsKey(skey)))
                        {
                            oV.Items.Add(skey, new OFCVisibItem(ref oV, oCat, skey, idLayer, idTextStandard, false));
                            bChanged = true;
                        }

                        skey = vcCAD_Generic_COMPONENT_TEXT;
                        if ((dictNODMain.Contains(skey) == false) && (!oV.Items.ContainsKey(skey)))
                        {
                            oV.Items.Add(skey, new OFCVisibItem(ref oV, oCat, skey, idLayer, idTextStandard, false));
                            bChanged = true;
                        }

                        skey = vcCAD_Generic_AUTO_DIMENSION;
                        if ((dictNODMain.Contains(skey) == false) && (!oV.Items.ContainsKey(skey)))
                        {
                            oV.Items.Add(skey, new OFCVisibItem(ref oV, oCat, skey, idLayer, idTextStandard, false));
                            bChanged = true;
                        }

                        skey = vcCAD_Generic_ROTATE_TEXTS;
                        if ((dictNODMain.Contains(skey) == false) && (!oV.Items.ContainsKey(skey)))
                        {
                            oV.Items.Add(skey, new OFCVisibItem(ref oV, oCat, skey, idLayer, idTextStandard, false));
                            bChanged = true;
                        }

                        skey = vcCAD_Generic_2D;
                        if ((dictNODMain.Contains(skey) == false) && (!oV.Items.ContainsKey(skey)))
                        {
                            oV.Items.Add(skey, new OFCVisibItem(ref oV, oCat, skey, idLayer, idTextStandard, false));
                            bChanged = true;
                        }

                        skey = vcCAD_Generic_AUTHOR_LIBRARY;
                        if ((dictNODMain.Contains(skey) == false) && (!oV.Items.ContainsKey(skey)))
                        {
                            oV.Items.Add(skey, new OFCVisibItem(ref oV, oCat, skey, idLayer, idTextStandard, false));
                            bChanged = true;
                        }

                        skey = vcCAD_Generic_KEYNOTE;
                        if ((dictNODMain.Contains(skey) == false) && (!oV.Items.ContainsKey(skey)))
                        {
                            oV.Items.Add(skey, new OFCVisibItem(ref oV, oCat, skey, idLayer, idTextStandard, false));
                            bChanged = true;
                        }

                        ////MEP_Plumbing

                        oCat = VisibItemCategory.vcMEP_Plumbing;

                        // From here on keys are added with the plumbing category; FLOW comes first
                        // here though it is last in VisibListKeys, since only membership matters.
                        skey = vcMEP_Plumbing_FLOW;
                        if ((dictNODMain.Contains(skey) == false) && (!oV.Items.ContainsKey(skey)))
                        {
                            oV.Items.Add(skey, new OFCVisibItem(ref oV, oCat, skey, idLayer, idTextStandard, false));
                            bChanged = true;
                        }

                        skey = vcMEP_Plumbing_PIPE_DIAMETER;
                        if ((dictNODMain.Contains(skey) == false) && (!oV.Items.ContainsKey(skey)))
                        {
                            // Pipe diameter is the one plumbing item added enabled.
                            oV.Items.Add(skey, new OFCVisibItem(ref oV, oCat, skey, idLayer, idTextStandard, true));
                            bChanged = true;
                        }

                        skey = vcMEP_Plumbing_SLOPE;
                        if ((dictNODMain.Contains(skey) == false) && (!oV.Items.ContainsKey(skey)))
                        {
                            oV.Items.Add(skey, new OFCVisibItem(ref oV, oCat, skey, idLayer, idTextStandard, false));
                            bChanged = true;
                        }

                        skey = vcMEP_Plumbing_WATERCOLUMN;
                        if ((dictNODMain.Contains(skey) == false) && (!oV.Items.ContainsKey(skey)))
                        {
                            oV.Items.Add(skey, new OFCVisibItem(ref oV, oCat, skey, idLayer, idTextStandard, false));
                            bChanged = true;
                        }

                        skey = vcMEP_Plumbing_SEGMENT;
                        if ((dictNODMain.Contains(skey) == false) && (!oV.Items.ContainsKey(skey)))
                        {
                            oV.Items.Add(skey, new OFCVisibItem(ref oV, oCat, skey, idLayer, idTextStandard, false));
                            bChanged = true;
                        }

                        skey = vcMEP_Plumbing_DATACALC;
                        if ((dictNODMain.Contains(skey) == false) && (!oV.Items.ContainsKey(skey)))
                        {
                            oV.Items.Add(skey, new OFCVisibItem(ref oV, oCat, skey, idLayer, idTextStandard, false));
                            bChanged = true;
                        }

                        skey = vcMEP_Plumbing_ELEVATION;
                        if ((dictNODMain.Contains(skey) == false) && (!oV.Items.ContainsKey(skey)))
                        {
                            oV.Items.Add(skey, new OFCVisibItem(ref oV, oCat, skey, idLayer, idTextStandard, false));
                            bChanged = true;
                        }

                        ////AEC Archtecture
                        oCat = VisibItemCategory.vcAEC_Architecture;

                        // Architecture keys get the architecture category; only COLOR_BY_FINISH is
                        // added enabled.
                        skey = vcAEC_Architecture_GROUP;
                        if ((dictNODMain.Contains(skey) == false) && (!oV.Items.ContainsKey(skey)))
                        {
                            oV.Items.Add(skey, new OFCVisibItem(ref oV, oCat, skey, idLayer, idTextStandard, false));
                            bChanged = true;
                        }

                        skey = vcAEC_Architecture_FINISHES;
                        if ((dictNODMain.Contains(skey) == false) && (!oV.Items.ContainsKey(skey)))
                        {
                            oV.Items.Add(skey, new OFCVisibItem(ref oV, oCat, skey, idLayer, idTextStandard, false));
                            bChanged = true;
                        }

                        skey = vcAEC_Architecture_COLOR_BY_FINISH;
                        if ((dictNODMain.Contains(skey) == false) && (!oV.Items.ContainsKey(skey)))
                        {
                            oV.Items.Add(skey, new OFCVisibItem(ref oV, oCat, skey, idLayer, idTextStandard, true));
                            bChanged = true;
                        }

                        skey = vcAEC_Architecture_OBJECT_PHASE;
                        if ((dictNODMain.Contains(skey) == false) && (!oV.Items.ContainsKey(skey)))
                        {
                            oV.Items.Add(skey, new OFCVisibItem(ref oV, oCat, skey, idLayer, idTextStandard, false));
                            bChanged = true;
                        }

                        skey = vcAEC_Architecture_COMPONENT_PART_GROUP;
                        if ((dictNODMain.Contains(skey) == false) && (!oV.Items.ContainsKey(skey)))
                        {
                            oV.Items.Add(skey, new OFCVisibItem(ref oV, oCat, skey, idLayer, idTextStandard, false));
                            bChanged = true;
                        }

                        ////MEP-Electrical
                        oCat = VisibItemCategory.vcMEP_Electrical;

                        // Every electrical key from here to the end of the list is added with the
                        // electrical category and enabled.
                        skey = vcMEP_Electrical_SWITCH_COMMAND_TEXT;
                        if ((dictNODMain.Contains(skey) == false) && (!oV.Items.ContainsKey(skey)))
                        {
                            oV.Items.Add(skey, new OFCVisibItem(ref oV, oCat, skey, idLayer, idTextStandard, true));
                            bChanged = true;
                        }

                        skey = vcMEP_Electrical_LIGHT_COMMAND_TEXT;
                        if ((dictNODMain.Contains(skey) == false) && (!oV.Items.ContainsKey(skey)))
                        {
                            oV.Items.Add(skey, new OFCVisibItem(ref oV, oCat, skey, idLayer, idTextStandard, true));
                            bChanged = true;
                        }

                        skey = vcMEP_Electrical_LIGHT_POWER_TEXT;
                        if ((dictNODMain.Contains(skey) == false) && (!oV.Items.ContainsKey(skey)))
                        {
                            oV.Items.Add(skey, new OFCVisibItem(ref oV, oCat, skey, idLayer, idTextStandard, true));
                            bChanged = true;
                        }

                        skey = vcMEP_Electrical_LIGHT_CIRCUIT_TEXT;
                        if ((dictNODMain.Contains(skey) == false) && (!oV.Items.ContainsKey(skey)))
                        {
                            oV.Items.Add(skey, new OFCVisibItem(ref oV, oCat, skey, idLayer, idTextStandard, true));
                            bChanged = true;
                        }

                        skey = vcMEP_Electrical_OUTLET_POWER_TEXT;
                        if ((dictNODMain.Contains(skey) == false) && (!oV.Items.ContainsKey(skey)))
                        {
                            oV.Items.Add(skey, new OFCVisibItem(ref oV, oCat, skey, idLayer, idTextStandard, true));
                            bChanged = true;
                        }

                        skey = vcMEP_Electrical_OUTLET_CIRCUIT_TEXT;
                        if ((dictNODMain.Contains(skey) == false) && (!oV.Items.ContainsKey(skey)))
                        {
                            oV.Items.Add(skey, new OFCVisibItem(ref oV, oCat, skey, idLayer, idTextStandard, true));
                            bChanged = true;
                        }

                        skey = vcMEP_Electrical_WIRE_PHASE;
                        if ((dictNODMain.Contains(skey) == false) && (!oV.Items.ContainsKey(skey)))
                        {
                            oV.Items.Add(skey, new OFCVisibItem(ref oV, oCat, skey, idLayer, idTextStandard, true));
                            bChanged = true;
                        }

                        skey = vcMEP_Electrical_WIRE_NEUTRAL;
                        if ((dictNODMain.Contains(skey) == false) && (!oV.Items.ContainsKey(skey)))
                        {
                            oV.Items.Add(skey, new OFCVisibItem(ref oV, oCat, skey, idLayer, idTextStandard, true));
                            bChanged = true;
                        }

                        skey = vcMEP_Electrical_WIRE_GROUND;
                        if ((dictNODMain.Contains(skey) == false) && (!oV.Items.ContainsKey(skey)))
                        {
                            oV.Items.Add(skey, new OFCVisibItem(ref oV, oCat, skey, idLayer, idTextStandard, true));
                            bChanged = true;
                        }
                        skey = vcMEP_Electrical_WIRE_RETURN;
                        if ((dictNODMain.Contains(skey) == false) && (!oV.Items.ContainsKey(skey)))
                        {
                            oV.Items.Add(skey, new OFCVisibItem(ref oV, oCat, skey, idLayer, idTextStandard, true));
                            bChanged = true;
                        }

                        skey = vcMEP_Electrical_WIRE_COMMAND_TEXT;
                        if ((dictNODMain.Contains(skey) == false) && (!oV.Items.ContainsKey(skey)))
                        {
                            oV.Items.Add(skey, new OFCVisibItem(ref oV, oCat, skey, idLayer, idTextStandard, true));
                            bChanged = true;
                        }

                        skey = vcMEP_Electrical_WIRE_CIRCUIT_TEXT;
                        if ((dictNODMain.Contains(skey) == false) && (!oV.Items.ContainsKey(skey)))
                        {
                            oV.Items.Add(skey, new OFCVisibItem(ref oV, oCat, skey, idLayer, idTextStandard, true));
                            bChanged = true;
                        }

                        skey = vcMEP_Electrical_WIRE_DIAMETER_TEXT;
                        if ((dictNODMain.Contains(skey) == false) && (!oV.Items.ContainsKey(skey)))
                        {
                            oV.Items.Add(skey, new OFCVisibItem(ref oV, oCat, skey, idLayer, idTextStandard, true));
                            bChanged = true;
                        }

                        skey = vcMEP_Electrical_CONDUIT_DIAMETER_TEXT;
                        if ((dictNODMain.Contains(skey) == false) && (!oV.Items.ContainsKey(skey)))
                        {
                            oV.Items.Add(skey, new OFCVisibItem(ref oV, oCat, skey, idLayer, idTextStandard, true));
                            bChanged = true;
                        }

                        skey = vcMEP_Electrical_WIRE_CONDUIT_LEADER;
                        if ((dictNODMain.Contains(skey) == false) && (!oV.Items.ContainsKey(skey)))
                        {
                            oV.Items.Add(skey, new OFCVisibItem(ref oV, oCat, skey, idLayer, idTextStandard, true));
                            bChanged = true;
                        }

                        skey = vcMEP_Electrical_CONDUIT_ANNOTATION_CIRCLE;
                        if ((dictNODMain.Contains(skey) == false) && (!oV.Items.ContainsKey(skey)))
                        {
                            oV.Items.Add(skey, new OFCVisibItem(ref oV, oCat, skey, idLayer, idTextStandard, true));
                            bChanged = true;
                        }

                        skey = vcMEP_Electrical_CONDUIT_ANNOTATION_TEXT;
                        if ((dictNODMain.Contains(skey) == false) && (!oV.Items.ContainsKey(skey)))
                        {
                            oV.Items.Add(skey, new OFCVisibItem(ref oV, oCat, skey, idLayer, idTextStandard, true));
                            bChanged = true;
                        }

                        skey = vcMEP_Electrical_LIGHT_ENTITY;
                        if ((dictNODMain.Contains(skey) == false) && (!oV.Items.ContainsKey(skey)))
                        {
                            oV.Items.Add(skey, new OFCVisibItem(ref oV, oCat, skey, idLayer, idTextStandard, true));
                            bChanged = true;
                        }

                        skey = vcMEP_Electrical_SWITCH_ENTITY;
                        if ((dictNODMain.Contains(skey) == false) && (!oV.Items.ContainsKey(skey)))
                        {
                            oV.Items.Add(skey, new OFCVisibItem(ref oV, oCat, skey, idLayer, idTextStandard, true));
                            bChanged = true;
                        }

                        skey = vcMEP_Electrical_PANEL_ENTITY;
                        if ((dictNODMain.Contains(skey) == false) && (!oV.Items.ContainsKey(skey)))
                        {
                            oV.Items.Add(skey, new OFCVisibItem(ref oV, oCat, skey, idLayer, idTextStandard, true));
                            bChanged = true;
                        }

                        skey = vcMEP_Electrical_OUTLET_ENTITY;
                        if ((dictNODMain.Contains(skey) == false) && (!oV.Items.ContainsKey(skey)))
                        {
                            oV.Items.Add(skey, new OFCVisibItem(ref oV, oCat, skey, idLayer, idTextStandard, true));
                            bChanged = true;
                        }

                        // The removals are committed after the additions, which read the drawing
                        // dictionary and would fail once the commit had closed it. Additions only
                        // change oV.Items and do not write to the database.
                        trans.Commit();

                    }

                    catch (System.Exception)
                    {
                        // Aborting rolls back the removals made in this transaction, but items
                        // already added to oV.Items stay and bChanged keeps its value, so the
                        // caller may still save them.
                        trans.Abort();
                    }
                }

            }

            // True only if at least one missing key was added; removals alone leave it false.
            return bChanged;
        }

        /// <summary>
        /// Returns the set with the given name, loading it when it is stored and creating it when
        /// it is not. bExisting tells the caller which happened.
        /// </summary>
        public static ZenleRix.Visib.Model.OFCVisib CreateVisib(string sVisibName, bool bIsDefault, ref  bool bExisting)
        {
            bExisting = false;
            ZenleRix.Visib.Model.OFCVisib retOVisib;

            // The existing set is loaded as stored and is not filled with missing keys here;
            // LoadVisibs does that.
            if (HasDictionary(sVisibName) == true)
            {
                retOVisib = LoadVisibByName(sVisibName);

                // The default flag is set only in memory and is not saved in this branch.
                retOVisib.IsDefault = bIsDefault;
                retOVisib.NODObjId = ZenleRix.Dictionary.BRAVAFENDictionaryUtils.hasVisibDictionaryByName(sVisibName);

                bExisting = true;
            }
            else
            {
                // A new set starts with no items; the fill below supplies them.
                retOVisib = new ZenleRix.Visib.Model.OFCVisib();
                retOVisib.Name = sVisibName;


                ObjectId idDefaultLayer = GetVisibDefaultLayer();
                ObjectId idDefaultTextStyle = GetVisibDefaultTextStyle();

                // The first save writes the empty set so it gets a valid NODObjId; without it
                // FillVisibItems would return at once and add nothing.
                SaveVisibDictionary(ref retOVisib, false);

                // The returned change flag is not needed here, since the set is saved again right
                // after.
                FillVisibItems(ref  retOVisib, idDefaultLayer, idDefaultTextStyle);


                //Save it as default
                retOVisib.IsDefault = bIsDefault;
                // The second save overwrites the stored empty set with the filled one.
                SaveVisibDictionary(ref retOVisib, true);
                bExisting = false;
            }

            return retOVisib;
        }

        /// <summary>
        /// Ensures a set named Default exists, then loads and fills every stored set, and ties the
        /// Default set to the active viewport only when it was just created.
        /// </summary>
        public static ZenleRix.Visib.Model.OFCVisib CreateDefaultVisib()
        {
            bool bExisting = false;
            // true marks this set as the default; the name is fixed.
            ZenleRix.Visib.Model.OFCVisib retOVisib = CreateVisib("Default", true, ref bExisting);

            // The array LoadVisibs returns is not kept; the call is made for its side effect of
            // filling and saving every stored set.
            LoadVisibs();

            // An existing Default set keeps whatever viewport link it already has.
            if (bExisting == false)
                ZenleRix.Dictionary.BRAVAFENDictionaryUtils.SaveVisibIdToActiveViewport(retOVisib);

            return retOVisib;

        }
		/// <summary>
		/// Sets the layer of one item key in a named set through the dictionary helper and returns
		/// its result; false when the set or its id cannot be found.
		/// </summary>
		public static bool SetVisibLayer( ObjectId idLayer, string sVisibKey, string sVisibName)
		{

			bool bChanged = false;
			// A null name means the set named Default; an empty string is passed on as it is.
			if (sVisibName == null)
			{

				sVisibName = "Default";
			}
			ObjectId oVisibId;
			// The set must exist before its id is looked up by name.
			if (ZenleRix.Dictionary.BRAVAFENDictionaryUtils.hasVisibDictionaryByName(sVisibName).IsValid == true)
			{
				oVisibId = ObjectId.Null;
				// FindVisibObjectIdByName fills oVisibId by reference; only when it returns true
				// is the layer written.
				if (ZenleRix.Dictionary.BRAVAFENDictionaryUtils.FindVisibObjectIdByName(sVisibName,ref oVisibId) == true){
					return ZenleRix.Dictionary.BRAVAFENDictionaryUtils.SetVisibKeyLayer(oVisibId, sVisibKey, idLayer);
				}
			}
			return bChanged;
		}



/// <summary>
/// Selects every entity matching the class filter and moves to layerId those for which the
/// component-check delegate returns true; without a subscribed delegate nothing is changed.
/// </summary>
public static void SetLayerByClassName(string sClassName, ObjectId layerId)
        {
               // The filter is built from a list, though it only ever holds one class name here.
               List<string> arrClassNames = new List<string>();

            //Groups the electrical Light , switches and outlets
            if (sClassName == "GrSyMEPElecLight" || sClassName == "GrSyMEPElecPowerOutlet" || sClassName == "GrSyMEPElecSwitch")
                arrClassNames.Add("GrSyMEPElecKit");
            else
                arrClassNames.Add(sClassName);

            // The three electrical class names are mapped just above to one shared name, so one
            // filter selects lights, outlets and switches together.
            var classFilter = ZenleRix.Utils.OFCCADServices.getGenericClassFilter(arrClassNames);
   
            Editor _ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;


            // SelectAll searches the whole drawing with the filter and needs no user picks.
            PromptSelectionResult selBlocks = _ed.SelectAll(classFilter);




            // The block runs when the status is OK or a selection set came back, so either
            // condition alone is enough to enter.
            if (selBlocks.Status == PromptStatus.OK || selBlocks.Value != null)
            {
                // Get the current document and database
                Document acadDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                Database acadDB = acadDoc.Database;

                // Start a transaction
                using (Transaction acTrans = acadDB.TransactionManager.StartTransaction())
                {


                    // Loop through the selected objects
					DBObject dboGet = null;
                    // All entities are changed in one transaction committed at the end of the
                    // loop.
                    foreach (ObjectId oId in selBlocks.Value.GetObjectIds())
                    {
                        // Objects are opened for read first and upgraded only when they will be
                        // changed.
                        dboGet = acTrans.GetObject(oId, OpenMode.ForRead);
                        if (dboGet != null)
                        {
                     
	                        Entity entSet = dboGet as Entity;
	                        if (entSet != null)
	                        {
			                        // dh is the delegate built by onCheckComponents; with no
			                        // subscriber every entity is skipped.
			                        if (dh != null)
			                        {
				                        // The check gets the class name the caller passed, not the
				                        // merged electrical name used for the filter. With several
				                        // subscribers only the last handler's result decides.
				                        if (dh(sClassName, oId) == true)
				                        {
					
										    if (entSet != null)
										    {
											    // UpgradeOpen switches the object from read to write
											    // so its layer can be set.
											    entSet.UpgradeOpen();
											    entSet.SetLayerId(layerId, true);
										    }
				       
				                        }
			                        }
	                        }
                        }

                        
                    }
       
               
                    acTrans.Commit();
                }
            }
        }


		/// <summary>
		/// Each of these wrappers passes its matching key constant to SetVisibLayer and returns its
		/// result; a null set name means Default.
		/// </summary>
		public static bool SetVisibLayer_vcCAD_Generic_LOCAL_SYSTEM(ObjectId idLayer, string sVisibName )
		{
			return SetVisibLayer(idLayer, vcCAD_Generic_LOCAL_SYSTEM, sVisibName);
		}

		public static bool SetVisibLayer_vcCAD_Generic_PART_NUMBER(ObjectId idLayer, string sVisibName)
		{
			return SetVisibLayer(idLayer, vcCAD_Generic_PART_NUMBER, sVisibName);
		}

		public static bool SetVisibLayer_vcCAD_Generic_PART_NUMBER_MIRROR(ObjectId idLayer, string sVisibName)
		{
			return SetVisibLayer(idLayer, vcCAD_Generic_PART_NUMBER_MIRROR, sVisibName);
		}

		public static bool SetVisibLayer_vcCAD_Generic_DESCRIPTION(ObjectId idLayer, string sVisibName)
		{
			return SetVisibLayer(idLayer, vcCAD_Generic_DESCRIPTION, sVisibName);
		}

		public static bool SetVisibLayer_vcCAD_Generic_DESCRIPTION_MIRROR(ObjectId idLayer, string sVisibName)
		{
			return SetVisibLayer(idLayer, vcCAD_Generic_DESCRIPTION_MIRROR, sVisibName);
		}

		public static bool SetVisibLayer_vcCAD_Generic_XDATA(ObjectId idLayer, string sVisibName)
		{
			return SetVisibLayer(idLayer, vcCAD_Generic_XDATA, sVisibName);
		}

		public static bool SetVisibLayer_vcCAD_Generic_FILL_2DGEOMETRY(ObjectId idLayer, string sVisibName)
		{
			return SetVisibLayer(idLayer, vcCAD_Generic_FILL_2DGEOMETRY, sVisibName);
		}

		public static bool SetVisibLayer_vcCAD_Generic_3D_SOLID(ObjectId idLayer, string sVisibName)
		{
			return SetVisibLayer(idLayer, vcCAD_Generic_3D_SOLID, sVisibName);
		}

		public static bool SetVisibLayer_vcCAD_Generic_ENTITY_RULERS(ObjectId idLayer, string sVisibName)
		{
			return SetVisibLayer(idLayer, vcCAD_Generic_ENTITY_RULERS, sVisibName);
		}

		public static bool SetVisibLayer_vcCAD_Generic_COMPONENT_TEXT(ObjectId idLayer, string sVisibName)
		{
			return SetVisibLayer(idLayer, vcCAD_Generic_COMPONENT_TEXT, sVisibName);
		}

		public static bool SetVisibLayer_vcCAD_Generic_AUTO_DIMENSION(ObjectId idLayer, string sVisibName)
		{
			return SetVisibLayer(idLayer, vcCAD_Generic_AUTO_DIMENSION, sVisibName);
		}

		public static bool SetVisibLayer_vcCAD_Generic_ROTATE_TEXTS(ObjectId idLayer, string sVisibName)
		{
			return SetVisibLayer(idLayer, vcCAD_Generic_ROTATE_TEXTS, sVisibName);
		}

		public static bool SetVisibLayer_vcCAD_Generic_2D(ObjectId idLayer, string sVisibName)
		{
			return SetVisibLayer(idLayer, vcCAD_Generic_2D, sVisibName);
		}

		public static bool SetVisibLayer_vcCAD_Generic_AUTHOR_LIBRARY(ObjectId idLayer, string sVisibName)
		{
			return SetVisibLayer(idLayer, vcCAD_Generic_AUTHOR_LIBRARY, sVisibName);
		}

		public static bool SetVisibLayer_vcCAD_Generic_KEYNOTE(ObjectId idLayer, string sVisibName)
		{
			return SetVisibLayer(idLayer, vcCAD_Generic_KEYNOTE, sVisibName);
		}



		// MEP - Plumbing



		public static bool SetVisibLayer_vcMEP_Plumbing_FLOW (ObjectId idLayer, string sVisibName)
		{
			// The plumbing wrappers follow the same pattern with the plumbing key constants.
			return SetVisibLayer(idLayer, vcMEP_Plumbing_FLOW, sVisibName);
		}

		public static bool SetVisibLayer_vcMEP_Plumbing_PIPE_DIAMETER(ObjectId idLayer, string sVisibName)
		{
			return SetVisibLayer(idLayer, vcMEP_Plumbing_PIPE_DIAMETER, sVisibName);
		}

		public static bool SetVisibLayer_vcMEP_Plumbing_SLOPE(ObjectId idLayer, string sVisibName)
		{
			return SetVisibLayer(idLayer, vcMEP_Plumbing_SLOPE, sVisibName);
		}

		public static bool SetVisibLayer_vcMEP_Plumbing_WATERCOLUMN(ObjectId idLayer, string sVisibName)
		{
			return SetVisibLayer(idLayer, vcMEP_Plumbing_WATERCOLUMN, sVisibName);
		}

		public static bool SetVisibLayer_vcMEP_Plumbing_SEGMENT(ObjectId idLayer, string sVisibName)
		{
			return SetVisibLayer(idLayer, vcMEP_Plumbing_SEGMENT, sVisibName);
		}

		public static bool SetVisibLayer_vcMEP_Plumbing_DATACALC(ObjectId idLayer, string sVisibName)
		{
			return SetVisibLayer(idLayer, vcMEP_Plumbing_DATACALC, sVisibName);
		}

		public static bool SetVisibLayer_vcMEP_Plumbing_ELEVATION(ObjectId idLayer, string sVisibName)
		{
			return SetVisibLayer(idLayer, vcMEP_Plumbing_ELEVATION, sVisibName);
		}

		// AEC Architecture



		public static bool SetVisibLayer_vcAEC_Architecture_GROUP(ObjectId idLayer, string sVisibName)
		{
			// Architecture wrappers, one per architecture key constant.
			return SetVisibLayer(idLayer, vcAEC_Architecture_GROUP, sVisibName);
		}

		public static bool SetVisibLayer_vcAEC_Architecture_FINISHES(ObjectId idLayer, string sVisibName)
		{
			return SetVisibLayer(idLayer, vcAEC_Architecture_FINISHES, sVisibName);
		}

		public static bool SetVisibLayer_vcAEC_Architecture_COLOR_BY_FINISH(ObjectId idLayer, string sVisibName)
		{
			return SetVisibLayer(idLayer, vcAEC_Architecture_COLOR_BY_FINISH, sVisibName);
		}

		public static bool SetVisibLayer_vcAEC_Architecture_OBJECT_PHASE(ObjectId idLayer, string sVisibName)
		{
			return SetVisibLayer(idLayer, vcAEC_Architecture_OBJECT_PHASE, sVisibName);
		}

		public static bool SetVisibLayer_vcAEC_Architecture_COMPONENT_PART_GROUP(ObjectId idLayer, string sVisibName)
		{
			return SetVisibLayer(idLayer, vcAEC_Architecture_COMPONENT_PART_GROUP, sVisibName);
		}



		// MEP-Electrical

		public static bool SetVisibLayer_vcMEP_Electrical_SWITCH_COMMAND_TEXT(ObjectId idLayer, string sVisibName)
		{
			// Electrical wrappers, one per electrical key constant.
			return SetVisibLayer(idLayer, vcMEP_Electrical_SWITCH_COMMAND_TEXT, sVisibName);
		}

		public static bool SetVisibLayer_vcMEP_Electrical_LIGHT_COMMAND_TEXT(ObjectId idLayer, string sVisibName)
		{
			return SetVisibLayer(idLayer, vcMEP_Electrical_LIGHT_COMMAND_TEXT, sVisibName);
		}

		public static bool SetVisibLayer_vcMEP_Electrical_LIGHT_POWER_TEXT(ObjectId idLayer, string sVisibName)
		{
			return SetVisibLayer(idLayer, vcMEP_Electrical_LIGHT_POWER_TEXT, sVisibName);
		}

		public static bool SetVisibLayer_vcMEP_Electrical_LIGHT_CIRCUIT_TEXT(ObjectId idLayer, string sVisibName)
		{
			return SetVisibLayer(idLayer, vcMEP_Electrical_LIGHT_CIRCUIT_TEXT, sVisibName);
		}

		public static bool SetVisibLayer_vcMEP_Electrical_OUTLET_POWER_TEXT(ObjectId idLayer, string sVisibName)
		{
			return SetVisibLayer(idLayer, vcMEP_Electrical_OUTLET_POWER_TEXT, sVisibName);
		}

		public static bool SetVisibLayer_vcMEP_Electrical_OUTLET_CIRCUIT_TEXT(ObjectId idLayer, string sVisibName)
		{
			return SetVisibLayer(idLayer, vcMEP_Electrical_OUTLET_CIRCUIT_TEXT, sVisibName);
		}

		public static bool SetVisibLayer_vcMEP_Electrical_WIRE_PHASE(ObjectId idLayer, string sVisibName)
		{
			return SetVisibLayer(idLayer, vcMEP_Electrical_WIRE_PHASE, sVisibName);
		}

		public static bool SetVisibLayer_vcMEP_Electrical_WIRE_NEUTRAL(ObjectId idLayer, string sVisibName)
		{
			return SetVisibLayer(idLayer, vcMEP_Electrical_WIRE_NEUTRAL, sVisibName);
		}

		public static bool SetVisibLayer_vcMEP_Electrical_WIRE_GROUND(ObjectId idLayer, string sVisibName)
		{
			return SetVisibLayer(idLayer, vcMEP_Electrical_WIRE_GROUND, sVisibName);
		}

		public static bool SetVisibLayer_vcMEP_Electrical_WIRE_RETURN(ObjectId idLayer, string sVisibName)
		{
			return SetVisibLayer(idLayer, vcMEP_Electrical_WIRE_RETURN, sVisibName);
		}

		public static bool SetVisibLayer_vcMEP_Electrical_WIRE_COMMAND_TEXT(ObjectId idLayer, string sVisibName)
		{
			return SetVisibLayer(idLayer, vcMEP_Electrical_WIRE_COMMAND_TEXT, sVisibName);
		}

		public static bool SetVisibLayer_vcMEP_Electrical_WIRE_CIRCUIT_TEXT(ObjectId idLayer, string sVisibName)
		{
			return SetVisibLayer(idLayer, vcMEP_Electrical_WIRE_CIRCUIT_TEXT, sVisibName);
		}

		public static bool SetVisibLayer_vcMEP_Electrical_WIRE_DIAMETER_TEXT(ObjectId idLayer, string sVisibName)
		{
			return SetVisibLayer(idLayer, vcMEP_Electrical_WIRE_DIAMETER_TEXT, sVisibName);
		}

		public static bool SetVisibLayer_vcMEP_Electrical_CONDUIT_DIAMETER_TEXT(ObjectId idLayer, string sVisibName)
		{
			return SetVisibLayer(idLayer, vcMEP_Electrical_CONDUIT_DIAMETER_TEXT, sVisibName);
		}

		public static bool SetVisibLayer_vcMEP_Electrical_WIRE_CONDUIT_LEADER(ObjectId idLayer, string sVisibName)
		{
			return SetVisibLayer(idLayer, vcMEP_Electrical_WIRE_CONDUIT_LEADER, sVisibName);
		}

		public static bool SetVisibLayer_vcMEP_Electrical_CONDUIT_ANNOTATION_CIRCLE(ObjectId idLayer, string sVisibName)
		{
			return SetVisibLayer(idLayer, vcMEP_Electrical_CONDUIT_ANNOTATION_CIRCLE, sVisibName);
		}

		public static bool SetVisibLayer_vcMEP_Electrical_CONDUIT_ANNOTATION_TEXT(ObjectId idLayer, string sVisibName)
		{
			return SetVisibLayer(idLayer, vcMEP_Electrical_CONDUIT_ANNOTATION_TEXT, sVisibName);
		}

		public static bool SetVisibLayer_vcMEP_Electrical_LIGHT_ENTITY(ObjectId idLayer, string sVisibName)
		{
			return SetVisibLayer(idLayer, vcMEP_Electrical_LIGHT_ENTITY, sVisibName);
		}

		public static bool SetVisibLayer_vcMEP_Electrical_SWITCH_ENTITY(ObjectId idLayer, string sVisibName)
		{
			return SetVisibLayer(idLayer, vcMEP_Electrical_SWITCH_ENTITY, sVisibName);
		}

		public static bool SetVisibLayer_vcMEP_Electrical_PANEL_ENTITY(ObjectId idLayer, string sVisibName)
		{
			return SetVisibLayer(idLayer, vcMEP_Electrical_PANEL_ENTITY, sVisibName);
		}

		public static bool SetVisibLayer_vcMEP_Electrical_OUTLET_ENTITY(ObjectId idLayer, string sVisibName)
		{
			return SetVisibLayer(idLayer, vcMEP_Electrical_OUTLET_ENTITY, sVisibName);
		}



		/// <summary>
		/// The list of valid item keys: loadVisibData keeps only these keys, FillVisibItems removes
		/// stored entries with any other key and adds each missing one, and both loaders pass it to
		/// the dictionary helper. It holds 48 keys, one per constant below. The field is public and
		/// mutable, so a change made at run time affects all of these methods.
		/// </summary>
		public static List<string> VisibListKeys = new List<string>() {	vcCAD_Generic_LOCAL_SYSTEM	,
																		vcCAD_Generic_PART_NUMBER	,
																		vcCAD_Generic_PART_NUMBER_MIRROR	,
																		vcCAD_Generic_DESCRIPTION	,
																		vcCAD_Generic_DESCRIPTION_MIRROR	,
																		vcCAD_Generic_XDATA	,
																		vcCAD_Generic_FILL_2DGEOMETRY	,
																		vcCAD_Generic_3D_SOLID	,
																		vcCAD_Generic_ENTITY_RULERS	,
																		vcCAD_Generic_COMPONENT_TEXT	,
																		vcCAD_Generic_AUTO_DIMENSION	,
																		vcCAD_Generic_ROTATE_TEXTS	,
																		vcCAD_Generic_2D	,
																		vcCAD_Generic_AUTHOR_LIBRARY	,
																		vcCAD_Generic_KEYNOTE	,
																		vcMEP_Plumbing_PIPE_DIAMETER	,
																		vcMEP_Plumbing_SLOPE	,
																		vcMEP_Plumbing_WATERCOLUMN	,
																		vcMEP_Plumbing_SEGMENT	,
																		vcMEP_Plumbing_DATACALC	,
																		vcMEP_Plumbing_ELEVATION	,
																		vcAEC_Architecture_GROUP	,
																		vcAEC_Architecture_FINISHES	,
																		vcAEC_Architecture_COLOR_BY_FINISH	,
																		vcAEC_Architecture_OBJECT_PHASE	,
																		vcAEC_Architecture_COMPONENT_PART_GROUP	,
																		vcMEP_Electrical_SWITCH_COMMAND_TEXT	,
																		vcMEP_Electrical_LIGHT_COMMAND_TEXT	,
																		vcMEP_Electrical_LIGHT_POWER_TEXT	,
																		vcMEP_Electrical_LIGHT_CIRCUIT_TEXT	,
																		vcMEP_Electrical_OUTLET_POWER_TEXT	,
																		vcMEP_Electrical_OUTLET_CIRCUIT_TEXT	,
																		vcMEP_Electrical_WIRE_PHASE		,
																		vcMEP_Electrical_WIRE_NEUTRAL	,
																		vcMEP_Electrical_WIRE_GROUND	,
																		vcMEP_Electrical_WIRE_RETURN	,
																		vcMEP_Electrical_WIRE_COMMAND_TEXT	,
																		vcMEP_Electrical_WIRE_CIRCUIT_TEXT	,
																		vcMEP_Electrical_WIRE_DIAMETER_TEXT	,
																		vcMEP_Electrical_CONDUIT_DIAMETER_TEXT	,
																		vcMEP_Electrical_WIRE_CONDUIT_LEADER	,
																		vcMEP_Electrical_CONDUIT_ANNOTATION_CIRCLE	,
																		vcMEP_Electrical_CONDUIT_ANNOTATION_TEXT	,
																		vcMEP_Electrical_LIGHT_ENTITY	,
																		vcMEP_Electrical_SWITCH_ENTITY	,
																		vcMEP_Electrical_PANEL_ENTITY	,
																		vcMEP_Electrical_OUTLET_ENTITY	,
																		vcMEP_Plumbing_FLOW										
		};

        /// <summary>
        /// These strings are the stored entry keys and item names, so changing a value leaves
        /// entries saved under the old value outside VisibListKeys, and FillVisibItems will delete
        /// them.
        /// </summary>
        public const string vcCAD_Generic_LOCAL_SYSTEM = "LOCAL_SYSTEM";
        public const string vcCAD_Generic_PART_NUMBER = "PART_NUMBER";
        public const string vcCAD_Generic_PART_NUMBER_MIRROR = "PART_NUMBER_MIRROR";
        public const string vcCAD_Generic_DESCRIPTION = "DESCRIPTION";
        public const string vcCAD_Generic_DESCRIPTION_MIRROR = "DESCRIPTION_MIRROR"; 
        public const string vcCAD_Generic_XDATA  = "XDATA";
        public const string vcCAD_Generic_FILL_2DGEOMETRY = "FILL_2DGEOMETRY";
        public const string vcCAD_Generic_3D_SOLID = "3D_SOLID";
        public const string vcCAD_Generic_ENTITY_RULERS = "ENTITY_RULERS";
        public const string vcCAD_Generic_COMPONENT_TEXT = "COMPONENT_TEXT";
        public const string vcCAD_Generic_AUTO_DIMENSION = "AUTO_DIMENSION";
        public const string vcCAD_Generic_ROTATE_TEXTS = "ROTATE_TEXTS";
        public const string vcCAD_Generic_2D = "2D";
        public const string vcCAD_Generic_AUTHOR_LIBRARY = "AUTHOR_LIBRARY";
        public const string vcCAD_Generic_KEYNOTE = "KEYNOTE";




        /// <summary>
        /// Plumbing keys; FLOW is added first by FillVisibItems but sits last in VisibListKeys.
        /// </summary>
        public const string vcMEP_Plumbing_FLOW = "FLOW";
        public const string vcMEP_Plumbing_PIPE_DIAMETER = "PIPE_DIAMETER";
        public const string vcMEP_Plumbing_SLOPE = "SLOPE";
        public const string vcMEP_Plumbing_WATERCOLUMN = "WATERCOLUMN";
        public const string vcMEP_Plumbing_SEGMENT = "SEGMENT";
        public const string vcMEP_Plumbing_DATACALC = "DATACALC";
        public const string vcMEP_Plumbing_ELEVATION = "ELEVATION";

        /// <summary>
        /// Architecture keys, filled with the architecture category.
        /// </summary>
        public const string vcAEC_Architecture_GROUP = "GROUP";
        public const string vcAEC_Architecture_FINISHES = "FINISHES";
        public const string vcAEC_Architecture_COLOR_BY_FINISH = "COLOR_BY_FINISH";
        public const string vcAEC_Architecture_OBJECT_PHASE = "OBJECT_PHASE";
        public const string vcAEC_Architecture_COMPONENT_PART_GROUP = "COMPONENT_PART_GROUP";

        /// <summary>
        /// Electrical keys, all filled as enabled by FillVisibItems.
        /// </summary>
        public const string vcMEP_Electrical_SWITCH_COMMAND_TEXT  = "SWITCH_COMMAND_TEXT";
        public const string vcMEP_Electrical_LIGHT_COMMAND_TEXT  = "LIGHT_COMMAND_TEXT";
        public const string vcMEP_Electrical_LIGHT_POWER_TEXT  = "LIGHT_POWER_TEXT";
        public const string vcMEP_Electrical_LIGHT_CIRCUIT_TEXT  = "LIGHT_CIRCUIT_TEXT";
        public const string vcMEP_Electrical_OUTLET_POWER_TEXT  = "OUTLET_POWER_TEXT";
        public const string vcMEP_Electrical_OUTLET_CIRCUIT_TEXT  = "OUTLET_CIRCUIT_TEXT";
        public const string vcMEP_Electrical_WIRE_PHASE = "WIRE_PHASE";
        public const string vcMEP_Electrical_WIRE_NEUTRAL = "WIRE_NEUTRAL";
        public const string vcMEP_Electrical_WIRE_GROUND = "WIRE_GROUND";
        public const string vcMEP_Electrical_WIRE_RETURN = "WIRE_RETURN";
        public const string vcMEP_Electrical_WIRE_COMMAND_TEXT = "WIRE_COMMAND_TEXT";
        public const string vcMEP_Electrical_WIRE_CIRCUIT_TEXT = "WIRE_CIRCUIT_TEXT";
        public const string vcMEP_Electrical_WIRE_DIAMETER_TEXT = "WIRE_DIAMETER_TEXT";
        public const string vcMEP_Electrical_CONDUIT_DIAMETER_TEXT = "CONDUIT_DIAMETER_TEXT";
        public const string vcMEP_Electrical_WIRE_CONDUIT_LEADER = "WIRE_CONDUIT_LEADER";
        public const string vcMEP_Electrical_CONDUIT_ANNOTATION_CIRCLE = "CONDUIT_ANNOTATION_CIRCLE";
        public const string vcMEP_Electrical_CONDUIT_ANNOTATION_TEXT = "CONDUIT_ANNOTATION_TEXT";
        public const string vcMEP_Electrical_LIGHT_ENTITY = "LIGHT_ENTITY";
        public const string vcMEP_Electrical_SWITCH_ENTITY = "SWITCH_ENTITY";
        public const string vcMEP_Electrical_PANEL_ENTITY = "PANEL_ENTITY";
        public const string vcMEP_Electrical_OUTLET_ENTITY = "OUTLET_ENTITY";

        /// <summary>
        /// Backing field for IsElectrical; it starts false.
        /// </summary>
        private static bool _bIsElectrical = false;

        /// <summary>
        /// Plain get and set of the static flag with no other effect in the code shown.
        /// </summary>
        public static bool IsElectrical
        {
            get
            {
                return _bIsElectrical;
            }

            set
            {
                _bIsElectrical = value;
            }
        }
        /// <summary>
        /// Eventhandler for class checking
        /// </summary>
        /// <param name="sClassName"></param>
        /// <param name="entityId"></param>
        /// <returns></returns>

        public delegate bool HasComponent(string sClassName, ObjectId entityId);

        /// <summary>
        /// Event Handler for adding external components
        /// </summary>

        public static event HasComponent onCheckComponents
        {
            // Adds a handler without a lock: it combines the current delegate with the new one and
            // swaps the result into dh only if dh has not changed meanwhile, otherwise it retries
            // with the newer value.
            add
            {
                HasComponent prevHandler;
                HasComponent currentHandler;
                HasComponent newHandler;

                prevHandler = dh;
                do
                {
                    currentHandler = prevHandler;
                    // Delegate.Combine builds a new delegate and leaves the one read from dh
                    // unchanged, which lets the compare-and-swap below detect an update made by
                    // another thread.
                    newHandler = (HasComponent)System.Delegate.Combine(currentHandler, value);
                    // CompareExchange returns the value dh held before the call; the loop ends
                    // when that equals what this pass started from, meaning the swap took effect.
                    prevHandler = System.Threading.Interlocked.CompareExchange(ref dh, newHandler, currentHandler);
                } while (!ReferenceEquals(prevHandler, currentHandler));
            }
            // Removes a handler with the same retry loop as add; removing one that was never added
            // leaves the delegate as it was.
            remove
            {
                HasComponent prevHandler;
                HasComponent currentHandler;
                HasComponent newHandler;

                prevHandler = dh;
                do
                {
                    currentHandler = prevHandler;
                    // Delegate.Remove returns null once the last handler is removed, so dh is null
                    // again and SetLayerByClassName skips every entity.
                    newHandler = (HasComponent)System.Delegate.Remove(currentHandler, value);
                    prevHandler = System.Threading.Interlocked.CompareExchange(ref dh, newHandler, currentHandler);
                } while (!ReferenceEquals(prevHandler, currentHandler));
            }
        }

        /// <summary>
        /// Holds the combined handlers for onCheckComponents; SetLayerByClassName invokes it
        /// directly and treats null as no subscriber.
        /// </summary>
        private static HasComponent dh;


    }
}
