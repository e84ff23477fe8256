using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Services;

namespace PELRIMEX.Core.DAO.XmlDAO
{
    #region Pricing XML DBs

    /// <summary>
    /// Serves pricing for every library at one location, keeping one PriceXmlDBManager per author
    /// and library pair. Writes are held in the touched databases until Commit or Abort runs.
    /// </summary>
    public class XmlDAOPricing : AXMLLocationAwareDAO, IPricingDAO, IIDSLocationAwareDAO
    {
        /// <summary>
        /// Contains information about pricing stored in a library for all authors. Example:
        /// <pricesinfo library="ENO15921" metadate="20140603_215006" count="639" />
        /// </summary>
        protected const string CONST_S_PRICES_INFO_FILENAME = "prices_info.xml";
        private const string CONST_S_PRICES_INFO_ROOT_TAG = "pricesinfo";
        private const string CONST_S_ATT_LIBRARY_NUMBER = "library";
        private const string CONST_S_ATT_METADATA_DATE = "metadate";
        private const string CONST_S_ATT_PRICES_COUNT = "count";

        /*
            Example of PriceZones.xml File:
            <?xml version="1.0" encoding="ISO-8859-1"?> 
            <zones>
              <zone nb="INTERMEDIARIES - NON USA" nm="Intermediaries - non USA" />
            </zones>
         */
        /// <summary>
        /// Root tag for price zones
        /// </summary>
        protected const string CONST_S_PRICE_ZONES_ROOT_TAG = "zones";
        /// <summary>
        /// Root tag for prices of products
        /// </summary>
        protected const string CONST_S_PRODUCT_PRICES_ROOT_TAG = "prices";
        /// <summary>
        /// Root tag for prices of options
        /// </summary>
        protected const string CONST_S_OPTION_PRICES_ROOT_TAG = "prices";
        /// <summary>
        /// Tag that represents a zone
        /// </summary>
        protected const string CONST_S_PRICE_ZONE_ITEM_TAG = "zone";
        /// <summary>
        /// Tag that represents a price
        /// </summary>
        protected const string CONST_S_PRODUCT_PRICE_ITEM_TAG = "price";
        /// <summary>
        /// Tag that represents a price
        /// </summary>
        protected const string CONST_S_OPTION_PRICE_ITEM_TAG = "price";
        /// <summary>
        /// Column that contains the product number
        /// </summary>
        protected const string CONST_S_NUMBER_COLUMN = "nb";
        /// <summary>
        /// Contains the name of the element
        /// </summary>
        protected const string CONST_S_NAME_COLUMN = "nm";
        /// <summary>
        /// Column that represents the attribute for the option group
        /// </summary>
        protected const string CONST_S_GROUP_COLUMN = "g";
        /// <summary>
        /// Column that represents the attribute for the option 
        /// </summary>
        protected const string CONST_S_OPTION_COLUMN = "o";
        /// <summary>
        /// Column that represents the attribute for the product
        /// </summary>
        protected const string CONST_S_PRODUCT_COLUMN = "p";
        /// <summary>
        /// Column that represents the attribute for the price zone
        /// </summary>
        protected const string CONST_S_PRICE_ZONE_COLUMN = "z";
        /// <summary>
        /// Column that represents the attribute for the price
        /// </summary>
        protected const string CONST_S_PRICE_COLUMN = "vl";
        /// <summary>
        /// Column that represents if the price is a percentage
        /// </summary>
        protected const string CONST_S_OPTION_PRICE_PERCENTAGE = "pctg";
        /// <summary>
        /// Column that stores the date when an option was created
        /// </summary>
        protected const string CONST_S_CREATED_DATE_COLUMN = "crt";
        /// <summary>
        /// Column that stores teh date when an option was last changed
        /// </summary>
        protected const string CONST_S_CHANGED_DATE_COLUMN = "chg";

        ////  This is mapping per author
        private Dictionary<string, PriceXmlDBManager> _mapDBByLibraryNumber;

        /// <summary>
        /// Databases written to since the last Commit or Abort. AddToPending keeps each instance in
        /// the list only once, so Commit and Abort reach each database a single time.
        /// </summary>
        private List<IXmlDB> _lstPendingFlushDBs;

        public XmlDAOPricing(ILOCATION objLocation)
            :
                base(objLocation)
        {
            // Keys are compared case-insensitively, so author and library numbers that differ only
            // in case share one manager.
            _mapDBByLibraryNumber = new Dictionary<string, PriceXmlDBManager>(StringComparer.InvariantCultureIgnoreCase);
            _lstPendingFlushDBs = new List<IXmlDB>();
        }

