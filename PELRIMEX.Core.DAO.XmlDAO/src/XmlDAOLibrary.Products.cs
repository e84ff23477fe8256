/*
 * Reads product data for a library from its XML stores and keeps several in-memory caches so that
 * repeated lookups do not re-parse files. GetLibraryDB(objLibrary) gives a per-library manager
 * whose LibraryDB, ProductsDB, FamiliesDB and TagsDB are walked with ExecuteOnAllNodes callbacks,
 * and the loaders append their results to a list the caller supplies. Products are reused through
 * the manager's product cache, families through _mapFamiliesCache keyed by library number plus
 * GUID, and library resources through _mapLibraryResourcesCache keyed by author, library and
 * resource numbers. ResetLibraryCache drops one library's entries and ResetCache drops all of
 * them, so the next read rebuilds from the files.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Text.RegularExpressions;

using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Utils;
using PELRIMEX.Core.Requirements;
using PELRIMEX.Core.Utils.IOLongPaths;

#endregion using

namespace PELRIMEX.Core.DAO.XmlDAO
{
    public partial class XmlDAOLibrary :
        AXMLLocationAwareDAO, ILibraryDAO, IIDSLocationAwareDAO,
        R_RALMETEC2013_0010,
        R_RALMETEC2013_0011,
        R_RALMETEC2013_0035,
        R_RALMETEC2013_0038,
        PELRIMEX.Requirements.R0014
    {
        #region methods

        /// <summary>
        /// Removes one library's entries from each cache by the key format that cache uses, then
        /// clears the XML file cache for the library file at the current location.
        /// </summary>
        public void ResetLibraryCache(string sAuthorNumber, string sLibraryNumber)
        {
            // Builds the combined key, for example author "A1" and library "L7" give "A1_L7",
            // which is the key of the DB map and the prefix of resource cache keys.
            var sLibraryKey = sAuthorNumber + '_' + sLibraryNumber;

            // Only the DB map is changed under _objLocker here, as it is in ResetCache.
            lock (_objLocker)
            {
                if (_mapDBByLibraryNumber.ContainsKey(sLibraryKey))
                {
                    _mapDBByLibraryNumber.Remove(sLibraryKey);
                }
            }

            // The libraries cache is keyed by the library number alone, without the author.
            if (_mapLibrariesCache.Contains(sLibraryNumber))
            {
                _mapLibrariesCache.Remove(sLibraryNumber);
            }

            // Family keys are the library number followed by the family GUID with no separator
            // (see GetFamilyByGUID), so a prefix match on the library number finds them, ignoring
            // case.
            var lstFamiliesKeysToRemove =
                from sKey in _mapFamiliesCache.GetKeys()
                where sKey.StartsWith(sLibraryNumber, StringComparison.InvariantCultureIgnoreCase)
                select sKey;

            foreach (var sKey in lstFamiliesKeysToRemove)
            {
                _mapFamiliesCache.Remove(sKey);
            }

            // Resource keys have the form author_library_resource (see
            // LoadLibraryResourceProducts), so the author_library prefix selects every resource of
            // this library.
            var lstLibraryResourcesKeysToRemove =
                from sKey in _mapLibraryResourcesCache.GetKeys()
                where sKey.StartsWith(sLibraryKey, StringComparison.InvariantCultureIgnoreCase)
                select sKey;

            foreach (var sKey in lstLibraryResourcesKeysToRemove)
            {
                _mapLibraryResourcesCache.Remove(sKey);
            }

            // Drops the parsed-file cache held by AXmlDB for this library file, so the next
            // GetLibraryDB read goes back to disk.
            var sLibraryFilePath = GetCurrentLocationLibraryFile(sAuthorNumber, sLibraryNumber);
            AXmlDB.ClearCache(sLibraryFilePath);
        }

        /// <summary>
        /// Walks every node of the library DB, builds a classification for each "class" element
        /// with no parent, and appends them to the caller's list sorted by Order and then Name;
        /// items already in that list are kept.
        /// </summary>
        public void LoadClassifications(IList<IEDITABLE_PRODUCT_CLASSIFICATION> lstClassifications, ILIBRARY objLibrary)
        {
            var lstOrdered = new List<IEDITABLE_PRODUCT_CLASSIFICATION>();

            var objLibraryDB = GetLibraryDB(objLibrary).LibraryDB;
            objLibraryDB.ExecuteOnAllNodes(
                (objNodeReader, lstReaders) =>
                {
                    // Element names are matched ignoring case, so "Class" and "CLASS" are read
                    // too.
                    if (objNodeReader.Name.Equals("class", StringComparison.InvariantCultureIgnoreCase))
                    {
                        var objClassification = GetClassificationFromReader(objLibrary, objNodeReader);
                        lstOrdered.Add(objClassification);
                    }
                }, false);

            // Sorting happens after the whole walk, for example (Order 1, "B"), (Order 1, "A") and
            // (Order 0, "Z") are added as Z, A, B.
            foreach (var objItem in from objItem in lstOrdered
                                    orderby objItem.Order, objItem.Name
                                    select objItem)
            {
                lstClassifications.Add(objItem);
            }
        }

        /// <summary>
        /// Reads only the "class" elements under the classification whose number is
        /// objParent.Number, building each with objParent as its parent, and appends them sorted by
        /// Order and Name.
        /// </summary>
        public void LoadClassifications(IList<IEDITABLE_PRODUCT_CLASSIFICATION> lstClassifications, ILIBRARY objLibrary, IEDITABLE_PRODUCT_CLASSIFICATION objParent)
        {
            var lstOrdered = new List<IEDITABLE_PRODUCT_CLASSIFICATION>();

            var objLibDB = GetLibraryDB(objLibrary).LibraryDB;
            var objNodeReader = objLibDB.GetNodeReader(objParent.Number);
            // An unknown parent number gives no reader, and the caller's list is left unchanged.
            if (objNodeReader == null) { return; }

            try
            {
                // ReadToDescendant moves to the first "class" element inside the parent; the loop
                // then steps through that element's siblings at the same depth.
                bool blnHasNext = objNodeReader.ReadToDescendant("class");

                while (blnHasNext)
                {
                    // The subtree reader is bounded to the current class element; closing it
                    // leaves the outer reader at that element's end, which is where
                    // ReadToNextSibling must start from.
                    var objClassificationReader = objNodeReader.ReadSubtree();
                    objClassificationReader.Read(); //-Situations the reader in the class node
                    lstOrdered.Add(GetClassificationFromReader(objLibrary, objParent, objClassificationReader));
                    objClassificationReader.Close();

                    blnHasNext = objNodeReader.ReadToNextSibling("class");
                }
            }
            finally
            {
                // The reader is closed even when building a classification throws.
                objNodeReader.Close();
            }

            foreach (var objItem in from objItem in lstOrdered
                                    orderby objItem.Order, objItem.Name
                                    select objItem)
            {
                lstClassifications.Add(objItem);
            }
        }

        /// <summary>
        /// Collects every classification that directly lists the given product part number,
        /// comparing part numbers ignoring case by lowering both sides, and appends them sorted by
        /// Order and Name.
        /// </summary>
        public void LoadClassificationsByProduct(IList<IEDITABLE_PRODUCT_CLASSIFICATION> lstClassifications, ILIBRARY objLibrary, string sChildProductNumber)
        {
            var lstOrdered = new List<IEDITABLE_PRODUCT_CLASSIFICATION>();

            sChildProductNumber = sChildProductNumber.ToLower();
            var objLibDB = GetLibraryDB(objLibrary).LibraryDB;
            objLibDB.ExecuteOnAllNodes(
                (objNodeReader, lstReaders) =>
                {
                    if (objNodeReader.Name.Equals("class", StringComparison.InvariantCultureIgnoreCase))
                    {
                        IEDITABLE_PRODUCT_CLASSIFICATION objClassification = null;
                        // Each ancestor reader is turned into an attributes-only reader and built
                        // into a classification whose parent is the one built before it, so the
                        // chain runs from the outermost ancestor down.
                        for (int i = 0; i < lstReaders.Count; i++)
                        {
                            objClassification = GetClassificationFromReader(objLibrary, objClassification, AXmlDB.CreateAttributesXmlReader(lstReaders[i]));
                        }

                        // The current class node is built last, with the ancestor chain as its
                        // parent.
                        objClassification = GetClassificationFromReader(objLibrary, objClassification, objNodeReader);
                        // Only the classification's own Products are checked, so an ancestor that
                        // contains the product is added only when its own node matches.
                        if (objClassification.Products.FirstOrDefault(objItem => objItem.PartNumber.ToLower() == sChildProductNumber) != null)
                        {
                            lstOrdered.Add(objClassification);
                        }
                    }
                }
            );

            foreach (var objItem in from objItem in lstOrdered
                                    orderby objItem.Order, objItem.Name
                                    select objItem)
            {
                lstClassifications.Add(objItem);
            }
        }

        /// <summary>
        /// Same walk as LoadClassificationsByProduct, but a classification is kept when one of its
        /// Typicals has the given number, compared ignoring case.
        /// </summary>
        public void LoadClassificationsByTypical(IList<IEDITABLE_PRODUCT_CLASSIFICATION> lstClassifications, ILIBRARY objLibrary, string sTypicalNumber)
        {
            var lstOrdered = new List<IEDITABLE_PRODUCT_CLASSIFICATION>();

            sTypicalNumber = sTypicalNumber.ToLower();
            var objLibDB = GetLibraryDB(objLibrary).LibraryDB;
            objLibDB.ExecuteOnAllNodes(
                (objNodeReader, lstReaders) =>
                {
                    if (objNodeReader.Name.Equals("class", StringComparison.InvariantCultureIgnoreCase))
                    {
                        IEDITABLE_PRODUCT_CLASSIFICATION objClassification = null;
                        for (int i = 0; i < lstReaders.Count; i++)
                        {
                            objClassification = GetClassificationFromReader(objLibrary, objClassification, AXmlDB.CreateAttributesXmlReader(lstReaders[i]));
                        }

                        objClassification = GetClassificationFromReader(objLibrary, objClassification, objNodeReader);
                        if (objClassification.Typicals.FirstOrDefault(objItem => objItem.Number.ToLower() == sTypicalNumber) != null)
                        {
                            lstOrdered.Add(objClassification);
                        }
                    }
                }
            );

            foreach (var objItem in from objItem in lstOrdered
                                    orderby objItem.Order, objItem.Name
                                    select objItem)
            {
                lstClassifications.Add(objItem);
            }
        }

        /// <summary>
        /// Appends one product per node of the products DB, reusing the cached instance for a part
        /// number when there is one so callers share the same object.
        /// </summary>
        public void LoadAllProducts(IList<IEDITABLE_PRODUCT> lstProducts, ILIBRARY objLibrary)
        {
            var objManager = GetLibraryDB(objLibrary);
            var objProductsDB = objManager.ProductsDB;
            objProductsDB.ExecuteOnAllNodes(
                (objNode, lstParentReaders) =>
                {
                    // The "pn" attribute is the part number and the product cache key.
                    var sPartNumber = AXmlDB.GetStringAttribute(objNode, "pn");
                    if (objManager.ContainsProductOnCache(sPartNumber))
                    {
                        lstProducts.Add(objManager.GetProductFromCache(sPartNumber));
                        return;
                    }

                    // On a cache miss the product is built from the node and stored, so later
                    // GetProduct calls return this same instance.
                    var objProduct = new XmlProduct(sPartNumber, objLibrary);
                    LoadProductFromNode(objNode, objProduct);
                    objManager.SetProductCache(objProduct);

                    lstProducts.Add(objProduct);
                }
            );
        }

        /// <summary>
        /// Same as the other LoadAllProducts overload, but only products whose modification date
        /// lies within dtStart to dtEnd are loaded.
        /// </summary>
        public void LoadAllProducts(IList<IEDITABLE_PRODUCT> lstProducts, ILIBRARY objLibrary, DateTime dtStart, DateTime dtEnd)
        {
            // Both bounds are converted to UTC before comparing, for example 10:00 local time at
            // UTC+2 becomes 08:00 UTC.
            dtStart = dtStart.ToUniversalTime();
            dtEnd = dtEnd.ToUniversalTime();
            var objManager = GetLibraryDB(objLibrary);
            var objProductsDB = objManager.ProductsDB;
            objProductsDB.ExecuteOnAllNodes(
                (objNode, lstParentReaders) =>
                {
                    var dtModifiedDate = DoGetProductModificationDateFromNode(objNode);
                    // The range includes both ends, so a product modified exactly at dtEnd is
                    // kept.
                    if(dtModifiedDate < dtStart || dtModifiedDate > dtEnd){return;}

                    var sPartNumber = AXmlDB.GetStringAttribute(objNode, "pn");
                    if (objManager.ContainsProductOnCache(sPartNumber))
                    {
                        lstProducts.Add(objManager.GetProductFromCache(sPartNumber));
                        return;
                    }

                    var objProduct = new XmlProduct(sPartNumber, objLibrary);
                    LoadProductFromNode(objNode, objProduct);
                    objManager.SetProductCache(objProduct);

                    lstProducts.Add(objProduct);
                }
            );
        }

        /// <summary>
        /// Returns the cached product when present; otherwise reads its node from the products DB,
        /// builds and caches it, and returns null when the part number has no node.
        /// </summary>
        public IEDITABLE_PRODUCT GetProduct(string sPartNumber, ILIBRARY objLibrary)
        {
            var objManager = GetLibraryDB(objLibrary);

            if (objManager.ContainsProductOnCache(sPartNumber)) { return objManager.GetProductFromCache(sPartNumber); }

            try
            {
                var objNodeProduct = objManager.ProductsDB.GetNode(sPartNumber);
                if (objNodeProduct == null) { return null; }

                var objProduct = new XmlProduct(sPartNumber, objLibrary);
                LoadProductFromNode(objNodeProduct, objProduct);
                objManager.SetProductCache(objProduct);

                return objProduct;
            }
            catch (NullReferenceException)
            {
                return null;
            }
        }

        /// <summary>
        /// Builds a socket from an XML attribute set, storing each attribute name and value as a
        /// property.
        /// </summary>
        public IEDITABLE_SOCKET GetProductSocket(XmlAttributeCollection lstXmlAttributes)
        {
            try
            {
                // An empty collection gives null; a null collection throws NullReferenceException
                // on Count, which the catch turns into null.
                if (lstXmlAttributes.Count <= 0) { return null; }

                var objSocket = new XmlProductSocket(lstXmlAttributes);
                foreach (XmlAttribute objAttribute in lstXmlAttributes)
                {
                    objSocket.SetProperty(objAttribute.Name, objAttribute.Value);
                }

                return objSocket;
            }
            catch (NullReferenceException)
            {
                return null;
            }
        }

        /// <summary>
        /// Delegates to DoGetClassification.
        /// </summary>
        public IEDITABLE_PRODUCT_CLASSIFICATION GetClassification(string sClassificationNumber, ILIBRARY objLibrary)
        {
            return DoGetClassification(sClassificationNumber, objLibrary);
        }

        public void LoadAllFamilies(IList<IEDITABLE_PRODUCT_FAMILY> lstFamilies, ILIBRARY objLibrary)
        {
            var objManager = GetLibraryDB(objLibrary);
            objManager.FamiliesDB.ExecuteOnAllNodes(
                (objFamilyNode, lstParentReaders) =>
                {
                    var objFamily = DoGetFamilyFromNode(objFamilyNode, objLibrary);
                    lstFamilies.Add(objFamily);
                }
            );
        }

        /// <summary>
        /// Returns the family for a GUID, checking the family cache before reading the families DB;
        /// null when the GUID has no node.
        /// </summary>
        public IEDITABLE_PRODUCT_FAMILY GetFamilyByGUID(ILIBRARY objLibrary, string sFamilyGUID)
        {
            // The key has no separator, for example library "L7" and GUID "abc" give "L7abc",
            // which ResetLibraryCache removes by prefix.
            var sFamilyKey = objLibrary.Number + sFamilyGUID;
            if (_mapFamiliesCache.Contains(sFamilyKey)) { return _mapFamiliesCache.GetItem(sFamilyKey); }

            var objNode = GetLibraryDB(objLibrary).FamiliesDB.GetNode(sFamilyGUID);
            if(objNode == null){return null;}

            // This method does not add the result to _mapFamiliesCache itself.
            return DoGetFamilyFromNode(objNode, objLibrary);
        }

        /// <summary>
        /// Walks the families DB and returns the first family that contains the part number, or
        /// null when none does.
        /// </summary>
        public IEDITABLE_PRODUCT_FAMILY GetFamilyByProdPartNumber(ILIBRARY objLibrary, string sProdPartNumber)
        {
            IEDITABLE_PRODUCT_FAMILY objFamily = null;

            var objManager = GetLibraryDB(objLibrary);
            objManager.FamiliesDB.ExecuteOnAllNodes(
                (objFamilyItemReader, lstParentReaders) =>
                {
                    // The whole family element is read into a node so the family can be built from
                    // it.
                    var objFamilyNode = AXmlDB.ReadNode(objFamilyItemReader);
                    var objCurFamily = DoGetFamilyFromNode(objFamilyNode, objLibrary);

                    // The objFamily == null check keeps the first match, so later families that
                    // also contain the product are ignored.
                    if (objCurFamily.ContainsProduct(sProdPartNumber) && objFamily == null)
                    {
                        objFamily = objCurFamily;
                        // Closes the reader of the matched family item.
                        objFamilyItemReader.Close();
                    }
                }
            );

            return objFamily;   
        }

        /// <summary>
        /// Maps each given product's part number to the first family in DB order that contains it;
        /// products in no family have no entry.
        /// </summary>
        public Dictionary<string, IEDITABLE_PRODUCT_FAMILY> GetFamilyByProdPartNumber(ILIBRARY objLibrary, List<IEDITABLE_PRODUCT> lstProducts)
        {
            var mapProductFamily = new Dictionary<string, IEDITABLE_PRODUCT_FAMILY>();
            
            var objManager = GetLibraryDB(objLibrary);
            objManager.FamiliesDB.ExecuteOnAllNodes(
                (objFamilyItemReader, lstParentReaders) =>
                {
                    var objFamilyNode = AXmlDB.ReadNode(objFamilyItemReader);
                    var objCurFamily = DoGetFamilyFromNode(objFamilyNode, objLibrary);

                    foreach(var objProduct in lstProducts)
                    {
                        // The ContainsKey check keeps the first family found and also skips
                        // duplicate part numbers in lstProducts, which Add would otherwise reject.
                        if(objCurFamily.ContainsProduct(objProduct.PartNumber) && !mapProductFamily.ContainsKey(objProduct.PartNumber))
                        {
                            mapProductFamily.Add(objProduct.PartNumber, objCurFamily);
                        }
                    }
                }
            );

            return mapProductFamily;
        }

        /// <summary>
        /// Adds every tag that lists the product, each built with all of the part numbers that tag
        /// holds.
        /// </summary>
        public void LoadProductTags(IList<IEDITABLE_PRODUCT_TAG> lstTags, ILIBRARY objLibrary, IPRODUCT objProduct)
        {
            var objManager = GetLibraryDB(objLibrary);

            var objTagsDB = objManager.TagsDB;
            objTagsDB.ExecuteOnAllNodes(
                (objNode, lstParentReaders) =>
                {
                    // Part numbers are searched only among the children of the tag's first child
                    // node.
                    var lstTagsChildNodes = objNode.FirstChild.ChildNodes;
                    foreach (XmlNode objTagNode in lstTagsChildNodes)
                    {
                        var sProductPartNumber = AXmlDB.GetStringAttribute(objTagNode, "partNumber");

                        // Part numbers match ignoring case; a child without the attribute is
                        // skipped.
                        if (sProductPartNumber != null && sProductPartNumber.Equals(objProduct.PartNumber, StringComparison.InvariantCultureIgnoreCase))
                        {
                            var sTagName = AXmlDB.GetStringAttribute(objNode, "name");
                            IEDITABLE_PRODUCT_TAG objTag = new XmlProductTag(objLibrary, sTagName);

                            foreach (XmlNode objProdTagChildNode in objNode.ChildNodes)
                            {
                                // This name check is case-sensitive, and the part numbers of every
                                // "products" child are added.
                                if ("products".Equals(objProdTagChildNode.Name))
                                {
                                    foreach (XmlNode objProductNode in objProdTagChildNode.ChildNodes)
                                    {
                                        objTag.ProductPartNumbers.Add(AXmlDB.GetStringAttribute(objProductNode, "partNumber"));
                                    }
                                }
                            }

                            lstTags.Add(objTag);
                            // Stops at the first match so each tag is added at most once for this
                            // product.
                            break;
                        }
                    }
                }
            );
        }

        /// <summary>
        /// Appends one tag per node of the tags DB.
        /// </summary>
        public void LoadAllTags(IList<IEDITABLE_PRODUCT_TAG> lstTags, ILIBRARY objLibrary)
        {
            var objManager = GetLibraryDB(objLibrary);

            var objTagsDB = objManager.TagsDB;
            objTagsDB.ExecuteOnAllNodes(
                (objNode, lstParentReaders) =>
                {
                    lstTags.Add(GetTagFromNode(objLibrary, objNode));
                }
            );
        }

        /// <summary>
        /// Appends the tags whose "name" attribute matches the regex built by
        /// GetSearchTermFormatted from sTagName.
        /// </summary>
        public void SearchTags(IList<IEDITABLE_PRODUCT_TAG> lstTags, ILIBRARY objLibrary, string sTagName)
        {
            var objManager = GetLibraryDB(objLibrary);
            // The filter arrays are paired by position: attribute "name" is tested against the
            // single regex.
            string[] sAttributesFilter = { "name" };
            var reAttValueFilter = new Regex(GetSearchTermFormatted(sTagName));
            Regex[] reAttValuesFilter = { reAttValueFilter };

            var objTagsDB = objManager.TagsDB;
            objTagsDB.ExecuteOnAllNodes(
                sAttributesFilter, reAttValuesFilter,
                (objNode, lstParentReaders) =>
                {
                    lstTags.Add(GetTagFromNode(objLibrary, objNode));
                }
            );
        }

        /// <summary>
        /// Empties every cache kept here; as in ResetLibraryCache, only the DB map is cleared under
        /// the lock.
        /// </summary>
        public void ResetCache()
        {
            _mapAuthorsCache.Clear();
            _mapLibrariesCache.Clear();
            lock (_objLocker)
            {
                _mapDBByLibraryNumber.Clear();
            }
            _mapFamiliesCache.Clear();
            _mapLibraryResourcesCache.Clear();

            // Also drops AXmlDB's cached files for all libraries.
            AXmlDB.ClearAllCache();
        }

        /// <summary>
        /// Treats each subfolder of the library's resources root as a resource and appends those
        /// for which GetLibraryResource returns a value.
        /// </summary>
        public void LoadAllLibraryResources(IList<IEDITABLE_LIBRARY_RESOURCE> lstLibraryResources, ILIBRARY objLibrary)
        {
            var sLibraryResourcesRootFolderPath = GetLibraryResourcesRootFolder(objLibrary);
            foreach (var objDirectory in ZlpIOHelper.GetDirectories(sLibraryResourcesRootFolderPath))
            {
                var objLibraryResource = GetLibraryResource(objLibrary, objDirectory);
                if (objLibraryResource != null)
                {
                    lstLibraryResources.Add(objLibraryResource);
                }
            }
        }

        /// <summary>
        /// Delegates to DoGetLibraryResource.
        /// </summary>
        public IEDITABLE_LIBRARY_RESOURCE GetLibraryResource(ILIBRARY objLibrary, ZlpDirectoryInfo objLibraryResourceFolder)
        {
            return DoGetLibraryResource(objLibrary, objLibraryResourceFolder);
        }

        /// <summary>
        /// Appends a resource's products, served from the resource cache when it already holds
        /// products, otherwise read from the resource's products folder and stored in the cache.
        /// </summary>
        public void LoadLibraryResourceProducts(IList<IEDITABLE_LIBRARY_RESOURCE_PRODUCT> lstLibraryResourceProducts, IEDITABLE_LIBRARY_RESOURCE objLibraryResource)
        {
            // Key format author_library_resource, for example "A1_L7_R3".
            var sCacheKey = string.Format("{0}_{1}_{2}", objLibraryResource.Library.Author.Number, objLibraryResource.Library.Number, objLibraryResource.Number);

            XMLLibraryResource objXmlLibraryResource = null;

            //-Verifies cache
            if (_mapLibraryResourcesCache.Contains(sCacheKey))
            {
                objXmlLibraryResource = _mapLibraryResourcesCache.GetItem(sCacheKey) as XMLLibraryResource;
                // A cached resource with no products is not served from the cache; the code goes
                // on to re-read the folder into that same cached object.
                if (objXmlLibraryResource != null && objXmlLibraryResource.ResourceProducts.Count > 0)
                {
                    objXmlLibraryResource.ResourceProducts.ForEach((objResourceItem) => lstLibraryResourceProducts.Add(objResourceItem));
                    return;
                }
            }

            //-It was not found on the cache, so re-reads it
            if (objXmlLibraryResource == null)
            {
                objXmlLibraryResource = new XMLLibraryResource(objLibraryResource.Library, objLibraryResource.IsLocal);
                objXmlLibraryResource.Title = objLibraryResource.Title;
                objXmlLibraryResource.Number = objLibraryResource.Number;
                _mapLibraryResourcesCache.Update(sCacheKey, objXmlLibraryResource);
            }
            

            var sLibraryResourceFolder = GetLibraryResourceFolder(objLibraryResource);
            sLibraryResourceFolder = ZlpPathHelper.Combine(sLibraryResourceFolder, CONST_S_LIBRARY_RESOURCES_PRODUCTS_FOLDER);
            // Without a products folder nothing is added and the cached resource stays empty, so
            // the next call reads the folder again.
            if (!ZlpIOHelper.DirectoryExists(sLibraryResourceFolder)) { return; }

            // Products are split across files in the folder named by
            // CONST_S_PRODUCTS_FILENAME_FORMAT, with "products" root elements holding "product"
            // elements keyed by "pn".
            var objResourceProductsDB = new SplittedSingleDepthXmlDB(sLibraryResourceFolder, CONST_S_PRODUCTS_FILENAME_FORMAT, 2, "products", "product", "pn");

            objResourceProductsDB.ExecuteOnAllNodes(
                (objNode, lstParentReaders) =>
                {
                    var sPartNumber = AXmlDB.GetStringAttribute(objNode, "pn");
                    var sDescription = AXmlDB.GetStringAttribute(objNode, CONST_S_ATT_DESCRIPTION);
                    // Each product records its part number and description and refers back to the
                    // cached resource object.
                    var objLibraryResourceProduct = new XMLLibraryResourceProduct(objXmlLibraryResource, sPartNumber, sDescription);
                    lstLibraryResourceProducts.Add(objLibraryResourceProduct);
                }
            );

            // Copies the caller's whole list into the cache, so items already in that list before
            // the call are cached as well.
            objXmlLibraryResource.ResourceProducts.AddRange(lstLibraryResourceProducts);
        }

        #endregion methods
    }
}
