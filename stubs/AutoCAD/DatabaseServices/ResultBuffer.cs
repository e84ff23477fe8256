// Stand-in for the CAD program's managed API: typed values (DXF group code and value) and lists of
// them, as Xrecords, extended data and selection filters hold them.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>
    /// DXF group codes.
    /// </summary>
    public enum DxfCode
    {
        /// <summary>
        /// Only some group codes are named in this stub, while the public DxfCode enumeration names
        /// many more.
        /// </summary>
        Operator = -4,
        Start = 0,
        Text = 1,
        BlockName = 2,
        LayerName = 8,
        Int16 = 70,
        Bool = 290,
        BinaryChunk = 310,
        SoftPointerId = 330,
        HardPointerId = 340,
        ExtendedDataRegAppName = 1001,
        ExtendedDataXCoordinate = 1011
    }

    public struct TypedValue
    {
        private readonly short _iTypeCode;
        private readonly object _objValue;

        public TypedValue(int typeCode, object value)
        {
            _iTypeCode = (short)typeCode;
            _objValue = value;
        }

        public short TypeCode
        {
            get { return _iTypeCode; }
        }

        public object Value
        {
            get { return _objValue; }
        }

        public override bool Equals(object obj)
        {
            return obj is TypedValue && ((TypedValue)obj)._iTypeCode == _iTypeCode && Equals(((TypedValue)obj)._objValue, _objValue);
        }

        public override int GetHashCode()
        {
            return _iTypeCode ^ (_objValue == null ? 0 : _objValue.GetHashCode());
        }

        /// <summary>
        /// The value as the drawing stores it: a number is kept in the type its group code holds
        /// (16-bit, 32-bit, real or Boolean), so it reads back as that type.
        /// </summary>
        internal TypedValue AsStored()
        {
            System.Type objType = null;
            int i = _iTypeCode;
            if ((i >= 60 && i <= 79) || (i >= 170 && i <= 179) || (i >= 270 && i <= 289) || (i >= 370 && i <= 389) || (i >= 400 && i <= 409) || (i >= 1060 && i <= 1070))
            {
                objType = typeof(short);
            }
            else if ((i >= 90 && i <= 99) || i == 1071)
            {
                objType = typeof(int);
            }
            else if ((i >= 40 && i <= 59) || (i >= 140 && i <= 149) || (i >= 1040 && i <= 1042))
            {
                objType = typeof(double);
            }
            else if (i >= 290 && i <= 299)
            {
                objType = typeof(bool);
            }
            if (objType == null || _objValue == null || _objValue.GetType() == objType || !(_objValue is System.IConvertible))
            {
                return this;
            }
            return new TypedValue(_iTypeCode, System.Convert.ChangeType(_objValue, objType, System.Globalization.CultureInfo.InvariantCulture));
        }
    }

    public class ResultBuffer : Runtime.DisposableWrapper, IEnumerable<TypedValue>
    {
        /// <summary>
        /// The values are kept in a managed list in this stub, while the public ResultBuffer wraps
        /// a native chain of result buffers.
        /// </summary>
        private readonly List<TypedValue> _lstValues = new List<TypedValue>();

        public ResultBuffer()
        {
        }

        public ResultBuffer(params TypedValue[] values)
        {
            _lstValues.AddRange(values);
        }

        public void Add(TypedValue value)
        {
            _lstValues.Add(value);
        }

        public TypedValue[] AsArray()
        {
            return _lstValues.ToArray();
        }

        public IEnumerator<TypedValue> GetEnumerator()
        {
            return _lstValues.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
