/*
 * Reads and writes the XML store behind author, library and product data at the current location.
 * It parses texture layers, product tags, library resources and extended properties from XML nodes
 * and files, and it builds the file paths for each of them. Extended properties load in a chain: a
 * product's values need its library's definitions for the product's category, and the library step
 * first loads the author's definitions when the author has none. Library resources and libraries
 * are served from caches keyed by number strings, and removing a library resets its cache entry.
 * UpdateProductGraphicsInfo rewrites the graphics size and date attributes on the product nodes
 * and commits them, using the backup flag set by DoEnableBackup and DoDisableBackup.
 * GetUnusedGraphicFiles compares the graphics folder with the files that the loaded products
 * reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.IO;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Requirements;
using PELRIMEX.Core.Services;
using PELRIMEX.Requirements;
using PELRIMEX.Core.Utils.IOLongPaths;
using PELRIMEX.Core.DAO;

namespace PELRIMEX.Core.DAO.XmlDAO
{
    public partial class XmlDAOLibrary : AXMLLocationAwareDAO, ILibraryDAO,
                                 R_RALMETEC2013_0010, R_RALMETEC2013_0011, R_RALMETEC2013_0035, R_RALMETEC2013_0038,
                                 R0014
    {
        #region INNER TRANSVERSAL CLASSES

        #endregion

        #region EVENTS

        #endregion

        #region PROPERTIES

        #endregion

        #region CONSTRUCTORS

        #endregion

        #region METHODS

        #region PRIVATE METHODS

        /// <summary>
        /// Reads the last-modification date attribute of a product node, passing
        /// XmlProduct.CONST_DT_DEFAULT_DATE as the fallback value for the optional attribute.
        /// </summary>
        private static DateTime DoGetProductModificationDateFromNode(XmlNode objNode)
        {
            return AXmlDB.GetOptionalDateTimeAttribute(objNode, CONST_S_ATT_LAST_MODIFICATION_DATE, XmlProduct.CONST_DT_DEFAULT_DATE);
        }

        /// <summary>
        /// Fills a texture layer from its node. The number attribute is read as required, and
        /// rotation falls back to 0. A texture is attached only when a texture number is present,
        /// as an XmlHollowTexture built from the layer's author, that number and the _evGetTexture
        /// delegate.
        /// </summary>
        private void DoLoadLayerAttributes(XmlTextureLayer objLayer, XmlNode objNode)
        {
            objLayer.LayerNumber = AXmlDB.GetStringAttribute(objNode, CONST_S_ATT_NUMBER);
            objLayer.Rotation = AXmlDB.GetOptionalDoubleAttribute(objNode, CONST_S_ATT_ROTATION, 0);
            string sTextureNumber = AXmlDB.GetOptionalStringAttribute(objNode, CONST_S_ATT_TEXTURE_NUMBER, string.Empty);
            // A missing or empty texture-number attribute leaves the layer's Texture as it was.
            if (sTextureNumber.Length > 0)
                objLayer.Texture = new XmlHollowTexture(objLayer.Author, sTextureNumber, _evGetTexture);
        }

        /// <summary>
        /// Writes a layer back to its node with the same attributes that DoLoadLayerAttributes
        /// reads, so that saving and then reloading gives the same layer values.
        /// </summary>
        private void DoSetLayerAttributes(XmlNode objNode, ITEXTURE_LAYER objLayer)
        {
            AXmlDB.SetStringAttribute(objNode, CONST_S_ATT_NUMBER, objLayer.LayerNumber);
            AXmlDB.SetDoubleAttribute(objNode, CONST_S_ATT_ROTATION, objLayer.Rotation);
            // With no texture, any texture-number attribute left from an earlier save is removed.
            // Otherwise DoLoadLayerAttributes would rebuild a texture from the old number on the
            // next load.
            if (objLayer.Texture != null)
                AXmlDB.SetStringAttribute(objNode, CONST_S_ATT_TEXTURE_NUMBER, objLayer.Texture.Number);
            else if (objNode.Attributes[CONST_S_ATT_TEXTURE_NUMBER] != null)
                objNode.Attributes.RemoveNamedItem(CONST_S_ATT_TEXTURE_NUMBER);
        }

        /// <summary>
        /// Builds a tag from its "name" attribute. It then collects the partNumber attribute of
        /// every child of every "products" child element and ignores all other child elements. If
        /// several "products" elements are present, all of them add to the same list.
        /// </summary>
        private IEDITABLE_PRODUCT_TAG GetTagFromNode(ILIBRARY objLibrary, XmlNode objTagNode)
        {
            string sTag = AXmlDB.GetStringAttribute(objTagNode, "name");
            XmlProductTag objTag = new XmlProductTag(objLibrary, sTag);
            foreach (XmlNode objSubNode in objTagNode.ChildNodes)
            {
                if ("products".Equals(objSubNode.Name))
                {
                    foreach (XmlNode objProdNode in objSubNode.ChildNodes)
                    {
                        objTag.ProductPartNumbers.Add(AXmlDB.GetStringAttribute(objProdNode, "partNumber"));
                    }
                }
            }
            return objTag;
        }

        private string GetSearchTermFormatted(string sSearch)
        {
            // The search text is lower-cased and split on spaces into a wildcard pattern. For
            // example, "Red  Door" becomes ".*red.*door.*", so the words must appear in that order
            // with anything between them. Words are escaped, so "c++" matches itself. A blank
            // search gives ".*".
            string[] sSearchSplit = sSearch.ToLower().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            StringBuilder builder = new StringBuilder(".*");
            foreach (var item in sSearchSplit)
            {
                builder.Append(Regex.Escape(item) + ".*");
            }
            return builder.ToString();
        }

        /// <summary>
        /// Returns the resource for a library folder, using a cache key of author number, library
        /// number and folder name joined by underscores, for example "A1_L7_Res". Only successful
        /// loads are stored in the cache. A folder with no resource file, or a file that fails to
        /// load, returns null and is looked up again on the next call.
        /// </summary>
        private IEDITABLE_LIBRARY_RESOURCE DoGetLibraryResource(ILIBRARY objLibrary, ZlpDirectoryInfo objResourceFolder)
        {
            string sKey = string.Format("{0}_{1}_{2}", objLibrary.Author.Number, objLibrary.Number, objResourceFolder.Name);
            if (_mapLibraryResourcesCache.Contains(sKey))
                return _mapLibraryResourcesCache.GetItem(sKey);

            // An empty result means the folder holds no resource XML file, so there is nothing to
            // load or cache.
            string sLibraryResourceXMLFile = GetLibraryResourceXMLFile(objResourceFolder.FullName);
            if (string.IsNullOrEmpty(sLibraryResourceXMLFile))
                return null;

            XMLLibraryResource objLibraryResource = DoGetLibraryResourceFromFile(objLibrary, sLibraryResourceXMLFile);
            if (objLibraryResource == null)
                return null;

            _mapLibraryResourcesCache.Update(sKey, objLibraryResource);
            return objLibraryResource;
        }

        /// <summary>
        /// Loads a resource file and reads only the first element with the resource root tag; a
        /// file without that element gives null. The resource is marked local when the file path
        /// ends with the local-file indicator constant.
        /// </summary>
        private XMLLibraryResource DoGetLibraryResourceFromFile(ILIBRARY objLibrary, string sLibraryResourceFile)
        {
            XmlDocument objXMLDoc = new XmlDocument();
            try
            {
                objXMLDoc.Load(sLibraryResourceFile);

                XmlNodeList objNodes = objXMLDoc.GetElementsByTagName(CONST_S_ROOT_TAG_LIBRARY_RESOURCE);
                if (objNodes.Count == 0)
                    return null;

                XmlNode objNode = objNodes[0];
                // Number and Title are read from attributes of that first root element.
                XMLLibraryResource objLibraryResource = new XMLLibraryResource(objLibrary, sLibraryResourceFile.EndsWith(CONST_S_LIBRARY_RESOURCES_LOCAL_FILE_INDICATOR))
                {
                    Number = AXmlDB.GetStringAttribute(objNode, CONST_S_ATT_NUMBER),
                    Title = AXmlDB.GetStringAttribute(objNode, CONST_S_ATT_TITLE)
                };

                return objLibraryResource;
            }
            catch (Exception ex)
            {
                ServiceLoggerAncestor.TryLogMessage(String.Format("*** ERROR trying to load the library resource from  the file ({0}) - library {1} ({2}). See details below.", sLibraryResourceFile, objLibrary.Name, objLibrary.Number));
                ServiceLoggerAncestor.TryLogError(ex);
            }
            return null;
        }

        /// <summary>
        /// Adds the author's definitions for one category from the author's "Extended" folder, and
        /// does nothing if that file is absent. Every child of the first root element becomes a
        /// definition unless it has no identifier. A failure part way through is logged and
        /// swallowed, so the definitions added before the exception stay on the author.
        /// </summary>
        private void DoReadExtendedPropertiesManager(IEDITABLE_AUTHOR objAuthor, Category objCategory)
        {
            string sExtendedPropertyFilename = GetExtendedPropertyFilename(objAuthor, objCategory);
            if (!ZlpIOHelper.FileExists(sExtendedPropertyFilename))
                return;

            XmlDocument objXMLDoc = new XmlDocument();
            try
            {
                objXMLDoc.Load(sExtendedPropertyFilename);

                XmlNodeList objNodes = objXMLDoc.GetElementsByTagName(CONST_S_EXTENDED_PROPERTIES_ROOT_TAG);
                if (objNodes.Count == 0)
                    return;

                XmlNode objRootNode = objNodes[0];
                foreach (XmlNode objNode in objRootNode.ChildNodes)
                {
                    XMLExtendedProperty objExtendedProperty = DoGetAuthorExtendedPropertyFromReader(objCategory, objNode);
                    if (objExtendedProperty != null)
                        objAuthor.ExtendedProperties.AddExtendedProperty(objExtendedProperty);
                }

            }
            catch (Exception ex)
            {
                ServiceLoggerAncestor.TryLogMessage(String.Format("*** ERROR trying to load the author extended properties from  the file ({0}) - author {1} ({2}). See details below.", sExtendedPropertyFilename, objAuthor.Name, objAuthor.Number));
                ServiceLoggerAncestor.TryLogError(ex);
            }
        }

        /// <summary>
        /// Loads library definitions for a category in a fixed order. The author's definitions are
        /// loaded first when needed, then ReloadExtendedPropertiesFromAuthor runs, and only after
        /// that is the library's own file read. As a result, the library-specific definitions are
        /// added on top of the state set up from the author.
        /// </summary>
        private void DoReadExtendedPropertiesManager(IEDITABLE_LIBRARY objLibrary, Category objCategory)
        {
            // The check is on the author as a whole, not per category: once the author holds any
            // extended property, no author file is read here for further categories.
            if (!objLibrary.Author.ExtendedProperties.HasExtendedProperties)
                DoReadExtendedPropertiesManager(objLibrary.Author, objCategory);

            objLibrary.ExtendedProperties.ReloadExtendedPropertiesFromAuthor();

            // An absent library file is not an error; the library keeps whatever came from the
            // author.
            string sExtendedPropertyFilename = GetExtendedPropertyFilename(objLibrary, objCategory);
            if (!ZlpIOHelper.FileExists(sExtendedPropertyFilename))
                return;

            XmlDocument objXMLDoc = new XmlDocument();
            try
            {
                objXMLDoc.Load(sExtendedPropertyFilename);

                XmlNodeList objNodes = objXMLDoc.GetElementsByTagName(CONST_S_EXTENDED_PROPERTIES_ROOT_TAG);
                if (objNodes.Count == 0)
                    return;

                XmlNode objRootNode = objNodes[0];
                foreach (XmlNode objNode in objRootNode.ChildNodes)
                {
                    XMLLibraryExtendedProperty objExtendedProperty = DoGetLibraryExtendedPropertyFromReader(objCategory, objNode);
                    if (objExtendedProperty != null)
                        objLibrary.ExtendedProperties.AddExtendedProperty(objExtendedProperty);
                }

            }
            catch (Exception ex)
            {
                ServiceLoggerAncestor.TryLogMessage(String.Format("*** ERROR trying to load the library extended properties from  the file ({0}) - library {1} ({2}). See details below.", sExtendedPropertyFilename, objLibrary.Name, objLibrary.Number));
                ServiceLoggerAncestor.TryLogError(ex);
            }
        }

        /// <summary>
        /// Author definition file for a category is the sanitized "{Identifier}.xml" inside the
        /// author's "Extended" folder, for example identifier "Door:Panel" gives "Door_Panel.xml"
        /// on Windows.
        /// </summary>
        protected string GetExtendedPropertyFilename(IAUTHOR objAuthor, Category objCategory)
        {
            string sComputedFolderPath = ServiceManager.GetCurrentLocationAuthorFolderPath(objAuthor, "Extended");
            string sFilename = Sanitize(String.Format("{0}.xml", objCategory.Identifier));
            string sExtendedPropertyFilename = ZlpPathHelper.Combine(sComputedFolderPath, sFilename);
            return sExtendedPropertyFilename;
        }

        /// <summary>
        /// Library definition file for a category sits under the library common path in
        /// Extended\Properties, which is the same folder that holds the product value files read by
        /// DoReadExtendedPropertiesManager(IEDITABLE_PRODUCT).
        /// </summary>
        protected string GetExtendedPropertyFilename(ILIBRARY objLibrary, Category objCategory)
        {
            string sComputedFolderPath = ZlpPathHelper.Combine(ServiceManager.GetCurrentLocationLibraryCommonPath(objLibrary), Path.Combine("Extended", "Properties"));
            string sFilename = Sanitize(String.Format("{0}.xml", objCategory.Identifier));
            string sExtendedPropertyFilename = ZlpPathHelper.Combine(sComputedFolderPath, sFilename);
            return sExtendedPropertyFilename;
        }
        /// <summary>
        /// Replaces each character that Path.GetInvalidFileNameChars reports with '_', one for one,
        /// so the length stays the same. A null or empty input returns null. For the two filename
        /// callers this never happens, because the formatted name always ends in ".xml".
        /// </summary>
        private string Sanitize(string sInput)
        {
            if (string.IsNullOrEmpty(sInput))
                return null;

            char[] invalidFileChars = Path.GetInvalidFileNameChars();
            StringBuilder builder = new StringBuilder();
            foreach (var item in sInput)
            {
                if (Array.IndexOf(invalidFileChars, item) >= 0)
                    builder.Append('_');
                else
                    builder.Append(item);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Turns one definition node into an author property; a node without an identifier yields
        /// null and its caller skips it. Type is a direct cast of the integer attribute, so a
        /// number with no named enum member is kept as is, and in DoReadExtendedProperties such a
        /// type matches no switch case and falls back to DefaultValue.
        /// </summary>
        private XMLExtendedProperty DoGetAuthorExtendedPropertyFromReader(Category objCategory, XmlNode objNode)
        {
            string sIdentifier = AXmlDB.GetStringAttribute(objNode, CONST_S_ATT_IDENTIFIER);
            if (string.IsNullOrEmpty(sIdentifier))
                return null;

            XMLExtendedProperty objExtendedProperty = new XMLExtendedProperty(objCategory, sIdentifier);
            objExtendedProperty.Type = (ExtendedPropertyType)AXmlDB.GetIntegerAttribute(objNode, CONST_S_ATT_TYPE);

            // List values are taken from ValueList/ListItem children in document order, each from
            // its Value attribute.
            XmlNodeList objListItems = objNode.SelectNodes("./ValueList/ListItem");
            foreach (XmlNode objListItemNode in objListItems)
            {
                string sListItemValue = AXmlDB.GetStringAttribute(objListItemNode, "Value");
                objExtendedProperty.AddListValue(sListItemValue);
            }

            objExtendedProperty.MinLength = AXmlDB.GetDoubleAttribute(objNode, CONST_S_ATT_MINLENGTH);
            objExtendedProperty.MaxLength = AXmlDB.GetDoubleAttribute(objNode, CONST_S_ATT_MAXLENGTH);
            objExtendedProperty.Format = AXmlDB.GetStringAttribute(objNode, CONST_S_ATT_FORMAT);
            objExtendedProperty.DefaultValue = AXmlDB.GetStringAttribute(objNode, CONST_S_ATT_DEFAULT_VALUE);

            return objExtendedProperty;
        }

        /// <summary>
        /// Reads the same node layout as DoGetAuthorExtendedPropertyFromReader but produces the
        /// library-specific property type that library managers store.
        /// </summary>
        private XMLLibraryExtendedProperty DoGetLibraryExtendedPropertyFromReader(Category objCategory, XmlNode objNode)
        {
            string sIdentifier = AXmlDB.GetStringAttribute(objNode, CONST_S_ATT_IDENTIFIER);
            if (string.IsNullOrEmpty(sIdentifier))
                return null;

            XMLLibraryExtendedProperty objExtendedProperty = new XMLLibraryExtendedProperty(objCategory, sIdentifier);
            objExtendedProperty.Type = (ExtendedPropertyType)AXmlDB.GetIntegerAttribute(objNode, CONST_S_ATT_TYPE);

            XmlNodeList objListItems = objNode.SelectNodes("./ValueList/ListItem");
            foreach (XmlNode objListItemNode in objListItems)
            {
                string sListItemValue = AXmlDB.GetStringAttribute(objListItemNode, "Value");
                objExtendedProperty.AddListValue(sListItemValue);
            }

            objExtendedProperty.MinLength = AXmlDB.GetDoubleAttribute(objNode, CONST_S_ATT_MINLENGTH);
            objExtendedProperty.MaxLength = AXmlDB.GetDoubleAttribute(objNode, CONST_S_ATT_MAXLENGTH);
            objExtendedProperty.Format = AXmlDB.GetStringAttribute(objNode, CONST_S_ATT_FORMAT);
            objExtendedProperty.DefaultValue = AXmlDB.GetStringAttribute(objNode, CONST_S_ATT_DEFAULT_VALUE);

            return objExtendedProperty;
        }

        /// <summary>
        /// Loads a product's extended property values from split XML files in the library's
        /// Extended\Properties folder, looked up by the product's part number through the "pn" key
        /// attribute.
        /// </summary>
        private void DoReadExtendedPropertiesManager(IEDITABLE_PRODUCT objProduct)
        {
            string sComputedFolderPath = ZlpPathHelper.Combine(ServiceManager.GetCurrentLocationLibraryCommonPath(objProduct.Library), Path.Combine("Extended", "Properties"));
            SplittedSingleDepthXmlDB objSplitDB = new SplittedSingleDepthXmlDB(sComputedFolderPath, CONST_S_PRODUCTS_EP_FILENAME_FORMAT, 2, CONST_S_ROOT_TAG_PRODUCT_EP, CONST_S_TAG_PRODUCT_EP, "pn");
            // A null node means the product has no saved values yet, which is handled after the
            // definitions are ensured.
            XmlNode objNode = objSplitDB.GetNode(objProduct.PartNumber);

            // we need to preload the "Descriptors"
            if (objProduct.Library.ExtendedProperties[objProduct.CategoryType] == null)
                DoReadExtendedPropertiesManager(objProduct.Library as IEDITABLE_LIBRARY, objProduct.CategoryType);

            // The definition preload above runs before either branch, because both
            // CreateDefaultExtendedProperties and DoReadExtendedProperties return without doing
            // anything when the library has no definitions for the category.
            if (objNode == null)
            {
                CreateDefaultExtendedProperties(objProduct);
                return;
            }

            DoReadExtendedProperties(objProduct, objNode);
        }

        /// <summary>
        /// Gives the product one fresh value object for every library definition of its category
        /// and replaces any value already stored under that definition.
        /// </summary>
        private void CreateDefaultExtendedProperties(IEDITABLE_PRODUCT objProduct)
        {
            // When the category has no definitions, the product's values are left untouched.
            if (objProduct.Library.ExtendedProperties[objProduct.CategoryType] == null)
                return;
            XMLExtendedPropertyValue objEPValue;
            foreach (var objEP in objProduct.Library.ExtendedProperties[objProduct.CategoryType])
            {
                objEPValue = new XMLExtendedPropertyValue(objEP);
                objProduct.ExtendedProperties[objEP] = objEPValue;
            }

        }

        /// <summary>
        /// Applies saved values to a product. Each child node is matched to a library definition by
        /// identifier, and child nodes with unknown identifiers are ignored. The value is parsed by
        /// the definition's type; for example, an Integer definition with Value="12" stores the int
        /// 12. List values are kept as the raw string.
        /// </summary>
        private void DoReadExtendedProperties(IEDITABLE_PRODUCT objProduct, System.Xml.XmlNode objNode)
        {
            IEDITABLE_LIBRARY objLibrary = objProduct.Library as IEDITABLE_LIBRARY;
            if (objLibrary.ExtendedProperties[objProduct.CategoryType] == null)
                return;

            foreach (XmlNode objChildNode in objNode.ChildNodes)
            {
                string sIdentifier = AXmlDB.GetStringAttribute(objChildNode, CONST_S_ATT_IDENTIFIER);
                IEDITABLE_EXTENDED_PROPERTY objEP = objLibrary.ExtendedProperties.GetExtendedProperty(objProduct.CategoryType, sIdentifier);

                if (objEP != null)
                {
                    // DefaultValue is kept only when the type matches none of the cases below;
                    // every listed type replaces it with the parsed attribute.
                    object objValue = objEP.DefaultValue;
                    switch (objEP.Type)
                    {
                        case ExtendedPropertyType.Text:
                            objValue = AXmlDB.GetStringAttribute(objChildNode, "Value");
                            break;
                        case ExtendedPropertyType.Integer:
                            objValue = AXmlDB.GetIntegerAttribute(objChildNode, "Value");
                            break;
                        case ExtendedPropertyType.List:
                            objValue = AXmlDB.GetStringAttribute(objChildNode, "Value");
                            break;
                        case ExtendedPropertyType.Float:
                            objValue = AXmlDB.GetDoubleAttribute(objChildNode, "Value");
                            break;
                        case ExtendedPropertyType.Date:
                            objValue = AXmlDB.GetDatetimeAttribute(objChildNode, "Value");
                            break;
                        case ExtendedPropertyType.Boolean:
                            objValue = AXmlDB.GetBooleanAttribute(objChildNode, "Value");
                            break;
                    }

                    // A new value object replaces whatever the product held for this definition,
                    // so a repeated identifier in the file leaves the last one.
                    XMLExtendedPropertyValue objEPValue = new XMLExtendedPropertyValue(objEP);
                    objEPValue.Value = objValue;
                    objProduct.ExtendedProperties[objEP] = objEPValue;
                }
            }

            // Check if any extended property is missing and fill the default
            foreach (IEDITABLE_LIBRARY_EXTENDED_PROPERTY objExtendedProperty in objLibrary.ExtendedProperties[objProduct.CategoryType])
            {
                // Check if there is already a Extended Property Value with the identifier of the current property
                if (!objProduct.ExtendedProperties.Values.Any(objItem => objItem.ExtendedProperty.Identifier.Equals(objExtendedProperty.Identifier)))
                {
                    // The identifier check above is a case-sensitive string comparison over every
                    // value the product holds, including those just set from the file.
                    XMLExtendedPropertyValue objEPValue = new XMLExtendedPropertyValue(objExtendedProperty);
                    objProduct.ExtendedProperties[objExtendedProperty] = objEPValue;
                }
            }
        }

        /// <summary>
        /// Typicals live in a "Typicals" folder under the library common path.
        /// </summary>
        private string GetTypicalsBasePath(ILIBRARY objLibrary)
        {
            return ZlpPathHelper.Combine(ServiceManager.GetCurrentLocationLibraryCommonPath(objLibrary),
                                        "Typicals");
        }

        /// <summary>
        /// The format receives the number as {0}, for example format "T_{0}.xml" with number "12"
        /// gives Typicals\T_12.xml.
        /// </summary>
        private string FormatTypicalsFilePath(ILIBRARY objLibrary, string sNumber, string sFilenameFormat)
        {
            string sTypicalsPath = GetTypicalsBasePath(objLibrary);
            string sTypicalFolderPath = Path.Combine(sTypicalsPath, string.Format(sFilenameFormat, sNumber));
            return sTypicalFolderPath;
        }

        /// <summary>
        /// Deletes, with all its contents, the folder that holds the author's location file; if
        /// that folder does not exist, nothing happens.
        /// </summary>
        private void DoRemoveAuthor(IAUTHOR objAuthor)
        {
            string sAuthorFolder = Path.GetDirectoryName(GetAuthorLocationFile(objAuthor));
            if (Directory.Exists(sAuthorFolder))
                Directory.Delete(sAuthorFolder, true);       
        }
        #endregion

        #region PROTECTED METHODS

        /// <summary>
        /// The backup flag is passed to Commit by UpdateProductGraphicsInfo and decides whether
        /// that write keeps a backup.
        /// </summary>
        protected void DoEnableBackup()
        {
            _bBackup = true;
        }

        protected void DoDisableBackup()
        {
            _bBackup = false;
        }

        protected bool DoIsBackupEnabled()
        {
            return _bBackup;
        }

        #endregion

        #region PUBLIC METHODS

        /// Update the information of the graphics files reading it from the products files
        public int UpdateProductGraphicsInfo(ILIBRARY objLibrary)
        {
            // Counts only referenced files found on disk, including the Text and CSV files nested
            // under RFA.
            int iTotal = 0;
            string sLibraryGraphicsPath = ServiceManager.GetCurrentLocationLibraryGraphicsPath(objLibrary);

            LibraryDBManager objLibraryDBManager = GetLibraryDB(objLibrary);
            SplittedSingleDepthXmlDB objProductDB = objLibraryDBManager.ProductsDB;

            // The delegate runs once for every product node. It edits the node's attributes in
            // memory, and nothing is written until Commit runs after the traversal.
            objProductDB.ExecuteOnAllNodes(delegate(XmlNode objNode, IList<XmlReader> lstParentReaders)
            {
                // The part number is used only in the warning messages below.
                string sPN = objNode.Attributes["pn"].Value.ToString();

                // Each graphics element stores its file path relative to the library graphics
                // folder. The size is written in bytes and moddate is LastWriteTime formatted with
                // the current culture's default date format, in local time.
                XmlNode objNodeAux = objNode.SelectSingleNode("DWG2D");
                if (objNodeAux != null)
                {
                    string sFilePath = Path.Combine(sLibraryGraphicsPath, objNodeAux.Attributes["file"].Value);
                    // A file counts only if the combined path exists on disk. Otherwise the else
                    // branch writes size "0" and the date "9999/12/31 23:59:59" and logs a warning.
                    if (File.Exists(sFilePath))
                    {
                        FileInfo objFileInfo = new FileInfo(sFilePath);

                        objNodeAux.Attributes["size"].Value = objFileInfo.Length.ToString();
                        objNodeAux.Attributes["moddate"].Value = objFileInfo.LastWriteTime.ToString();

                        iTotal++;
                    }
                    else
                    {
                        objNodeAux.Attributes["size"].Value = "0";
                        objNodeAux.Attributes["moddate"].Value = "9999/12/31 23:59:59";

                        ConsoleManagerClass.WriteLineWarning(string.Format("// The graphics file {0} for product {1} does not exist or its location is wrong", sFilePath, sPN));
                    }
                }

                // The 3D drawing is handled the same way as the 2D drawing.
                objNodeAux = objNode.SelectSingleNode("DWG3D");
                if (objNodeAux != null)
                {
                    string sFilePath = Path.Combine(sLibraryGraphicsPath, objNodeAux.Attributes["file"].Value);
                    if (File.Exists(sFilePath))
                    {
                        FileInfo objFileInfo = new FileInfo(sFilePath);

                        objNodeAux.Attributes["size"].Value = objFileInfo.Length.ToString();
                        objNodeAux.Attributes["moddate"].Value = objFileInfo.LastWriteTime.ToString();

                        iTotal++;
                    }
                    else
                    {
                        objNodeAux.Attributes["size"].Value = "0";
                        objNodeAux.Attributes["moddate"].Value = "9999/12/31 23:59:59";

                        ConsoleManagerClass.WriteLineWarning(string.Format("// The graphics file {0} for product {1} does not exist or its location is wrong", sFilePath, sPN));
                    }
                }

                // The 2D SKPT element is handled the same way.
                objNodeAux = objNode.SelectSingleNode("SKPT2D");
                if (objNodeAux != null)
                {
                    string sFilePath = Path.Combine(sLibraryGraphicsPath, objNodeAux.Attributes["file"].Value);
                    if (File.Exists(sFilePath))
                    {
                        FileInfo objFileInfo = new FileInfo(sFilePath);

                        objNodeAux.Attributes["size"].Value = objFileInfo.Length.ToString();
                        objNodeAux.Attributes["moddate"].Value = objFileInfo.LastWriteTime.ToString();

                        iTotal++;
                    }
                    else
                    {
                        objNodeAux.Attributes["size"].Value = "0";
                        objNodeAux.Attributes["moddate"].Value = "9999/12/31 23:59:59";

                        ConsoleManagerClass.WriteLineWarning(string.Format("// The graphics file {0} for product {1} does not exist or its location is wrong", sFilePath, sPN));
                    }
                }

                // The 3D SKPT element is handled the same way.
                objNodeAux = objNode.SelectSingleNode("SKPT3D");
                if (objNodeAux != null)
                {
                    string sFilePath = Path.Combine(sLibraryGraphicsPath, objNodeAux.Attributes["file"].Value);
                    if (File.Exists(sFilePath))
                    {
                        FileInfo objFileInfo = new FileInfo(sFilePath);

                        objNodeAux.Attributes["size"].Value = objFileInfo.Length.ToString();
                        objNodeAux.Attributes["moddate"].Value = objFileInfo.LastWriteTime.ToString();

                        iTotal++;
                    }
                    else
                    {
                        objNodeAux.Attributes["size"].Value = "0";
                        objNodeAux.Attributes["moddate"].Value = "9999/12/31 23:59:59";

                        ConsoleManagerClass.WriteLineWarning(string.Format("// The graphics file {0} for product {1} does not exist or its location is wrong", sFilePath, sPN));
                    }
                }

                // The Text and CSV children of RFA are examined only when the RFA file exists;
                // when it is missing, they keep their previous size and moddate.
                objNodeAux = objNode.SelectSingleNode("RFA");
                if (objNodeAux != null)
                {
                    // Validating the RFA
                    string sFilePathRFA = Path.Combine(sLibraryGraphicsPath, objNodeAux.Attributes["file"].Value);
                    if (File.Exists(sFilePathRFA))
                    {
                        FileInfo objFileInfo = new FileInfo(sFilePathRFA);
                        objNodeAux.Attributes["size"].Value = objFileInfo.Length.ToString();
                        objNodeAux.Attributes["moddate"].Value = objFileInfo.LastWriteTime.ToString();
                        iTotal++;

                        // Validating the Text
                        XmlNode objTextNode = objNodeAux.SelectSingleNode("Text");
                        if (objTextNode != null)
                        {
                            string sFilePath = Path.Combine(sLibraryGraphicsPath, objTextNode.Attributes["file"].Value);
                            if (File.Exists(sFilePath))
                            {
                                FileInfo objTextFileInfo = new FileInfo(sFilePath);

                                objTextNode.Attributes["size"].Value = objTextFileInfo.Length.ToString();
                                objTextNode.Attributes["moddate"].Value = objTextFileInfo.LastWriteTime.ToString();

                                iTotal++;
                            }
                            else
                            {
                                objTextNode.Attributes["size"].Value = "0";
                                objTextNode.Attributes["moddate"].Value = "9999/12/31 23:59:59";

                                ConsoleManagerClass.WriteLineWarning(string.Format("// The graphics file {0} for product {1} does not exist or its location is wrong", sFilePath, sPN));
                            }
                        }

                        // Validating the CSV
                        XmlNode objCSVNode = objNodeAux.SelectSingleNode("CSV");
                        if (objCSVNode != null)
                        {
                            string sFilePath = Path.Combine(sLibraryGraphicsPath, objCSVNode.Attributes["file"].Value);
                            if (File.Exists(sFilePath))
                            {
                                FileInfo objCSVFileInfo = new FileInfo(sFilePath);

                                objCSVNode.Attributes["size"].Value = objCSVFileInfo.Length.ToString();
                                objCSVNode.Attributes["moddate"].Value = objCSVFileInfo.LastWriteTime.ToString();

                                iTotal++;
                            }
                            else
                            {
                                objCSVNode.Attributes["size"].Value = "0";
                                objCSVNode.Attributes["moddate"].Value = "9999/12/31 23:59:59";

                                ConsoleManagerClass.WriteLineWarning(string.Format("// The graphics file {0} for product {1} does not exist or its location is wrong", sFilePath, sPN));
                            }
                        }
                    }
                    else
                    {
                        objNodeAux.Attributes["size"].Value = "0";
                        objNodeAux.Attributes["moddate"].Value = "9999/12/31 23:59:59";

                        ConsoleManagerClass.WriteLineWarning(string.Format("// The graphics file {0} for product {1} does not exist or its location is wrong", sFilePathRFA, sPN));
                    }
                }

                // The RVT element is handled the same way as the drawings.
                objNodeAux = objNode.SelectSingleNode("RVT");
                if (objNodeAux != null)
                {
                    string sFilePath = Path.Combine(sLibraryGraphicsPath, objNodeAux.Attributes["file"].Value);
                    if (File.Exists(sFilePath))
                    {
                        FileInfo objFileInfo = new FileInfo(sFilePath);

                        objNodeAux.Attributes["size"].Value = objFileInfo.Length.ToString();
                        objNodeAux.Attributes["moddate"].Value = objFileInfo.LastWriteTime.ToString();

                        iTotal++;
                    }
                    else
                    {
                        objNodeAux.Attributes["size"].Value = "0";
                        objNodeAux.Attributes["moddate"].Value = "9999/12/31 23:59:59";

                        ConsoleManagerClass.WriteLineWarning(string.Format("// The graphics file {0} for product {1} does not exist or its location is wrong", sFilePath, sPN));
                    }
                }

            });

            // All the attribute changes reach disk only here, with or without a backup as set by
            // DoEnableBackup or DoDisableBackup.
            objProductDB.Commit(_bBackup);

            return iTotal;
        }

        /// <summary>
        /// Lists the files in the graphics folder that no loaded product references, whether as
        /// DWG2D, DWG3D, SKP2D, SKP3D, RFA, its Text or CSV file, or RVT.
        /// </summary>
        public string[] GetUnusedGraphicFiles(ILIBRARY objLibrary)
        {
            string sLibraryGraphicsPath = ServiceManager.GetCurrentLocationLibraryGraphicsPath(objLibrary);
            // The set uses a case-insensitive comparer, so product file names match directory
            // entries regardless of letter case.
            HashSet<string> hashGraphicFiles = new HashSet<string>(System.StringComparer.InvariantCultureIgnoreCase);

            // Only files directly in the graphics folder are listed, so files in subfolders are
            // never reported.
            string[] sGraphicFiles = Directory.GetFiles(sLibraryGraphicsPath);
            foreach (string sGraphicFile in sGraphicFiles)
            {
                // The trailing-backslash trim must match the normalisation applied to product paths
                // below. Otherwise, Contains would never match and every file would be reported as
                // unused.
                hashGraphicFiles.Add(sGraphicFile.TrimEnd(@"\".ToCharArray()));
            }

            // An empty folder returns an empty array without loading any product.
            if (hashGraphicFiles.Count == 0)
                return hashGraphicFiles.ToArray();

            // Every product of the library is loaded before the comparison, which can be costly
            // for large libraries.
            List<IEDITABLE_PRODUCT> lstProducts = new List<IEDITABLE_PRODUCT>();
            LoadAllProducts(lstProducts, objLibrary);

            FileInfo objFileInfo;
            String sFilePath;

            foreach (IEDITABLE_PRODUCT objProduct in lstProducts)
            {
                if (objProduct.DWG2D != null)
                {
                    objFileInfo = new FileInfo(ZlpPathHelper.Combine(sLibraryGraphicsPath, objProduct.DWG2D.Filename));
                    // FullName resolves relative segments, so a stored name such as "sub\..\a.dwg"
                    // matches the entry for "a.dwg". Lower-casing does not change the match,
                    // because the set ignores case.
                    sFilePath = objFileInfo.FullName.TrimEnd(@"\".ToCharArray()).ToLower();

                    if (hashGraphicFiles.Contains(sFilePath))
                        hashGraphicFiles.Remove(sFilePath);
                }

                if (objProduct.DWG3D != null)
                {
                    objFileInfo = new FileInfo(ZlpPathHelper.Combine(sLibraryGraphicsPath, objProduct.DWG3D.Filename));
                    sFilePath = objFileInfo.FullName.TrimEnd(@"\".ToCharArray()).ToLower();

                    if (hashGraphicFiles.Contains(sFilePath))
                        hashGraphicFiles.Remove(sFilePath);
                }

                if (objProduct.SKP2D != null)
                {
                    objFileInfo = new FileInfo(ZlpPathHelper.Combine(sLibraryGraphicsPath, objProduct.SKP2D.Filename));
                    sFilePath = objFileInfo.FullName.TrimEnd(@"\".ToCharArray()).ToLower();

                    if (hashGraphicFiles.Contains(sFilePath))
                        hashGraphicFiles.Remove(sFilePath);
                }

                if (objProduct.SKP3D != null)
                {
                    objFileInfo = new FileInfo(ZlpPathHelper.Combine(sLibraryGraphicsPath, objProduct.SKP3D.Filename));
                    sFilePath = objFileInfo.FullName.TrimEnd(@"\".ToCharArray()).ToLower();

                    if (hashGraphicFiles.Contains(sFilePath))
                        hashGraphicFiles.Remove(sFilePath);
                }

                if (objProduct.RFA != null)
                {
                    objFileInfo = new FileInfo(ZlpPathHelper.Combine(sLibraryGraphicsPath, objProduct.RFA.Filename));
                    sFilePath = objFileInfo.FullName.TrimEnd(@"\".ToCharArray()).ToLower();

                    if (hashGraphicFiles.Contains(sFilePath))
                        hashGraphicFiles.Remove(sFilePath);

                    if (objProduct.RFA.TextInfo != null)
                    {
                        objFileInfo = new FileInfo(ZlpPathHelper.Combine(sLibraryGraphicsPath, objProduct.RFA.TextInfo.Filename));
                        sFilePath = objFileInfo.FullName.TrimEnd(@"\".ToCharArray()).ToLower();

                        if (hashGraphicFiles.Contains(sFilePath))
                            hashGraphicFiles.Remove(sFilePath);
                    }

                    if (objProduct.RFA.CSVInfo != null)
                    {
                        objFileInfo = new FileInfo(ZlpPathHelper.Combine(sLibraryGraphicsPath, objProduct.RFA.CSVInfo.Filename));
                        sFilePath = objFileInfo.FullName.TrimEnd(@"\".ToCharArray()).ToLower();

                        if (hashGraphicFiles.Contains(sFilePath))
                            hashGraphicFiles.Remove(sFilePath);
                    }
                }

                if (objProduct.RVT != null)
                {
                    objFileInfo = new FileInfo(ZlpPathHelper.Combine(sLibraryGraphicsPath, objProduct.RVT.Filename));
                    sFilePath = objFileInfo.FullName.TrimEnd(@"\".ToCharArray()).ToLower();

                    if (hashGraphicFiles.Contains(sFilePath))
                        hashGraphicFiles.Remove(sFilePath);
                }

                // Stops early once every file on disk has been matched to a product.
                if (hashGraphicFiles.Count == 0)
                    break;
            }

            // The returned paths are the full paths as found on disk.
            return hashGraphicFiles.ToArray();
        }

        #region LOAD

        /// <summary>
        /// Treats each subfolder name of the location path as an author number and adds the author
        /// only when GetAuthor returns one.
        /// </summary>
        public void LoadAuthors(IList<IEDITABLE_AUTHOR> lstAuthors)
        {
            string authorsFolder = _objLocation.Path;
            var dirs = Directory.GetDirectories(authorsFolder);
            DirectoryInfo di;
            IEDITABLE_AUTHOR objAuthor;
            foreach (string sdir in dirs)
            {
                di = new DirectoryInfo(sdir);
                objAuthor = GetAuthor(di.Name);
                if (objAuthor != null)
                    lstAuthors.Add(objAuthor);
            }
        }

        public IEDITABLE_AUTHOR GetAuthor(string sAuthorNumber)
        {
            return DoGetAuthor(sAuthorNumber);
        }

        /// <summary>
        /// Each subfolder of the author root is read as a library number. Libraries come from the
        /// cache when present and are otherwise loaded, and a folder that cannot be loaded is
        /// logged and skipped.
        /// </summary>
        public void LoadLibraries(IList<IEDITABLE_LIBRARY> lstLibraries, IEDITABLE_AUTHOR objAuthor)
        {
            string sAuthorRootLocation = ServiceManager.GetAuthorRootLocation(objAuthor);
            if (!ZlpIOHelper.DirectoryExists(sAuthorRootLocation))
            {
                ServiceLoggerAncestor.TryLogMessage(string.Format("*** ERROR trying to load libraries from the author {0} ({1}): the library directory does not exist: {2}", objAuthor.Name, objAuthor.Number, sAuthorRootLocation));
                return;
            }

            string[] dirs = Directory.GetDirectories(sAuthorRootLocation);
            foreach (string sdir in dirs)
            {
                string number = Path.GetFileName(sdir);

                // "Extended" is the folder name also used for author extended property files, so
                // it is skipped, ignoring letter case.
                if (number.Equals("Extended", StringComparison.InvariantCultureIgnoreCase))
                    continue;

                // The cache is keyed by library number alone, without the author number.
                if (_mapLibrariesCache.Contains(number))
                {
                    lstLibraries.Add(_mapLibrariesCache.GetItem(number));
                }
                else
                {
                    IEDITABLE_LIBRARY objLibrary = DoGetLibrary(number, objAuthor);
                    if (objLibrary != null)
                        lstLibraries.Add(objLibrary);
                    else
                        ServiceLoggerAncestor.TryLogMessage(string.Format("*** WARNING: the system was not able to add the directory [{0}] as a library. The system will continue with the next library", sdir));
                }
            }
        }

        /// <summary>
        /// Searches every author folder for a subfolder named after the library and for its library
        /// file. The first author folder whose author and library both load supplies the result,
        /// and null is returned if none does. The search order is whatever Directory.GetDirectories
        /// returns.
        /// </summary>
        public IEDITABLE_LIBRARY GetLibrary(string sLibraryNumber)
        {
            string[] dirs = Directory.GetDirectories(_objLocation.Path);
            foreach (string dir in dirs)
            {
                // The folder check only narrows the search; the library file must also exist
                // before any loading is attempted.
                string libraryFolder = Path.Combine(dir, sLibraryNumber);
                if (Directory.Exists(libraryFolder))
                {
                    DirectoryInfo di = new DirectoryInfo(dir);
                    string sLibraryPath = GetCurrentLocationLibraryFile(di.Name, sLibraryNumber);
                    if (File.Exists(sLibraryPath))
                    {
                        // Get the author
                        IEDITABLE_AUTHOR objAuthor = DoGetAuthor(di.Name);
                        if (objAuthor != null)
                        {
                            IEDITABLE_LIBRARY objLibrary = DoGetLibrary(sLibraryNumber, objAuthor);
                            if (objLibrary != null)
                                return objLibrary;
                            // else, the library has not been found.. we need to continue the loading with the remaining libraries
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns null without loading when the author's library file does not exist.
        /// </summary>
        public IEDITABLE_LIBRARY GetLibrary(string sLibraryNumber, IEDITABLE_AUTHOR objAuthor)
        {
            string sLibraryPath = GetCurrentLocationLibraryFile(objAuthor.Number, sLibraryNumber);
            if (!File.Exists(sLibraryPath))
                return null;
            return DoGetLibrary(sLibraryNumber, objAuthor);
        }

        #endregion

        #region REMOVE
        /// <summary>
        /// Deletes the library root with all its contents, then drops the library from the cache.
        /// If the delete throws, the cache entry is left in place.
        /// </summary>
        public void RemoveLibrary(ILIBRARY objLibrary)
        {
            string sLibraryRootPath = ServiceManager.GetCurrentLocationLibraryRoot(objLibrary.Location, objLibrary.Author.Number, objLibrary.Number);
            Directory.Delete(sLibraryRootPath, true);
            ResetLibraryCache(objLibrary.Author.Number, objLibrary.Number);
        }

        /// <summary>
        /// This method will remove Authors from all locations. We assume this can be done becasue the Author is managed centraly
        /// </summary>
        public void RemoveAuthor(IAUTHOR objAuthor)
        {
            // Deletes only the folder containing the author's location file at this location and
            // resets no cache here.
            DoRemoveAuthor(objAuthor);
        }
        #endregion
        #endregion





        #endregion
    }
}
