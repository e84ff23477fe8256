using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Controller.Core.Entities
{
    /// <summary>
    /// PELRIMEX implementation of the IEDITABLE_PRODUCT_EXTENDED_PROPERTIES_MANAGER interface.
    /// </summary>
    [Serializable()]
    public class PELRIMEX_PRODUCT_EXTENDED_PROPERTIES_MANAGER : IEDITABLE_PRODUCT_EXTENDED_PROPERTIES_MANAGER, IPRODUCT_EXTENDED_PROPERTIES_MANAGER, IEXTENDED_PROPERTIES_MANAGER
    {
        /// <summary>
        /// Stores the product to which the extended properties manager is associated to.
        /// </summary>
        private IPRODUCT _objProduct = null;

        /// <summary>
        /// Stores the list of extended property values associated to the product.
        /// </summary>
        private Dictionary<string, IEXTENDED_PROPERTY_VALUE> _mapExtendedPropertyValues = null;

        /// <summary>
        /// Constructor, with mandatory product for which the manager is instantiated.
        /// </summary>
        /// <param name="objProduct"></param>
        public PELRIMEX_PRODUCT_EXTENDED_PROPERTIES_MANAGER(IPRODUCT objProduct)
        {
            _objProduct = objProduct;
            // Keys are property identifiers, compared ignoring case, so "Color" and "COLOR"
            // address the same value.
            _mapExtendedPropertyValues = new Dictionary<string, IEXTENDED_PROPERTY_VALUE>(StringComparer.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Returns the product's extended property value from the map by its identifier. Null if it doesn't exist.
        /// </summary>
        /// <param name="sExtendedPropertyIdentifier">The extended property's identifier</param>
        /// <returns>The product's extended property value from the map by its identifier. If it doesn't exist, null is returned.</returns>
        private IEXTENDED_PROPERTY_VALUE GetPropertyValue(string sExtendedPropertyIdentifier)
        {
            // A null identifier makes ContainsKey throw ArgumentNullException. An unknown
            // identifier returns null.
            if (_mapExtendedPropertyValues.ContainsKey(sExtendedPropertyIdentifier))
                return _mapExtendedPropertyValues[sExtendedPropertyIdentifier];

            return null;
        }

        /// <summary>
        /// Returns the product's extended property value from the map by its identifier. Null if it doesn't exist.
        /// </summary>
        /// <param name="objExtendedProperty">The extended property object</param>
        /// <returns>The product's extended property value from the map by its identifier. If it doesn't exist, null is returned.</returns>
        private IEXTENDED_PROPERTY_VALUE GetPropertyValue(IEXTENDED_PROPERTY objExtendedProperty)
        {
            if (_mapExtendedPropertyValues.ContainsKey(objExtendedProperty.Identifier))
                return _mapExtendedPropertyValues[objExtendedProperty.Identifier];

            return null;
        }

        /// <summary>
        /// Adds the extended property value to the product.
        /// </summary>
        /// <param name="objPropertyValue">The extended property value object with its associated extended property object.</param>
        private void AddPropertyValue(IEXTENDED_PROPERTY_VALUE objPropertyValue)
        {
            // A value is accepted only if the library defines its property for this product's
            // category. Changing CategoryType afterwards does not recheck values already stored.
            if (!_objProduct.Library.ExtendedProperties.Contains(_objProduct.CategoryType, objPropertyValue.ExtendedProperty))
            {
                throw new InvalidExtendedPropertyException(_objProduct.CategoryType, objPropertyValue.ExtendedProperty);
            }

            // Overwrites any existing value under the same identifier, so there is at most one
            // value per property.
            _mapExtendedPropertyValues[objPropertyValue.ExtendedProperty.Identifier] = objPropertyValue;
        }

        #region IEDITABLE_PRODUCT_EXTENDED_PROPERTIES_MANAGER interface members

        /// <summary>
        /// See PELRIMEX.Core.Entities.IEDITABLE_PRODUCT_EXTENDED_PROPERTIES_MANAGER.Product
        /// </summary>
        public IPRODUCT Product
        {
            get { return _objProduct; }
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IEXTENDED_PROPERTIES_MANAGER.Values
        /// </summary>
        public ReadOnlyCollection<IEXTENDED_PROPERTY_VALUE> Values
        {
            // A snapshot copy: later adds or a Clear do not change a collection already returned.
            // The order follows the Dictionary and is not guaranteed.
            get { return _mapExtendedPropertyValues.Values.ToList<IEXTENDED_PROPERTY_VALUE>().AsReadOnly(); }
        }

        /// <summary>
        /// See IEXTENDED_PROPERTIES_MANAGER.HasValues
        /// </summary>
        public bool HasValues
        {
            get { return _mapExtendedPropertyValues.Count > 0; }
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IEXTENDED_PROPERTIES_MANAGER.this[string sExtendedPropertyIdentifier]
        /// </summary>
        IEXTENDED_PROPERTY_VALUE IEXTENDED_PROPERTIES_MANAGER.this[string sExtendedPropertyIdentifier]
        {
            get
            {
                return GetPropertyValue(sExtendedPropertyIdentifier);
            }
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IEXTENDED_PROPERTIES_MANAGER.this[IEXTENDED_PROPERTY objExtendedProperty]
        /// </summary>
        IEXTENDED_PROPERTY_VALUE IEXTENDED_PROPERTIES_MANAGER.this[IEXTENDED_PROPERTY objExtendedProperty]
        {
            get
            {
                return GetPropertyValue(objExtendedProperty);
            }
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IEXTENDED_PROPERTIES_MANAGER.this[string sExtendedPropertyIdentifier]
        /// </summary>
        public IEDITABLE_EXTENDED_PROPERTY_VALUE this[string sExtendedPropertyIdentifier]
        {
            // Returns null both when the identifier is absent and when the stored value is not
            // editable.
            get { return GetPropertyValue(sExtendedPropertyIdentifier) as IEDITABLE_EXTENDED_PROPERTY_VALUE; }
            // The key is ignored. The value is stored under its own ExtendedProperty.Identifier,
            // which may differ from the indexer argument.
            set { AddPropertyValue(value); }
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IEXTENDED_PROPERTIES_MANAGER.this[IEXTENDED_PROPERTY objExtendedProperty]
        /// </summary>
        public IEDITABLE_EXTENDED_PROPERTY_VALUE this[IEXTENDED_PROPERTY objExtendedProperty]
        {
            get { return GetPropertyValue(objExtendedProperty) as IEDITABLE_EXTENDED_PROPERTY_VALUE; }
            set { AddPropertyValue(value); }
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IEXTENDED_PROPERTIES_MANAGER.Clear
        /// </summary>
        public void Clear()
        {
            _mapExtendedPropertyValues.Clear();
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IEXTENDED_PROPERTIES_MANAGER.Contains(string sExtendedPropertyIdentifier)
        /// </summary>
        /// <param name="sExtendedPropertyIdentifier">The extended property identifier</param>
        /// <returns>True if the extended property exists, false otherwise</returns>
        public bool Contains(string sExtendedPropertyIdentifier)
        {
            return _mapExtendedPropertyValues.ContainsKey(sExtendedPropertyIdentifier);
        }

        /// <summary>
        /// See PELRIMEX.Core.Entities.IEDITABLE_PRODUCT_EXTENDED_PROPERTIES_MANAGER.CreateExtendedProperty(string sExtendedPropertyIdentifier, object objValue)
        /// </summary>
        public bool CreateExtendedProperty(string sExtendedPropertyIdentifier, object objValue)
        {
            // Gets the extended property by its identifier
            IEXTENDED_PROPERTY objProperty = _objProduct.Library.ExtendedProperties.GetExtendedProperty(_objProduct.CategoryType, sExtendedPropertyIdentifier);
            // Absent for this category, so it is created in the library. This throws
            // NullReferenceException if the library is not an IEDITABLE_LIBRARY.
            if (objProperty == null)
            {
                // Tries to add it to the Library
                (_objProduct.Library as IEDITABLE_LIBRARY).ExtendedProperties.CreateExtendedProperty(_objProduct.CategoryType, sExtendedPropertyIdentifier);
                // Read back after creation, because the create call's result is not used to obtain
                // the property.
                objProperty = _objProduct.Library.ExtendedProperties.GetExtendedProperty(_objProduct.CategoryType, sExtendedPropertyIdentifier);

                if (objProperty == null)
                {
                    // return false to the caller as our function here was not able to create the extended property given
                    // Otherwise, we continue to create the extended property below this if statement.
                    return false;
                }
            }

            // Adds the extended property value
            PELRIMEX_PRODUCT_EXTENDED_PROPERTY_VALUE objPropertyValue = new PELRIMEX_PRODUCT_EXTENDED_PROPERTY_VALUE(objProperty);
            // Value goes through SetValue, so it is parsed according to the property's Type. An
            // unparsable value keeps the property default.
            objPropertyValue.Value = objValue;
            AddPropertyValue(objPropertyValue);

            return true;
        }
        #endregion
    }
}
