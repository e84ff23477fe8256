using System;
using System.Collections.Generic;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Controller.Core.Entities
{
    /// <summary>
    /// PELRIMEX implementation of the IEDITABLE_EXTENDED_PROPERTY_VALUE interface.
    /// </summary>
    [Serializable()]
    public class PELRIMEX_PRODUCT_EXTENDED_PROPERTY_VALUE : IEDITABLE_EXTENDED_PROPERTY_VALUE, IEXTENDED_PROPERTY_VALUE
    {
        /// <summary>
        /// Stores the extended property associated with the value.
        /// </summary>
        private IEXTENDED_PROPERTY _objExtendedProperty = null;

        /// <summary>
        /// Stores the actual value of the extended property.
        /// </summary>
        private object _objValue = null;

        #region Constructor

        /// <summary>
        /// Constructor, with mandatory extended property for the value object.
        /// </summary>
        /// <param name="objExtendedProperty">The extended property to which value is associated to.</param>
        public PELRIMEX_PRODUCT_EXTENDED_PROPERTY_VALUE(IEXTENDED_PROPERTY objExtendedProperty)
        {
            _objExtendedProperty = objExtendedProperty;
            // Seeds the value from the property's default. For the numeric, date and flag types a
            // null default leaves the value unset.
            SetValue(objExtendedProperty.DefaultValue);
        }

        #endregion

        #region Private functions

        /// <summary>
        /// Sets a default value based on the type of the extended property.
        /// The value parameter gets parsed based on that.
        /// </summary>
        /// <param name="objValue"></param>
        private void SetValue(object objValue)
        {
            // Stores the value as the type's native kind: string, int, double, DateTime or bool.
            // If parsing fails, the previous value is kept and no exception is raised. A type not
            // listed leaves the value unchanged.
            switch (_objExtendedProperty.Type)
            {
                case ExtendedPropertyType.Text:
                case ExtendedPropertyType.List:
                    {
                        if (objValue != null)
                        {
                            _objValue = objValue.ToString();
                        }
                        else
                        {
                            // Text and List never hold null, since null becomes an empty
                            // string.
                            _objValue = string.Empty;
                        }
                        break;
                    }
                case ExtendedPropertyType.Integer:
                    {
                        int iValue = 0;
                        // Parses ToString() with the current culture, e.g. "12" gives 12 while
                        // "12.5" fails and keeps the old value. A null objValue keeps it too.
                        if (objValue != null && int.TryParse(objValue.ToString(), out iValue))
                        {
                            _objValue = iValue;
                        }
                        break;
                    }
                case ExtendedPropertyType.Float:
                    {
                        double dValue = 0;
                        // Uses the current culture, so "1,5" is 1.5 on a comma-decimal system and
                        // 15 on an English one.
                        if (objValue != null && double.TryParse(objValue.ToString(), out dValue))
                        {
                            _objValue = dValue;
                        }
                        break;
                    }
                case ExtendedPropertyType.Date:
                    {
                        DateTime dtValue = DateTime.MinValue;
                        // Also culture-dependent, and the parsed date usually has Kind
                        // Unspecified.
                        if (objValue != null && DateTime.TryParse(objValue.ToString(), out dtValue))
                        {
                            _objValue = dtValue;
                        }
                        break;
                    }
                case ExtendedPropertyType.Boolean:
                    {
                        bool bValue = false;
                        if (objValue != null && bool.TryParse(objValue.ToString(), out bValue))
                        {
                            _objValue = bValue;
                        }
                        break;
                    }
            }
        }

        #endregion

        #region IEXTENDED_PROPERTY_VALUE interface members

        /// <summary>
        /// See PELRIMEX.Core.Entities.IEXTENDED_PROPERTY_VALUE.AsString
        /// </summary>
        public string AsString()
        {
            if (_objValue != null)
                return _objValue.ToString();

            return string.Empty;
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IEXTENDED_PROPERTY_VALUE.AsInteger
        /// </summary>
        public int AsInteger()
        {
            if (_objValue is int)
            {
                return (int)_objValue;
            }

            return 0;
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IEXTENDED_PROPERTY_VALUE.AsDouble
        /// </summary>
        public double AsDouble()
        {
            if (_objValue is double)
            {
                return (double)_objValue;
            }

            return 0.0;
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IEXTENDED_PROPERTY_VALUE.AsList
        /// </summary>
        public List<string> AsList()
        {
            // SetValue never stores a List, so this returns an empty list unless a list reaches
            // _objValue another way.
            if (_objValue is List<string>)
            {
                return _objValue as List<string>;
            }

            return new List<string>();
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IEXTENDED_PROPERTY_VALUE.AsDateTime
        /// </summary>
        public DateTime AsDateTime()
        {
            if (_objValue is DateTime)
            {
                return (DateTime)_objValue;
            }

            // The fallback is today's date, so an unset date changes from day to day rather than
            // staying fixed.
            return DateTime.Today;
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IEXTENDED_PROPERTY_VALUE.AsBoolean
        /// </summary>
        public bool AsBoolean()
        {
            if (_objValue is bool)
            {
                return (bool)_objValue;
            }

            return false;
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IEXTENDED_PROPERTY_VALUE.AsInvariantString
        /// </summary>
        public string AsInvariantString()
        {
            switch (_objExtendedProperty.Type)
            {
                // Unknown types fall through to the plain string form.
                default:
                case ExtendedPropertyType.Text:
                case ExtendedPropertyType.List:
                    {
                        return AsString();
                    }
                case ExtendedPropertyType.Boolean:
                    {
                        return AsBoolean().ToString();
                    }
                case ExtendedPropertyType.Date:
                    {
                        DateTime dt = this.AsDateTime();
                        // Converts to UTC before formatting. For an Unspecified or Local date,
                        // e.g. 10:00 local at UTC+2, this gives "...080000". The result has no
                        // separators and sorts as text.
                        return dt.ToUniversalTime().ToString("yyyyMMddHHmmss");
                    }
                case ExtendedPropertyType.Float:
                    {
                        // The invariant format always uses "." for the decimal, e.g. 1.5 becomes
                        // "1.5" whatever the current culture.
                        return AsDouble().ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    }
                case ExtendedPropertyType.Integer:
                    {
                        return AsInteger().ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    }
            }
        }

        #endregion

        #region IEDITABLE_EXTENDED_PROPERTY_VALUE interface members

        /// <summary>
        /// See PELRIMEX.Core.Entities.IEXTENDED_PROPERTY_VALUE.ExtendedProperty
        /// </summary>
        public IEXTENDED_PROPERTY ExtendedProperty
        {
            get
            {
                return _objExtendedProperty;
            }
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IEDITABLE_EXTENDED_PROPERTY_VALUE.ExtendedProperty
        /// </summary>
        IEXTENDED_PROPERTY IEDITABLE_EXTENDED_PROPERTY_VALUE.ExtendedProperty
        {
            get
            {
                return _objExtendedProperty;
            }
            set
            {
                // Replacing the property does not re-parse the current value against the new
                // property's Type.
                _objExtendedProperty = value;
            }
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IEXTENDED_PROPERTY_VALUE.Value
        /// </summary>
        public object Value
        {
            get
            {
                return _objValue;
            }
            set
            {
                SetValue(value);
            }
        }

        #endregion
    }
}
