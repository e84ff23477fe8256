/*
 * Records usage statistics for metro items against the locally cached locations. The view, insert
 * and favorite methods walk ServiceCache.Locations. For each location they resolve the item to a
 * product there or, failing that, to a typical, and they log through the first location where one
 * is found, then stop. Items passed to LogItemInsert are wrapped as LibraryItem and kept in a list
 * that accompanies every LogUse call. Lookups and statistics calls run inside try blocks that log
 * their exceptions, and the virtual methods are what the online strategy extends.
 */
namespace PELRIMEX.Common.Interface.DataSources
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PELRIMEX.Common.Interface.Classes;
    using PELRIMEX.Common.Interface.Models;
    using PELRIMEX.Common.Interface.Models.Metro;
    using PELRIMEX.Common.Interface.Services;
    using PELRIMEX.Core.Entities;
    using PELRIMEX.Core.Requirements;
    using PELRIMEX.IO;
    using PELRIMEX.Requirements;

    public class LocalDataLogStrategy : IDataLogStrategy
    {
        /// <summary>
        /// Adapts a metro item to ILIBRARY_ITEM so it can be handed to the statistics services. The
        /// identifier and description come from the item. The library is a placeholder built from
        /// the item's library and author numbers at the given location.
        /// </summary>
        private class LibraryItem: ILIBRARY_ITEM, R_RALMETEC2013_0002, R_RALMETEC2013_0003, R_RALMETEC2013_0004, R_RALMETEC2013_0005, R_RALMETEC2013_0010, R_RALMETEC2013_0011, R_RALMETEC2013_0015, R_RALMETEC2013_0016, R_RALMETEC2013_0027, R_RALMETEC2013_0028, R_RALMETEC2013_0029, R_RALMETEC2013_0030
        {
            #region Embedded Class - HollowAuthor
            /// <summary>
            /// Placeholder author identified by a location and a number.
            /// </summary>
            public class HollowAuthor : IAUTHOR, IIDSEntity, R_RALMETEC2013_0010
            {
                public HollowAuthor(ILOCATION objLocation, string sNumber)
                {
                    this.Location = objLocation;
                    this.Number = sNumber;
                }

                #region IIDSEntity (implementation)
                public ILOCATION Location { get; private set; }
                public string Number { get; private set; }                
                #endregion

                #region IAUTHOR (implementation)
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
                    get { throw new NotImplementedException(); }
                }
                public ScaleUnitType ScaleUnit
                {
                    get { throw new NotImplementedException(); }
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
                    get { return null; }
                }
                public IGENERIC_EXTENDED_PROPERTIES_MANAGER GenericExtendedProperties
                {
                    get { throw new NotImplementedException(); }
                }
                #endregion
            }
            #endregion             

            #region Embedded Class - HollowLibrary
            /// <summary>
            /// Placeholder library identified by a location, an author and a number.
            /// </summary>
            public class HollowLibrary : ILIBRARY, IIDSEntity, R0012, R0013, R_RALMETEC2013_0010, R_RALMETEC2013_0011
            {
                public HollowLibrary(ILOCATION objLocation, IAUTHOR objAuthor, string sNumber)
                {
                    this.Location = objLocation;
                    this.Author = objAuthor;
                    this.Number = sNumber;
                }

                #region IIDSEntity (implementation)
                public ILOCATION Location { get; private set; }
                public IAUTHOR Author { get; private set; }
                public string Number { get; private set; }                
                #endregion

                #region ILIBRARY (implementation)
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
                    get { throw new NotImplementedException(); }
                }
                public ScaleUnitType ScaleUnit
                {
                    get { throw new NotImplementedException(); }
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
                    get { return null; }
                }
                public IGENERIC_EXTENDED_PROPERTIES_MANAGER GenericExtendedProperties
                {
                    get { throw new NotImplementedException(); }
                }
                #endregion
            }
            #endregion

            /// <summary>
            /// Wrapped item; equality between LibraryItem instances compares these.
            /// </summary>
            private IMetroItem _objMetroItem;
            
            public LibraryItem(IMetroItem objMetroItem, ILOCATION objLocation)
            {
                this._objMetroItem = objMetroItem;
                this.Library = new HollowLibrary(objLocation, new HollowAuthor(objLocation, objMetroItem.AuthorNumber), objMetroItem.LibraryNumber);
            }
            public string Identifier
            {
                get { return this._objMetroItem.Number; }
            }
            public string EntityType
            {
                // Reports the shared library-item entity type constant from ProductServices.
                get { return Core.Services.ProductServices.CONST_S_LIBRARY_ITEM_TYPE; }
            }
            public ILIBRARY Library { get; private set; }
            public string Description
            {
                get { return this._objMetroItem.Description; }
            }
            /// <summary>
            /// Two wrappers are equal when their wrapped metro items are equal; the Contains check
            /// in LogItemInsert relies on this.
            /// </summary>
            public override bool Equals(object obj)
            {
                return this._objMetroItem.Equals(((obj as PELRIMEX.Common.Interface.DataSources.LocalDataLogStrategy.LibraryItem)._objMetroItem));
            }
            public override int GetHashCode()
            {
                return base.GetHashCode();
            }
        }
        /// <summary>
        /// Items inserted during this instance's lifetime, kept without duplicates and passed to
        /// every LogUse call.
        /// </summary>
        private IList<ILIBRARY_ITEM> _lstItems = new List<ILIBRARY_ITEM>();
        
        /// <summary>
        /// Looks the item up in one location's product cache by location number plus author,
        /// library and item numbers. It returns null when there is no match.
        /// </summary>
        private IPRODUCT GetProduct(ViewModelLocation objModelLocation, IMetroItem objItem)
        {
            var objProduct = ServiceCache.SearchProduct(objModelLocation.Number, objItem.AuthorNumber, objItem.LibraryNumber, objItem.Number);
            if (objProduct != null)
                return objProduct.Product;
            return null;
        }
        /// <summary>
        /// Typicals are looked up by author, library and item number only, with no location.
        /// </summary>
        private ILIBRARY_TYPICAL GetTypical(IMetroItem objItem)
        {
            return ServiceCache.SearchTypical(objItem.AuthorNumber, objItem.LibraryNumber, objItem.Number);
        }
        /// <summary>
        /// Finds the product in the first cached location that has it. It then either saves the
        /// product as a new favorite or removes it from the product favorites group. An item with
        /// no product in any location is not logged.
        /// </summary>
        public virtual void LogFavoriteToogle(IMetroItem objItem, bool bFavorite)
        {
            try
            {
                IPRODUCT objProduct;
                foreach(var objLocation in ServiceCache.Locations)
                {
                    objProduct = GetProduct(objLocation, objItem);
                    if (objProduct != null)
                    {
                        if (bFavorite)
                        {
                            ServiceFavorite.SaveNewFavorite(objProduct);
                            break;
                        }
                        else
                        {
                            ServiceFavorite.RemoveFavorite(ServiceFavorite.GetProductFavoritesGroup(), objProduct);
                            break;
                        }
                    }
                }
            }
            catch (Exception excError)
            {
                ServiceLogger.LogError(excError);
            }
        }
        /// <summary>
        /// Logs a view of the product in the first location that holds it. If a location lacks the
        /// product but the item resolves to a typical, a use of that typical is logged there
        /// instead, together with the inserted-items list.
        /// </summary>
        public virtual void LogItemView(IMetroItem objItem, string sSourceIdentifier)
        {
            try
            {
                IPRODUCT objProduct;
                ILIBRARY_TYPICAL objTypical;
                foreach (var objLocation in ServiceCache.Locations)
                {
                    objProduct = GetProduct(objLocation, objItem);
                    if (objProduct != null)
                    {
                        objLocation.Location.Manager.StatisticsServices.LogView(objProduct);
                        break;                        
                    }
                    else
                    {
                        objTypical = GetTypical(objItem);
                        if (objTypical != null)
                        {
                            objLocation.Location.Manager.StatisticsServices.LogUse(_lstItems, objTypical);
                            break;                            
                        }
                    }
                }
            }
            catch (Exception excError)
            {
                ServiceLogger.LogError(excError);
            }
        }
        /// <summary>
        /// Same lookup order as LogItemView, but a found product is also logged as a use with the
        /// inserted-items list. The item joins that list afterwards, in the finally block, so it is
        /// recorded whether or not logging succeeded. On its first insert it is not yet in the list
        /// passed for that call.
        /// </summary>
        public virtual void LogItemInsert(IMetroItem objItem, string sSourceIdentifier)
        {
            try
            {
                IPRODUCT objProduct;
                ILIBRARY_TYPICAL objTypical;
                foreach (var objLocation in ServiceCache.Locations)
                {
                    objProduct = GetProduct(objLocation, objItem);
                    if (objProduct != null)
                    {
                        objLocation.Location.Manager.StatisticsServices.LogUse(_lstItems, objProduct);
                        break;
                    }
                    else
                    {
                        objTypical = GetTypical(objItem);
                        if (objTypical != null)
                        {
                            objLocation.Location.Manager.StatisticsServices.LogUse(_lstItems, objTypical);
                            break;
                        }
                    }
                }                
            }
            catch (Exception excError)
            {
                ServiceLogger.LogMessage(string.Format("***Error tying to log item insert for the item {0} ({1} from {2}) - source identifier: {3}. See details below.", objItem.Number, objItem.AuthorNumber, objItem.LibraryNumber, sSourceIdentifier));
                ServiceLogger.LogError(excError);
            }
            finally
            {
                try
                {
                    // The wrapper is bound to the main location. A NullReferenceException while
                    // building or adding it is ignored, and the item simply stays out of the list.
                    var objToAdd = new LibraryItem(objItem, ServiceCache.MainLocation.Location);
                    if (!this._lstItems.Contains(objToAdd))
                        this._lstItems.Add(objToAdd);
                }
                catch (NullReferenceException)
                {
                    ;
                }
            }
        }
        /// <summary>
        /// Searches are logged once, through the main location's statistics, not per location.
        /// </summary>
        public virtual void LogSearch(string sTermSearched)
        {            
            try
            {
                ServiceCache.MainLocation.Manager.StatisticsServices.LogSearch(sTermSearched);
            }
            catch (Exception excError)
            {
                ServiceLogger.LogMessage(string.Format("***ERROR trying to log an item search: [{0}]. See details below", sTermSearched));
                ServiceLogger.LogError(excError);
            }
        }
    }
}
