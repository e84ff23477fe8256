/*
 * Describes a line's three-element integer colour, its non-negative width and its continuous or
 * dashed type, with class defaults that are copied into each new instance. Colour is exposed as
 * the instance's own array with no setter, so callers change it element by element. Clone copies
 * the three colour elements into the clone's separate array, so the clone and the source do not
 * share colour storage.
 */
using System;

namespace PELRIMEX.IO.File.Util {
    public enum PELRIMEXLineStyleType {
        Continuous = 0,
        Dashed = 1,
    }

    public class PELRIMEXLineStyle {
        //data
        private int[] _arrColor;
        private int _iWidth;
        private PELRIMEXLineStyleType _objType;

        //default
        private static int[] _arrDefaultColor = new int[3];
        private static int _iDefaultWidth = 1;
        private static PELRIMEXLineStyleType _objDefaultType = PELRIMEXLineStyleType.Continuous;

        public static PELRIMEXLineStyle Clone(PELRIMEXLineStyle objLineStyle) {
            if (objLineStyle == null) {
                return null;
            }
            PELRIMEXLineStyle objClone = new PELRIMEXLineStyle() {_iWidth = objLineStyle._iWidth, _objType = objLineStyle._objType};
            Array.Copy(objLineStyle._arrColor, objClone._arrColor, 3);
            return objClone;
        }

        public int[] Color {
            get { return _arrColor; }
        }

        public int Width {
            get { return _iWidth; }
            set { _iWidth = value < 0 ? 0 : value; }
        }

        public PELRIMEXLineStyleType Type {
            get { return _objType; }
            set { _objType = value; }
        }

        public static int[] DefaultColor {
            get { return _arrDefaultColor; }
        }

        public static int DefaultWidth {
            get { return _iDefaultWidth; }
            set { _iDefaultWidth = value < 0 ? 0 : value; }
        }

        public static PELRIMEXLineStyleType DefaultType {
            get { return _objDefaultType; }
            set { _objDefaultType = value; }
        }

        public PELRIMEXLineStyle() {
            // A fresh array for each instance keeps instances from sharing colour storage with the
            // default or with each other.
            _arrColor = new int[3];
            Array.Copy(_arrDefaultColor, _arrColor, 3);
            _iWidth = _iDefaultWidth;
            _objType = _objDefaultType;
        }
    }
}
