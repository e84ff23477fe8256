/*
 * Holds one drawing layer for a WPF list: its name, a display color as three bytes, its on, frozen
 * and locked flags, and its database id. The color is turned into a brush on each read. Each flag
 * is exposed as a pair of opposite "Visible"/"Collapsed" strings, so a view can show one of two
 * elements per state. The flags are set only through a constructor.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace ZenleRix.Interface.AutoCAD
{
    public class AcadLayer
    {
        private bool _isOn;
        private bool _isFrozen;
        private bool _isLocked;
        private ObjectId _id;

        public string LayerName { get; set; }
        public System.Windows.Media.SolidColorBrush LayerColorBrush
        {
            get
            {
                // A new brush is built on every read, so changing Red, Green or Blue affects the
                // next read. For example, 255, 0, 0 gives a red brush.
                return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(Red, Green, Blue));
            }
        }
        public byte Red { get; set; }
        public byte Green { get; set; }
        public byte Blue { get; set; }
        public ObjectId LID 
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }  
        }
        /// <summary>
        /// The returned strings are named like WPF Visibility values, so they can drive Visibility
        /// through a binding. IsOff is the inverse of this property.
        /// </summary>
        public string IsOn
        {
            get
            {
                if (_isOn) return "Visible"; else return "Collapsed";
            }
        }
        public string IsOff
        {
            get
            {
                if (!_isOn) return "Visible"; else return "Collapsed";
            }
        }
        /// <summary>
        /// IsFrozen and IsThawed always return opposite strings, as do IsLocked and IsUnLocked.
        /// </summary>
        public string IsFrozen
        {
            get
            {
                if (_isFrozen) return "Visible"; else return "Collapsed";
            }
        }
        public string IsThawed
        {
            get
            {
                if (!_isFrozen) return "Visible"; else return "Collapsed";
            }
        }
        public string IsLocked
        {
            get
            {
                if (_isLocked) return "Visible"; else return "Collapsed";
            }
        }
        public string IsUnLocked
        {
            get
            {
                if (!_isLocked) return "Visible"; else return "Collapsed";
            }
        }

        /// <summary>
        /// isOn means the layer is shown. The layer list passes the negation of the record's IsOff
        /// here.
        /// </summary>
        public AcadLayer(string layerName, byte R, byte G, byte B, bool isOn, bool isFrozen, bool isLocked, ObjectId id)
        {
            LayerName = layerName;
            this.Red = R;
            this.Green = G;
            this.Blue = B;
            this._isOn = isOn;
            this._isFrozen = isFrozen;
            this._isLocked = isLocked;
            this._id = id;
        }
        /// <summary>
        /// The defaults describe layer "0" as white, on, thawed and unlocked, with a null id that
        /// points at no database record.
        /// </summary>
        public AcadLayer()
        {
            LayerName = "0";
            Red = 255;
            Green = 255;
            Blue = 255;
            _isOn = true;
            _isFrozen = false;
            _isLocked = false;
            _id = ObjectId.Null;
        }
    }
}
