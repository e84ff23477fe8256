// Stand-in for the CAD program's managed API: a drawing held in memory, with its symbol tables,
// named objects dictionary, handles and transactions. A new drawing holds what the CAD program's
// metric template holds: layer "0", text style and table style "Standard", the linetypes ByBlock,
// ByLayer and Continuous, the application "ACAD", the active viewport, model and paper space.
using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class Database : DisposableWrapper
    {
        private readonly TransactionManager _objTransactionManager;
        private readonly Dictionary<long, DBObject> _dicByHandle = new Dictionary<long, DBObject>();
        private long _lHandleSeed;

        public Database()
            : this(true, false)
        {
        }

        public Database(bool buildDefaultDrawing, bool noDocument)
        {
            _objTransactionManager = new TransactionManager(this);
            Insunits = UnitsValue.Millimeters;
            Filename = "";
            BlockTableId = AddObject(new BlockTable(), ObjectId.Null);
            LayerTableId = AddObject(new LayerTable(), ObjectId.Null);
            TextStyleTableId = AddObject(new TextStyleTable(), ObjectId.Null);
            LinetypeTableId = AddObject(new LinetypeTable(), ObjectId.Null);
            RegAppTableId = AddObject(new RegAppTable(), ObjectId.Null);
            ViewportTableId = AddObject(new ViewportTable(), ObjectId.Null);
            NamedObjectsDictionaryId = AddObject(new DBDictionary(), ObjectId.Null);
            if (buildDefaultDrawing)
            {
                BuildDefaultDrawing();
            }
        }

        private void BuildDefaultDrawing()
        {
            Table<BlockTable>(BlockTableId).Add(new BlockTableRecord { Name = BlockTableRecord.ModelSpace });
            Table<BlockTable>(BlockTableId).Add(new BlockTableRecord { Name = BlockTableRecord.PaperSpace });
            Table<LinetypeTable>(LinetypeTableId).Add(new LinetypeTableRecord { Name = "ByBlock" });
            Table<LinetypeTable>(LinetypeTableId).Add(new LinetypeTableRecord { Name = "ByLayer" });
            ObjectId idContinuous = Table<LinetypeTable>(LinetypeTableId).Add(new LinetypeTableRecord { Name = "Continuous" });
            Clayer = Table<LayerTable>(LayerTableId).Add(new LayerTableRecord { Name = "0", LinetypeObjectId = idContinuous });
            Textstyle = Table<TextStyleTable>(TextStyleTableId).Add(new TextStyleTableRecord { Name = "Standard" });
            Table<RegAppTable>(RegAppTableId).Add(new RegAppTableRecord { Name = "ACAD" });
            CurrentViewportTableRecordId = Table<ViewportTable>(ViewportTableId).Add(new ViewportTableRecord { Name = "*Active" });

            DBDictionary objNamedObjects = (DBDictionary)NamedObjectsDictionaryId.Target;
            GroupDictionaryId = objNamedObjects.SetAt("ACAD_GROUP", new DBDictionary());
            TableStyleDictionaryId = objNamedObjects.SetAt("ACAD_TABLESTYLE", new DBDictionary());
            TableStyle objStandard = new TableStyle();
            objStandard.SetTextStyle(Textstyle, (int)(RowType.TitleRow | RowType.HeaderRow | RowType.DataRow));
            Tablestyle = ((DBDictionary)TableStyleDictionaryId.Target).SetAt("Standard", objStandard);
        }

        private T Table<T>(ObjectId id) where T : SymbolTable
        {
            return (T)id.Target;
        }

        #region Properties
        public TransactionManager TransactionManager
        {
            get { return _objTransactionManager; }
        }

        public ObjectId BlockTableId { get; private set; }
        public ObjectId LayerTableId { get; private set; }
        public ObjectId TextStyleTableId { get; private set; }
        public ObjectId LinetypeTableId { get; private set; }
        public ObjectId RegAppTableId { get; private set; }
        internal ObjectId ViewportTableId { get; private set; }
        public ObjectId NamedObjectsDictionaryId { get; private set; }
        public ObjectId GroupDictionaryId { get; private set; }
        public ObjectId TableStyleDictionaryId { get; private set; }
        public ObjectId CurrentViewportTableRecordId { get; private set; }

        /// <summary>
        /// The space new entities go to: model space.
        /// </summary>
        public ObjectId CurrentSpaceId
        {
            get
            {
                BlockTable objBlocks = Table<BlockTable>(BlockTableId);
                return objBlocks.Has(BlockTableRecord.ModelSpace) ? objBlocks[BlockTableRecord.ModelSpace] : ObjectId.Null;
            }
        }

        /// <summary>
        /// The current layer.
        /// </summary>
        public ObjectId Clayer { get; set; }

        /// <summary>
        /// The current text style.
        /// </summary>
        public ObjectId Textstyle { get; set; }

        /// <summary>
        /// The current table style.
        /// </summary>
        public ObjectId Tablestyle { get; set; }

        public UnitsValue Insunits { get; set; }

        /// <summary>
        /// The corners of the box around model space, as UpdateExt last worked them out.
        /// </summary>
        public Point3d Extmin { get; private set; }
        public Point3d Extmax { get; private set; }

        public string Filename { get; internal set; }

        #endregion

        /// <summary>
        /// The current layer, text style, table style and units, which an aborted transaction puts back.
        /// </summary>
        internal object[] CaptureHeader()
        {
            return new object[] { Clayer, Textstyle, Tablestyle, Insunits };
        }

        internal void RestoreHeader(object[] arrHeader)
        {
            Clayer = (ObjectId)arrHeader[0];
            Textstyle = (ObjectId)arrHeader[1];
            Tablestyle = (ObjectId)arrHeader[2];
            Insunits = (UnitsValue)arrHeader[3];
        }

        /// <summary>
        /// Works out Extmin and Extmax from the model space entities that have an extent (an empty
        /// model space leaves them as they were).
        /// </summary>
        public void UpdateExt(bool bestFit)
        {
            Extents3d? objExtents = null;
            foreach (ObjectId id in (BlockTableRecord)CurrentSpaceId.Target)
            {
                Entity objEntity = id.Target as Entity;
                if (objEntity == null || objEntity.IsErased)
                {
                    continue;
                }
                try
                {
                    Extents3d objEntityExtents = objEntity.GeometricExtents;
                    if (objExtents.HasValue)
                    {
                        Extents3d objSum = objExtents.Value;
                        objSum.AddExtents(objEntityExtents);
                        objExtents = objSum;
                    }
                    else
                    {
                        objExtents = objEntityExtents;
                    }
                }
                catch (Runtime.Exception)
                {
                }
            }
            if (objExtents.HasValue)
            {
                Extmin = objExtents.Value.MinPoint;
                Extmax = objExtents.Value.MaxPoint;
            }
        }

        public void DisableUndoRecording(bool disable)
        {
        }

        #region Objects and handles
        /// <summary>
        /// Raised for each object of this drawing that is erased.
        /// </summary>
        public event ObjectErasedEventHandler ObjectErased;

        internal void OnObjectErased(DBObject objTarget)
        {
            if (ObjectErased != null)
            {
                ObjectErased(this, new ObjectErasedEventArgs(objTarget, true));
            }
        }

        /// <summary>
        /// Makes an object part of this drawing: it gets its id and handle.
        /// </summary>
        internal ObjectId AddObject(DBObject objTarget, ObjectId idOwner)
        {
            if (objTarget.Database != null)
            {
                throw new Runtime.Exception(ErrorStatus.InvalidInput, "the object is already in a database");
            }
            ObjectId id = ObjectId.Register(objTarget);
            Handle objHandle = new Handle(++_lHandleSeed);
            _dicByHandle[objHandle.Value] = objTarget;
            objTarget.SetResidence(this, id, objHandle, idOwner);
            return id;
        }

        /// <summary>
        /// Takes an object out of this drawing (an object added by an aborted transaction).
        /// </summary>
        internal void RemoveObject(DBObject objTarget)
        {
            DBObject objOwner = objTarget.OwnerId.Target;
            if (objOwner != null)
            {
                objOwner.RemoveOwned(objTarget.ObjectId);
            }
            _dicByHandle.Remove(objTarget.Handle.Value);
            ObjectId.Unregister(objTarget.ObjectId);
            objTarget.MarkRemoved();
        }

        public ObjectId GetObjectId(bool createIfNotFound, Handle objHandle, int identifier)
        {
            ObjectId id;
            if (!TryGetObjectId(objHandle, out id))
            {
                throw new Runtime.Exception(ErrorStatus.UnknownHandle, objHandle.ToString());
            }
            return id;
        }

        public bool TryGetObjectId(Handle objHandle, out ObjectId id)
        {
            DBObject objTarget;
            id = _dicByHandle.TryGetValue(objHandle.Value, out objTarget) ? objTarget.ObjectId : ObjectId.Null;
            return !id.IsNull;
        }
        #endregion

        #region Files and copies
        /// <summary>
        /// The stand-in cannot read the DWG format: an existing file reads as an empty drawing (a blank
        /// placeholder of the file's art, with the tables and spaces every drawing has).
        /// </summary>
        public void ReadDwgFile(string fileName, FileShare shareMode, bool allowCPConversion, string password)
        {
            if (!File.Exists(fileName))
            {
                throw new Runtime.Exception(ErrorStatus.FileNotFound, fileName);
            }
            if (!Table<BlockTable>(BlockTableId).Has(BlockTableRecord.ModelSpace))
            {
                BuildDefaultDrawing();
            }
            Filename = Path.GetFullPath(fileName);
        }

        /// <summary>
        /// Makes the model space of the source drawing a block definition of this one under the name
        /// (a definition of that name is defined again), with the layers, text styles, linetypes and
        /// blocks its entities use.
        /// </summary>
        public ObjectId Insert(string blockName, Database dataBase, bool preserveSourceDatabase)
        {
            BlockTable objBlocks = Table<BlockTable>(BlockTableId);
            BlockTableRecord objBlock;
            if (objBlocks.Has(blockName))
            {
                objBlock = (BlockTableRecord)objBlocks[blockName].Target;
                objBlock.ClearEntities();
            }
            else
            {
                objBlock = new BlockTableRecord { Name = blockName };
                objBlocks.Add(objBlock);
            }
            Dictionary<ObjectId, ObjectId> dicMap = new Dictionary<ObjectId, ObjectId>();
            foreach (ObjectId id in (BlockTableRecord)dataBase.CurrentSpaceId.Target)
            {
                Entity objSource = id.Target as Entity;
                if (objSource != null && !objSource.IsErased)
                {
                    dicMap[id] = CopyEntity(objSource, objBlock, dicMap);
                }
            }
            return objBlock.ObjectId;
        }

        /// <summary>
        /// A new drawing holding copies of this one's model space entities.
        /// </summary>
        public Database Wblock()
        {
            Database objTarget = new Database(true, true);
            ObjectIdCollection colIds = new ObjectIdCollection();
            foreach (ObjectId id in (BlockTableRecord)CurrentSpaceId.Target)
            {
                colIds.Add(id);
            }
            Wblock(objTarget, colIds, Point3d.Origin, DuplicateRecordCloning.Ignore);
            return objTarget;
        }

        /// <summary>
        /// Copies the entities into the model space of the target drawing, with the layers, text
        /// styles, linetypes and block definitions they use (a record the target already has by
        /// name is used as it is).
        /// </summary>
        public void Wblock(Database outputDatabase, ObjectIdCollection outObjIds, Point3d basePoint, DuplicateRecordCloning cloning)
        {
            Dictionary<ObjectId, ObjectId> dicMap = new Dictionary<ObjectId, ObjectId>();
            BlockTableRecord objTargetSpace = (BlockTableRecord)outputDatabase.CurrentSpaceId.Target;
            foreach (ObjectId id in outObjIds)
            {
                Entity objSource = id.Target as Entity;
                if (objSource != null && !objSource.IsErased)
                {
                    dicMap[id] = outputDatabase.CopyEntity(objSource, objTargetSpace, dicMap);
                }
            }
        }

        internal ObjectId CopyEntity(Entity objSource, BlockTableRecord objTargetOwner, Dictionary<ObjectId, ObjectId> dicMap)
        {
            Entity objCopy = (Entity)objSource.Clone();
            objCopy.MapIds(idSource => MapId(idSource, dicMap));
            return objTargetOwner.AppendEntity(objCopy);
        }

        /// <summary>
        /// The id in this drawing that stands for an id of another drawing: symbol table records by
        /// name (copied over when missing), table styles by name, objects already copied; else null.
        /// </summary>
        private ObjectId MapId(ObjectId idSource, Dictionary<ObjectId, ObjectId> dicMap)
        {
            ObjectId idMapped;
            if (idSource.IsNull || idSource.Database == this)
            {
                return idSource;
            }
            if (dicMap.TryGetValue(idSource, out idMapped))
            {
                return idMapped;
            }
            DBObject objSource = idSource.Target;
            SymbolTableRecord objRecord = objSource as SymbolTableRecord;
            if (objRecord != null)
            {
                SymbolTable objOwnTable = OwnTable(objRecord.OwnerId.Target);
                if (objOwnTable == null)
                {
                    return ObjectId.Null;
                }
                if (objOwnTable.Has(objRecord.Name))
                {
                    idMapped = objOwnTable[objRecord.Name];
                    dicMap[idSource] = idMapped;
                    return idMapped;
                }
                SymbolTableRecord objCopy = (SymbolTableRecord)objRecord.Clone();
                BlockTableRecord objBlockCopy = objCopy as BlockTableRecord;
                if (objBlockCopy != null)
                {
                    objBlockCopy.ClearEntities();
                }
                idMapped = objOwnTable.Add(objCopy);
                dicMap[idSource] = idMapped;
                if (objBlockCopy != null)
                {
                    foreach (ObjectId idEntity in (BlockTableRecord)objRecord)
                    {
                        dicMap[idEntity] = CopyEntity((Entity)idEntity.Target, objBlockCopy, dicMap);
                    }
                }
                else
                {
                    objCopy.MapIds(idInner => MapId(idInner, dicMap));
                }
                return idMapped;
            }
            TableStyle objStyle = objSource as TableStyle;
            if (objStyle != null && objStyle.OwnerId.Target is DBDictionary)
            {
                string sName = ((DBDictionary)objStyle.OwnerId.Target).NameOf(idSource);
                DBDictionary objStyles = (DBDictionary)TableStyleDictionaryId.Target;
                if (sName != null && objStyles.Contains(sName))
                {
                    return objStyles.GetAt(sName);
                }
            }
            return ObjectId.Null;
        }

        private SymbolTable OwnTable(DBObject objSourceTable)
        {
            foreach (ObjectId id in new[] { BlockTableId, LayerTableId, TextStyleTableId, LinetypeTableId, RegAppTableId, ViewportTableId })
            {
                if (objSourceTable != null && id.Target.GetType() == objSourceTable.GetType())
                {
                    return (SymbolTable)id.Target;
                }
            }
            return null;
        }
        #endregion
    }

    public class ObjectErasedEventArgs : EventArgs
    {
        internal ObjectErasedEventArgs(DBObject objTarget, bool bErased)
        {
            DBObject = objTarget;
            Erased = bErased;
        }

        public DBObject DBObject { get; private set; }

        public bool Erased { get; private set; }
    }

    public delegate void ObjectErasedEventHandler(object sender, ObjectErasedEventArgs e);

    public static class HostApplicationServices
    {
        /// <summary>
        /// The drawing the API works on: the active document's.
        /// </summary>
        public static Database WorkingDatabase
        {
            get { return ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database; }
        }
    }
}