        /// <summary>
        /// Extracts the folder in which the pricing information for the given library is 
        /// stored. Descends in the hierarchy for as many authors there are.
        /// </summary>
        /// <param name="objLibrary">The library for which we need to extract the folder.</param>
        /// <returns>The folder in which the pricing information for the given library is stored.</returns>
        protected PriceXmlDBManager GetManager(ILIBRARY objLibrary)
        {
            return GetManager(objLibrary.Author.Number, objLibrary.Number);
        }

        /// <summary>
        /// Extracts the folder in which the pricing information for the given library is 
        /// stored. Descends in the hierarchy for as many authors there are.
        /// </summary>
        /// <param name="sAuthorNumber">The author of the library.</param>
        /// <param name="sLibraryNumber">The library for which we need to extract the folder.</param>
        /// <returns>The folder in which the pricing information for the given library is stored.</returns>
        protected PriceXmlDBManager GetManager(string sAuthorNumber, string sLibraryNumber)
        {
            // The key joins author and library with an underscore. For example, author "A1" and
            // library "L2" give "A1_L2".
            string sKey = sAuthorNumber + '_' + sLibraryNumber;
            if (!_mapDBByLibraryNumber.ContainsKey(sKey))
            {
                // A manager is created on first use and then cached for the life of this DAO. It
                // is never removed, so later calls reuse the same database objects and their
                // pending changes.
                PriceXmlDBManager objDBManager = new PriceXmlDBManager(ServiceManager.GetCurrentLocationLibraryExtendedPath(
                    _objLocation, sAuthorNumber, sLibraryNumber, "prices"));
                _mapDBByLibraryNumber[sKey] = objDBManager;
                return objDBManager;
            }
            else
            {
                return _mapDBByLibraryNumber[sKey];
            }
        }

        /// <summary>
        /// Only the name is read here. The zone number comes from the caller, either as the
        /// requested number or as the node's "nb" attribute.
        /// </summary>
        private void DoLoadPriceZone(IEDITABLE_PRICE_ZONE objPriceZone, XmlNode objNode)
        {
            objPriceZone.Name = AXmlDB.GetStringAttribute(objNode, CONST_S_NAME_COLUMN);
        }

        private void AddToPending(IXmlDB objPendingFlushDB)
        {
            // This check keeps a database from being committed or aborted twice when several nodes
            // are saved to it.
            if (!_lstPendingFlushDBs.Contains(objPendingFlushDB))
            {
                _lstPendingFlushDBs.Add(objPendingFlushDB);
            }
        }

        /// <summary>
        /// The node is written to the database first and only then registered for the next Commit
        /// or Abort.
        /// </summary>
        protected void SaveNode(IXmlDB objDB, XmlNode objNode)
        {
            objDB.SaveNode(objNode);
            AddToPending(objDB);
        }

        /// <summary>
        /// Same as SaveNode, for removal by a composite identifier such as product and zone.
        /// </summary>
        private void RemoveNode(IXmlDB objDB, string[] arrIdentifiers)
        {
            objDB.RemoveNode(arrIdentifiers);
            AddToPending(objDB);
        }

        /// <summary>
        /// Same as SaveNode, for removal by a single identifier such as a zone number.
        /// </summary>
        private void RemoveNode(IXmlDB objDB, string sIdentifier)
        {
            objDB.RemoveNode(sIdentifier);
            AddToPending(objDB);
        }

        /// <summary>
        /// Generates a filter term that corresponds to the given search term. It adds * before and after. For 
        /// multi-word terms, it adds a .* between them as well.
        /// </summary>
        /// <param name="sSearch">The search term.</param>
        /// <returns>A valid regulal expression corresponding to the given search term.</returns>
        private string GetSearchTermFormatted(string sSearch)
        {
            // Runs of spaces are dropped, so the search "steel  door" gives ".*steel.*door.*". An
            // empty or all-space search gives ".*".
            string[] arrSearch = sSearch.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var sbBuilder = new StringBuilder(".*");
            // Only one term for single worded categories. For multi-worded ones, the result is  Term1.*Term2.* etc.
            // Then it finishes this filterstring with the closing element
            foreach (string sTerm in arrSearch)
            {
                sbBuilder.Append(Regex.Escape(sTerm) + @".*");
            }
            return sbBuilder.ToString();
        }

