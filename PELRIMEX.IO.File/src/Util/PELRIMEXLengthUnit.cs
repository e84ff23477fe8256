/*
 * Holds a scale unit type, a fractional flag and a non-negative precision per instance, seeded
 * from static defaults shared by the whole class. The constructor copies the three current
 * defaults, so setting a default later affects only instances built afterward. Clone returns null
 * for null input and otherwise copies all three fields.
 */
using PELRIMEX.Core.Entities;

namespace PELRIMEX.IO.File.Util {
    public class PELRIMEXLengthUnit {
        //data
        private ScaleUnitType _objType;
        private bool _bFractional;
        private int _iPrecision;

        //default
        private static ScaleUnitType _objDefaultType = ScaleUnitType.Meters;
        private static bool _bDefaultFractional = false;
        private static int _iDefaultPrecision = 2;

        public static PELRIMEXLengthUnit Clone(PELRIMEXLengthUnit objLengthUnit) {
            if (objLengthUnit == null) {
                return null;
            }
            // The initializer assigns the fields directly after the constructor has set the
            // defaults, so the copy keeps the source's values rather than the current defaults.
            return (new PELRIMEXLengthUnit() {_objType = objLengthUnit._objType, _bFractional = objLengthUnit._bFractional, _iPrecision = objLengthUnit._iPrecision});
        }

        public ScaleUnitType Type {
            get { return _objType; }
            set { _objType = value; }
        }

        public bool Fractional {
            get { return _bFractional; }
            set { _bFractional = value; }
        }

        public int Precision {
            get { return _iPrecision; }
            set { _iPrecision = value < 0 ? 0 : value; }
        }

        public static ScaleUnitType DefaultType {
            get { return _objDefaultType; }
            set { _objDefaultType = value; }
        }

        public static bool DefaultFractional {
            get { return _bDefaultFractional; }
            set { _bDefaultFractional = value; }
        }

        public static int DefaultPrecision {
            get { return _iDefaultPrecision; }
            // Clamped like Precision: a default of -1 is stored as 0, and new instances then start
            // with precision 0.
            set { _iDefaultPrecision = value < 0 ? 0 : value; }
        }

        public PELRIMEXLengthUnit() {
            _objType = _objDefaultType;
            _bFractional = _bDefaultFractional;
            _iPrecision = _iDefaultPrecision;
        }
    }
}
