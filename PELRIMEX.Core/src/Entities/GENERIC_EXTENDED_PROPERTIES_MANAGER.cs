/*
 * Keeps a set of extended property values keyed by identifier, with keys compared without regard
 * to case. Values are added or replaced through the indexers or CreateExtendedProperty. They are
 * read back through the indexers, which return only values that are editable.
 */
using System;
using System.Collections.Generic;

namespace PELRIMEX.Core.Entities
{
    public class GENERIC_EXTENDED_PROPERTIES_MANAGER : IGENERIC_EXTENDED_PROPERTIES_MANAGER
    {
        Dictionary<String, IEXTENDED_PROPERTY_VALUE> _mapExtendedPropertyValues;

        public GENERIC_EXTENDED_PROPERTIES_MANAGER()
        {
            // With this comparer "Width" and "WIDTH" name the same entry, so setting one
            // overwrites the other.
            _mapExtendedPropertyValues = new Dictionary<String, IEXTENDED_PROPERTY_VALUE>(StringComparer.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Returns the live dictionary, not a copy, so changes made by callers show up in this
        /// manager.
        /// </summary>
        public Dictionary<String, IEXTENDED_PROPERTY_VALUE> GetMapExtendedPropertyValues()
        {
            return _mapExtendedPropertyValues;
        }

        /// <summary>
        /// Gets null for an unknown identifier or a value that is not editable; sets add or overwrite.
        /// </summary>
        public IEDITABLE_EXTENDED_PROPERTY_VALUE this[String sExtendedPropertyIdentifier]
        {
            get
            {
                IEXTENDED_PROPERTY_VALUE objValue;
                _mapExtendedPropertyValues.TryGetValue(sExtendedPropertyIdentifier, out objValue);
                return objValue as IEDITABLE_EXTENDED_PROPERTY_VALUE;
            }
            set
            {
                _mapExtendedPropertyValues[sExtendedPropertyIdentifier] = value;
            }
        }

        /// <summary>
        /// The property's identifier is the key.
        /// </summary>
        public IEDITABLE_EXTENDED_PROPERTY_VALUE this[IEXTENDED_PROPERTY objExtendedProperty]
        {
            get
            {
                return this[objExtendedProperty.Identifier];
            }
            set
            {
                this[objExtendedProperty.Identifier] = value;
            }
        }

        public void Clear()
        {
            _mapExtendedPropertyValues.Clear();
        }

        /// <summary>
        /// Wraps the raw object so its kind is chosen from its runtime type, then replaces any
        /// entry with the same identifier. It returns true in every case.
        /// </summary>
        public bool CreateExtendedProperty(String sExtendedPropertyIdentifier, Object objValue)
        {
            IEXTENDED_PROPERTY_VALUE objValue2 = new EXTENDED_PROPERTY_VALUE(objValue);
            _mapExtendedPropertyValues[sExtendedPropertyIdentifier] = objValue2;
            return true;
        }

        /// <summary>
        /// Returns true if the given property exists in the collection
        /// </summary>
        public bool Contains(String sExtendedPropertyIdentifier)
        {
            return _mapExtendedPropertyValues.ContainsKey(sExtendedPropertyIdentifier);
        }
    }
}