        /// <summary>
        /// Reads the prices_info.xml summary straight from disk, without the cached manager. It
        /// returns null when the file has no root node.
        /// </summary>
        private XmlLibraryPricesInfo DoGetPricesInfo(ILIBRARY objLibrary)
        {
            string sLibraryFolder = ServiceManager.GetCurrentLocationLibraryExtendedPath(objLibrary, "prices");

            string sFile = Path.Combine(sLibraryFolder, CONST_S_PRICES_INFO_FILENAME);

            // The root node is the only record in this file, keyed by the library attribute.
            var objDB = new SingleTreeLevelXmlDB(sFile, CONST_S_PRICES_INFO_ROOT_TAG,
                new XmlTagType(CONST_S_PRICES_INFO_ROOT_TAG, CONST_S_ATT_LIBRARY_NUMBER));

            XmlNode objRootNode = objDB.GetRootNodeInfo();
            // If the node doesn't exist, return nothing.
            if (objRootNode == null)
                return null;

            var objPricesInfo = new XmlLibraryPricesInfo()
            {
                Library = objLibrary,
                MetadataDateUTC = AXmlDB.GetDatetimeAttribute(objRootNode, CONST_S_ATT_METADATA_DATE),
                PricesCount = AXmlDB.GetOptionalIntegerAttribute(objRootNode, CONST_S_ATT_PRICES_COUNT, 0),
            };

            return objPricesInfo;
        }

        /// <summary>
        /// Calculates the total number of prices in the given library.
        /// </summary>
        /// <param name="objLibrary">The library.</param>
        /// <returns>The number of prices for the given library.</returns>
        int IPricingDAO.GetTotalPricesCount(ILIBRARY objLibrary)
        {
            // Counts first-level nodes in the product and option price files only; price zones are
            // not included. For example, 600 product prices and 39 option prices give 639.
            return GetManager(objLibrary).ProductPricesDB.GetFirstLevelChildrenCount() +
                GetManager(objLibrary).OptionPricesDB.GetFirstLevelChildrenCount();
        }

        ILIBRARY_PRICES_INFO IPricingDAO.GetPricesInfo(ILIBRARY objLibrary)
        {
            return DoGetPricesInfo(objLibrary);
        }

        /// <summary>
        /// Rewrites the summary file from current values: the count is recomputed, and the date is
        /// taken from the library. The stored values only serve to reuse the object.
        /// </summary>
        ILIBRARY_PRICES_INFO IPricingDAO.UpdatePricesInfo(ILIBRARY objLibrary)
        {
            // 1. Prepare the object that needs to be saved.
            XmlLibraryPricesInfo objPricesInfo = DoGetPricesInfo(objLibrary);
            // When there is no summary file yet, a fresh object is built and the file is created
            // by WriteRootAttributes below.
            if (objPricesInfo == null)
                objPricesInfo = new XmlLibraryPricesInfo();

            // The library is always updated when this method is called. Irrelevant if it already exists in the object.
            objPricesInfo.Library = objLibrary;
            // Real time calculation of the prices count.
            objPricesInfo.PricesCount = ((IPricingDAO)this).GetTotalPricesCount(objLibrary);
            // Get the updated metadata date of pricing information for this library.
            objPricesInfo.MetadataDateUTC = objLibrary.PricesMetadataDateUTC;

            // 2. Prepare the file / DB object.
            string sLibraryFolder = ServiceManager.GetCurrentLocationLibraryExtendedPath(objLibrary, "prices");
            string sFile = Path.Combine(sLibraryFolder, CONST_S_PRICES_INFO_FILENAME);
            var objDB = new SingleTreeLevelXmlDB(sFile, CONST_S_PRICES_INFO_ROOT_TAG,
                new XmlTagType(CONST_S_PRICES_INFO_ROOT_TAG, CONST_S_ATT_LIBRARY_NUMBER));

            // 3.  Build the Root node attributes and save it.
            var dicAttributes = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
            // The library number is written as the root's identifying attribute, matching the
            // XmlTagType used to open the file.
            dicAttributes[CONST_S_ATT_LIBRARY_NUMBER] = objLibrary.Number;
            // The date is converted with AXmlDB so that GetDatetimeAttribute can read it back in
            // DoGetPricesInfo.
            dicAttributes[CONST_S_ATT_METADATA_DATE] = AXmlDB.ConvertDateToString(objPricesInfo.MetadataDateUTC);
            dicAttributes[CONST_S_ATT_PRICES_COUNT] = objPricesInfo.PricesCount.ToString();
            // This write goes to its own database object, not to a manager database. It is
            // therefore not added to the pending list and is not affected by Commit or Abort.
            objDB.WriteRootAttributes(dicAttributes);

            return objPricesInfo;
        } 
        /// <summary>
        /// Load a specific price zone.
        /// </summary>
        /// <param name="objLibrary">Library.</param>
        /// <param name="sNumber">Part number for the price zone.</param>
        /// <returns>Price zone.</returns>
        public IEDITABLE_PRICE_ZONE GetPriceZone(ILIBRARY objLibrary, string sNumber)
        {
            PriceXmlDBManager objDBManager = GetManager(objLibrary);
            // A price zone's identifier is its number unchanged.
            XmlNode objNode = objDBManager.PriceZoneDB.GetNode(objDBManager.GetIndetifier(sNumber));
            if (objNode == null)
                return null;
            // The zone number comes from the argument, since the node was found by that same
            // number.
            XmlPriceZone objPriceZone = new XmlPriceZone(objLibrary, sNumber);
            DoLoadPriceZone(objPriceZone, objNode);
            return objPriceZone;
        }

