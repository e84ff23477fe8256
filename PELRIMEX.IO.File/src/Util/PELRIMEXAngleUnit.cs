/*
 * Holds an angle unit type and a non-negative precision for one instance, with static defaults
 * shared by the class that each new instance copies at construction. Changing a default later does
 * not alter instances already built. Clone returns null for null input and otherwise copies both
 * fields into a new instance.
 */
using PELRIMEX.Core.Entities;

namespace PELRIMEX.IO.File.Util {
    public class PELRIMEXAngleUnit {
        //data
        private AngleUnitType _objType;
        private int _iPrecision;

        //default
        private static AngleUnitType _objDefaultType = AngleUnitType.DegreeMinuteSecond;
        private static int _iDefaultPrecision = 2;

        public static PELRIMEXAngleUnit Clone(PELRIMEXAngleUnit objAngleUnit) {
            if(objAngleUnit == null) {
                return null;
            }
            // The object initializer runs after the constructor, so the copied fields replace the
            // defaults the constructor just assigned.
            return (new PELRIMEXAngleUnit() {_objType = objAngleUnit._objType, _iPrecision = objAngleUnit._iPrecision});
        }

        public AngleUnitType Type {
            get { return _objType; }
            set { _objType = value; }
        }

        public int Precision {
            get { return _iPrecision; }
            // Negative values are clamped, so -3 stores 0; there is no upper bound.
            set { _iPrecision = value < 0 ? 0 : value; }
        }

        public static AngleUnitType DefaultType {
            get { return _objDefaultType; }
            set { _objDefaultType = value; }
        }

        public static int DefaultPrecision {
            get { return _iDefaultPrecision; }
            set { _iDefaultPrecision = value < 0 ? 0 : value; }
        }

        public PELRIMEXAngleUnit() {
            _objType = _objDefaultType;
            _iPrecision = _iDefaultPrecision;
        }
    }
}
