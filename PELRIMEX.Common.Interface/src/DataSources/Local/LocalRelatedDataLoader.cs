/*
 * Loads items related to one chosen item, by asking the location's statistics services. Those
 * services expect an ILIBRARY_ITEM, but the source is an IMetroItem. So the constructor wraps the
 * item in LibraryItem, a thin adapter whose library and author are hollow objects built from the
 * item's numbers on the main cache location. DoLoadOriginalItems is the only override, and it
 * hands the wrapped item, the target list and the paging window to LoadRelatedItems. The hollow
 * library and author carry only their location, number and links. Every other member throws
 * NotImplementedException, except ExtendedProperties, which returns null. Code reached through the
 * wrapper may therefore only read those members.
 */
using System;
using System.Collections.Generic;
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.Common.Interface.Models.Metro;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.DAO.XmlDAO;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Entities.Search;
using PELRIMEX.Core.Requirements;
using PELRIMEX.Core.Services;
using PELRIMEX.Requirements;

namespace PELRIMEX.Common.Interface.DataSources.Local
{
    using PELRIMEX.Warehouse.Core;


    public class LocalRelatedDataLoader : ALocalListDataLoader
    {
        #region members
                                             
        /// <summary>
        /// Created once per loader, so every page asks for items related to the same source.
        /// </summary>
        private LibraryItem _objSourceItem;

        #endregion

        #region constructors - destructors

        public LocalRelatedDataLoader(IMetroItem objSourceItem, IGraphicTypeFilter iGraphicTypeFilter, SearchGraphicFilter objGraphicType) : base(iGraphicTypeFilter, objGraphicType)
        {
            // The wrapper's library and author are always placed on ServiceCache's main location,
            // whatever location the metro item came from.
            _objSourceItem = new LibraryItem(objSourceItem, ServiceCache.MainLocation.Location);
        }

        #endregion

        #region publics methods

        protected override void DoLoadOriginalItems(ModelLocation objLocation, IList<ILIBRARY_ITEM> lstLibraryItems, int iOffset, int iPageSize)
        {
            // The location passed in supplies the statistics services, while the related-to item
            // stays the fixed wrapper; offset and page size pass through unchanged.
            objLocation.Manager.StatisticsServices.LoadRelatedItems(lstLibraryItems, _objSourceItem, iOffset, iPageSize);
        }

        #endregion

        #region Private "hack" classes 