        /// <summary>
        /// Load all price zones for a library, adding them to the passed list. 
        /// </summary>
        /// <param name="lstPriceZones">List with price zones.</param>
        /// <param name="objLibrary">Library.</param>
        public void LoadPriceZones(IList<IEDITABLE_PRICE_ZONE> lstPriceZones, ILIBRARY objLibrary)
        {
            PriceXmlDBManager objDBManager = GetManager(objLibrary);
            List<XmlNode> lstNodes = objDBManager.PriceZoneDB.GetAllNodes();
            foreach (XmlNode objNode in lstNodes)
            {
                XmlPriceZone objPriceZone = new XmlPriceZone(objLibrary,
                                                             AXmlDB.GetStringAttribute(objNode, CONST_S_NUMBER_COLUMN));
                DoLoadPriceZone(objPriceZone, objNode);
                lstPriceZones.Add(objPriceZone);
            }
        }

        /// <summary>
        /// Load a specific product price.
        /// </summary>
        /// <param name="objLibrary">Library.</param>
        /// <param name="objProduct">Product.</param>
        /// <param name="objPriceZone">Price zone.</param>
        /// <returns>Product price.</returns>
        public IEDITABLE_PRODUCT_PRICE GetProductPrice(ILIBRARY objLibrary, IPRODUCT objProduct, IPRICE_ZONE objPriceZone)
        {
            // The price object is built before the lookup because its product part number and zone
            // number form the lookup key.
            XmlProductPrice objPrice = new XmlProductPrice(objProduct.Library, objPriceZone, objProduct);
            PriceXmlDBManager objDBManager = GetManager(objLibrary);
            // The key order, part number then zone, must match the product identifier attributes
            // given to the database.
            XmlNode objNode = GetManager(objLibrary).ProductPricesDB.GetNode(objDBManager.GetArrayIndetifier(objPrice));
            if (objNode == null)
                return null;
            DoLoadProductPrice(objPrice, objNode);
            return objPrice;
        }

        /// <summary>
        /// Load all prices for a specific product, adding them to the passed collection.
        /// </summary>
        /// <param name="lstPrices">Collection with prices.</param>
        /// <param name="objLibrary">Library.</param>
        /// <param name="objProduct">Product</param>
        public void LoadProductPrices(ICollection<IEDITABLE_PRODUCT_PRICE> lstPrices, ILIBRARY objLibrary, IPRODUCT objProduct)
        {
            string[] arrSearchAttributes = new string[] { CONST_S_PRODUCT_COLUMN };
            // The part number is escaped and anchored, ignoring case. It therefore matches only a
            // "p" attribute equal to it, and regex characters in it are taken literally.
            Regex[] arrSearchRegexes = new Regex[] { new Regex("^" + Regex.Escape(objProduct.PartNumber) + "$", RegexOptions.IgnoreCase) };
            GetManager(objLibrary).ProductPricesDB.ExecuteOnAllNodes(arrSearchAttributes, arrSearchRegexes, delegate(XmlNode objNode, IList<XmlReader> lstParentReaders)
            {
                string sPriceZone = AXmlDB.GetStringAttribute(objNode, CONST_S_PRICE_ZONE_COLUMN);
                // The zone is given only its number and GetPriceZone, so its full data can be
                // loaded later by number rather than now.
                XmlProductPrice objPrice = new XmlProductPrice(objLibrary, 
                    new XmlHollowPriceZone(objLibrary, sPriceZone, GetPriceZone), objProduct);
                DoLoadProductPrice(objPrice, objNode);
                lstPrices.Add(objPrice);
            });
        }

