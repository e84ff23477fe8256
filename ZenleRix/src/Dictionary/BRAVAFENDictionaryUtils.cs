/*
 * Stores plugin settings in the active drawing's named objects dictionary as nested DBDictionary
 * levels that end in Xrecords of TypedValue arrays, and reads, renames and removes them again.
 * Each public method takes the active document's database, opens its own transaction and walks
 * down from the named objects dictionary one level at a time. The write and remove methods commit
 * after their changes, and the methods that have a catch abort there and return their default
 * result. The path-based methods hand a list of names to recursive helpers that consume it, while
 * the Schedule and Visibility methods hard-code the first two levels. A last pair writes XData to
 * the current viewport holding the handle of a visibility setting, and reads that handle back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using ZenleRix.Visib.Model;
using Exception = System.Exception;

namespace ZenleRix.Dictionary
{
    /// <summary>
    /// Stores and reads plugin settings under the named objects dictionary in this layout:
    /// PelreNor, then Schedule or Visibility, then one dictionary per setting name, then one
    /// Xrecord per key. Every public method works on the drawing that is active when it is called.
    /// </summary>
    public class BRAVAFENDictionaryUtils
    {

        /// <summary>
        /// Fixed key of the top level under the named objects dictionary; every Schedule and
        /// Visibility method looks for it first.
        /// </summary>
        private const String DIC_PELRENOR = "PelreNor";
        /// <summary>
        /// Key of the level under PelreNor that holds one dictionary per schedule setting.
        /// </summary>
        private const String DIC_PELRENOR_SCHEDULE = "Schedule";
        /// <summary>
        /// Key of the level under PelreNor that holds one dictionary per visibility setting.
        /// </summary>
        private const String DIC_PELRENOR_VISIB = "Visibility";

        /// <summary>
        /// Application name registered in the RegAppTable and written as the head of the viewport
        /// XData group.
        /// </summary>
        private const String XDATA_VISIB_APPNAME = "PELRENOR_VISIB";

        /// <summary>
        /// Xrecord key inside a schedule setting whose first value getTableID reads back as an
        /// ObjectId.
        /// </summary>
        private const String KEY_DIC_SCHEDULE_TABLE_ID = "TableId";



        //FUNÇÕES PARA GRAVAR NO DICIONÁRIO INFORMAÇÂO DE VERSÃO DO ARQUITETONICO
        private static void getDataXRecord(String sXRecordName, Transaction trans, DBDictionary dictSource, ref Dictionary<String, TypedValue[]> dictDest)
        {
            // Copies the values of one Xrecord, the entry named sXRecordName in dictSource, into
            // dictDest under that same name. A missing name or an Xrecord with no data adds
            // nothing, so callers can ask for keys that may not exist. A name already present in
            // dictDest makes Add throw, and the calling methods catch that and abort their
            // transaction.
            if (dictSource.Contains(sXRecordName))
            {
                var xRecord = trans.GetObject(dictSource.GetAt(sXRecordName), OpenMode.ForRead) as Xrecord;
                var xResult = xRecord.Data;
                if (xResult != null)
                {
                    dictDest.Add(sXRecordName, xResult.AsArray());
                }
            }
        }

        /// <summary>
        /// Walks or builds the dictionary path named by lstDics, where every element is a
        /// DBDictionary level, and writes each sourceDictionary entry as an Xrecord at the last
        /// level. Returns true only when the walk reached the end and committed; a null or empty
        /// list, or any caught exception, returns false. The recursive helper removes names from
        /// lstDics as it descends, so a successful call leaves the caller's list empty.
        /// </summary>
        public static bool WriteDictionary(List<string> lstDics, Dictionary<String, TypedValue[]> sourceDictionary)
        {
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;

            bool bReturn = false;

            // Undo recording is turned off for the life of this transaction and turned back on
            // after the try block, so an UNDO in the drawing does not roll back the stored
            // settings.
            using (var trans = db.TransactionManager.StartTransaction())
            {
                // alterar esse valor caso a versão do AutoCAD seja 2013 ou 2014
                db.DisableUndoRecording(true);
                try
                {
                    // Opened for read only; EnterWriteSubDictionary upgrades a level to write only
                    // where it has to add an entry under it.
                    var dictNamed = trans.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead) as DBDictionary;

                    if (lstDics != null && lstDics.Count > 0)
                    {
                        // The commit happens inside the recursion once the last level has been
                        // written, so a true result means the changes are already saved.
                        bReturn = EnterWriteSubDictionary(trans, dictNamed, lstDics, sourceDictionary);                        
                    }
                }
                catch (Exception)
                {
                    // Aborting discards every level and Xrecord that this call had created so far.
                    trans.Abort();
                }
                // Reached after success and after a caught exception alike, so undo recording is
                // always restored before the method returns.
                db.DisableUndoRecording(false);
            }

            return bReturn;
        }

        /// <summary>
        /// Checks that every name in lstDics exists as a nested entry, starting at the named
        /// objects dictionary. Every name except the last must be a dictionary, while the last may
        /// be any entry, an Xrecord included. For example, ["PelreNor", "Schedule", "A"] is true
        /// only if Schedule under PelreNor holds an entry named A. Like the other path methods, it
        /// removes names from the caller's list as it descends.
        /// </summary>
        public static bool hasDictionaryByName(List<String> lstDics)
        {
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            using (var trans = db.TransactionManager.StartTransaction())
            {
                try
                {
                    var dictNamed = trans.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead) as DBDictionary;

                    if (lstDics != null && lstDics.Count > 0)
                    {
                        if (hasSubDictionary(trans, dictNamed, lstDics))
                        {
                            // Returning here leaves the transaction uncommitted, and disposing it
                            // at the end of the using block loses nothing because the walk only
                            // reads.
                            return true;
                        }
                    }
                }
                catch (Exception)
                {
                    // An entry on the path that is not a DBDictionary opens as null and throws on
                    // the next Contains call, which lands here and yields false.
                    trans.Abort();
                }
            }

            return false;
        }

        //FUNÇÕES PARA RECUPERAR DO DICIONARIO INFORMAÇÂO DE VERSÃO DO ARQUITETONICO
        public static bool LoadDictionaryByName(List<String> lstDics, ref Dictionary<String, TypedValue[]> dictDest)
        {
            // Reads one Xrecord found by a path. Every name in lstDics except the last is a
            // dictionary level, and the last is the Xrecord name whose values go into dictDest
            // under that name. Returns true once the parent dictionary is reached, even when the
            // Xrecord is absent or empty and nothing was added. Returns false when a level is
            // missing, when the list is null or empty, or when an exception aborts the
            // transaction.
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            using (var trans = db.TransactionManager.StartTransaction())
            {
                try
                {
                    var dictNamed = trans.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead) as DBDictionary;

                    if (lstDics != null && lstDics.Count > 0)
                    {
                        if(EnterReadSubDictionary(trans, dictNamed, lstDics, ref dictDest))
                        {
                            return true;
                        }
                    }                    
                }
                catch (Exception)
                {
                    trans.Abort();
                }
            }

            return false;
        }

        /// <summary>
        /// Each call checks the first name in the current dictionary, removes it from the list and
        /// descends into it, until one name is left whose presence alone decides the result. The
        /// list is changed in place, so after the call it holds only the names that were not
        /// consumed.
        /// </summary>
        private static bool hasSubDictionary(Transaction trans, DBDictionary dicCurrent, List<String> lstDics)
        {
            if (lstDics != null && lstDics.Count > 0 && dicCurrent.Contains(lstDics[0]))
            {
                if(lstDics.Count > 1)
                {
                    var dicChild = trans.GetObject(dicCurrent.GetAt(lstDics[0]), OpenMode.ForRead) as DBDictionary;

                    // Removing the head before recursing is what moves the walk one level down,
                    // and every recursive call shares this same list object.
                    lstDics.RemoveAt(0);

                    if(hasSubDictionary(trans, dicChild, lstDics))
                    {
                        return true;
                    }
                }
                else if (lstDics.Count == 1)
                {
                    return true;
                }
            }
            return false;
            
        }

        /// <summary>
        /// Adds an empty child dictionary named sNameNewDic to dicCurrent inside trans. dicCurrent
        /// must be open in this transaction, because it is upgraded to write here.
        /// TreatElementsAsHard makes the new dictionary hold its entries by hard ownership.
        /// </summary>
        private static void CreateSubDictionary(Transaction trans, DBDictionary dicCurrent,String sNameNewDic )
        {                        
            dicCurrent.UpgradeOpen();
            var dicNew = new DBDictionary();
            dicNew.TreatElementsAsHard = true;
            dicCurrent.SetAt(sNameNewDic, dicNew);
            // Registering the new object with the transaction makes it part of the database on
            // commit and discards it on abort.
            trans.AddNewlyCreatedDBObject(dicNew, true);

        }

        /// <summary>
        /// While names remain, opens or creates the dictionary named by the head, removes the head
        /// and descends. When the list is empty, the current dictionary is the target and receives
        /// one new Xrecord per source entry. The method then commits the caller's transaction
        /// itself, so WriteDictionary does not commit. A null list returns false and writes
        /// nothing.
        /// </summary>
        private static bool EnterWriteSubDictionary(Transaction trans, DBDictionary dicCurrent, List<String> lstDics, Dictionary<String, TypedValue[]> sourceDictionary)
        {
            if (lstDics != null)
            {
                if (lstDics.Count > 0)
                {
                    if (!dicCurrent.Contains(lstDics[0]))
                    {
                        // A missing level is created here, so a path of three new names builds
                        // three nested dictionaries in a single call.
                        CreateSubDictionary(trans, dicCurrent, lstDics[0]);
                    }
                    // Reopening the child through GetAt treats an existing child and a
                    // just-created one the same way.
                    var dicChild = trans.GetObject(dicCurrent.GetAt(lstDics[0]), OpenMode.ForRead) as DBDictionary;

                    lstDics.RemoveAt(0);

                    if (EnterWriteSubDictionary(trans, dicChild, lstDics, sourceDictionary))
                    {
                        return true;
                    }
                }
                else
                {
                    // Upgraded once before the loop, because every SetAt below writes to this
                    // dictionary.
                    dicCurrent.UpgradeOpen();
                    foreach (KeyValuePair<String, TypedValue[]> item in sourceDictionary)
                    {
                        // Each source value array becomes the Xrecord's data in the same order. An
                        // empty sourceDictionary still commits any levels that were created on the
                        // way down.
                        var resultBuffer = new ResultBuffer(item.Value);
                        var xRecord = new Xrecord();
                        xRecord.Data = resultBuffer;
                        // SetAt with a key that already exists replaces that entry, and keys that
                        // are not in sourceDictionary stay as they were.
                        dicCurrent.SetAt(item.Key, xRecord);
                        trans.AddNewlyCreatedDBObject(xRecord, true);
                    }
                    trans.Commit();
                    return true;
                }              
            }
            return false;
        }


        //FUNÇÕES PARA CRUD DO DICIONARIO PARA AGENDAMENTO

        private static bool EnterReadSubDictionary(Transaction trans, DBDictionary dicCurrent, List<String> lstDics, ref Dictionary<String, TypedValue[]> dictDest)
        {       
            // With more than one name left, descends into the head if it exists, removing it from
            // the list. With exactly one name left, reads that Xrecord from the current dictionary
            // through a scratch dictionary and copies the result into dictDest. A missing level
            // returns false, and an empty list also returns false because neither branch matches a
            // count of zero.
            if (lstDics != null)
            {
                if (lstDics.Count > 1)
                {
                    if (dicCurrent.Contains(lstDics[0]))
                    {
                        var dicChild = trans.GetObject(dicCurrent.GetAt(lstDics[0]), OpenMode.ForRead) as DBDictionary;

                        lstDics.RemoveAt(0);
                        if (EnterReadSubDictionary(trans, dicChild, lstDics, ref dictDest))
                        {
                            return true;
                        }
                    }
                }
                else if (lstDics.Count == 1)
                {
                    
                    // A fresh scratch dictionary keeps getDataXRecord from throwing on keys that
                    // dictDest already holds; only the dictDest.Add below can still throw on a
                    // repeated name.
                    Dictionary<String, TypedValue[]> dicTest = new Dictionary<String, TypedValue[]>();
                    getDataXRecord(lstDics[0], trans, dicCurrent, ref dicTest);
                    // getDataXRecord adds at most one entry, so ElementAt(0) is the record that
                    // was just read.
                    if(dicTest.Values.Count > 0)
                    {
                        dictDest.Add(lstDics[0], dicTest.Values.ElementAt(0));
                    }
                    

                    // Returns true whether or not the record existed, because reaching the parent
                    // dictionary is what counts as success here.
                    return true;
                }                
            }
            return false;
        }

        /// <summary>
        /// Looks up the TableId Xrecord of the named schedule setting and stores its first value,
        /// cast to ObjectId, in tableObjID. Any missing level or key leaves tableObjID as it was
        /// passed in, so callers can preset it to ObjectId.Null to detect absence. A first value of
        /// another type makes the cast throw, which is caught and aborted with tableObjID
        /// unchanged.
        /// </summary>
        public static void getTableID(string sScheduleName, ref ObjectId tableObjID)
        {
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;            
            using (var trans = db.TransactionManager.StartTransaction())
            {
                try
                {
                    var dictNamed = trans.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead) as DBDictionary;

                    if (dictNamed.Contains(DIC_PELRENOR))
                    {
                        var dictPelreNor = trans.GetObject(dictNamed.GetAt(DIC_PELRENOR), OpenMode.ForRead) as DBDictionary;

                        if (dictPelreNor.Contains(DIC_PELRENOR_SCHEDULE))
                        {
                            var dictBRAVAFENSchedule = trans.GetObject(dictPelreNor.GetAt(DIC_PELRENOR_SCHEDULE), OpenMode.ForRead) as DBDictionary;

                            if (dictBRAVAFENSchedule.Contains(sScheduleName))
                            {
                                var dictBRAVAFENSchedulePar = trans.GetObject(dictBRAVAFENSchedule.GetAt(sScheduleName), OpenMode.ForRead) as DBDictionary;

                                if (dictBRAVAFENSchedulePar.Contains(KEY_DIC_SCHEDULE_TABLE_ID))
                                {
                                    var xRecord = trans.GetObject(dictBRAVAFENSchedulePar.GetAt(KEY_DIC_SCHEDULE_TABLE_ID), OpenMode.ForRead) as Xrecord;
                                    var xResult = xRecord.Data;
                                    // Only the first TypedValue of the record is used; any further
                                    // values are ignored.
                                    var objId = xResult.AsArray();
                                    tableObjID = (ObjectId)objId[0].Value;
                                }
                            }

                        }
                    }
                }
                catch (Exception)
                {
                    trans.Abort();
                }
            }
        }

        /// <summary>
        /// Deletes one key from the schedule setting named sScheduleName under PelreNor/Schedule.
        /// When any level or the key is missing, nothing is changed or committed, and the caller
        /// gets no result that tells the two cases apart.
        /// </summary>
        public static void RemoveScheduleDictionaryKey(string sScheduleName , string sRemoveKey)
        {
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            
            using (var trans = db.TransactionManager.StartTransaction())
            {
                try
                {
                    var dictNamed = trans.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead) as DBDictionary;

                    if (dictNamed.Contains(DIC_PELRENOR))
                    {
                        var dictPelreNor = trans.GetObject(dictNamed.GetAt(DIC_PELRENOR), OpenMode.ForRead) as DBDictionary;

                        if (dictPelreNor.Contains(DIC_PELRENOR_SCHEDULE))
                        {
                            var dictBRAVAFENSchedule = trans.GetObject(dictPelreNor.GetAt(DIC_PELRENOR_SCHEDULE), OpenMode.ForRead) as DBDictionary;

                            if (dictBRAVAFENSchedule.Contains(sScheduleName))
                            {
                                var dictBRAVAFENSchedulePar = trans.GetObject(dictBRAVAFENSchedule.GetAt(sScheduleName), OpenMode.ForRead) as DBDictionary;

                                if (dictBRAVAFENSchedulePar.Contains(sRemoveKey))
                                {
                                    // The setting dictionary was opened for read so Contains could
                                    // be tested, and it is upgraded only now that a removal is
                                    // certain.
                                    dictBRAVAFENSchedulePar.UpgradeOpen();
                                    dictBRAVAFENSchedulePar.Remove(sRemoveKey);
                                    trans.Commit();
                                }
                            }

                        }
                    }
                }
                catch (Exception)
                {
                    trans.Abort();
                }
            }
        }


        /// <summary>
        /// Creates the PelreNor, Schedule and named setting levels as needed, then writes every
        /// source entry. Entries already stored under the same key are replaced, and keys not in
        /// the source are left in place.
        /// </summary>
        public static void WriteScheduleDictionary(Dictionary<String, TypedValue[]> sourceDictionary, string sDictDestName)
        {
            // Existing levels are opened for read and upgraded only when a child has to be added
            // under them. The exception is the setting dictionary itself, which is opened for
            // write because the loop below sets every source entry into it.
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            using (var trans = db.TransactionManager.StartTransaction())
            {
                // alterar esse valor caso a versão do AutoCAD seja 2013 ou 2014
                db.DisableUndoRecording(true);
                try
                {
                    var dictNamed = trans.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead) as DBDictionary;

                    DBDictionary dictPelreNor;
                    // dictPelreNor is not used after this block; the level is reopened by name
                    // below so that the new and existing cases continue along one path.
                    if (!dictNamed.Contains(DIC_PELRENOR))
                    {
                        dictNamed.UpgradeOpen();
                        dictPelreNor = new DBDictionary();
                        dictPelreNor.TreatElementsAsHard = true;
                        dictNamed.SetAt(DIC_PELRENOR, dictPelreNor);
                        trans.AddNewlyCreatedDBObject(dictPelreNor, true);
                    }

                    var dictPelreNorForRead = trans.GetObject(dictNamed.GetAt(DIC_PELRENOR), OpenMode.ForRead) as DBDictionary;

                    DBDictionary dictBRAVAFENSchedule;
                    if (dictPelreNorForRead.Contains(DIC_PELRENOR_SCHEDULE))
                    {
                        dictBRAVAFENSchedule = trans.GetObject(dictPelreNorForRead.GetAt(DIC_PELRENOR_SCHEDULE), OpenMode.ForRead) as DBDictionary;
                    }
                    else
                    {
                        dictPelreNorForRead.UpgradeOpen();
                        dictBRAVAFENSchedule = new DBDictionary();
                        dictBRAVAFENSchedule.TreatElementsAsHard = true;
                        dictPelreNorForRead.SetAt(DIC_PELRENOR_SCHEDULE, dictBRAVAFENSchedule);
                        trans.AddNewlyCreatedDBObject(dictBRAVAFENSchedule, true);
                    }

                    DBDictionary dictSchedulePar;
                    // sDictDestName is the setting name directly under Schedule; a name that is
                    // not there creates a new empty setting before the entries are written.
                    if (dictBRAVAFENSchedule.Contains(sDictDestName))
                    {
                        dictSchedulePar = trans.GetObject(dictBRAVAFENSchedule.GetAt(sDictDestName), OpenMode.ForWrite) as DBDictionary;
                    }
                    else
                    {
                        dictBRAVAFENSchedule.UpgradeOpen();
                        dictSchedulePar = new DBDictionary();
                        dictSchedulePar.TreatElementsAsHard = true;
                        dictBRAVAFENSchedule.SetAt(sDictDestName, dictSchedulePar);
                        trans.AddNewlyCreatedDBObject(dictSchedulePar, true);
                    }

                    // A new Xrecord is made for every entry, so stored values are replaced whole
                    // and never merged with the old ones.
                    foreach (KeyValuePair<String, TypedValue[]> item in sourceDictionary)
                    {
                        var resultBuffer = new ResultBuffer(item.Value);
                        var xRecord = new Xrecord();
                        xRecord.Data = resultBuffer;
                        dictSchedulePar.SetAt(item.Key, xRecord);
                        trans.AddNewlyCreatedDBObject(xRecord, true);
                    }

                    // One commit covers the created levels and every Xrecord, so a failure part
                    // way through aborts all of them together.
                    trans.Commit();
                }
                catch (Exception)
                {
                    trans.Abort();
                }
                // Undo recording is restored on both the success path and the caught-failure path.
                db.DisableUndoRecording(false);

            }
        }

        /// <summary>
        /// True when PelreNor holds a Schedule entry, whether or not that entry contains any
        /// settings. False when either level is missing or when an exception is caught.
        /// </summary>
        public static bool hasInScheduleDictionary()
        {
            bool bReturn = false;
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            using (var trans = db.TransactionManager.StartTransaction())
            {
                try
                {
                    var dictNamed = trans.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead) as DBDictionary;

                    if (dictNamed.Contains(DIC_PELRENOR))
                    {
                        var dictPelreNor = trans.GetObject(dictNamed.GetAt(DIC_PELRENOR), OpenMode.ForRead) as DBDictionary;

                        if (dictPelreNor.Contains(DIC_PELRENOR_SCHEDULE))
                        {

                            bReturn = true;
                        }
                    }
                }
                catch (Exception)
                {
                    trans.Abort();
                }
            }

            return bReturn;
        }

        /// <summary>
        /// True only when a setting named sDictName exists directly under PelreNor/Schedule; its
        /// contents are not checked.
        /// </summary>
        public static bool hasScheduleDictionaryByName(string sDictName)
        {
            bool bReturn = false;
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            using (var trans = db.TransactionManager.StartTransaction())
            {
                try
                {
                    var dictNamed = trans.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead) as DBDictionary;

                    if (dictNamed.Contains(DIC_PELRENOR))
                    {
                        var dictPelreNor = trans.GetObject(dictNamed.GetAt(DIC_PELRENOR), OpenMode.ForRead) as DBDictionary;

                        if (dictPelreNor.Contains(DIC_PELRENOR_SCHEDULE))
                        {
                            var dictBRAVAFENSchedule = trans.GetObject(dictPelreNor.GetAt(DIC_PELRENOR_SCHEDULE), OpenMode.ForRead) as DBDictionary;

                            if (dictBRAVAFENSchedule.Contains(sDictName))
                            {
                                bReturn = true;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    trans.Abort();
                }
            }

            return bReturn;
        }

        /// <summary>
        /// Fills dictDest with schedule settings, each mapped to the Xrecords named in lstKeys that
        /// exist and hold data. When sDictName names an existing setting, only that setting is
        /// loaded; otherwise every setting under Schedule is loaded under its own name. For
        /// example, with settings A and B, lstKeys ["TableId"] and sDictName "C", dictDest gets A
        /// and B, each holding TableId if it is stored. A name already in dictDest makes Add throw,
        /// which is caught, and the entries added earlier stay in place.
        /// </summary>
        public static void loadScheduleDictionaryByName(List<String> lstKeys, String sDictName, ref Dictionary<String, Dictionary<String, TypedValue[]>> dictDest)
        {
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            using (var trans = db.TransactionManager.StartTransaction())
            {
                try
                {
                    var dictNamed = trans.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead) as DBDictionary;

                    if (dictNamed.Contains(DIC_PELRENOR))
                    {
                        var dictPelreNor = trans.GetObject(dictNamed.GetAt(DIC_PELRENOR), OpenMode.ForRead) as DBDictionary;

                        DBDictionary dictBRAVAFENSchedule;
                        if (dictPelreNor.Contains(DIC_PELRENOR_SCHEDULE))
                        {
                            dictBRAVAFENSchedule = trans.GetObject(dictPelreNor.GetAt(DIC_PELRENOR_SCHEDULE), OpenMode.ForRead) as DBDictionary;
                        }
                        else
                        {
                            dictBRAVAFENSchedule = new DBDictionary();
                            dictPelreNor.SetAt(DIC_PELRENOR_SCHEDULE, dictBRAVAFENSchedule);
                            trans.AddNewlyCreatedDBObject(dictBRAVAFENSchedule, true);
                        }

                        if (dictBRAVAFENSchedule.Contains(sDictName))
                        {
                            var dictSchedulePar = trans.GetObject(dictBRAVAFENSchedule.GetAt(sDictName), OpenMode.ForRead) as DBDictionary;
                            Dictionary<String, TypedValue[]> dicTest = new Dictionary<String, TypedValue[]>();
                            // Keys with no matching Xrecord are skipped by getDataXRecord, so an
                            // inner dictionary can hold fewer entries than lstKeys.
                            for (int i = 0; i < lstKeys.Count; i++)
                            {
                                getDataXRecord(lstKeys[i], trans, dictSchedulePar, ref dicTest);
                            }
                            dictDest.Add(sDictName, dicTest);
                        }
                        else
                        {
                            // Setting names are copied out first through the non-generic
                            // IDictionary view, and the loop below then opens each one by name
                            // with GetAt.
                            string[] sKeys = new string[dictBRAVAFENSchedule.Count];
                            var counter = 0;
                            foreach (string item in ((System.Collections.IDictionary)dictBRAVAFENSchedule).Keys)
                            {
                                sKeys[counter] = item;
                                counter++;
                            }

                            foreach (string key in sKeys)
                            {
                                // Every entry under Schedule is expected to be a DBDictionary. Any
                                // other type opens as null, the Contains call inside
                                // getDataXRecord throws, and the rest of the load is aborted.
                                var dictSchedulePar = trans.GetObject(dictBRAVAFENSchedule.GetAt(key), OpenMode.ForRead) as DBDictionary;
                                Dictionary<String, TypedValue[]> dicTest = new Dictionary<String, TypedValue[]>();
                                for (int i = 0; i < lstKeys.Count; i++)
                                {
                                    getDataXRecord(lstKeys[i], trans, dictSchedulePar, ref dicTest);
                                }
                                dictDest.Add(key, dicTest);

                            }
                        }
                    }
                }
                catch (Exception)
                {
                    trans.Abort();
                }
            }
        }

        /// <summary>
        /// Removes the whole setting named sDictionaryName from PelreNor/Schedule and returns true
        /// only after that removal has been committed. A missing level or name returns false and
        /// changes nothing.
        /// </summary>
        public static bool RemoveDictInScheduleDictionary(string sDictionaryName)
        {

            var bResult = false;
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            using (var trans = db.TransactionManager.StartTransaction())
            {
                try
                {
                    var dictNamed = trans.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead) as DBDictionary;

                    if (dictNamed.Contains(DIC_PELRENOR))
                    {
                        var dictPelreNor = trans.GetObject(dictNamed.GetAt(DIC_PELRENOR), OpenMode.ForRead) as DBDictionary;

                        if (dictPelreNor.Contains(DIC_PELRENOR_SCHEDULE))
                        {
                            var dictBRAVAFENSchedule = trans.GetObject(dictPelreNor.GetAt(DIC_PELRENOR_SCHEDULE), OpenMode.ForRead) as DBDictionary;

                            if (dictBRAVAFENSchedule.Contains(sDictionaryName))
                            {
                                dictBRAVAFENSchedule.UpgradeOpen();
                                dictBRAVAFENSchedule.Remove(sDictionaryName);

                                trans.Commit();

                                bResult = true;
                            }

                        }
                    }
                }
                catch (Exception)
                {
                    trans.Abort();
                }
            }

            return bResult;

        }

        /// <summary>
        /// Finds the schedule setting named sDictName and writes its ObjectId to dictId. The result
        /// is dictId.IsValid, taken from whatever dictId holds at the end, so a caller that passes
        /// in a valid id and asks for a missing name still gets true with its own id back. Starting
        /// from ObjectId.Null makes the result mean that the name was found.
        /// </summary>
        public static bool FindScheduleObjectIdByName(string sDictName, ref ObjectId dictId)            
        {
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            using (var trans = db.TransactionManager.StartTransaction())
            {
                try
                {
                    var dictNamed = trans.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead) as DBDictionary;

                    if (dictNamed.Contains(DIC_PELRENOR))
                    {
                        var dictPelreNor = trans.GetObject(dictNamed.GetAt(DIC_PELRENOR), OpenMode.ForRead) as DBDictionary;

                        DBDictionary dictBRAVAFENSchedule = null;
                        if (dictPelreNor.Contains(DIC_PELRENOR_SCHEDULE))
                        {
                            dictBRAVAFENSchedule = trans.GetObject(dictPelreNor.GetAt(DIC_PELRENOR_SCHEDULE), OpenMode.ForRead) as DBDictionary;
                        }

                        if ((dictBRAVAFENSchedule != null) && dictBRAVAFENSchedule.Contains(sDictName))
                        {
                            var dictSchedulePar = trans.GetObject(dictBRAVAFENSchedule.GetAt(sDictName), OpenMode.ForRead) as DBDictionary;

                            // The dictionary is opened before its id is read, so an entry that is
                            // not a DBDictionary gives null here and throws, and dictId is set
                            // only for a real dictionary.
                            dictId = dictSchedulePar.ObjectId;
                        }
                    }

                }
                catch (Exception)
                {
                    trans.Abort();
                }
            }

            return dictId.IsValid;
        }


        /// <summary>
        /// Renames a schedule setting in place under PelreNor/Schedule, so its contents and
        /// ObjectId stay the same. Returns false when Schedule or sOldDictName is missing or when
        /// SetName throws, because bResult is set only after SetName returns.
        /// </summary>
        public static bool RenameScheduleDictionary(string sOldDictName, string sNewDictName)
        {

            var bResult = false;
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            using (var trans = db.TransactionManager.StartTransaction())
            {
                try
                {
                    var dictNamed = trans.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead) as DBDictionary;

                    if (dictNamed.Contains(DIC_PELRENOR))
                    {
                        var dictPelreNor = trans.GetObject(dictNamed.GetAt(DIC_PELRENOR), OpenMode.ForRead) as DBDictionary;

                        DBDictionary dictBRAVAFENSchedule = null;
                        if (dictPelreNor.Contains(DIC_PELRENOR_SCHEDULE))
                        {
                            dictBRAVAFENSchedule = trans.GetObject(dictPelreNor.GetAt(DIC_PELRENOR_SCHEDULE), OpenMode.ForRead) as DBDictionary;
                        }

                        if ((dictBRAVAFENSchedule != null) && dictBRAVAFENSchedule.Contains(sOldDictName))
                        {
                            dictBRAVAFENSchedule.UpgradeOpen();
                            dictBRAVAFENSchedule.SetName(sOldDictName, sNewDictName);

                            bResult = true;

                            trans.Commit();
                        }

                    }
                }
                catch (Exception)
                {
                    trans.Abort();
                }
            }

            return bResult;

        }


        /// <summary>
        /// Follows the same walk as RemoveScheduleDictionaryKey but under PelreNor/Visibility. It
        /// deletes key sRemoveKey from setting sVisibName only when every level and the key exist,
        /// and otherwise changes nothing.
        /// </summary>
        public static void RemoveVisibDictionaryKey(string sVisibName, string sRemoveKey)
        {
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;

            using (var trans = db.TransactionManager.StartTransaction())
            {
                try
                {
                    var dictNamed = trans.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead) as DBDictionary;

                    if (dictNamed.Contains(DIC_PELRENOR))
                    {
                        var dictPelreNor = trans.GetObject(dictNamed.GetAt(DIC_PELRENOR), OpenMode.ForRead) as DBDictionary;

                        if (dictPelreNor.Contains(DIC_PELRENOR_VISIB))
                        {
                            var dictBRAVAFENSchedule = trans.GetObject(dictPelreNor.GetAt(DIC_PELRENOR_VISIB), OpenMode.ForRead) as DBDictionary;

                            if (dictBRAVAFENSchedule.Contains(sVisibName))
                            {
                                var dictBRAVAFENSchedulePar = trans.GetObject(dictBRAVAFENSchedule.GetAt(sVisibName), OpenMode.ForRead) as DBDictionary;

                                if (dictBRAVAFENSchedulePar.Contains(sRemoveKey))
                                {
                                    dictBRAVAFENSchedulePar.UpgradeOpen();
                                    dictBRAVAFENSchedulePar.Remove(sRemoveKey);
                                    trans.Commit();
                                }
                            }

                        }
                    }
                }
                catch (Exception)
                {
                    trans.Abort();
                }
            }
        }


        /// <summary>
        /// Writes a visibility setting under PelreNor/Visibility/sDictDestName, creating any
        /// missing level, and returns the setting dictionary's ObjectId. With bOverwrite false,
        /// keys already stored keep their records; with true, they are replaced. For example, if A
        /// and B are stored and the source holds B and C, false writes only C, while true replaces
        /// B and adds C; A stays in both cases.
        /// </summary>
        public static ObjectId WriteVisibDictionary(Dictionary<String, TypedValue[]> sourceDictionary, string sDictDestName, bool bOverwrite)
        {
            //Variavel para retorno
            ObjectId objReturn = ObjectId.Null;

            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            using (var trans = db.TransactionManager.StartTransaction())
            {
                // alterar esse valor caso a versão do AutoCAD seja 2013 ou 2014
                db.DisableUndoRecording(true);

                try
                {
                    var dictNamed = trans.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead) as DBDictionary;

                    DBDictionary dictPelreNor;
                    if (!dictNamed.Contains(DIC_PELRENOR))
                    {
                        dictNamed.UpgradeOpen();
                        dictPelreNor = new DBDictionary();
                        dictPelreNor.TreatElementsAsHard = true;
                        dictNamed.SetAt(DIC_PELRENOR, dictPelreNor);
                        trans.AddNewlyCreatedDBObject(dictPelreNor, true);
                    }

                    var dictPelreNorForRead = trans.GetObject(dictNamed.GetAt(DIC_PELRENOR), OpenMode.ForRead) as DBDictionary;

                    DBDictionary dictBRAVAFENVisb;
                    // Uses the same get-or-create pattern as the PelreNor level, with Visibility
                    // as the key.
                    if (dictPelreNorForRead.Contains(DIC_PELRENOR_VISIB))
                    {
                        dictBRAVAFENVisb = trans.GetObject(dictPelreNorForRead.GetAt(DIC_PELRENOR_VISIB), OpenMode.ForRead) as DBDictionary;
                    }
                    else
                    {
                        dictPelreNorForRead.UpgradeOpen();
                        dictBRAVAFENVisb = new DBDictionary();
                        dictBRAVAFENVisb.TreatElementsAsHard = true;
                        dictPelreNorForRead.SetAt(DIC_PELRENOR_VISIB, dictBRAVAFENVisb);
                        trans.AddNewlyCreatedDBObject(dictBRAVAFENVisb, true);
                    }

                    DBDictionary dictVisibilityPar;
                    // An existing setting is opened for write directly, because the loop below may
                    // set entries into it.
                    if (dictBRAVAFENVisb.Contains(sDictDestName))
                    {
                        dictVisibilityPar = trans.GetObject(dictBRAVAFENVisb.GetAt(sDictDestName), OpenMode.ForWrite) as DBDictionary;
                    }
                    else
                    {
                        dictBRAVAFENVisb.UpgradeOpen();
                        dictVisibilityPar = new DBDictionary();
                        dictVisibilityPar.TreatElementsAsHard = true;
                        dictBRAVAFENVisb.SetAt(sDictDestName, dictVisibilityPar);
                        trans.AddNewlyCreatedDBObject(dictVisibilityPar, true);
                    }

                    //Guarda o id para retorno
                    objReturn = dictVisibilityPar.ObjectId;

                    //Grava XRecord no Dicionario para configurações da visibilidade
                    foreach (KeyValuePair<String, TypedValue[]> item in sourceDictionary)
                    {
                        //Se o xrecord já existe e não foi selecionado a opção para sobreescrever, o loop continua para a proxima iteração
                        if(dictVisibilityPar.Contains(item.Key) && !bOverwrite)
                        {
                            // Skipping leaves the stored Xrecord and its data untouched, so a
                            // partial source can fill in missing keys without resetting the rest.
                            continue;
                        }

                        //Se chegou aqui, cria (ou sobreescreve caso exista) o XRecord no dicionario
                        var resultBuffer = new ResultBuffer(item.Value);
                        var xRecord = new Xrecord();
                        xRecord.Data = resultBuffer;
                        dictVisibilityPar.SetAt(item.Key, xRecord);
                        trans.AddNewlyCreatedDBObject(xRecord, true);
                    }

                    //Grava as alterações na base de dados
                    trans.Commit();
                }
                catch (Exception)
                {
                    trans.Abort();
                }
                db.DisableUndoRecording(false);

            }

            return objReturn;
        }

        /// <summary>
        /// True when PelreNor holds a Visibility entry, whatever that entry contains.
        /// </summary>
        public static bool hasInVisibDictionary()
        {
            bool bReturn = false;
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            using (var trans = db.TransactionManager.StartTransaction())
            {
                try
                {
                    var dictNamed = trans.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead) as DBDictionary;

                    if (dictNamed.Contains(DIC_PELRENOR))
                    {
                        var dictPelreNor = trans.GetObject(dictNamed.GetAt(DIC_PELRENOR), OpenMode.ForRead) as DBDictionary;

                        if (dictPelreNor.Contains(DIC_PELRENOR_VISIB))
                        {

                            bReturn = true;
                        }
                    }
                }
                catch (Exception)
                {
                    trans.Abort();
                }
            }

            return bReturn;
        }

        /// <summary>
        /// Returns the ObjectId of the visibility setting named sDictName, taken straight from
        /// GetAt without opening the entry or checking its type. Returns ObjectId.Null when any
        /// level is missing or when an exception is caught.
        /// </summary>
        public static ObjectId hasVisibDictionaryByName(string sDictName)
        {
            ObjectId sDictObjId = ObjectId.Null;
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            using (var trans = db.TransactionManager.StartTransaction())
            {
                try
                {
                    var dictNamed = trans.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead) as DBDictionary;

                    if (dictNamed.Contains(DIC_PELRENOR))
                    {
                        var dictPelreNor = trans.GetObject(dictNamed.GetAt(DIC_PELRENOR), OpenMode.ForRead) as DBDictionary;

                        if (dictPelreNor.Contains(DIC_PELRENOR_VISIB))
                        {
                            var dictBRAVAFENVisb = trans.GetObject(dictPelreNor.GetAt(DIC_PELRENOR_VISIB), OpenMode.ForRead) as DBDictionary;

                            if (dictBRAVAFENVisb.Contains(sDictName))
                            {
                                sDictObjId = dictBRAVAFENVisb.GetAt(sDictName);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    trans.Abort();
                }
            }

            return sDictObjId;
        }

        /// <summary>
        /// Visibility counterpart of loadScheduleDictionaryByName. It loads the named setting when
        /// it exists, and otherwise loads every setting under Visibility, each mapped to the
        /// Xrecords from lstKeys that exist and hold data. Entries added before an exception stay
        /// in dictDest.
        /// </summary>
        public static void loadVisibDictionaryByName(List<String> lstKeys, String sDictName, ref Dictionary<String, Dictionary<String, TypedValue[]>> dictDest)
        {
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            using (var trans = db.TransactionManager.StartTransaction())
            {
                try
                {
                    var dictNamed = trans.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead) as DBDictionary;

                    if (dictNamed.Contains(DIC_PELRENOR))
                    {
                        var dictPelreNor = trans.GetObject(dictNamed.GetAt(DIC_PELRENOR), OpenMode.ForRead) as DBDictionary;
                        
                        DBDictionary dictBRAVAFENVisb;
                        if (dictPelreNor.Contains(DIC_PELRENOR_VISIB))
                        {
                            dictBRAVAFENVisb = trans.GetObject(dictPelreNor.GetAt(DIC_PELRENOR_VISIB), OpenMode.ForRead) as DBDictionary;
                        }
                        else
                        {
                            dictBRAVAFENVisb = new DBDictionary();
                            dictPelreNor.SetAt(DIC_PELRENOR_VISIB, dictBRAVAFENVisb);
                            trans.AddNewlyCreatedDBObject(dictBRAVAFENVisb, true);
                        }

                        // A name that is not found falls through to loading every setting, so a
                        // caller gets either one entry or all of them in dictDest.
                        if (dictBRAVAFENVisb.Contains(sDictName))
                        {
                            var dictVisibilityPar = trans.GetObject(dictBRAVAFENVisb.GetAt(sDictName), OpenMode.ForRead) as DBDictionary;
                            Dictionary<String, TypedValue[]> dicTest = new Dictionary<String, TypedValue[]>();
                            for (int i = 0; i < lstKeys.Count; i++)
                            {
                                getDataXRecord(lstKeys[i], trans, dictVisibilityPar, ref dicTest);
                            }
                            dictDest.Add(sDictName, dicTest);
                        }
                        else
                        {
                            // Names are collected first into an array sized from Count, and each
                            // setting is then opened by name.
                            string[] sKeys = new string[dictBRAVAFENVisb.Count];
                            var counter = 0;
                            foreach (string item in ((System.Collections.IDictionary)dictBRAVAFENVisb).Keys)
                            {
                                sKeys[counter] = item;
                                counter++;
                            }

                            foreach (string key in sKeys)
                            {
                                var dictVisibilityPar = trans.GetObject(dictBRAVAFENVisb.GetAt(key), OpenMode.ForRead) as DBDictionary;
                                Dictionary<String, TypedValue[]> dicTest = new Dictionary<String, TypedValue[]>();
                                for (int i = 0; i < lstKeys.Count; i++)
                                {
                                    getDataXRecord(lstKeys[i], trans, dictVisibilityPar, ref dicTest);
                                }
                                dictDest.Add(key, dicTest);

                            }
                        }
                    }
                }
                catch (Exception)
                {
                    trans.Abort();
                }
            }
        }

        /// <summary>
        /// Removes the visibility setting sDictionaryName from PelreNor/Visibility. Returns true
        /// only when the setting was found and its removal was committed.
        /// </summary>
        public static bool RemoveDictInVisibDictionary(string sDictionaryName)
        {

            var bResult = false;
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            using (var trans = db.TransactionManager.StartTransaction())
            {
                try
                {
                    var dictNamed = trans.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead) as DBDictionary;

                    if (dictNamed.Contains(DIC_PELRENOR))
                    {
                        var dictPelreNor = trans.GetObject(dictNamed.GetAt(DIC_PELRENOR), OpenMode.ForRead) as DBDictionary;

                        if (dictPelreNor.Contains(DIC_PELRENOR_VISIB))
                        {
                            var dictBRAVAFENSchedule = trans.GetObject(dictPelreNor.GetAt(DIC_PELRENOR_VISIB), OpenMode.ForRead) as DBDictionary;

                            if (dictBRAVAFENSchedule.Contains(sDictionaryName))
                            {
                                dictBRAVAFENSchedule.UpgradeOpen();
                                dictBRAVAFENSchedule.Remove(sDictionaryName);

                                trans.Commit();

                                bResult = true;

                            }

                        }
                    }
                }
                catch (Exception)
                {
                    trans.Abort();
                }
            }

            return bResult;

        }

        /// <summary>
        /// Visibility counterpart of FindScheduleObjectIdByName, with the same rule: the return
        /// value is dictId.IsValid, so pass ObjectId.Null in to learn whether the name was found.
        /// </summary>
        public static bool FindVisibObjectIdByName(string sDictName, ref ObjectId dictId)
        {
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            using (var trans = db.TransactionManager.StartTransaction())
            {
                try
                {
                    var dictNamed = trans.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead) as DBDictionary;

                    if (dictNamed.Contains(DIC_PELRENOR))
                    {
                        var dictPelreNor = trans.GetObject(dictNamed.GetAt(DIC_PELRENOR), OpenMode.ForRead) as DBDictionary;

                        DBDictionary dictBRAVAFENSchedule = null;
                        if (dictPelreNor.Contains(DIC_PELRENOR_VISIB))
                        {
                            dictBRAVAFENSchedule = trans.GetObject(dictPelreNor.GetAt(DIC_PELRENOR_VISIB), OpenMode.ForRead) as DBDictionary;
                        }

                        if ((dictBRAVAFENSchedule != null) && dictBRAVAFENSchedule.Contains(sDictName))
                        {
                            var dictSchedulePar = trans.GetObject(dictBRAVAFENSchedule.GetAt(sDictName), OpenMode.ForRead) as DBDictionary;

                            dictId = dictSchedulePar.ObjectId;
                        }
                    }

                }
                catch (Exception)
                {
                    trans.Abort();
                }
            }

            return dictId.IsValid;
        }


        /// <summary>
        /// Renames a visibility setting under PelreNor/Visibility, keeping the same object. Returns
        /// false when the level or the old name is missing or when SetName throws.
        /// </summary>
        public static bool RenameVisibDictionary(string sOldDictName, string sNewDictName)
        {

            var bResult = false;
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;
            using (var trans = db.TransactionManager.StartTransaction())
            {
                try
                {
                    var dictNamed = trans.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead) as DBDictionary;

                    if (dictNamed.Contains(DIC_PELRENOR))
                    {
                        var dictPelreNor = trans.GetObject(dictNamed.GetAt(DIC_PELRENOR), OpenMode.ForRead) as DBDictionary;

                        DBDictionary dictBRAVAFENSchedule = null;
                        if (dictPelreNor.Contains(DIC_PELRENOR_VISIB))
                        {
                            dictBRAVAFENSchedule = trans.GetObject(dictPelreNor.GetAt(DIC_PELRENOR_VISIB), OpenMode.ForRead) as DBDictionary;
                        }

                        if ((dictBRAVAFENSchedule != null) && dictBRAVAFENSchedule.Contains(sOldDictName))
                        {
                            dictBRAVAFENSchedule.UpgradeOpen();
                            dictBRAVAFENSchedule.SetName(sOldDictName, sNewDictName);

                            bResult = true;

                            trans.Commit();
                        }

                    }
                }
                catch (Exception)
                {
                    trans.Abort();
                }
            }

            return bResult;

        }

        /// <summary>
        /// Changes the fourth value of one visibility Xrecord to a hard pointer to idLayer.
        /// objIdVisib must be the id of a setting dictionary, such as the id returned by
        /// WriteVisibDictionary or hasVisibDictionaryByName. Returns true whenever no exception
        /// occurs, including when the key is absent or its record does not hold exactly five values
        /// and nothing changes. Returns false only after a caught exception.
        /// </summary>
        public static bool SetVisibKeyLayer(ObjectId objIdVisib, string sVisibKey, ObjectId idLayer)
        {
            // Pega referencias base de dados
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            var db = doc.Database;

            // Inicia transação
            using (var trans = db.TransactionManager.StartTransaction())
            {
                // alterar esse valor caso a versão do AutoCAD seja 2013 ou 2014
                db.DisableUndoRecording(true);

                // The dictionary is opened for read and the Xrecord for write, because only the
                // record's data changes. A five-value record is rebuilt with index 3 replaced, so
                // [v0, v1, v2, v3, v4] becomes [v0, v1, v2, (HardPointerId, idLayer), v4], and the
                // other four values are kept.
                try
                {
                    //Obtem o dicionario indicado na variavel de entrada
                    var dictNamed = trans.GetObject(objIdVisib, OpenMode.ForRead) as DBDictionary;

                    //Verifica se a chave esta contida no dicionario
                    if (dictNamed.Contains(sVisibKey))
                    {
                        //Obtem o xrecord da chave indicada
                        var dictPelreNor = trans.GetObject(dictNamed.GetAt(sVisibKey), OpenMode.ForWrite) as Xrecord;

                        //Se o XRecord for valido e o data passui o numero esperado de itens no valor do Xrecord, faz a alteração
                        if (dictPelreNor.Data != null && dictPelreNor.Data.AsArray().Length == 5)
                        {
                            //Le o valor salvo no dicionario para a chave
                            var valor = dictPelreNor.Data.AsArray();

                            //Altera a "layerobj" do dicioanrio conforme passado nos parametros do método
                            valor.SetValue(new TypedValue((int)DxfCode.HardPointerId, idLayer), 3);

                            //Grava no dicionario com a informação alterada
                            dictPelreNor.Data = new ResultBuffer(valor);
                        }

                    }

                    //Confirma as alterações no banco de dados
                    trans.Commit();
                }
                catch (Exception)
                {
                    //aborta a transação
                    trans.Abort();
                    // The early return below skips the call after the try block, so undo recording
                    // has to be restored here on the failure path.
                    db.DisableUndoRecording(false);

                    return false;
                }
                db.DisableUndoRecording(false);

            }

            // Also reached when the key is missing or the record has another length, because those
            // cases only skip the change.
            return true;
        }

        /// <summary>
        /// Registers regAppName in the drawing's RegAppTable when it is absent; XData tagged with
        /// that application name needs this registration. The transaction comes from the document's
        /// transaction manager, so when a caller already holds one open, as
        /// SaveVisibIdToActiveViewport does, this one nests inside it. Its commit then becomes
        /// final only with the outer commit. There is no catch, so failures propagate to the
        /// caller.
        /// </summary>
        public static void AddRegAppTableRecord(String regAppName)
        {
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            var ed = doc.Editor;
            var db = doc.Database;

            using (Transaction tr = doc.TransactionManager.StartTransaction())
            {
                try
                {
                    RegAppTable rat = ((RegAppTable)tr.GetObject(db.RegAppTableId, OpenMode.ForRead, false));
                    // Has is tested first, so calling this again for the same name adds no second
                    // record.
                    if (!rat.Has(regAppName))
                    {
                        rat.UpgradeOpen();
                        RegAppTableRecord ratr = new RegAppTableRecord();
                        ratr.Name = regAppName;
                        rat.Add(ratr);
                        tr.AddNewlyCreatedDBObject(ratr, true);
                    }
                    // Committed even when the name already existed, in which case nothing was
                    // changed.
                    tr.Commit();
                }
                finally
                {
                    if (tr != null) { tr.Dispose(); }
                }
            }
        }

        /// <summary>
        /// Tags the active viewport with XData that points at a visibility setting: the application
        /// name group is followed by a 1005 database handle to objSelectedVisib.NODObjId. When the
        /// editor gives no active viewport id, the database's current viewport table record is used
        /// instead. When neither id is valid, nothing is written.
        /// </summary>
        public static void SaveVisibIdToActiveViewport(OFCVisib objSelectedVisib)
        {
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            var ed = doc.Editor;
            var db = doc.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                var viewportId = ed.ActiveViewportId;
                if (!viewportId.IsValid)
                {
                    viewportId = db.CurrentViewportTableRecordId;
                }
                if (viewportId.IsValid)
                {
                    var viewport = tr.GetObject(viewportId, OpenMode.ForWrite);
                    // Registration must come before the XData assignment below, because a viewport
                    // cannot carry XData under an unregistered application name.
                    AddRegAppTableRecord(XDATA_VISIB_APPNAME);

                    // Existing XData is kept and the new group is appended after it, while the
                    // reader takes the first matching group it meets.
                    ResultBuffer resBuf = viewport.XData;

                    if (resBuf == null)
                    {
                        resBuf = new ResultBuffer();
                    }

                    resBuf.Add(new TypedValue((int)DxfCode.ExtendedDataRegAppName, XDATA_VISIB_APPNAME));
                    // 1005 is the XData code for a database handle, and
                    // GetVisibIdFromCurrentViewport parses that value back from hexadecimal text.
                    resBuf.Add(new TypedValue(1005, objSelectedVisib.NODObjId.Handle));

                    viewport.XData = resBuf;
                    // The buffer is disposed once it has been assigned to the viewport.
                    resBuf.Dispose();

                    tr.Commit();
                }
            }
        }

        /// <summary>
        /// Returns the setting whose handle follows the first PELRENOR_VISIB group found in the
        /// viewport's XData, or ObjectId.Null if there is none.
        /// </summary>
        public static ObjectId GetVisibIdFromCurrentViewport()
        {
            // Stays ObjectId.Null unless a matching handle is found, so a viewport with no tag, or
            // a call with no valid viewport id, yields Null.
            ObjectId retval = ObjectId.Null;

            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            var ed = doc.Editor;
            var db = doc.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // Uses the same fallback as SaveVisibIdToActiveViewport, so reading and writing
                // target the same viewport.
                var viewportId = ed.ActiveViewportId;
                if (!viewportId.IsValid)
                {
                    viewportId = db.CurrentViewportTableRecordId;
                }
                if (viewportId.IsValid)
                {
                    var viewport = tr.GetObject(viewportId, OpenMode.ForRead);
                    ResultBuffer resBuf = viewport.XData;
                    if (resBuf != null)
                    {
                        var iter = resBuf.GetEnumerator();
                        while (iter.MoveNext())
                        {
                            var typedValue = iter.Current;
                            // The application name is compared as exact text against
                            // PELRENOR_VISIB, and only items with the XData application-name code
                            // are tested.
                            if (typedValue.TypeCode == (int)DxfCode.ExtendedDataRegAppName && typedValue.Value.ToString() == XDATA_VISIB_APPNAME)
                            {
                                // Only the item right after the application name is examined; if
                                // it is not a 1005 handle, the outer loop goes on scanning from
                                // the item after that.
                                if (iter.MoveNext())
                                {
                                    var data = iter.Current;
                                    if (data.TypeCode == 1005)
                                    {
                                        // The handle is parsed from its hexadecimal text, so "1F"
                                        // gives 31. GetObjectId is called with false, so no new id
                                        // is created for the handle.
                                        long handleLong = Convert.ToInt64(data.Value.ToString(), 16);
                                        Handle handle = new Handle(handleLong);
                                        retval = ed.Document.Database.GetObjectId(false, handle, -1);
                                        break;
                                    }
                                }
                            }
                        }
                        resBuf.Dispose();
                    }
                    // Committed although nothing was written; the XData buffer was already
                    // disposed just before this point.
                    tr.Commit();
                }
            }

            return retval;
        }

    }
}
