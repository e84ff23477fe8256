/*
 * Keeps one product's extended property values in memory and converts each value to the type its
 * property declares. Every write goes through AddPropertyValue, which checks the library's
 * definitions for the product's category type and stores the value under its property's
 * identifier. CreateExtendedProperty can first add a missing definition to the library, then
 * builds an XMLExtendedPropertyValue and stores it through the same path. That value object
 * converts whatever is assigned through SetValue, and its As accessors read the stored object back
 * with fixed fallbacks when its type does not match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Utils;

namespace PELRIMEX.Core.DAO.XmlDAO
{
    /// <summary>
    /// Holds a product's extended property values keyed by property identifier, ignoring case; only
    /// properties the library defines for the product's category type are accepted.
    /// </summary>
    internal class XmlProductExtendedPropertiesManager : IEDITABLE_PRODUCT_EXTENDED_PROPERTIES_MANAGER
    {
        private IPRODUCT _objProduct;
        private Dictionary<string, IEXTENDED_PROPERTY_VALUE> _mapExtendedPropertyValues;

        public XmlProductExtendedPropertiesManager(IPRODUCT objProduct)
        {
            _objProduct = objProduct;
            // The invariant-culture ignore-case comparer makes identifiers such as "Color" and
            // "COLOR" the same key for every lookup, Contains call and write in this class.
            _mapExtendedPropertyValues = new Dictionary<string, IEXTENDED_PROPERTY_VALUE>(StringComparer.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// A missing identifier gives null rather than an exception; a null identifier makes the
        /// dictionary lookup throw ArgumentNullException.
        /// </summary>
        private IEXTENDED_PROPERTY_VALUE GetPropertyValue(string sExtendedPropertyIdentifier)
        {
            if (_mapExtendedPropertyValues.ContainsKey(sExtendedPropertyIdentifier))
            {
                return _mapExtendedPropertyValues[sExtendedPropertyIdentifier];
            }

            return null;
        }

        /// <summary>
        /// Only the property's Identifier is compared, so a different property object whose
        /// identifier matches in any case finds the same stored value.
        /// </summary>
        private IEXTENDED_PROPERTY_VALUE GetPropertyValue(IEXTENDED_PROPERTY objExtendedProperty)
        {
            if (_mapExtendedPropertyValues.ContainsKey(objExtendedProperty.Identifier))
            {
                return _mapExtendedPropertyValues[objExtendedProperty.Identifier];
            }

            return null;
        }

        private void AddPropertyValue(IEXTENDED_PROPERTY_VALUE objPropertyValue)
        {
            // Rejects a value whose property is not defined for this product's category type,
            // raising InvalidExtendedPropertyException.
            if(!_objProduct.Library.ExtendedProperties.Contains(_objProduct.CategoryType,objPropertyValue.ExtendedProperty))
            {
                throw new InvalidExtendedPropertyException(_objProduct.CategoryType, objPropertyValue.ExtendedProperty);
            }

            // Writing a value for an identifier that is already set replaces it; no duplicates are
            // kept.
            _mapExtendedPropertyValues[objPropertyValue.ExtendedProperty.Identifier] = objPropertyValue;
        }

        #region IPRODUCT_EXTENDED_PROPERTIES_MANAGER Members

        public IPRODUCT Product
        {
            get { return _objProduct; }
        }

        public ReadOnlyCollection<IEXTENDED_PROPERTY_VALUE> Values
        {
            // A new list is built on each read, so the returned collection is a snapshot that
            // later writes to this manager do not change.
            get { return _mapExtendedPropertyValues.Values.ToList().AsReadOnly(); }
        }

        public bool HasValues
        {
            get { return _mapExtendedPropertyValues.Count > 0; }
        }

        /// <summary>
        /// The interface indexers return the stored value as is, with no cast, unlike the public
        /// editable indexers below.
        /// </summary>
        IEXTENDED_PROPERTY_VALUE IEXTENDED_PROPERTIES_MANAGER.this[string sExtendedPropertyIdentifier]
        {
            get
            {
                return this.GetPropertyValue(sExtendedPropertyIdentifier);
            }
        }

        IEXTENDED_PROPERTY_VALUE IEXTENDED_PROPERTIES_MANAGER.this[IEXTENDED_PROPERTY objExtendedProperty]
        {
            get
            {
                return this.GetPropertyValue(objExtendedProperty);
            }
        }

        public IEDITABLE_EXTENDED_PROPERTY_VALUE this[string sExtendedPropertyIdentifier]
        {
            get 
            {
                // The as cast yields null both when nothing is stored and when the stored value
                // does not implement the editable interface.
                return this.GetPropertyValue(sExtendedPropertyIdentifier) as IEDITABLE_EXTENDED_PROPERTY_VALUE;
            }

            // The index argument is not used: the value is stored under its own property's
            // identifier, so assigning a value for property B through this["A"] stores it under B.
            set
            {
                this.AddPropertyValue(value);
            }
        }

        public IEDITABLE_EXTENDED_PROPERTY_VALUE this[IEXTENDED_PROPERTY objExtendedProperty]
        {
            get
            {
                return this.GetPropertyValue(objExtendedProperty) as IEDITABLE_EXTENDED_PROPERTY_VALUE;
            }

            set
            {
                this.AddPropertyValue(value);
            }
        }

        /// <summary>
        /// Only this product's values are removed; definitions created on the library stay there.
        /// </summary>
        public void Clear()
        {
            _mapExtendedPropertyValues.Clear();
        }

        public bool Contains(string sExtendedPropertyIdentifier)
        {
            return _mapExtendedPropertyValues.ContainsKey(sExtendedPropertyIdentifier);
        }

        /// <summary>
        /// Creates the property definition on the library when it is absent, then stores the value.
        /// Returns false only when creation still leaves no definition.
        /// </summary>
        public bool CreateExtendedProperty(string sExtendedPropertyIdentifier, object objValue)
        {
            //Create it if necessary...
            IEXTENDED_PROPERTY objExtendedProperty = _objProduct.Library.ExtendedProperties.GetExtendedProperty(
                _objProduct.CategoryType, sExtendedPropertyIdentifier);

            // Creating a definition needs the editable library interface, and the explicit cast
            // throws InvalidCastException if the library does not implement it.
            if (objExtendedProperty == null)
            {
                ((IEDITABLE_LIBRARY)_objProduct.Library).ExtendedProperties.CreateExtendedProperty(_objProduct.CategoryType, sExtendedPropertyIdentifier);
                // The definition is looked up again instead of relying on the create call, which
                // returns nothing here.
                objExtendedProperty = _objProduct.Library.ExtendedProperties.GetExtendedProperty(
                    _objProduct.CategoryType, sExtendedPropertyIdentifier);

                if (objExtendedProperty == null)
                {
                    return false;
                }
            }

            // The constructor applies the default value first, and the assignment below converts
            // objValue afterwards. For an Integer property with default "5", assigning "abc" fails
            // to parse and leaves 5 stored.
            XMLExtendedPropertyValue objPropertyValue = new XMLExtendedPropertyValue(objExtendedProperty);
            objPropertyValue.Value = objValue;

            this.AddPropertyValue(objPropertyValue);
            return true;
        }
        #endregion
    }


    /// <summary>
    /// A value coerced to its property's declared type. The default value is applied on
    /// construction.
    /// </summary>
    internal class XMLExtendedPropertyValue : IEDITABLE_EXTENDED_PROPERTY_VALUE
    {
        private IEXTENDED_PROPERTY _objExtendedProperty;
        private object _objValue;

        public XMLExtendedPropertyValue(IEXTENDED_PROPERTY objExtendedProperty)
        {
            _objExtendedProperty = objExtendedProperty;
            this.SetValue(objExtendedProperty.DefaultValue);
        }

        private void SetValue(object objValue)
        {
            // A property type not listed in this switch leaves the stored value unchanged.
            switch (_objExtendedProperty.Type)
            {
                case ExtendedPropertyType.Text:
                case ExtendedPropertyType.List:
                    // Text and List values turn null into an empty string, so AsString never
                    // sees null for these types.
                    if (objValue != null)
                    {
                        // Any object is stored as its ToString text, so 42 given to a Text
                        // property becomes "42", and AsInteger on it then returns 0.
                        _objValue = objValue.ToString();
                    }
                    else
                    {
                        _objValue = string.Empty;
                    }                    
                    break;
                case ExtendedPropertyType.Integer:
                    int iValue = 0;
                    // For numeric, date and boolean types, a null value or text that cannot be
                    // parsed leaves the previous value in place, so on construction a null or
                    // unparsable default leaves the value null.
                    if (objValue != null && int.TryParse(objValue.ToString(), out iValue))
                    {
                        _objValue = iValue;
                    }
                    break;
                case ExtendedPropertyType.Float:
                    double dValue = 0;
                    // double.TryParse follows the current culture's decimal separator, so "1.5"
                    // can parse differently on different machines.
                    if (objValue != null && double.TryParse(objValue.ToString(), out dValue))
                    {
                        _objValue = dValue;
                    }
                    break;
                case ExtendedPropertyType.Date:
                    DateTime objDate = DateTime.MinValue;
                    if (objValue != null && DateTime.TryParse(objValue.ToString(), out objDate))
                    {
                        _objValue = objDate;
                    }
                    break;
                case ExtendedPropertyType.Boolean:
                    bool bValue = false;
                    // bool.TryParse accepts "true" or "False" in any case but rejects "1" or
                    // "yes", which keep the previous value.
                    if (objValue != null && bool.TryParse(objValue.ToString(), out bValue))
                    {
                        _objValue = bValue;
                    }
                    break;
            }            
        }


        public string AsString()
        {
            if (_objValue != null)
            {
                return _objValue.ToString();
            }
            else
            {
                return string.Empty;
            }
        }

        public int AsInteger()
        {
            // Only a stored int is returned, so a Float property read through AsInteger gives 0
            // rather than a truncated number.
            if (_objValue is int)
            {
                return (int)_objValue;
            }
            else
            {
                return 0;
            }
        }

        public double AsDouble()
        {
            if (_objValue is double)
            {
                return (double)_objValue;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// SetValue stores only strings, numbers, dates and booleans, so this returns a new empty
        /// list for values set through this class.
        /// </summary>
        public List<string> AsList()
        {
            if (_objValue is List<string>)
            {
                return _objValue as List<string>;
            }
            else
            {
                return new List<string>();
            }
        }

        public DateTime AsDateTime()
        {
            if (_objValue is DateTime)
            {
                return (DateTime)_objValue;
            }
            else
            {
                // A non-date value reads as today's date rather than a fixed sentinel, so the
                // result depends on the day it is read.
                return DateTime.Today;
            }
        }

        public bool AsBoolean()
        {
            if (_objValue is bool)
            {
                return (bool)_objValue;
            }
            else
            {
                return false;
            }
        }

        public string AsInvariantString()
        {
            switch (_objExtendedProperty.Type)
            {
                // Text, and any type without its own case, is rendered through AsString.
                case ExtendedPropertyType.Text:
                default:
                    return this.AsString();
                case ExtendedPropertyType.Boolean:
                    // bool.ToString gives "True" or "False" in any culture.
                    return this.AsBoolean().ToString();
                case ExtendedPropertyType.Date:
                    DateTime objValue = this.AsDateTime();
                    // Dates are written in UTC as yyyyMMddHHmmss, for example 2020-03-05 14:07:09
                    // UTC becomes 20200305140709.
                    return objValue.ToUniversalTime().ToString("yyyyMMddHHmmss");
                case ExtendedPropertyType.Float:
                    // The invariant format always uses a dot, so 1.5 is written as "1.5" whatever
                    // the current culture.
                    return this.AsDouble().ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                case ExtendedPropertyType.Integer:
                    return this.AsInteger().ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat);                    
                case ExtendedPropertyType.List:
                    // List values are stored as strings, never as List<string>, so this returns
                    // the selected option as stored.
                    return this.AsString();
            }
        }
        #region EditableExtendedPropertyValue Members

        public IEXTENDED_PROPERTY ExtendedProperty
        {
            get
            {
                return _objExtendedProperty;
            }
        }

        IEXTENDED_PROPERTY IEDITABLE_EXTENDED_PROPERTY_VALUE.ExtendedProperty
        {
            get
            {
                return _objExtendedProperty;
            }
            // Replacing the property through the editable interface does not convert the stored
            // value again, so it keeps the type chosen under the previous property.
            set
            {
                _objExtendedProperty = value;
            }
        }

        public object Value
        {
            get
            {
                return _objValue;
            }
            set
            {
                // Assignments are converted through SetValue, so an Integer property assigned "7"
                // reads back as the int 7, while an unparsable value keeps whatever was stored
                // before.
                this.SetValue(value);
            }
        }

        #endregion
    }
}
