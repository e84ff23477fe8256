// Stand-in for the CAD program's managed API: an object of a drawing. A transaction that opens an
// object keeps a copy of its state, so that aborting the transaction puts the object back.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public abstract class DBObject : Drawable
    {
        private static readonly Dictionary<Type, FieldInfo[]> _dicFields = new Dictionary<Type, FieldInfo[]>();
        private static bool _bClassesRegistered;

        private ObjectId _objId;
        private Database _objDatabase;
        private Handle _objHandle;
        private ObjectId _idOwner;
        private bool _bErased;
        private ObjectId _idExtensionDictionary;
        private List<TypedValue> _lstXData = new List<TypedValue>();

        public ObjectId ObjectId
        {
            get { return _objId; }
        }

        public ObjectId Id
        {
            get { return _objId; }
        }

        internal ObjectId OwnerId
        {
            get { return _idOwner; }
        }

        public Database Database
        {
            get { return _objDatabase; }
        }

        internal Handle Handle
        {
            get { return _objHandle; }
        }

        public bool IsErased
        {
            get { return _bErased; }
        }

        public ObjectId ExtensionDictionary
        {
            get { return _idExtensionDictionary; }
        }

        public Drawable Drawable
        {
            get { return this; }
        }

        /// <summary>
        /// The extended data of every application, each group led by its 1001 application name.
        /// </summary>
        public ResultBuffer XData
        {
            get { return _lstXData.Count == 0 ? null : new ResultBuffer(_lstXData.ToArray()); }
            // Application names are not checked against the drawing's RegAppTable here, unlike
            // AutoCAD, which rejects extended data for an unregistered application.
            set
            {
                // Each application's group replaces the one stored for it; a group holding only its
                // name removes that application's data.
                List<List<TypedValue>> lstGroups = SplitXData(_lstXData);
                foreach (List<TypedValue> lstNewGroup in SplitXData(value == null ? new List<TypedValue>() : value.AsArray().Select(objValue => objValue.AsStored()).ToList()))
                {
                    int iIndex = lstGroups.FindIndex(lstGroup => Equals(lstGroup[0].Value, lstNewGroup[0].Value));
                    if (iIndex >= 0)
                    {
                        lstGroups.RemoveAt(iIndex);
                    }
                    if (lstNewGroup.Count > 1)
                    {
                        lstGroups.Insert(iIndex >= 0 ? iIndex : lstGroups.Count, lstNewGroup);
                    }
                }
                _lstXData = new List<TypedValue>();
                foreach (List<TypedValue> lstGroup in lstGroups)
                {
                    _lstXData.AddRange(lstGroup);
                }
            }
        }

        private static List<List<TypedValue>> SplitXData(List<TypedValue> lstValues)
        {
            List<List<TypedValue>> lstGroups = new List<List<TypedValue>>();
            foreach (TypedValue objValue in lstValues)
            {
                if (objValue.TypeCode == (short)DxfCode.ExtendedDataRegAppName)
                {
                    lstGroups.Add(new List<TypedValue> { objValue });
                }
                else if (lstGroups.Count > 0)
                {
                    lstGroups[lstGroups.Count - 1].Add(objValue);
                }
                else
                {
                    throw new Runtime.Exception(ErrorStatus.InvalidInput, "extended data must start with a 1001 application name");
                }
            }
            return lstGroups;
        }

        /// <summary>
        /// Does nothing in this stub, unlike AutoCAD, which turns an object opened for read into
        /// one open for write.
        /// </summary>
        public void UpgradeOpen()
        {
        }

        /// <summary>
        /// Does nothing in this stub, unlike AutoCAD, which turns an object opened for write back
        /// to read.
        /// </summary>
        public void DowngradeOpen()
        {
        }

        /// <summary>
        /// There is no open-mode check here, unlike AutoCAD, which throws when the object is not
        /// open for write.
        /// </summary>
        public void Erase()
        {
            if (_objDatabase == null)
            {
                throw new Runtime.Exception(ErrorStatus.NotInDatabase);
            }
            _bErased = true;
            _objDatabase.OnObjectErased(this);
        }

        public void CreateExtensionDictionary()
        {
            if (_objDatabase == null)
            {
                throw new Runtime.Exception(ErrorStatus.NotInDatabase);
            }
            if (_idExtensionDictionary.IsNull)
            {
                _idExtensionDictionary = _objDatabase.AddObject(new DBDictionary(), _objId);
            }
        }

        /// <summary>
        /// A copy outside any database, with its own copy of the object's data.
        /// </summary>
        public virtual object Clone()
        {
            DBObject objCopy = CaptureState();
            objCopy._objId = ObjectId.Null;
            objCopy._objDatabase = null;
            objCopy._objHandle = new Handle();
            objCopy._idOwner = ObjectId.Null;
            objCopy._bErased = false;
            objCopy._idExtensionDictionary = ObjectId.Null;
            return objCopy;
        }

        #region Stand-in internals
        internal void SetResidence(Database objDatabase, ObjectId id, Handle objHandle, ObjectId idOwner)
        {
            _objDatabase = objDatabase;
            _objId = id;
            _objHandle = objHandle;
            _idOwner = idOwner;
        }

        internal void SetOwner(ObjectId idOwner)
        {
            _idOwner = idOwner;
        }

        internal void MarkRemoved()
        {
            _bErased = true;
        }

        /// <summary>
        /// A shallow copy whose lists are copies too.
        /// </summary>
        internal DBObject CaptureState()
        {
            DBObject objCopy = (DBObject)MemberwiseClone();
            objCopy._lstXData = new List<TypedValue>(_lstXData);
            objCopy.CopyCollections();
            return objCopy;
        }

        /// <summary>
        /// Puts back the state a CaptureState copy holds.
        /// </summary>
        internal void RestoreState(DBObject objState)
        {
            foreach (FieldInfo objField in GetStateFields(GetType()))
            {
                objField.SetValue(this, objField.GetValue(objState));
            }
        }

        private static FieldInfo[] GetStateFields(Type objType)
        {
            lock (_dicFields)
            {
                FieldInfo[] arrFields;
                if (!_dicFields.TryGetValue(objType, out arrFields))
                {
                    List<FieldInfo> lstFields = new List<FieldInfo>();
                    for (Type objCurrent = objType; objCurrent != typeof(Drawable); objCurrent = objCurrent.BaseType)
                    {
                        foreach (FieldInfo objField in objCurrent.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            lstFields.Add(objField);
                        }
                    }
                    arrFields = lstFields.ToArray();
                    _dicFields[objType] = arrFields;
                }
                return arrFields;
            }
        }

        /// <summary>
        /// Replaces the lists of a fresh MemberwiseClone by copies; each class with lists overrides it.
        /// </summary>
        internal virtual void CopyCollections()
        {
        }

        /// <summary>
        /// Drops an owned object's id (an object removed when its transaction is aborted).
        /// </summary>
        internal virtual void RemoveOwned(ObjectId id)
        {
        }

        /// <summary>
        /// The ids this object holds, given to a function that maps them (copies into another
        /// drawing); each class with ids overrides it.
        /// </summary>
        internal virtual void MapIds(Func<ObjectId, ObjectId> funcMap)
        {
        }

        /// <summary>
        /// Registers the native class and DXF names of the stand-in's classes.
        /// </summary>
        internal static void RegisterClasses()
        {
            lock (_dicFields)
            {
                if (_bClassesRegistered)
                {
                    return;
                }
                _bClassesRegistered = true;
            }
            RXClass.Register(typeof(RXObject), "AcRxObject", "");
            RXClass.Register(typeof(DBObject), "AcDbObject", "");
            RXClass.Register(typeof(Entity), "AcDbEntity", "");
            RXClass.Register(typeof(Curve), "AcDbCurve", "");
            RXClass.Register(typeof(Line), "AcDbLine", "LINE");
            RXClass.Register(typeof(Polyline), "AcDbPolyline", "LWPOLYLINE");
            RXClass.Register(typeof(Arc), "AcDbArc", "ARC");
            RXClass.Register(typeof(Circle), "AcDbCircle", "CIRCLE");
            RXClass.Register(typeof(Leader), "AcDbLeader", "LEADER");
            RXClass.Register(typeof(DBText), "AcDbText", "TEXT");
            RXClass.Register(typeof(MText), "AcDbMText", "MTEXT");
            RXClass.Register(typeof(BlockReference), "AcDbBlockReference", "INSERT");
            RXClass.Register(typeof(Table), "AcDbTable", "ACAD_TABLE");
            RXClass.Register(typeof(Hatch), "AcDbHatch", "HATCH");
            RXClass.Register(typeof(Dimension), "AcDbDimension", "DIMENSION");
            RXClass.Register(typeof(DBDictionary), "AcDbDictionary", "DICTIONARY");
            RXClass.Register(typeof(Xrecord), "AcDbXrecord", "XRECORD");
            RXClass.Register(typeof(Group), "AcDbGroup", "GROUP");
            RXClass.Register(typeof(TableStyle), "AcDbTableStyle", "TABLESTYLE");
            RXClass.Register(typeof(SymbolTable), "AcDbSymbolTable", "");
            RXClass.Register(typeof(BlockTable), "AcDbBlockTable", "TABLE");
            RXClass.Register(typeof(LayerTable), "AcDbLayerTable", "TABLE");
            RXClass.Register(typeof(TextStyleTable), "AcDbTextStyleTable", "TABLE");
            RXClass.Register(typeof(LinetypeTable), "AcDbLinetypeTable", "TABLE");
            RXClass.Register(typeof(RegAppTable), "AcDbRegAppTable", "TABLE");
            RXClass.Register(typeof(ViewportTable), "AcDbViewportTable", "TABLE");
            RXClass.Register(typeof(SymbolTableRecord), "AcDbSymbolTableRecord", "");
            RXClass.Register(typeof(BlockTableRecord), "AcDbBlockTableRecord", "BLOCK_RECORD");
            RXClass.Register(typeof(LayerTableRecord), "AcDbLayerTableRecord", "LAYER");
            RXClass.Register(typeof(TextStyleTableRecord), "AcDbTextStyleTableRecord", "STYLE");
            RXClass.Register(typeof(LinetypeTableRecord), "AcDbLinetypeTableRecord", "LTYPE");
            RXClass.Register(typeof(RegAppTableRecord), "AcDbRegAppTableRecord", "APPID");
            RXClass.Register(typeof(ViewportTableRecord), "AcDbViewportTableRecord", "VPORT");
        }
        #endregion
    }
}