        /// <summary>
        /// Load a specific option price.
        /// </summary>
        /// <param name="objLibrary">Library.</param>
        /// <param name="objGroup">Group.</param>
        /// <param name="objOption">Option.</param>
        /// <param name="objPriceZone">Price zone.</param>
        /// <returns>Option price.</returns>
        public IEDITABLE_OPTION_PRICE GetOptionPrice(ILIBRARY objLibrary, IOPTION_GROUP objGroup, IOPTION objOption, IPRICE_ZONE objPriceZone)
        {
            // As with product prices, the price object supplies the group, option and zone key.
            XmlOptionPrice objPrice = new XmlOptionPrice(objLibrary, objPriceZone, objGroup, objOption);
            PriceXmlDBManager objDBManager = GetManager(objLibrary);
            XmlNode objNode = objDBManager.OptionPricesDB.GetNode(objDBManager.GetArrayIndetifier(objPrice));
            if (objNode == null)
                return null;
            DoLoadOptionPrice(objPrice, objNode);
            return objPrice;
        }

        /// <summary>
        /// Load all prices for a specific option group  / option combination, adding them to the passed collection.
        /// </summary>
        /// <param name="lstPrices">Collection with prices.</param>
        /// <param name="objLibrary">Library.</param>
        /// <param name="objGroup">Group.</param>
        /// <param name="objOption">Option.</param>
        public void LoadOptionPrices(ICollection<IEDITABLE_OPTION_PRICE> lstPrices, ILIBRARY objLibrary, IOPTION_GROUP objGroup, IOPTION objOption)
        {
            string[] arrSearchAttributes = new string[] { CONST_S_GROUP_COLUMN, CONST_S_OPTION_COLUMN };
            // Both expressions must be satisfied: group on "g" and option on "o". Each one matches
            // the whole value, ignoring case, like the product search.
            Regex[] arrSearchRegexes = new Regex[] { new Regex("^" + Regex.Escape(objGroup.Number) + "$", RegexOptions.IgnoreCase), 
                new Regex("^" + Regex.Escape(objOption.Number) + "$", RegexOptions.IgnoreCase) };
            GetManager(objLibrary).OptionPricesDB.ExecuteOnAllNodes(arrSearchAttributes, arrSearchRegexes, delegate(XmlNode objNode, IList<XmlReader> lstParentReaders)
            {
                string sPriceZone = AXmlDB.GetStringAttribute(objNode, CONST_S_PRICE_ZONE_COLUMN);
                XmlOptionPrice objPrice = new XmlOptionPrice(objLibrary,
                    new XmlHollowPriceZone(objLibrary, sPriceZone, GetPriceZone), objGroup, objOption);
                DoLoadOptionPrice(objPrice, objNode);
                lstPrices.Add(objPrice);
            });
        }
        
        /// <summary>
        /// Loads the complete list of pricing for options in the given library and 
        /// stores it in the given list, which is cleared first.
        /// </summary>
        /// <param name="lstPrices">The list that will store the results after this 
        /// method completes its work.</param>
        /// <param name="objLibrary">The library in which the option prices are being looked for.</param>
        public void LoadOptionPriceList(IList<IEDITABLE_OPTION_PRICE> lstPrices, ILIBRARY objLibrary)
        {
            // Nodes are read before the list is cleared, so if the read throws, the caller's list
            // keeps its old contents.
            IList<XmlNode> lstNodes = GetManager(objLibrary).OptionPricesDB.GetAllNodes();
            lstPrices.Clear();
            foreach (XmlNode objNode in lstNodes)
            {
                string sOptionNumber = AXmlDB.GetStringAttribute(objNode, CONST_S_OPTION_COLUMN);
                string sGroupNumber = AXmlDB.GetStringAttribute(objNode, CONST_S_GROUP_COLUMN);
                string sPriceZone = AXmlDB.GetStringAttribute(objNode, CONST_S_PRICE_ZONE_COLUMN);
                // Group and option are built from their numbers alone, as no group or option data
                // is loaded here.
                XmlOptionPrice ojPrice = new XmlOptionPrice(objLibrary,
                    new XmlHollowPriceZone(objLibrary, sPriceZone, GetPriceZone),
                    new XmlOptionGroup(objLibrary, sGroupNumber),
                    new XmlOption(objLibrary, sOptionNumber));
                DoLoadOptionPrice(ojPrice, objNode);
                lstPrices.Add(ojPrice);
            }
        }

