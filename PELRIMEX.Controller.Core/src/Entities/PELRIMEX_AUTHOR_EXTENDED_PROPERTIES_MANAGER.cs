/*
 * Keeps an author's extended-property definitions grouped by category identifier, in a dictionary
 * whose keys compare case-insensitively under the invariant culture. Properties enter through
 * AddExtendedProperty, which files each one under its owner category's identifier and rejects one
 * already present in that list. CreateExtendedProperty builds a Text property with an empty
 * default and sends it down the same path. Lookups by category and property identifier scan that
 * category's list with a case-insensitive match, while the indexers hand back read-only wrappers
 * over the stored lists. The author given to the constructor is only stored and returned by
 * Author.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Utils;

namespace PELRIMEX.Controller.Core.Entities
{
    public class PELRIMEX_AUTHOR_EXTENDED_PROPERTIES_MANAGER : IEDITABLE_AUTHOR_EXTENDED_PROPERTIES_MANAGER, IAUTHOR_EXTENDED_PROPERTIES_MANAGER
    {
        private PELRIMEX_AUTHOR _objAuthor;
        /// <summary>
        /// A category's list is created on its first add and is not dropped by
        /// RemoveExtendedProperty, so a category can stay as a key with an empty list; only Clear
        /// removes keys.
        /// </summary>
        private Dictionary<string, List<IEXTENDED_PROPERTY>> _mapExtendedPropertiesByCategory;

        public PELRIMEX_AUTHOR_EXTENDED_PROPERTIES_MANAGER(PELRIMEX_AUTHOR objAuthor)
        {
            _objAuthor = objAuthor;
            _mapExtendedPropertiesByCategory = new Dictionary<string, List<IEXTENDED_PROPERTY>>(StringComparer.InvariantCultureIgnoreCase);
        }

        #region Interface

        /// <summary>
        /// Returns null, not an empty collection, for a category that never received a property,
        /// but an empty collection for one whose properties were all removed. The wrapper is a live
        /// view over the stored list, so later adds and removes show through it.
        /// </summary>
        private ReadOnlyCollection<IEXTENDED_PROPERTY> GetExtendedProperties(string sCategoryIdentifier)
        {
            if (_mapExtendedPropertiesByCategory.ContainsKey(sCategoryIdentifier))
            {
                return _mapExtendedPropertiesByCategory[sCategoryIdentifier].AsReadOnly();
            }

            return null;
        }

        #endregion

        #region Interface implementation: IAUTHOR_EXTENDED_PROPERTIES_MANAGER

        public IAUTHOR Author
        {
            get { return _objAuthor; }
        }

        #endregion

        #region Interface implementation: IEDITABLE_AUTHOR_EXTENDED_PROPERTIES_MANAGER

        /// <summary>
        /// Returns false for null or when the list already contains the object. List.Contains uses
        /// the object's Equals, which PELRIMEX_EXTENDED_PROPERTY as shown does not override, so a
        /// second object with the same identifier is still added; CreateExtendedProperty checks the
        /// identifier first to avoid that.
        /// </summary>
        public bool AddExtendedProperty(IEDITABLE_EXTENDED_PROPERTY objExtendedProperty)
        {
            if (objExtendedProperty == null) { return false; }
            if (!_mapExtendedPropertiesByCategory.ContainsKey(objExtendedProperty.Owner.Identifier))
            {
                _mapExtendedPropertiesByCategory[objExtendedProperty.Owner.Identifier] = new List<IEXTENDED_PROPERTY>();
            }

            List<IEXTENDED_PROPERTY> lstExtendedPropertyList = _mapExtendedPropertiesByCategory[objExtendedProperty.Owner.Identifier];
            if (!lstExtendedPropertyList.Contains(objExtendedProperty))
            {
                lstExtendedPropertyList.Add(objExtendedProperty);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Goes by identifier, so a different object with the same identifier in that category also
        /// counts as contained.
        /// </summary>
        public bool Contains(Category objCategory, IEXTENDED_PROPERTY objExtendedProperty)
        {
            return Contains(objCategory, objExtendedProperty.Identifier);
        }

        public bool Contains(Category objCategory, string sExtendedPropertyIdentifier)
        {
            if (!_mapExtendedPropertiesByCategory.ContainsKey(objCategory.Identifier))
            {
                return false;
            }

            // Matching ignores case, so a stored "Width" is found when asked for "WIDTH"; the scan
            // stops at the first match.
            IEXTENDED_PROPERTY objExtendedProperty = _mapExtendedPropertiesByCategory[objCategory.Identifier].FirstOrDefault(objItem => objItem.Identifier.Equals(sExtendedPropertyIdentifier, StringComparison.InvariantCultureIgnoreCase));
            return objExtendedProperty != null;
        }

        /// <summary>
        /// Looks the property up by owner and identifier rather than by the passed reference, so a
        /// different object with the same identifier still removes the stored one; only the first
        /// match is removed.
        /// </summary>
        public void RemoveExtendedProperty(IEDITABLE_EXTENDED_PROPERTY objExtendedProperty)
        {
            if (objExtendedProperty == null) { return; }
            IEDITABLE_EXTENDED_PROPERTY objExtendedPropertyToRemove = GetExtendedProperty(objExtendedProperty.Owner, objExtendedProperty.Identifier);
            if (objExtendedPropertyToRemove == null) { return; }
            // The key is known to exist here because the lookup above returned a property from
            // that category's list.
            _mapExtendedPropertiesByCategory[objExtendedProperty.Owner.Identifier].Remove(objExtendedPropertyToRemove);
        }

        /// <summary>
        /// Drops every category key, so HasExtendedProperties turns false and both indexers return
        /// null afterwards.
        /// </summary>
        public void Clear()
        {
            _mapExtendedPropertiesByCategory.Clear();
        }

        #endregion

        #region Interface implementation: IEDITABLE_AUTHOR_EXTENDED_PROPERTIES_MANAGER

        /// <summary>
        /// Same search as the read-only version, but the match is cast with as; items stored
        /// through AddExtendedProperty are editable, so the cast succeeds for them.
        /// </summary>
        public IEDITABLE_EXTENDED_PROPERTY GetExtendedProperty(Category objCategory, string sExtendedPropertyIdentifier)
        {
            if (!_mapExtendedPropertiesByCategory.ContainsKey(objCategory.Identifier))
            {
                return null;
            }

            IEXTENDED_PROPERTY objExtendedProperty = _mapExtendedPropertiesByCategory[objCategory.Identifier].FirstOrDefault(objItemExtendedProperty => objItemExtendedProperty.Identifier.Equals(sExtendedPropertyIdentifier, StringComparison.InvariantCultureIgnoreCase));
            return objExtendedProperty as IEDITABLE_EXTENDED_PROPERTY;
        }

        #region Interface: IAUTHOR_EXTENDED_PROPERTIES_MANAGER

        /// <summary>
        /// Explicit read-only interface version; returns the match uncast, so it is typed only as
        /// IEXTENDED_PROPERTY.
        /// </summary>
        IEXTENDED_PROPERTY IAUTHOR_EXTENDED_PROPERTIES_MANAGER.GetExtendedProperty(Category objCategory, string sExtendedPropertyIdentifier)
        {
            if (!_mapExtendedPropertiesByCategory.ContainsKey(objCategory.Identifier))
            {
                return null;
            }

            IEXTENDED_PROPERTY objExtendedProperty = _mapExtendedPropertiesByCategory[objCategory.Identifier].FirstOrDefault(objItemExtendedProperty => objItemExtendedProperty.Identifier.Equals(sExtendedPropertyIdentifier, StringComparison.InvariantCultureIgnoreCase));
            return objExtendedProperty;
        }

        #endregion

        public ReadOnlyCollection<IEXTENDED_PROPERTY> this[Category objCategoryIndexer]
        {
            get { return GetExtendedProperties(objCategoryIndexer.Identifier); }
        }

        /// <summary>
        /// The string is used directly as the dictionary key, so it must be a category identifier
        /// (case ignored), not a display name.
        /// </summary>
        public ReadOnlyCollection<IEXTENDED_PROPERTY> this[string sCategoryName]
        {
            get { return GetExtendedProperties(sCategoryName); }
        }

        public bool HasExtendedProperties
        {
            // Counts category keys, not properties: stays true while any key exists, even if every
            // list has been emptied by removals.
            get { return _mapExtendedPropertiesByCategory.Values.Count > 0; }
        }

        public ReadOnlyCollection<Category> CategoriesWithExtendedProperties
        {
            get
            {
                List<Category> lstCategoriesWithExtendedProperties = new List<Category>();
                foreach (string sCategoryIdentifier in _mapExtendedPropertiesByCategory.Keys)
                {
                    // Rebuilds each Category from its stored key; the key keeps the casing of the
                    // first property added to that category.
                    lstCategoriesWithExtendedProperties.Add(Category.FromIdentifier(sCategoryIdentifier));
                }
                return lstCategoriesWithExtendedProperties.AsReadOnly();
            }
        }

        /// <summary>
        /// Returns true both when a property is created and when one with that identifier already
        /// exists in the category, in which case the existing property is left unchanged.
        /// </summary>
        public bool CreateExtendedProperty(Category objCategory, string sExtendedPropertyIdentifier)
        {
            if (GetExtendedProperty(objCategory, sExtendedPropertyIdentifier) != null)
            {
                return true;
            }

            PELRIMEX_EXTENDED_PROPERTY objNewExtendedProperty = new PELRIMEX_EXTENDED_PROPERTY(objCategory, sExtendedPropertyIdentifier);
            objNewExtendedProperty.Type = ExtendedPropertyType.Text;
            objNewExtendedProperty.DefaultValue = string.Empty;

            return AddExtendedProperty(objNewExtendedProperty);
        }

        #endregion
    }
}
