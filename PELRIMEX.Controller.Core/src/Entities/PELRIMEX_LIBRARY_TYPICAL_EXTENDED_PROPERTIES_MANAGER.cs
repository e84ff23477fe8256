/*
 * Holds a case-insensitive map from extended property name to an arbitrary object value for one
 * library typical. Values are set and read through the string indexer, which calls the private
 * AddValue and GetValue methods. Contains, Remove and ExtendedPropertyNames read or change the
 * same map. Values live only in memory here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Controller.Core.Entities
{
    public class PELRIMEX_LIBRARY_TYPICAL_EXTENDED_PROPERTIES_MANAGER : IEDITABLE_LIBRARY_TYPICAL_EXTENDED_PROPERTIES_MANAGER
    {
        #region Private Attributes

        private PELRIMEX_LIBRARY_TYPICAL _objLibraryTypical;
        /// <summary>
        /// Keys compare with InvariantCultureIgnoreCase, so "Color" and "COLOR" name the same
        /// property, and a later set through either spelling overwrites the earlier value.
        /// </summary>
        private Dictionary<string, object> _mapExtendedPropertyValues;

        #endregion

        #region Constructors

        /// <summary>
        /// Only code in this assembly can create one; the map starts empty.
        /// </summary>
        internal PELRIMEX_LIBRARY_TYPICAL_EXTENDED_PROPERTIES_MANAGER(PELRIMEX_LIBRARY_TYPICAL objTypical)
        {
            _objLibraryTypical = objTypical;
            _mapExtendedPropertyValues = new Dictionary<string, object>(StringComparer.InvariantCultureIgnoreCase);
        }

        #endregion

        #region ILIBRARYEXTENDED_PROPERTIES_MANAGER

        public bool Contains(string sExtendedProperty)
        {
            return _mapExtendedPropertyValues.ContainsKey(sExtendedProperty);
        }
        #endregion

        #region Internal Methods

        /// <summary>
        /// Uses indexer assignment rather than Add, so setting a name that already exists replaces
        /// its value instead of throwing.
        /// </summary>
        private void AddValue(string sExtendedProperty, object objValue)
        {
            _mapExtendedPropertyValues[sExtendedProperty] = objValue;
        }

        /// <summary>
        /// Gives null for a name that was never set, which looks the same as a name set to null;
        /// Contains tells the two apart.
        /// </summary>
        private object GetValue(string sExtendedProperty)
        {
            return _mapExtendedPropertyValues.ContainsKey(sExtendedProperty) ? _mapExtendedPropertyValues[sExtendedProperty] : null;
        }
        #endregion

        /// <summary>
        /// Removing an absent name does nothing.
        /// </summary>
        public void Remove(string sExtendedProperty)
        {
            if (_mapExtendedPropertyValues.ContainsKey(sExtendedProperty))
                _mapExtendedPropertyValues.Remove(sExtendedProperty);
        }

        /// <summary>
        /// The current Library Typical
        /// </summary>
        public PELRIMEX_LIBRARY_TYPICAL Typical
        {
            get
            {
                return _objLibraryTypical;
            }
        }

        public Object this[string sExtendedProperty]
        {
            get
            {
                return GetValue(sExtendedProperty);
            }
            set
            {
                AddValue(sExtendedProperty, value);
            }
        }

        /// <summary>
        /// ToList builds a new list, so changing the result leaves the map as it was.
        /// </summary>
        public List<string> ExtendedPropertyNames
        {
            get
            {
                return _mapExtendedPropertyValues.Keys.ToList();
            }
        }
    }
}