        /// <summary>
        /// Adapts an IMetroItem to ILIBRARY_ITEM: Identifier maps to the item's Number, Description
        /// is passed through, EntityType is a fixed constant, and Library is a hollow chain built
        /// from AuthorNumber and LibraryNumber.
        /// </summary>
        private class LibraryItem : ILIBRARY_ITEM, R_RALMETEC2013_0002, R_RALMETEC2013_0003, R_RALMETEC2013_0004,R_RALMETEC2013_0005, R_RALMETEC2013_0010, R_RALMETEC2013_0011, R_RALMETEC2013_0015, R_RALMETEC2013_0016, R_RALMETEC2013_0027, R_RALMETEC2013_0028 , R_RALMETEC2013_0029
                                                  , R_RALMETEC2013_0030            
        {
            private IMetroItem _objMetroItem;

            public LibraryItem(IMetroItem objMetroItem, ILOCATION objLocation)
            {
                _objMetroItem = objMetroItem;

                // The author and the library share the same location object, so Library.Location
                // and Library.Author.Location refer to one instance.
                Library = new HollowLibrary(objLocation, new HollowAuthor(objLocation, objMetroItem.AuthorNumber), objMetroItem.LibraryNumber);
            }

            public string Identifier
            {
                get { return _objMetroItem.Number; }
            }

            public string EntityType
            {
                get { return ProductServices.CONST_S_LIBRARY_ITEM_TYPE; }
            }

            public ILIBRARY Library
            {
                get;
                private set;
            }

            public string Description
            {
                get { return _objMetroItem.Description; }
            }

            public override bool Equals(object obj)
            {
                // Two wrappers are equal when their wrapped metro items are equal, as decided by
                // the metro item's own Equals.
                return _objMetroItem.Equals((obj as LibraryItem)._objMetroItem);
            }
            public override int GetHashCode()
            {
                return base.GetHashCode();
            }
            #region HollowModel

            /// <summary>
            ///    Hollow class for the author Object
            /// 
            ///    Implements IAUTHOR to respect
            ///    the interface contract.
            /// </summary>
            public class HollowAuthor : IAUTHOR, R_RALMETEC2013_0010
            {
                /// <summary>
                /// Holds only the location and the author number; every other member throws
                /// NotImplementedException, except ExtendedProperties, which returns null.
                /// </summary>
                public HollowAuthor(ILOCATION objLocation, string sNumber)
                {
                    Location = objLocation;
                    Number = sNumber;
                }

                public ILOCATION Location
                {
                    get;
                    private set;
                }

                public string Number
                {
                    get;
                    private set;
                }

                public string Name
                {
                    get { throw new NotImplementedException(); }
                }

                public string AutoCADDefaultHeightName
                {
                    get { throw new NotImplementedException(); }
                }

                public string RevitDefaultHeightName
                {
                    get { throw new NotImplementedException(); }
                }

                public string ManufacturerCode
                {
                    get { throw new NotImplementedException(); }
                }
                public AngleUnitType AngleUnit
                {
                    get
                    {
                        throw new NotImplementedException();
                    }
                }
                public ScaleUnitType ScaleUnit
                {
                    get
                    {
                        throw new NotImplementedException();
                    }
                }

                public bool ContainsTextures
                {
                    get { throw new NotImplementedException(); }
                }

                public DateTime TexturesMetadataDateUTC
                {
                    get { throw new NotImplementedException(); }
                }
                
                public IAUTHOR_EXTENDED_PROPERTIES_MANAGER ExtendedProperties 
                {
                    // Returns null instead of throwing, so a caller that checks for null extended
                    // properties can continue.
                    get { return null; }
                }

                public IGENERIC_EXTENDED_PROPERTIES_MANAGER GenericExtendedProperties 
                {
                    get { throw new NotImplementedException(); }

                }
            }

            public class HollowLibrary : ILIBRARY,R0012,R0013, R_RALMETEC2013_0010, R_RALMETEC2013_0011
            {
                /// <summary>
                /// Holds only the location, the author and the library number; every other member
                /// throws NotImplementedException, except ExtendedProperties, which returns null.
                /// </summary>
                public HollowLibrary(ILOCATION objLocation, IAUTHOR objAuthor, string sNumber)
                {
                    Location = objLocation;
                    Author = objAuthor;
                    Number = sNumber;
                }
                public ILOCATION Location
                {
                    get;
                    private set;
                }

                public IAUTHOR Author
                {
                    get;
                    private set;
                }

                public string Number
                {
                    get;
                    private set;
                }

                public string Name
                {
                    get { throw new NotImplementedException(); }
                }

                public string Description
                {
                    get { throw new NotImplementedException(); }
                }

                public string Version
                {
                    get { throw new NotImplementedException(); }
                }

                public string CatalogCode
                {
                    get { throw new NotImplementedException(); }
                }
                public AngleUnitType AngleUnit
                {
                    get
                    {
                        throw new NotImplementedException();
                    }
                }
                public ScaleUnitType ScaleUnit
                {
                    get
                    {
                        throw new NotImplementedException();
                    }
                }
                public bool IsPricingON
                {
                    get { throw new NotImplementedException(); }
                }

                public bool IsTexturesON
                {
                    get { throw new NotImplementedException(); }
                }

                public DateTime PricesMetadataDateUTC
                {
                    get { throw new NotImplementedException(); }
                }

                public DateTime VersionDateUTC
                {
                    get { throw new NotImplementedException(); }
                }

                public bool IsPrivate
                {
                    get { throw new NotImplementedException(); }
                }

                public bool IsPricesPrivate
                {
                    get { throw new NotImplementedException(); }
                }

                public ILIBRARY_EXTENDED_PROPERTIES_MANAGER ExtendedProperties 
                {
                    // Null here means no library extended properties; it is the only unset member
                    // of this class that does not throw.
                    get { return null; }
                }
                
                public IGENERIC_EXTENDED_PROPERTIES_MANAGER GenericExtendedProperties 
                {
                    get { throw new NotImplementedException(); }

                }
            }

            #endregion
        }
        #endregion

    }
}