        /// <summary>
        /// Loads the complete list of pricing for products in the given library and 
        /// stores it in the given list, which is cleared first.
        /// </summary>
        /// <param name="lstPrices">The list that will store the results after this method completes its work.</param>
        /// <param name="objLibrary">The library in which the product prices are being looked for.</param>
        public void LoadProductPriceList(IList<IEDITABLE_PRODUCT_PRICE> lstPrices, ILIBRARY objLibrary)
        {
            // The same order applies as for option prices: read first, then clear.
            IList<XmlNode> lstNodes = GetManager(objLibrary).ProductPricesDB.GetAllNodes();
            lstPrices.Clear();
            foreach (XmlNode objNode in lstNodes)
            {
                string sProductNumber = AXmlDB.GetStringAttribute(objNode, CONST_S_PRODUCT_COLUMN);
                string sPriceZone = AXmlDB.GetStringAttribute(objNode, CONST_S_PRICE_ZONE_COLUMN);
                // The product is built from its part number alone.
                XmlProductPrice ojPrice = new XmlProductPrice(objLibrary,
                    new XmlHollowPriceZone(objLibrary, sPriceZone, GetPriceZone),
                    new XmlProduct(sProductNumber, objLibrary));
                DoLoadProductPrice(ojPrice, objNode);
                lstPrices.Add(ojPrice);
            }
        }

        /// <summary>
        /// Post a price zone node to a library.
        /// </summary>
        /// <param name="objPriceZone">Price zone to post.</param>
        public void PostPriceZone(IEDITABLE_PRICE_ZONE objPriceZone)
        {
            // Writes the number and name. The number is the identifier the zone database uses to
            // find or replace the node.
            XmlNode objNode = AXmlDB.CreateNewEmptyElement(CONST_S_PRICE_ZONE_ITEM_TAG);
            AXmlDB.AppendStringAttribute(objNode, CONST_S_NUMBER_COLUMN, objPriceZone.Number);
            AXmlDB.AppendStringAttribute(objNode, CONST_S_NAME_COLUMN, objPriceZone.Name);
            SaveNode(GetManager(objPriceZone.Library).PriceZoneDB, objNode);
        }

        /// <summary>
        /// Post an option price node to a library.
        /// </summary>
        /// <param name="objPrice">Option price to post.</param>
        public void PostOptionPrice(IEDITABLE_OPTION_PRICE objPrice)
        {
            XmlNode objNode = AXmlDB.CreateNewEmptyElement(CONST_S_OPTION_PRICE_ITEM_TAG);

            // Group, option and zone are the three identifying attributes for option prices. The
            // price and the percentage flag are plain data.
            AXmlDB.AppendStringAttribute(objNode, CONST_S_GROUP_COLUMN, objPrice.Group.Number);
            AXmlDB.AppendStringAttribute(objNode, CONST_S_OPTION_COLUMN, objPrice.Option.Number);
            AXmlDB.AppendStringAttribute(objNode, CONST_S_PRICE_ZONE_COLUMN, objPrice.PriceZone.Number);
            AXmlDB.AppendDoubleAttribute(objNode, CONST_S_PRICE_COLUMN, objPrice.Price);
            // The flag is always written here. When it is read back, a missing flag defaults to
            // false.
            AXmlDB.AppendBooleanAttribute(objNode, CONST_S_OPTION_PRICE_PERCENTAGE, objPrice.IsPercentage);

            SaveNode(GetManager(objPrice.Library).OptionPricesDB, objNode);
        }

        /// <summary>
        /// Post a product price node to a library.
        /// </summary>
        /// <param name="objPrice">Product price to post.</param>
        public void PostProductPrice(IEDITABLE_PRODUCT_PRICE objPrice)
        {
            XmlNode objNode = AXmlDB.CreateNewEmptyElement(CONST_S_PRODUCT_PRICE_ITEM_TAG);
            // Part number and zone identify a product price. Product prices carry no percentage
            // flag.
            AXmlDB.AppendStringAttribute(objNode, CONST_S_PRODUCT_COLUMN, objPrice.Product.PartNumber);
            AXmlDB.AppendStringAttribute(objNode, CONST_S_PRICE_ZONE_COLUMN, objPrice.PriceZone.Number);
            AXmlDB.AppendDoubleAttribute(objNode, CONST_S_PRICE_COLUMN, objPrice.Price);
            SaveNode(GetManager(objPrice.Library).ProductPricesDB, objNode);
        }

        /// <summary>
        /// Commits each touched database in the order it was first written. If a Commit throws, the
        /// remaining databases are skipped and the list is not cleared.
        /// </summary>
        public void Commit()
        {
            foreach (IXmlDB objDB in _lstPendingFlushDBs)
            {
                objDB.Commit();
            }
            // Clearing here means a second Commit with no new writes does nothing.
            _lstPendingFlushDBs.Clear();
        }

