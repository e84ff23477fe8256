    /*
     * Keeps a library's extended property definitions grouped by category identifier, with keys
     * compared ignoring case. Properties arrive either copied from the library's author, wrapped
     * and flagged as inherited, or created locally as Text with an empty default; each add goes
     * into the list for the property's owner category, and that list is created on first use.
     * Lookups by category and identifier scan the category's list ignoring case, and removal
     * refuses author-inherited entries. Two indexer pairs serve the editable and read-only
     * interfaces: the editable ones wrap the live list, the read-only ones return a cast copy, and
     * both return null for an unknown category.
     */
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PELRIMEX.Core.Entities;
    using System.Collections.ObjectModel;

    namespace PELRIMEX.Controller.Core.Entities
    {
        public class PELRIMEX_LIBRARY_EXTENDED_PROPERTIES_MANAGER : IEDITABLE_LIBRARY_EXTENDED_PROPERTIES_MANAGER
        {
            /// <summary>
            /// Library whose author supplies the inherited properties copied in by
            /// ReloadExtendedPropertiesFromAuthor.
            /// </summary>
            private PELRIMEX_LIBRARY _objLibrary;
            /// <summary>
            /// Maps a category identifier to the properties defined for it; the case-insensitive
            /// comparer makes "Doors" and "DOORS" one entry. A list can end up empty after
            /// removals, and keys are dropped only by Clear.
            /// </summary>
            private Dictionary<string, List<IEDITABLE_LIBRARY_EXTENDED_PROPERTY>> _mapExtendedPropertiesByCategory;

            public PELRIMEX_LIBRARY_EXTENDED_PROPERTIES_MANAGER(PELRIMEX_LIBRARY objLibrary)
            {
                _objLibrary = objLibrary;
                _mapExtendedPropertiesByCategory = new Dictionary<string, List<IEDITABLE_LIBRARY_EXTENDED_PROPERTY>>(
                    StringComparer.InvariantCultureIgnoreCase);
            }

            #region Private Methods

            /// <summary>
            /// Builds a fresh list cast to the read-only interface, so later adds or removals do
            /// not show in the returned collection. Returns null, not an empty collection, when the
            /// category has never had a property.
            /// </summary>
            private ReadOnlyCollection<IEXTENDED_PROPERTY> GetExtendedProperties(string sCategoryIdentifier)
            {
                if (_mapExtendedPropertiesByCategory.ContainsKey(sCategoryIdentifier))
                {
                    return _mapExtendedPropertiesByCategory[sCategoryIdentifier].Cast<IEXTENDED_PROPERTY>().ToList().AsReadOnly();
                }
                else
                {
                    return null;
                }
            }

            /// <summary>
            /// Wraps the stored list itself, so the returned collection shows later adds and
            /// removals while blocking edits through it; null for an unknown category.
            /// </summary>
            private ReadOnlyCollection<IEDITABLE_LIBRARY_EXTENDED_PROPERTY> GetLibraryExtendedProperties(string sCategoryIdentifier)
            {
                if (_mapExtendedPropertiesByCategory.ContainsKey(sCategoryIdentifier))
                {
                    return _mapExtendedPropertiesByCategory[sCategoryIdentifier].AsReadOnly();
                }
                else
                {
                    return null;
                }
            }

            #endregion

            #region IEDITABLE_LIBRARY_EXTENDED_PROPERTIES_MANAGER Members

            public ILIBRARY Library
            {
                get { return _objLibrary; }
            }

            /// <summary>
            /// Wraps an author-side property in a library property, which copies its settings and
            /// flags it as inherited, then stores it through the overload below.
            /// </summary>
            public bool AddExtendedProperty(IEDITABLE_EXTENDED_PROPERTY objExtendedProperty)
            {
                PELRIMEX_LIBRARY_EXTENDED_PROPERTY objLibraryExtendedProperty = new PELRIMEX_LIBRARY_EXTENDED_PROPERTY(objExtendedProperty);
                return AddExtendedProperty(objLibraryExtendedProperty);
            }

            /// <summary>
            /// Returns true only when the property was stored; null input or a property already in
            /// its category's list gives false.
            /// </summary>
            public bool AddExtendedProperty(IEDITABLE_LIBRARY_EXTENDED_PROPERTY objExtendedProperty)
            {
                if (objExtendedProperty == null)
                {
                    return false;
                }

                // The owner category's identifier is the dictionary key, so a property is always
                // filed under its own category.
                string sCategoryIdentifier = objExtendedProperty.Owner.Identifier;

                if (!_mapExtendedPropertiesByCategory.ContainsKey(sCategoryIdentifier))
                {
                    // Only creation of a missing category list happens under the lock; the lookup
                    // before it and the Add below run outside it.
                    lock (_objLocker)
                    {
                        _mapExtendedPropertiesByCategory[sCategoryIdentifier] = new List<IEDITABLE_LIBRARY_EXTENDED_PROPERTY>();
                    }
                }

                List<IEDITABLE_LIBRARY_EXTENDED_PROPERTY> mapExtendedPropertiesByIdentifier = _mapExtendedPropertiesByCategory[sCategoryIdentifier];

                // The duplicate test goes through List.Contains and so through the property type's
                // own equality, not the case-insensitive identifier match used by Contains and
                // GetExtendedProperty.
                if (!mapExtendedPropertiesByIdentifier.Contains(objExtendedProperty))
                {
                    mapExtendedPropertiesByIdentifier.Add(objExtendedProperty);
                    return true;
                }
                else
                {
                    return false;
                }
            }

            public bool Contains(Category objCategory, IEXTENDED_PROPERTY objExtendedProperty)
            {
                return Contains(objCategory, objExtendedProperty.Identifier);
            }

            /// <summary>
            /// True when the category has a property whose identifier matches ignoring case, e.g.
            /// "Finish" finds a stored "FINISH"; false for a category with no entry.
            /// </summary>
            public bool Contains(Category objCategory, string sExtendedPropertyIdentifier)
            {
                if (!_mapExtendedPropertiesByCategory.ContainsKey(objCategory.Identifier))
                {
                    return false;
                }

                IEDITABLE_LIBRARY_EXTENDED_PROPERTY objLibraryExtendedPropertyInList = _mapExtendedPropertiesByCategory[objCategory.Identifier].FirstOrDefault(delegate(IEDITABLE_LIBRARY_EXTENDED_PROPERTY objItem)
                {
                    return objItem.Identifier.Equals(sExtendedPropertyIdentifier, StringComparison.InvariantCultureIgnoreCase);
                });

                return  ! (objLibraryExtendedPropertyInList == null);
            }

            /// <summary>
            /// Properties flagged as inherited from the author are left in place, so only locally
            /// created ones can be removed. The stored entry is found by owner and identifier, so a
            /// different instance with the same identifier removes the stored one.
            /// </summary>
            public void RemoveExtendedProperty(IEDITABLE_LIBRARY_EXTENDED_PROPERTY objExtendedProperty)
            {
                if (objExtendedProperty == null || objExtendedProperty.IsInheritedFromAuthor)
                {
                    return;
                }

                IEDITABLE_LIBRARY_EXTENDED_PROPERTY objLibraryExtendedPropertyInList = 
                    GetExtendedProperty(objExtendedProperty.Owner, objExtendedProperty.Identifier);
                if (objLibraryExtendedPropertyInList == null)
                {
                    return;
                }

                // Only the property goes; the category key stays, even when its list becomes
                // empty.
                _mapExtendedPropertiesByCategory[objExtendedProperty.Owner.Identifier].Remove(objLibraryExtendedPropertyInList);
            }

            /// <summary>
            /// Drops every category, inherited properties included;
            /// ReloadExtendedPropertiesFromAuthor can add the author's ones back.
            /// </summary>
            public void Clear()
            {
                _mapExtendedPropertiesByCategory.Clear();
            }

            #endregion

            #region IEDITABLE_LIBRARY_EXTENDED_PROPERTIES_MANAGER Members

            /// <summary>
            /// Returns the first stored property, in insertion order, whose identifier matches
            /// ignoring case, or null when the category or the identifier is absent.
            /// </summary>
            public IEDITABLE_LIBRARY_EXTENDED_PROPERTY GetExtendedProperty(Category objCategory, string sExtendedPropertyIdentifier)
            {
                if (!_mapExtendedPropertiesByCategory.ContainsKey(objCategory.Identifier))
                {
                    return null;
                }

                IEDITABLE_LIBRARY_EXTENDED_PROPERTY objLibraryExtendedPropertyInList = _mapExtendedPropertiesByCategory[objCategory.Identifier].FirstOrDefault(delegate(IEDITABLE_LIBRARY_EXTENDED_PROPERTY objExtendedProperty)
                {
                    return objExtendedProperty.Identifier.Equals(sExtendedPropertyIdentifier, StringComparison.InvariantCultureIgnoreCase);
                });

                return objLibraryExtendedPropertyInList;
            }

            #endregion

            #region ILIBRARY_EXTENDED_PROPERTIES_MANAGER Members

            /// <summary>
            /// Same search as the public GetExtendedProperty, exposed through the read-only
            /// interface with its less specific return type.
            /// </summary>
            IEXTENDED_PROPERTY ILIBRARY_EXTENDED_PROPERTIES_MANAGER.GetExtendedProperty(Category objCategory, string sExtendedPropertyIdentifier)
            {
                if (!_mapExtendedPropertiesByCategory.ContainsKey(objCategory.Identifier))
                {
                    return null;
                }

                IEDITABLE_LIBRARY_EXTENDED_PROPERTY objLibraryExtendedPropertyInList = _mapExtendedPropertiesByCategory[objCategory.Identifier].FirstOrDefault(delegate(IEDITABLE_LIBRARY_EXTENDED_PROPERTY objExtendedProperty)
                {
                    return objExtendedProperty.Identifier.Equals(sExtendedPropertyIdentifier, StringComparison.InvariantCultureIgnoreCase);
                });

                return objLibraryExtendedPropertyInList;
            }

            #endregion

            #region ILIBRARY_EXTENDED_PROPERTIES_MANAGER Members
            
            /// <summary>
            /// Category indexers key on the category's identifier; this one returns the live
            /// editable wrapper from GetLibraryExtendedProperties.
            /// </summary>
            public ReadOnlyCollection<IEDITABLE_LIBRARY_EXTENDED_PROPERTY> this[Category objCategoryIndexer]
            {
                get { return GetLibraryExtendedProperties(objCategoryIndexer.Identifier); }
            }

            ReadOnlyCollection<IEXTENDED_PROPERTY> ILIBRARY_EXTENDED_PROPERTIES_MANAGER.this[Category objCategoryIndexer]
            {
                get { return GetExtendedProperties(objCategoryIndexer.Identifier); }
            }

            #endregion

            #region IEDITABLE_LIBRARY_EXTENDED_PROPERTIES_MANAGER Members

            /// <summary>
            /// String indexers use the given string directly as the case-insensitive category key.
            /// </summary>
            public ReadOnlyCollection<IEDITABLE_LIBRARY_EXTENDED_PROPERTY> this[string sCategoryName]
            {
                get { return GetLibraryExtendedProperties(sCategoryName); }
            }

            ReadOnlyCollection<IEXTENDED_PROPERTY> ILIBRARY_EXTENDED_PROPERTIES_MANAGER.this[string sCategoryName]
            {
                get { return GetExtendedProperties(sCategoryName); }
            }

            /// <summary>
            /// Counts category entries, not properties: a category whose list was emptied by
            /// RemoveExtendedProperty still makes this true until Clear.
            /// </summary>
            public bool HasExtendedProperties
            {
                get { return _mapExtendedPropertiesByCategory.Values.Count > 0; }
            }

            /// <summary>
            /// Rebuilds each Category from its stored key through Category.FromIdentifier, keeping
            /// the casing the key had when its list was first created; categories with empty lists
            /// are included.
            /// </summary>
            public ReadOnlyCollection<Category> CategoriesWithExtendedProperties
            {
                get
                {
                    List<Category> lstCategoriesWithExtendedProperties = new List<Category>();

                    foreach (string sCategoryIdentifier in _mapExtendedPropertiesByCategory.Keys)
                    {
                        lstCategoriesWithExtendedProperties.Add(Category.FromIdentifier(sCategoryIdentifier));
                    }

                    return lstCategoriesWithExtendedProperties.AsReadOnly(); ;
                }
            }

            #endregion

            #region IEDITABLLE_EXTENDED_PROPERTIES_MANAGER Members

            /// <summary>
            /// Returns true when a property with that identifier already exists in the category,
            /// leaving it unchanged. Otherwise a new local property, not flagged as inherited, is
            /// added as Text with an empty default value, and the add's result is returned.
            /// </summary>
            public bool CreateExtendedProperty(Category objCategory, string sExtendedPropertyIdentifier)
            {
                if (GetExtendedProperty(objCategory, sExtendedPropertyIdentifier) != null)
                {
                    return true;
                }

                PELRIMEX_LIBRARY_EXTENDED_PROPERTY objLibraryExtendedProperty = new PELRIMEX_LIBRARY_EXTENDED_PROPERTY(objCategory, sExtendedPropertyIdentifier);
                objLibraryExtendedProperty.Type = ExtendedPropertyType.Text;
                objLibraryExtendedProperty.DefaultValue = string.Empty;
                return AddExtendedProperty(objLibraryExtendedProperty);
            }

            /// <summary>
            /// Copies every author property of every author category through the wrapping overload
            /// of AddExtendedProperty; its results are ignored, so a rejected add is passed over
            /// without notice.
            /// </summary>
            public void ReloadExtendedPropertiesFromAuthor()
            {
                foreach (Category objCategory in _objLibrary.Author.ExtendedProperties.CategoriesWithExtendedProperties)
                {
                    foreach (IEDITABLE_EXTENDED_PROPERTY objExtendedProperty in _objLibrary.Author.ExtendedProperties[objCategory])
                    {
                        AddExtendedProperty(objExtendedProperty);
                    }
                }
            }
            #endregion

            #region Thread Safety Members
            /// <summary>
            /// Static, so the lock guarding list creation in AddExtendedProperty is shared by every
            /// manager instance.
            /// </summary>
            private static object _objLocker = new object();

            #endregion
        }
    }
