// Stand-in for the CAD program's managed API: the symbol tables of a drawing (blocks, layers, text
// styles, linetypes, registered applications, viewports) and their records, and a view. Names are
// compared without regard to case; erased records are left out.
using System;
using System.Collections;
using System.Collections.Generic;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public abstract class SymbolTable : DBObject, IEnumerable<ObjectId>
    {
        private List<ObjectId> _lstRecords = new List<ObjectId>();

        public ObjectId this[string key]
        {
            get
            {
                SymbolTableRecord objRecord = Find(key);
                if (objRecord == null)
                {
                    throw new Runtime.Exception(ErrorStatus.KeyNotFound, key);
                }
                return objRecord.ObjectId;
            }
        }

        public bool Has(string key)
        {
            return Find(key) != null;
        }

        public bool Has(ObjectId id)
        {
            return _lstRecords.Contains(id) && !id.IsErased;
        }

        /// <summary>
        /// There is no open-for-write check here, unlike AutoCAD, which throws when the table is
        /// not open for write.
        /// </summary>
        public ObjectId Add(SymbolTableRecord value)
        {
            if (Database == null)
            {
                throw new Runtime.Exception(ErrorStatus.NotInDatabase);
            }
            if (string.IsNullOrEmpty(value.Name))
            {
                throw new Runtime.Exception(ErrorStatus.InvalidInput, "a record needs a name");
            }
            if (Has(value.Name))
            {
                throw new Runtime.Exception(ErrorStatus.DuplicateRecordName, value.Name);
            }
            ObjectId id = Database.AddObject(value, ObjectId);
            _lstRecords.Add(id);
            return id;
        }

        private SymbolTableRecord Find(string sName)
        {
            foreach (ObjectId id in _lstRecords)
            {
                SymbolTableRecord objRecord = (SymbolTableRecord)id.Target;
                if (objRecord != null && !objRecord.IsErased && string.Equals(objRecord.Name, sName, StringComparison.OrdinalIgnoreCase))
                {
                    return objRecord;
                }
            }
            return null;
        }

        public IEnumerator<ObjectId> GetEnumerator()
        {
            foreach (ObjectId id in _lstRecords.ToArray())
            {
                if (!id.IsErased)
                {
                    yield return id;
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal override void CopyCollections()
        {
            _lstRecords = new List<ObjectId>(_lstRecords);
        }

        internal override void RemoveOwned(ObjectId id)
        {
            _lstRecords.Remove(id);
        }
    }

    public abstract class SymbolTableRecord : DBObject
    {
        public string Name { get; set; }
    }

    public class BlockTable : SymbolTable
    {
        internal BlockTable()
        {
        }
    }

    public class LayerTable : SymbolTable
    {
        internal LayerTable()
        {
        }
    }

    public class TextStyleTable : SymbolTable
    {
        internal TextStyleTable()
        {
        }
    }

    public class LinetypeTable : SymbolTable
    {
        internal LinetypeTable()
        {
        }
    }

    public class RegAppTable : SymbolTable
    {
        internal RegAppTable()
        {
        }
    }

    /// <summary>
    /// Internal and without members in this stub; AutoCAD's ViewportTable is public.
    /// </summary>
    internal class ViewportTable : SymbolTable
    {
    }

    /// <summary>
    /// A block definition, or model or paper space: it owns its entities.
    /// </summary>
    public class BlockTableRecord : SymbolTableRecord, IEnumerable<ObjectId>
    {
        public const string ModelSpace = "*Model_Space";
        /// <summary>
        /// Internal in this stub; AutoCAD's BlockTableRecord.PaperSpace is public.
        /// </summary>
        internal const string PaperSpace = "*Paper_Space";

        private List<ObjectId> _lstEntities = new List<ObjectId>();

        /// <summary>
        /// Adds the entity to this block; an entity without a layer takes the drawing's defaults.
        /// </summary>
        public ObjectId AppendEntity(Entity entity)
        {
            if (Database == null)
            {
                throw new Runtime.Exception(ErrorStatus.NotInDatabase);
            }
            if (entity.LayerId.IsNull)
            {
                entity.SetDatabaseDefaults(Database);
            }
            ObjectId id = Database.AddObject(entity, ObjectId);
            _lstEntities.Add(id);
            return id;
        }

        public IEnumerator<ObjectId> GetEnumerator()
        {
            foreach (ObjectId id in _lstEntities.ToArray())
            {
                if (!id.IsErased)
                {
                    yield return id;
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal void ClearEntities()
        {
            _lstEntities = new List<ObjectId>();
        }

        internal override void CopyCollections()
        {
            _lstEntities = new List<ObjectId>(_lstEntities);
        }

        internal override void RemoveOwned(ObjectId id)
        {
            _lstEntities.Remove(id);
        }
    }

    public class LayerTableRecord : SymbolTableRecord
    {
        public LayerTableRecord()
        {
            Color = Color.FromColorIndex(ColorMethod.ByAci, 7);
            LineWeight = LineWeight.ByLineWeightDefault;
        }

        public Color Color { get; set; }
        public bool IsFrozen { get; set; }
        public bool IsLocked { get; set; }
        public bool IsOff { get; set; }
        public bool IsHidden { get; set; }
        public ObjectId LinetypeObjectId { get; set; }
        public LineWeight LineWeight { get; set; }

        internal override void MapIds(Func<ObjectId, ObjectId> funcMap)
        {
            LinetypeObjectId = funcMap(LinetypeObjectId);
        }
    }

    public class TextStyleTableRecord : SymbolTableRecord
    {
        public TextStyleTableRecord()
        {
            Font = new FontDescriptor("", false, false, 0, 0);
        }

        public FontDescriptor Font { get; set; }
        public double TextSize { get; set; }
        public bool IsShapeFile { get; set; }
    }

    /// <summary>
    /// Internal and without members in this stub; AutoCAD's LinetypeTableRecord is public.
    /// </summary>
    internal class LinetypeTableRecord : SymbolTableRecord
    {
    }

    public class RegAppTableRecord : SymbolTableRecord
    {
    }

    /// <summary>
    /// Internal and without members in this stub; AutoCAD's ViewportTableRecord is public.
    /// </summary>
    internal class ViewportTableRecord : SymbolTableRecord
    {
    }

    /// <summary>
    /// A view: the center of the window (plan x and y), its height and width in drawing units.
    /// </summary>
    public class ViewTableRecord : SymbolTableRecord
    {
        public Geometry.Point2d CenterPoint { get; set; }
        public double Height { get; set; }
        public double Width { get; set; }
    }
}