        /// <summary>
        /// Discards the pending changes of every touched database. The same rule applies: a throw
        /// leaves the list as it was.
        /// </summary>
        public void Abort()
        {
            foreach (IXmlDB objDB in _lstPendingFlushDBs)
            {
                objDB.Abort();
            }
            _lstPendingFlushDBs.Clear();
        }

        /// <summary>
        /// Resets the given library.
        /// </summary>
        /// <param name="objLibrary">Library.</param>
        public void Reset(ILIBRARY objLibrary)
        {
            // Reset does not add the databases to the pending list, so a later Commit or Abort
            // does not cover them unless they are written to again.
            PriceXmlDBManager objDBManager = GetManager(objLibrary);
            // Reset the price databases
            objDBManager.OptionPricesDB.Reset();
            objDBManager.ProductPricesDB.Reset();
            objDBManager.PriceZoneDB.Reset();
        }

        /// <summary>
        /// Unlike GetTotalPricesCount, this sum includes price zones. It adds the change counts of
        /// all three databases of the library.
        /// </summary>
        public int GetTotalChangesCount(ILIBRARY objLibrary)
        {
            PriceXmlDBManager objDBManager = GetManager(objLibrary);
            return objDBManager.OptionPricesDB.GetTotalChangesCount() +
                objDBManager.PriceZoneDB.GetTotalChangesCount() +
                objDBManager.ProductPricesDB.GetTotalChangesCount();
        }

        #region Caching controls

        /// <summary>
        /// Caching is not supported for pricing; does nothing.
        /// </summary>
        public override void DisableCaching()
        {
        }

        /// <summary>
        /// Caching is not supported for pricing; does nothing.
        /// </summary>
        public override void EnableCaching()
        {
        }

        #endregion

        #region Private methods

        private void DoLoadProductPrice(IEDITABLE_PRODUCT_PRICE objPrice, XmlNode objNode)
        {
            // The price is required on read. Product prices have no percentage attribute.
            objPrice.Price = AXmlDB.GetDoubleAttribute(objNode, CONST_S_PRICE_COLUMN);
        }

        private void DoLoadOptionPrice(IEDITABLE_OPTION_PRICE objPrice, XmlNode objNode)
        {
            objPrice.Price = AXmlDB.GetDoubleAttribute(objNode, CONST_S_PRICE_COLUMN);
            // Older nodes without "pctg" load as absolute prices.
            objPrice.IsPercentage = AXmlDB.GetOptionalBooleanAttribute(objNode, CONST_S_OPTION_PRICE_PERCENTAGE, false);
        }

        #endregion

        /// <summary>
        /// Administrates the databases for the price zones, the product prices and the option prices
        /// of a specific library.
        /// </summary>
        protected class PriceXmlDBManager
        {
            /// <summary>
            /// Contains all the price zones for a given library.
            /// </summary>
            private const string CONST_S_PRICE_ZONES_FILENAME = "PRICEZONES.xml";
            /// <summary>
            /// Each file of product prices start with this, then - and the prefix.
            /// </summary>
            private const string CONST_S_PRODUCT_PRICES_FILENAME_FORMAT = "OPTPP_{0}.xml";
            /// <summary>
            /// Each file of option prices start with this, then - and the prefix.
            /// </summary>
            private const string CONST_S_OPTION_PRICES_FILENAME_FORMAT = "OPTOP_{0}.xml";
            /// <summary>
            /// Default prefix length for folders
            /// </summary>
            private const int CONST_I_DEFAULT_PREFIX_LENGTH = 2;
            /// <summary>
            /// Column that represents the identifier in the price zone XML file.
            /// </summary>
            private const string CONST_S_PRICE_ZONE_IDENTIFIER_ATTRIBUTE = CONST_S_NUMBER_COLUMN;
            /// <summary>
            /// Contains the logic for the price zones.
            /// </summary>
            private SingleDepthXmlDB _objPriceZoneDB;
            /// <summary>
            /// Contains the logic for the product prices.
            /// </summary>
            private SplittedSingleDepthXmlDB _objProductPricesDB;
            /// <summary>
            /// Contains the logic for the option prices.
            /// </summary>
            private SplittedSingleDepthXmlDB _objOptionPricesDB;
            /// <summary>
            /// Product prices TOC identifiers
            /// </summary>
            private static readonly string[] CONST_ARR_PRODUCT_PRICES_IDENTIFIER_ATTRIBUTE = 
                new string[] { CONST_S_PRODUCT_COLUMN, CONST_S_PRICE_ZONE_COLUMN };
            /// <summary>
            /// OPTION prices TOC identifiers
            /// </summary>
            private static readonly string[] CONST_ARR_OPTION_PRICES_IDENTIFIER_ATTRIBUTE = 
                new string[] { CONST_S_GROUP_COLUMN, CONST_S_OPTION_COLUMN, CONST_S_PRICE_ZONE_COLUMN };

