/*
 * Wraps one untyped property value together with a descriptor of its kind. The object constructor
 * picks the kind from the value's runtime type, while the typed constructors fix it directly. A
 * value of any unlisted type, or null, leaves ExtendedProperty null. The As... readers convert the
 * stored value on demand and fall back to a fixed default (0, false, empty, today) when the stored
 * type does not match, rather than failing on the mismatch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace PELRIMEX.Core.Entities
{
    public class EXTENDED_PROPERTY_VALUE : IEXTENDED_PROPERTY_VALUE
    {
        Object _oValue;
        IEXTENDED_PROPERTY _oExtendedProperty;
        /// <summary>
        /// The tests run in a fixed order and stop at the first match. A double[] maps to Point3D
        /// and an IList&lt;ILAYER&gt; to LayerList. Types such as long, float or DateTime match
        /// none of them and leave the kind null.
        /// </summary>
        public EXTENDED_PROPERTY_VALUE(Object oValue)
        {
            _oValue = oValue;
            if (_oValue is Int32)
            {
                _oExtendedProperty = new EXTENDED_PROPERTY(ExtendedPropertyType.Integer);
                return;
            }
            if (_oValue is Boolean)
            {
                _oExtendedProperty = new EXTENDED_PROPERTY(ExtendedPropertyType.Boolean);
                return;
            }
            if (_oValue is String)
            {
                _oExtendedProperty = new EXTENDED_PROPERTY(ExtendedPropertyType.Text);
                return;
            }
            if (_oValue is Double)
            {
                _oExtendedProperty = new EXTENDED_PROPERTY(ExtendedPropertyType.Float);
                return;
            }
            if (_oValue is GENERIC_PROPERTY)
            {
                _oExtendedProperty = new EXTENDED_PROPERTY(ExtendedPropertyType.GenericProperty);
                return;
            }
            if (_oValue is Double[])
            {
                _oExtendedProperty = new EXTENDED_PROPERTY(ExtendedPropertyType.Point3D);
                return;
            }
            if (_oValue is IList<ILAYER>)
            {
                _oExtendedProperty = new EXTENDED_PROPERTY(ExtendedPropertyType.LayerList);
                return;
            }
            _oExtendedProperty = null;
        }

        /// <summary>
        /// The typed constructors are chosen at compile time from the argument's static type, so a
        /// value passed as object goes through the runtime type tests above instead.
        /// </summary>
        public EXTENDED_PROPERTY_VALUE(Boolean bValue)
        {
            _oValue = bValue;
            _oExtendedProperty = new EXTENDED_PROPERTY(ExtendedPropertyType.Boolean);
        }

        public EXTENDED_PROPERTY_VALUE(Int32 iValue)
        {
            _oValue = iValue;
            _oExtendedProperty = new EXTENDED_PROPERTY(ExtendedPropertyType.Integer);
        }

        public EXTENDED_PROPERTY_VALUE(Double dValue)
        {
            _oValue = dValue;
            _oExtendedProperty = new EXTENDED_PROPERTY(ExtendedPropertyType.Float);
        }

        public EXTENDED_PROPERTY_VALUE(String sValue)
        {
            _oValue = sValue;
            _oExtendedProperty = new EXTENDED_PROPERTY(ExtendedPropertyType.Text);
        }

        public Object Value
        {
            get
            {
                return _oValue;
            }
        }

        public IEXTENDED_PROPERTY ExtendedProperty
        {
            get
            {
                return _oExtendedProperty;
            }
        }

        /// <summary>
        /// Uses the current culture's formatting, unlike AsInvariantString. A null value gives an
        /// empty string.
        /// </summary>
        public String AsString()
        {
            if (_oValue != null)
            {
                return _oValue.ToString();
            }
            return String.Empty;
        }

        /// <summary>
        /// Numbers with a '.' decimal point; dates in UTC as yyyyMMddHHmmss.
        /// </summary>
        public String AsInvariantString()
        {
            // DateTime is itself IConvertible, so it must be tested before the general branch to
            // get the fixed date format.
            if (_oValue is DateTime)
            {
                return AsDateTime().ToUniversalTime().ToString("yyyyMMddHHmmss");
            }
            // Example: the double 1.5 gives "1.5" even where the current culture writes "1,5".
            if (_oValue is IConvertible)
            {
                return Convert.ToString(_oValue, CultureInfo.InvariantCulture);
            }
            return AsString();
        }

        /// <summary>
        /// Only a boxed Int32 is read. Any other type, including long or double, gives 0 with no
        /// conversion.
        /// </summary>
        public Int32 AsInteger()
        {
            if (_oValue is Int32)
            {
                return (Int32)_oValue;
            }
            return 0;
        }

        public Double AsDouble()
        {
            if (_oValue is Double)
            {
                return (Double)_oValue;
            }
            return 0.0;
        }

        /// <summary>
        /// The items of a list value (a layer list, the coordinates of a point) as strings; any other
        /// value gives an empty list.
        /// </summary>
        public List<String> AsList()
        {
            // Strings are excluded because a string is itself enumerable as chars. A double[]
            // {1.5, 2} gives "1.5" and "2".
            if (_oValue is IEnumerable && !(_oValue is String))
            {
                return ((IEnumerable)_oValue).Cast<Object>().Select(objItem => Convert.ToString(objItem, CultureInfo.InvariantCulture)).ToList();
            }
            return new List<String>();
        }

        /// <summary>
        /// A value that is no date gives today's date.
        /// </summary>
        public DateTime AsDateTime()
        {
            if (_oValue is DateTime)
            {
                return (DateTime)_oValue;
            }
            return DateTime.Today;
        }

        public Boolean AsBoolean()
        {
            if (_oValue is Boolean)
            {
                return (Boolean)_oValue;
            }
            return false;
        }
    }
}
