/*
 * Holds one placed block's data: its position, width, eight part-number strings and its kind. Only
 * the kind can change after construction; every other value is set once by the constructor and
 * exposed through getter-only properties. Transformation builds a translation matrix from the
 * stored position, and subscribers can listen on PropertyChanged, which FirePropertyChanged
 * raises.
 */
using Autodesk.AutoCAD.Geometry;
using System;
using System.ComponentModel;

namespace ZenleRix.Auditorium.Model
{
    /// <summary>
    /// A block definition with an insertion point, a width and eight part-number variants.
    /// </summary>
    public class OFCAudBlock : INotifyPropertyChanged
    {
        //VARIAVEIS
        private string _sPN;
        /// <summary>
        /// The eight part-number fields are stored exactly as passed in; this class never chooses
        /// among them or checks them for null.
        /// </summary>
        private string _sPN_il;
        private string _sPN_id;
        private string _sPN_ilid;
        private String _sPN_ID;
        private string _sPN_ID_il;
        private string _sPN_ID_id;
        private string _sPN_ID_ilid;
        private double _dWidth;
        /// <summary>
        /// Point3d is a value type, so PtPosition hands out a copy and callers cannot move the
        /// block through it.
        /// </summary>
        private Point3d _ptPosition;
        private TypeBlock _enTypeBlock;

        //CONSTRUTOR
        public OFCAudBlock(Point3d ptPosition, double dWidth, string sPN, string sPN_il, string sPN_id, string sPN_ilid,
                           String sPN_ID, string sPN_ID_il, string sPN_ID_id, string sPN_ID_ilid)
        {
            _ptPosition = ptPosition;
            _dWidth = dWidth;

            _sPN = sPN;
            _sPN_il = sPN_il;
            _sPN_id = sPN_id;
            _sPN_ilid = sPN_ilid;

            _sPN_ID = sPN_ID;
            _sPN_ID_il = sPN_ID_il;
            _sPN_ID_id = sPN_ID_id;
            _sPN_ID_ilid = sPN_ID_ilid;

            // Every block starts as Chair. Other kinds must be set afterwards through EnTypeBlock.
            _enTypeBlock = TypeBlock.Chair;
        }

        //PROPRIEDADES
        public Matrix3d Transformation
        {
            get
            {
                // This is a pure translation from the origin to the position. For example,
                // (10,5,0) moves geometry by that vector with no rotation or scale.
                Vector3d vetor = new Vector3d(_ptPosition.X, _ptPosition.Y, _ptPosition.Z);
                // The matrix is built anew on every read rather than cached, so it always reflects
                // _ptPosition.
                return Matrix3d.Displacement(vetor);
            }
        }
        public string PN
        {
            get { return _sPN; }
        }
        public string PN_il
        {
            get { return _sPN_il; }
        }
        public string PN_id
        {
            get { return _sPN_id; }
        }
        public string PN_ilid
        {
            get { return _sPN_ilid; }
        }
        public string PN_ID
        {
            get { return _sPN_ID; }
        }
        public string PN_ID_il
        {
            get { return _sPN_ID_il; }
        }
        public string PN_ID_id
        {
            get { return _sPN_ID_id; }
        }
        public string PN_ID_ilid
        {
            get { return _sPN_ID_ilid; }
        }
        public double Width
        {
            get { return _dWidth; }
        }
        public Point3d PtPosition
        {
            get { return _ptPosition; }
        }
        public TypeBlock EnTypeBlock
        {
            get { return _enTypeBlock; }
            // This is the only setter in the class and the only way to change the Chair default
            // set by the constructor.
            set { _enTypeBlock = value; }
        }

        //PropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        protected void FirePropertyChanged(string sPropertyName)
        {
            // The null check means raising with no subscribers does nothing instead of throwing
            // NullReferenceException.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(sPropertyName));
            }
        }
    }
}