            /// <summary>
            /// Instantiate the manager for a given library.
            /// </summary>
            /// <param name="sRootLibraryFolder">Root library folder on file system.</param>
            public PriceXmlDBManager(string sRootLibraryFolder)
            {
                // Price zones live in one file. Product and option prices are split across several
                // files named from the format, using a prefix of length 2 taken from the key.
                _objPriceZoneDB = new SingleDepthXmlDB(Path.Combine(sRootLibraryFolder, CONST_S_PRICE_ZONES_FILENAME),
                                                       CONST_S_PRICE_ZONES_ROOT_TAG, CONST_S_PRICE_ZONE_ITEM_TAG,
                                                       CONST_S_PRICE_ZONE_IDENTIFIER_ATTRIBUTE);
                _objProductPricesDB = new SplittedSingleDepthXmlDB(sRootLibraryFolder,
                                                                   CONST_S_PRODUCT_PRICES_FILENAME_FORMAT,
                                                                   CONST_I_DEFAULT_PREFIX_LENGTH,
                                                                   CONST_S_PRODUCT_PRICES_ROOT_TAG,
                                                                   CONST_S_PRODUCT_PRICE_ITEM_TAG,
                                                                   CONST_ARR_PRODUCT_PRICES_IDENTIFIER_ATTRIBUTE);
                _objOptionPricesDB = new SplittedSingleDepthXmlDB(sRootLibraryFolder,
                                                                  CONST_S_OPTION_PRICES_FILENAME_FORMAT,
                                                                  CONST_I_DEFAULT_PREFIX_LENGTH,
                                                                  CONST_S_OPTION_PRICES_ROOT_TAG,
                                                                  CONST_S_OPTION_PRICE_ITEM_TAG,
                                                                  CONST_ARR_OPTION_PRICES_IDENTIFIER_ATTRIBUTE);
            }

            /// <summary>
            /// Calculte identifier for a price zone
            /// </summary>
            /// <param name="sPriceZoneNumber">Price zone part number.</param>
            /// <returns>Identifier</returns>
            public string GetIndetifier(string sPriceZoneNumber)
            {
                return sPriceZoneNumber;
            }

            /// <summary>
            /// Calculte identifier for a option price.
            /// </summary>
            /// <param name="objPrice">Price.</param>
            /// <returns>Array of identifier parameters.</returns>
            public string[] GetArrayIndetifier(IOPTION_PRICE objPrice)
            {
                // The order group, option, zone must stay aligned with
                // CONST_ARR_OPTION_PRICES_IDENTIFIER_ATTRIBUTE.
                return new string[] { objPrice.Group.Number, objPrice.Option.Number, objPrice.PriceZone.Number };

            }

            /// <summary>
            /// Calculte identifier for a product price.
            /// </summary>
            /// <param name="objPrice">Price.</param>
            /// <returns>Array of identifier parameters.</returns>
            public string[] GetArrayIndetifier(IPRODUCT_PRICE objPrice)
            {
                // The order part number, zone must stay aligned with
                // CONST_ARR_PRODUCT_PRICES_IDENTIFIER_ATTRIBUTE.
                return new string[] { objPrice.Product.PartNumber, objPrice.PriceZone.Number };

            }

            /// <summary>
            /// Xml DB with price zones
            /// </summary>
            public IXmlDB PriceZoneDB
            {
                get { return _objPriceZoneDB; }
            }
            /// <summary>
            /// Xml DB with prices for products
            /// </summary>
            public IXmlDB ProductPricesDB
            {
                get { return _objProductPricesDB; }
            }
            /// <summary>
            /// Xml DB with prices for options
            /// </summary>
            public IXmlDB OptionPricesDB
            {
                get { return _objOptionPricesDB; }
            }
        }
    }

    #endregion

    /// <summary>
    /// Summary of the pricing information stored for a library.
    /// </summary>
    internal class XmlLibraryPricesInfo : ILIBRARY_PRICES_INFO
    {
        /// <summary>
        /// Library.
        /// </summary>
        public ILIBRARY Library
        {
            // The setter is internal, so only this assembly fills the summary.
            get; internal set;
        }

        /// <summary>
        /// Date (UTC) of the pricing metadata.
        /// </summary>
        public DateTime MetadataDateUTC
        {
            get; internal set;
        }

        /// <summary>
        /// Number of prices in the library.
        /// </summary>
        public int PricesCount
        {
            get; internal set;
        }
    }
}
