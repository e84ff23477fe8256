// Stand-in for the CAD program's managed API: an entity (something drawn) with its layer, colour,
// linetype and line weight.
using System;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public abstract class Entity : DBObject
    {
        private ObjectId _idLayer;
        private Color _objColor = Color.FromColorIndex(ColorMethod.ByLayer, 256);
        private string _sLinetype = "ByLayer";
        private double _dLinetypeScale = 1;

        public ObjectId LayerId
        {
            get { return _idLayer; }
            set { _idLayer = value; }
        }

        internal string Layer
        {
            get
            {
                LayerTableRecord objLayer = _idLayer.Target as LayerTableRecord;
                return objLayer == null ? "" : objLayer.Name;
            }
            set
            {
                Database objDatabase = Database ?? HostApplicationServices.WorkingDatabase;
                _idLayer = ((LayerTable)objDatabase.LayerTableId.Target)[value];
            }
        }

        public Color Color
        {
            get { return _objColor; }
            set { _objColor = value; }
        }

        /// <summary>
        /// The palette index: 0 by block, 256 by layer.
        /// </summary>
        public int ColorIndex
        {
            get { return _objColor.ColorIndex; }
            set
            {
                _objColor = value == 256 ? Color.FromColorIndex(ColorMethod.ByLayer, 256)
                    : value == 0 ? Color.FromColorIndex(ColorMethod.ByBlock, 0)
                    : Color.FromColorIndex(ColorMethod.ByAci, (short)value);
            }
        }

        public string Linetype
        {
            get { return _sLinetype; }
            set { _sLinetype = value; }
        }

        public double LinetypeScale
        {
            get { return _dLinetypeScale; }
            set { _dLinetypeScale = value; }
        }

        public void SetDatabaseDefaults()
        {
            SetDatabaseDefaults(Database ?? HostApplicationServices.WorkingDatabase);
        }

        /// <summary>
        /// The drawing's current layer, colour and linetype by layer, linetype scale 1.
        /// </summary>
        internal void SetDatabaseDefaults(Database sourceDatabase)
        {
            _idLayer = sourceDatabase.Clayer;
            _objColor = Color.FromColorIndex(ColorMethod.ByLayer, 256);
            _sLinetype = "ByLayer";
            _dLinetypeScale = 1;
        }

        public void SetLayerId(ObjectId newValue, bool doSubents)
        {
            _idLayer = newValue;
        }

        /// <summary>
        /// Moves, turns or scales the entity by the matrix.
        /// </summary>
        public virtual void TransformBy(Matrix3d transform)
        {
            throw new Runtime.Exception(ErrorStatus.NotApplicable, GetType().Name + " cannot be transformed");
        }

        /// <summary>
        /// The box around the entity; an entity with no extent throws.
        /// </summary>
        public virtual Extents3d GeometricExtents
        {
            get { throw new Runtime.Exception(ErrorStatus.NullExtents); }
        }

        internal override void MapIds(Func<ObjectId, ObjectId> funcMap)
        {
            _idLayer = funcMap(_idLayer);
        }

        /// <summary>
        /// A line of the host's listing of the drawing: type, handle, layer and the entity's data.
        /// </summary>
        internal string Describe()
        {
            return string.Format("{0} {1} layer={2} {3}", RXObject.GetClass(GetType()).DxfName, Handle, Layer, DescribeData()).TrimEnd();
        }

        internal virtual string DescribeData()
        {
            return "";
        }
    }
}
