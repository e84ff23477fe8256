/*
 * Turns the XML nodes of a library's stores into editable entities: the library header with its
 * typed extended properties, classification chains, product families and products with their
 * graphics, layers, sockets and images. Most readers first check a cache: a class-level map for
 * libraries and families, and the LibraryDBManager returned by GetLibraryDB for classifications
 * and products. A new entity is stored in its cache only after it is fully built. Classifications
 * are rebuilt from the topmost "class" ancestor down, so each one is created with its parent
 * already known. Products, mirrors, rules and classifications referenced from a node become hollow
 * objects that hold a number and a lookup method such as GetProduct or DoGetClassification, so the
 * referenced entity is not read at that point.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Entities.Typicals.LibraryTypicals;
using PELRIMEX.Core.Requirements;
using PELRIMEX.Core.Services;

namespace PELRIMEX.Core.DAO.XmlDAO
{
    public partial class XmlDAOLibrary : AXMLLocationAwareDAO, ILibraryDAO, IIDSLocationAwareDAO,
        R_RALMETEC2013_0010, 
        R_RALMETEC2013_0011, 
        R_RALMETEC2013_0035, 
        R_RALMETEC2013_0038, 
        PELRIMEX.Requirements.R0014
    {
        #region Private Methods
        /// <summary>
        /// Builds the library entity for a library number, reading the header attributes from the
        /// single-level store and the extended properties from the multi-level store. The cache is
        /// keyed by library number alone, so a second call with the same number returns the cached
        /// item whatever author is passed. On any exception it logs, asks for the cached stores of
        /// this author and library to be cleared, and returns null.
        /// </summary>
        private IEDITABLE_LIBRARY DoGetLibrary(string sLibraryNumber, IEDITABLE_AUTHOR objAuthor)
        {
            if (_mapLibrariesCache.Contains(sLibraryNumber))
                return _mapLibrariesCache.GetItem(sLibraryNumber);
            try
            {
                // The single-level store supplies the root node that carries the library header
                // attributes; the multi-level store is searched below for the extended-properties
                // container.
                SingleTreeLevelXmlDB objXmlDB_Library = GetLibraryDB(objAuthor.Number, sLibraryNumber).LibraryDB;
                SingleMultiLevelXmlDB objXmlDB_Library_MultiLevel = GetLibraryDB(objAuthor.Number, sLibraryNumber).MultiLevelLibraryDB;
                
                XmlNode libraryNode = objXmlDB_Library.GetRootNodeInfo();

                // A store without root info yields null, and nothing is cached, so a later call
                // looks the library up again.
                if (libraryNode == null)
                    return null;
                
                List<XmlNode> lstAllMultiLevelNodes = objXmlDB_Library_MultiLevel.GetAllNodes();
                // Find returns the first node with a matching tag name, ignoring case, or null, in
                // which case the library gets no extended properties.
                XmlNode objExtendedPropStorageNode = lstAllMultiLevelNodes.Find(x => x.Name.Equals(CONST_S_TAG_GENERIC_EXTENDED_PROPERTIES, StringComparison.InvariantCultureIgnoreCase));
                XMLLibraryItem objLibrary = new XMLLibraryItem(objAuthor);

                if (objExtendedPropStorageNode != null)
                {
                    IEnumerator objEnumExtendedNodes = objExtendedPropStorageNode.ChildNodes.GetEnumerator();
                    while (objEnumExtendedNodes.MoveNext())
                    {
                        XmlNode objExtendedPropNode = (XmlNode) objEnumExtendedNodes.Current;

                        // An entry without a type or identifier attribute is skipped; a missing
                        // value attribute becomes an empty string in the next lines.
                        if(objExtendedPropNode.Attributes["type"] == null || objExtendedPropNode.Attributes["identifier"] == null)
                            continue;

                        string sPropTypeName = objExtendedPropNode.Attributes["type"].Value;
                        string sPropID = objExtendedPropNode.Attributes["identifier"].Value;
                        string sValue = objExtendedPropNode.Attributes["value"] != null ? objExtendedPropNode.Attributes["value"].Value : string.Empty;

                        // Type names are compared case-insensitively with the enum member names,
                        // so "integer", "Integer" and "INTEGER" all match. Each branch ends with
                        // continue, so only the first match is used.
                        if (sPropTypeName.Equals(ExtendedPropertyType.Integer.ToString(), StringComparison.InvariantCultureIgnoreCase))
                        {
                            // TryParse leaves 0 when the text is empty or not an integer, so "abc"
                            // stores the property with value 0.
                            int iVal = 0;
                            int.TryParse(sValue, out iVal);
                            objLibrary.GenericExtendedProperties.CreateExtendedProperty(sPropID, iVal);
                            continue;
                        }
                        if (sPropTypeName.Equals(ExtendedPropertyType.Boolean.ToString(), StringComparison.InvariantCultureIgnoreCase))
                        {
                            // bool.TryParse accepts "true" or "false" in any case; anything else,
                            // such as "1", gives false.
                            bool bVal = false;
                            bool.TryParse(sValue, out bVal);
                            objLibrary.GenericExtendedProperties.CreateExtendedProperty(sPropID, bVal);
                            continue;
                        }
                        if (sPropTypeName.Equals(ExtendedPropertyType.Text.ToString(), StringComparison.InvariantCultureIgnoreCase))
                        {
                            objLibrary.GenericExtendedProperties.CreateExtendedProperty(sPropID, sValue);
                            continue;
                        }
                        if (sPropTypeName.Equals(ExtendedPropertyType.Float.ToString(), StringComparison.InvariantCultureIgnoreCase))
                        {
                            double dblVal = 0.0;
                            // Read with the invariant culture the value is written in, so "1.5"
                            // stays 1.5 on a machine that uses a comma; unparsable text yields 0.0.
                            double.TryParse(sValue, NumberStyles.Float, CultureInfo.InvariantCulture, out dblVal);
                            objLibrary.GenericExtendedProperties.CreateExtendedProperty(sPropID, dblVal);
                            continue;
                        }
                        if (sPropTypeName.Equals(ExtendedPropertyType.GenericProperty.ToString(), StringComparison.InvariantCultureIgnoreCase))
                        {
                            // Unlike type and identifier, these attributes are read through the
                            // indexer without a null check, so a missing one throws
                            // NullReferenceException and the outer catch logs the error and
                            // returns null for the whole library.
                            GENERIC_PROPERTY objGenPropVal = new GENERIC_PROPERTY();

                            objGenPropVal.Category = objExtendedPropNode.Attributes[CONST_S_ATT_PROP_CATEGORY].Value;
                            objGenPropVal.DefaultValue = objExtendedPropNode.Attributes[CONST_S_ATT_PROP_DEFAULT_VALUE].Value;
                            objGenPropVal.ID = sPropID;
                            // An unparsable default index becomes 0, and an unparsable
                            // is-only-suggested flag becomes false.
                            int iDefaultValueIndex = 0;
                            int.TryParse(objExtendedPropNode.Attributes[CONST_S_ATT_PROP_DEFAULT_VALUE_INDEX].Value, out iDefaultValueIndex);
                            objGenPropVal.DefaultValueIndex = iDefaultValueIndex;
                            bool bIsOnlySuggested = false;
                            bool.TryParse(objExtendedPropNode.Attributes[CONST_S_ATT_PROP_IS_ONLY_SUGGESTED].Value, out bIsOnlySuggested);
                            objGenPropVal.IsOnlySuggested = bIsOnlySuggested;
                            objGenPropVal.Name = objExtendedPropNode.Attributes["name"].Value;
                            objGenPropVal.Order = objExtendedPropNode.Attributes["order"].Value;

                            // The first child is taken as the container of the value list; each of
                            // its children becomes one Generic_Value with value, mask and group,
                            // added in document order.
                            if (objExtendedPropNode.FirstChild != null)
                            {
                                XmlNode objValuesNode = objExtendedPropNode.FirstChild;

                                if (objValuesNode.FirstChild != null)
                                {
                                    foreach (XmlNode objValueNode in objValuesNode.ChildNodes)
                                    {
                                        IGENERIC_VALUE objGenValue = new Generic_Value();
                                        objGenValue.Value = objValueNode.Attributes["value"].Value;
                                        objGenValue.Mask = objValueNode.Attributes[CONST_S_ATT_PROP_MASK].Value;
                                        objGenValue.Group = objValueNode.Attributes["group"].Value;

                                        objGenPropVal.Values.Add(objGenValue);
                                    }
                                }
                            }

                            objLibrary.GenericExtendedProperties.CreateExtendedProperty(sPropID, objGenPropVal);
                            continue;
                        }

                        // A layer list is stored only when the node has a first child that itself
                        // has children; otherwise no property is created for that identifier. A
                        // type name matching none of these branches also creates nothing.
                        if (sPropTypeName.Equals(ExtendedPropertyType.LayerList.ToString(), StringComparison.InvariantCultureIgnoreCase) && objExtendedPropNode.FirstChild != null)
                        {
                            XmlNode objLayers = objExtendedPropNode.FirstChild;

                            if (objLayers.FirstChild != null)
                            {
                                List<ILAYER> lstLayers = new List<ILAYER>();
                                foreach (XmlNode objLayerNode in objLayers.ChildNodes)
                                {
                                    ILAYER objLayer= new Layer();

                                    objLayer.Name = objLayerNode.Attributes["name"].Value.ToString();
                                    // The same variable is reused for visible, locked and frozen.
                                    // This is safe because TryParse sets its out value to false on
                                    // failure, so a bad "locked" text cannot inherit the visible
                                    // flag of the line before.
                                    bool bBoolPropVal = false;
                                    bool.TryParse(objLayerNode.Attributes[CONST_S_ATT_PROP_LAYER_VISIBLE].Value.ToString(), out bBoolPropVal);
                                    objLayer.Visible = bBoolPropVal;
                                    bool.TryParse(objLayerNode.Attributes["locked"].Value.ToString(), out bBoolPropVal);
                                    objLayer.Locked = bBoolPropVal;
                                    bool.TryParse(objLayerNode.Attributes[CONST_S_ATT_PROP_LAYER_FROZEN].Value.ToString(), out bBoolPropVal);
                                    objLayer.Frozen = bBoolPropVal;
                                    objLayer.LineType = objLayerNode.Attributes[CONST_S_ATT_PROP_LAYER_LINE_TYPE].Value.ToString();
                                    objLayer.Color = objLayerNode.Attributes[CONST_S_ATT_PROP_LAYER_COLOR].Value.ToString();
                                    double dLineWeightVal = 0;
                                    // Line weight is parsed with the invariant culture, so "0.25"
                                    // gives 0.25 on any machine; unparsable text gives 0.
                                    double.TryParse(objLayerNode.Attributes[CONST_S_ATT_PROP_LAYER_LINE_WEIGHT].Value.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out dLineWeightVal);
                                    objLayer.LineWeight = dLineWeightVal;

                                    lstLayers.Add(objLayer);
                                }
                                objLibrary.GenericExtendedProperties.CreateExtendedProperty(sPropID, lstLayers);
                            }
                        }
                    }
                }

                // Header attributes are read only after the extended properties, onto the same
                // item. Number, name and version use GetStringAttribute; description and catalog
                // code fall back to an empty string.
                objLibrary.Number = AXmlDB.GetStringAttribute(libraryNode, CONST_S_ATT_NUMBER);
                objLibrary.Name = AXmlDB.GetStringAttribute(libraryNode, "name");

                objLibrary.Description = AXmlDB.GetOptionalStringAttribute(libraryNode, CONST_S_ATT_DESCRIPTION, string.Empty);
                objLibrary.Version = AXmlDB.GetStringAttribute(libraryNode, "version");
                objLibrary.CatalogCode = AXmlDB.GetOptionalStringAttribute(libraryNode, CONST_S_ATT_CATALOGCODE, string.Empty);

                string sAngleUnitType = AXmlDB.GetOptionalStringAttribute(libraryNode, CONST_S_ATT_ANGLE_UNIT, string.Empty);
                // Enum.IsDefined with a string matches member names exactly and case-sensitively,
                // and numeric text such as "1" is not a name, so an empty, numeric or differently
                // cased value leaves AngleUnit as XMLLibraryItem sets it.
                if (Enum.IsDefined(typeof(AngleUnitType), sAngleUnitType))
                    objLibrary.AngleUnit = (AngleUnitType)Enum.Parse(typeof(AngleUnitType), sAngleUnitType);
                string sScaleType = AXmlDB.GetOptionalStringAttribute(libraryNode, "length", string.Empty); // notice change of attribute name (backward compatibility)
                if (Enum.IsDefined(typeof(ScaleUnitType), sScaleType))
                    objLibrary.ScaleUnit = (ScaleUnitType)Enum.Parse(typeof(ScaleUnitType), sScaleType);
                // Flags default to false and both dates default to
                // XMLLibraryItem.CONST_DT_DEFAULT_DATE when their attributes are absent.
                objLibrary.IsPricingON = AXmlDB.GetOptionalBooleanAttribute(libraryNode, CONST_S_ATT_ISPRICINGON, false);
                objLibrary.PricesMetadataDateUTC = AXmlDB.GetOptionalDateTimeAttribute(libraryNode, CONST_S_ATT_PRICES_METADATA_DATE, XMLLibraryItem.CONST_DT_DEFAULT_DATE);
                objLibrary.VersionDateUTC = AXmlDB.GetOptionalDateTimeAttribute(libraryNode, CONST_S_ATT_VERSION_DATE, XMLLibraryItem.CONST_DT_DEFAULT_DATE);
                objLibrary.IsTexturesON = AXmlDB.GetOptionalBooleanAttribute(libraryNode, CONST_S_ATT_ISTEXTURESON, false);
                objLibrary.IsPrivate = AXmlDB.GetOptionalBooleanAttribute(libraryNode, CONST_S_ATT_ISPRIVATE, false);
                objLibrary.IsPricesPrivate = AXmlDB.GetOptionalBooleanAttribute(libraryNode, CONST_S_ATT_ISPRICESPRIVATE, false);

                // The item is cached only after every attribute is set, so a failure part way
                // through leaves no partial library in the cache.
                _mapLibrariesCache.Update(sLibraryNumber, objLibrary);
                return objLibrary;
            }
            catch (Exception ex)
            {
                // Author name and number are logged with the library number; the cleanup call is
                // wrapped so that a second failure cannot hide the null result.
                ServiceLoggerAncestor.TryLogMessage(string.Format("*** ERROR trying to load library number {0} from author {1} ({2}). See details below.", sLibraryNumber, objAuthor.Name, objAuthor.Number));
                ServiceLoggerAncestor.TryLogError(ex);
                try
                {
                    ClearLibraryDBFromCache(objAuthor.Number, sLibraryNumber);
                }
                catch
                {
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the classification with the given number, linked to its chain of parent
        /// classifications. Nodes are pushed from the requested one up through every parent tagged
        /// "class", then popped so the topmost is built first and passed as parent to the next.
        /// Example: node C inside B inside A is pushed C, B, A; popping builds A with no parent,
        /// then B under A, then C under B, and C is returned. Only NullReferenceException is turned
        /// into null; other exceptions propagate.
        /// </summary>
        private IEDITABLE_PRODUCT_CLASSIFICATION DoGetClassification(string sClassificationNumber, ILIBRARY objLibrary)
        {
            LibraryDBManager objLibDB = GetLibraryDB(objLibrary);
            // A cache hit returns at once, without walking the XML.
            if (objLibDB.ContainsClassificationOnCache(sClassificationNumber))
                return objLibDB.GetClassificationFromCache(sClassificationNumber);

            try
            {
                Stack<XmlNode> objClassificationStack = new Stack<XmlNode>();
                XmlNode objClassificationNode = objLibDB.LibraryDB.GetNode(sClassificationNumber);
                // A number that has no node in the library store gives null.
                if (objClassificationNode == null)
                    return null;
                objClassificationStack.Push(objClassificationNode);
                while (objClassificationNode.ParentNode != null && objClassificationNode.ParentNode.Name.Equals("class", StringComparison.InvariantCultureIgnoreCase))
                {
                    objClassificationNode = objClassificationNode.ParentNode;
                    objClassificationStack.Push(objClassificationNode);
                }

                IEDITABLE_PRODUCT_CLASSIFICATION objClassification = null;
                while (objClassificationStack.Count > 0)
                {
                    objClassificationNode = objClassificationStack.Pop();
                    // Each ancestor also goes through the cache check in
                    // GetClassificationFromReader, so an already cached ancestor is reused as the
                    // parent of the next level.
                    objClassification = GetClassificationFromReader(objLibrary, objClassification, AXmlDB.GetReaderFromNode(objClassificationNode));
                }

                return objClassification;
            }
            catch (NullReferenceException)
            {
                return null;
            }
        }
        /// <summary>
        /// Reads the classification whose element the reader is positioned on, without a parent.
        /// The number attribute is read first to look up the cache; on a miss the reader is
        /// consumed by LoadClassificationFromReader and the new entity is cached under its number.
        /// </summary>
        protected IEDITABLE_PRODUCT_CLASSIFICATION GetClassificationFromReader(ILIBRARY objLibrary, XmlReader objNodeReader)
        {
            string sClassificationNumber = objNodeReader[CONST_S_ATT_NUMBER];
            LibraryDBManager objLibDB = GetLibraryDB(objLibrary);
            if (objLibDB.ContainsClassificationOnCache(sClassificationNumber))
                return objLibDB.GetClassificationFromCache(sClassificationNumber);
            XMLProductClassification objClassification = new XMLProductClassification(objLibrary, LoadClassifications);
            LoadClassificationFromReader(objClassification, objNodeReader);
            GetLibraryDB(objLibrary).SetClassificationCache(objClassification);
            return objClassification;
        }
        
        /// <summary>
        /// Builds a product family from its node, cached under the library number joined directly
        /// to the family GUID, e.g. library "12" and GUID "ab" give key "12ab". Only children whose
        /// tag is the family-parameters tag are read; each parameter becomes an XmlProductParameter
        /// with its values per part number.
        /// </summary>
        private IEDITABLE_PRODUCT_FAMILY DoGetFamilyFromNode(XmlNode objFamilyNode, ILIBRARY objLibrary)
        {
            string sFamilyGUID = AXmlDB.GetStringAttribute(objFamilyNode, CONST_S_FAMILY_ATTR_GUID);
            string sKey = objLibrary.Number + sFamilyGUID;
            if (_mapFamiliesCache.Contains(sKey))
                return _mapFamiliesCache.GetItem(sKey);

            XmlProductFamily objFamily = new XmlProductFamily(sFamilyGUID, objLibrary);
            // Name, computer and version are optional and default to an empty string.
            objFamily.Name = AXmlDB.GetOptionalStringAttribute(objFamilyNode, "name", string.Empty);
            objFamily.Computer = AXmlDB.GetOptionalStringAttribute(objFamilyNode, CONST_S_FAMILY_ATTR_COMPUTER, string.Empty);
            objFamily.Version = AXmlDB.GetOptionalStringAttribute(objFamilyNode, "version", string.Empty);

            foreach (XmlNode objFamilyChildNode in objFamilyNode.ChildNodes)
            {
                if (CONST_S_FAMILY_PARAMETERS_TAG.Equals(objFamilyChildNode.Name, StringComparison.InvariantCultureIgnoreCase))
                {
                    foreach (XmlNode objFamilyParamNode in objFamilyChildNode.ChildNodes)
                    {
                        string sFamilyParamName = AXmlDB.GetStringAttribute(objFamilyParamNode, "name");
                        XmlProductParameter objFNewFamilyParam = new XmlProductParameter(objFamily, sFamilyParamName);
                        objFNewFamilyParam.Formula = AXmlDB.GetStringAttribute(objFamilyParamNode, CONST_S_FAMILY_PARAM_ATTR_FORMULA);
                        objFNewFamilyParam.Group = AXmlDB.GetStringAttribute(objFamilyParamNode, "group");
                        objFNewFamilyParam.Locked = AXmlDB.GetBooleanAttribute(objFamilyParamNode, "locked");
                        objFNewFamilyParam.Remove = AXmlDB.GetBooleanAttribute(objFamilyParamNode, CONST_S_FAMILY_PARAM_ATTR_REMOVE);
                        objFNewFamilyParam.Reporting = AXmlDB.GetBooleanAttribute(objFamilyParamNode, CONST_S_FAMILY_PARAM_ATTR_REPORTING);
                        objFNewFamilyParam.Type = AXmlDB.GetIntegerAttribute(objFamilyParamNode, "type");
                        // Discipline and creation are optional with default 0; the other integer
                        // attributes are read with GetIntegerAttribute.
                        objFNewFamilyParam.Discipline = AXmlDB.GetOptionalIntegerAttribute(objFamilyParamNode, CONST_S_FAMILY_PARAM_ATTR_DISCIPLINE, 0);
                        objFNewFamilyParam.RevitType = AXmlDB.GetIntegerAttribute(objFamilyParamNode, CONST_S_FAMILY_PARAM_ATTR_REVIT_TYPE);
                        objFNewFamilyParam.RevitGroup = AXmlDB.GetIntegerAttribute(objFamilyParamNode, CONST_S_FAMILY_PARAM_ATTR_REVIT_GROUP);
                        objFNewFamilyParam.RevitStorageType = AXmlDB.GetIntegerAttribute(objFamilyParamNode, CONST_S_FAMILY_PARAM_ATTR_REVIT_STORAGE_TYPE);
                        objFNewFamilyParam.RevitParameterStatus = AXmlDB.GetIntegerAttribute(objFamilyParamNode, CONST_S_FAMILY_PARAM_ATTR_REVIT_STATUS);
                        objFNewFamilyParam.RevitCategory = AXmlDB.GetIntegerAttribute(objFamilyParamNode, CONST_S_FAMILY_PARAM_ATTR_REVIT_CATEGORY);
                        objFNewFamilyParam.Creation = AXmlDB.GetOptionalIntegerAttribute(objFamilyParamNode, CONST_S_FAMILY_PARAM_ATTR_CREATION, 0);

                        // The first child of each parameter node is expected to hold the value
                        // nodes; each one maps a partNumber attribute to a value.
                        foreach (XmlNode objValueNode in objFamilyParamNode.FirstChild.ChildNodes)
                        {
                            string sPartNumberKey = AXmlDB.GetStringAttribute(objValueNode, "partNumber");
                            string sParamValue = AXmlDB.GetStringAttribute(objValueNode, "value");
                            // A null value is stored as an empty string, so AddProductValue never
                            // receives null from here.
                            if (sParamValue == null)
                                sParamValue = string.Empty;

                            objFNewFamilyParam.AddProductValue(sPartNumberKey, sParamValue);
                        }

                        // Parameters are added in document order.
                        objFamily.AddParameter(objFNewFamilyParam);
                    }
                }
            }

            // The family is cached only after all its parameters are attached.
            _mapFamiliesCache.Update(sKey, objFamily);
            return objFamily;
        }
        /// <summary>
        /// Same as the overload above, but the new classification is created with the given parent.
        /// A cache hit returns the cached instance as it is, with whatever parent it was built
        /// with.
        /// </summary>
        protected IEDITABLE_PRODUCT_CLASSIFICATION GetClassificationFromReader(ILIBRARY objLibrary, IEDITABLE_PRODUCT_CLASSIFICATION objParent, XmlReader objNodeReader)
        {
            string sClassificationNumber = objNodeReader[CONST_S_ATT_NUMBER];
            LibraryDBManager objLibDB = GetLibraryDB(objLibrary);
            if (objLibDB.ContainsClassificationOnCache(sClassificationNumber))
                return objLibDB.GetClassificationFromCache(sClassificationNumber);
            XMLProductClassification objClassification = new XMLProductClassification(objLibrary, objParent, LoadClassifications);
            LoadClassificationFromReader(objClassification, objNodeReader);
            GetLibraryDB(objLibrary).SetClassificationCache(objClassification);
            return objClassification;
        }
        /// <summary>
        /// Fills a classification from the element under the reader and its direct children.
        /// Attributes must be read before Read is called, because Read moves the reader off the
        /// element and its attributes can no longer be read.
        /// </summary>
        private void LoadClassificationFromReader(XMLProductClassification objClassification, XmlReader objNodeReader)
        {
            objClassification.Number = objNodeReader[CONST_S_ATT_NUMBER];
            objClassification.Name = objNodeReader["name"];
            int iOrder = 0;
            // A missing or non-numeric order becomes 0.
            if (!int.TryParse(objNodeReader["order"], out iOrder))
                iOrder = 0;
            objClassification.Order = iOrder;

            // After one Read, a node one level deeper than the element is its first child; for an
            // empty element such as <class/> the next node is not deeper, so the loop body never
            // runs. ReadNextSibling then advances to each later child.
            int iCurrentDepth = objNodeReader.Depth;
            objNodeReader.Read();
            for (bool bHasChildNode = objNodeReader.Depth == iCurrentDepth + 1; bHasChildNode; bHasChildNode = AXmlDB.ReadNextSibling(objNodeReader))
            {
                if (objNodeReader.LocalName.Equals(CONST_S_TAG_CLASSFICATION_PRODUCT_REF, StringComparison.InvariantCultureIgnoreCase))
                {
                    // A product reference becomes a hollow product holding its "pn" part number
                    // and GetProduct; the product itself is not read here.
                    XmlHollowProduct objHollowProduct = new XmlHollowProduct(objNodeReader["pn"], objClassification.Library, GetProduct);
                    objClassification.Products.Add(objHollowProduct);
                }
                else if (objNodeReader.LocalName.Equals(CONST_S_TAG_CLASSFICATION_TYPICAL_REF, StringComparison.InvariantCultureIgnoreCase))
                {
                    // The typical number gives both the project file path and the preview path
                    // through the two filename formats.
                    string typicalNumber = objNodeReader[CONST_S_ATT_NUMBER];
                    string projectFilePath = FormatTypicalsFilePath(objClassification.Library, typicalNumber, CONST_S_TYPICALS_PROJECT_FILENAME_FORMAT);
                    string previewPath = FormatTypicalsFilePath(objClassification.Library, typicalNumber, CONST_S_TYPICALS_PREVIEW_FILENAME_FORMAT);
                    DelayedTypicalInfo typicalInfo = new DelayedTypicalInfo(typicalNumber, projectFilePath, previewPath, _objProjectManager);
                    // A typical is added only if its info reports valid; otherwise the reference
                    // is dropped without notice. Child tags other than these two are skipped.
                    if (typicalInfo.IsValid())
                    {
                        IEDITABLE_TYPICAL typical = ServiceManager.Current.EntitiesFactory.LibraryTypicalFactory.CreateTypicalInstance(typicalInfo, objClassification.Library);
                        objClassification.Typicals.Add(typical);
                    }
                }
            }
        }
        /// <summary>
        /// Returns a product of the library by part number from the product store, using and
        /// filling the product cache of the library's LibraryDBManager. A NullReferenceException
        /// during the lookup or loading gives null, and nothing is cached in that case.
        /// </summary>
        private IEDITABLE_PRODUCT GetClassificationProduct(string sPartNumber, IEDITABLE_PRODUCT_CLASSIFICATION objParentClassification, ILIBRARY objLibrary)
        {
            LibraryDBManager objLibDB = GetLibraryDB(objLibrary);
            if (objLibDB.ContainsProductOnCache(sPartNumber))
                return objLibDB.GetProductFromCache(sPartNumber);

            try
            {
                XmlNode node = objLibDB.ProductsDB.GetNode(sPartNumber);
                XmlProduct product = new XmlProduct(sPartNumber, objLibrary);
                LoadProductFromNode(node, product);
                objLibDB.SetProductCache(product);
                return product;
            }
            catch (NullReferenceException)
            {
                return null;
            }
        }
        /// <summary>
        /// Builds a product from a node it is given, keyed by its "pn" attribute. This path neither
        /// checks nor fills the product cache, so each call creates a new instance.
        /// </summary>
        protected IEDITABLE_PRODUCT DoGetProduct(XmlNode objNode, ILIBRARY objLibrary)
        {
            string sPartNumber = AXmlDB.GetStringAttribute(objNode, "pn");
            XmlProduct product = new XmlProduct(sPartNumber, objLibrary);
            LoadProductFromNode(objNode, product);
            return product;
        }
        /// <summary>
        /// Fills a product from its node: scalar attributes first, then one pass over the child
        /// nodes, dispatched by tag name ignoring case. Tags matching no branch are ignored.
        /// </summary>
        private void LoadProductFromNode(XmlNode objNode, XmlProduct objProduct)
        {
            objProduct.Description = AXmlDB.GetOptionalStringAttribute(objNode, CONST_S_ATT_DESCRIPTION, string.Empty);
            // The rule and mirror numbers are trimmed, so a value of spaces only counts as absent
            // and no hollow object is created.
            string sRuleNumber = AXmlDB.GetOptionalStringAttribute(objNode, CONST_S_ATT_RULE_NUMBER, string.Empty).Trim();
            if (sRuleNumber.Length > 0)
                objProduct.Rule = new XmlHollowOptionRule(objProduct.Library, sRuleNumber, _evGetOptionRule);
            string sMirrorPartNumber = AXmlDB.GetOptionalStringAttribute(objNode, CONST_S_ATT_MIRROR, string.Empty).Trim();
            if (sMirrorPartNumber.Length > 0)
                objProduct.MirrorProduct = new XmlHollowProduct(sMirrorPartNumber, objProduct.Library, GetProduct);
            objProduct.LastModificationUTC = DoGetProductModificationDateFromNode(objNode);
            // Dimensions default to 0 when absent; "length" here is the product length, read from
            // the same attribute name the library uses for its scale unit.
            objProduct.Width = AXmlDB.GetOptionalDoubleAttribute(objNode, CONST_S_ATT_WIDTH, 0d);
            objProduct.Height = AXmlDB.GetOptionalDoubleAttribute(objNode, CONST_S_ATT_HEIGHT, 0d);
            objProduct.Length = AXmlDB.GetOptionalDoubleAttribute(objNode, "length", 0d);
            objProduct.DefaultHeight = AXmlDB.GetOptionalDoubleAttribute(objNode, CONST_S_ATT_DEFAULT_HEIGHT, 0d);
            string sCategoryType = AXmlDB.GetOptionalStringAttribute(objNode, CONST_S_ATT_CATEGORYTYPE, string.Empty);
            // Category.FromIdentifier is called even when the attribute is absent, with an empty
            // string.
            objProduct.CategoryType = Category.FromIdentifier(sCategoryType);
            string sClassificationNumber = AXmlDB.GetOptionalStringAttribute(objNode, "class", string.Empty);
            // A "class" attribute and any "class" child nodes each add one hollow classification,
            // so a product can list several, in this order.
            if (sClassificationNumber.Length > 0)
                objProduct.Classifications.Add(new XMLHollowProductClassification(objProduct.Library, sClassificationNumber, DoGetClassification));
            objProduct.SearchWeight = AXmlDB.GetOptionalIntegerAttribute(objNode, CONST_S_ATT_SEARCH_WEIGHT, 0);

            foreach (XmlNode objSubNode in objNode.ChildNodes)
            {
                #region Load product classifications
                if (objSubNode.Name.Equals("class", StringComparison.InvariantCultureIgnoreCase))
                {
                    string sClassificationPath = AXmlDB.GetStringAttribute(objSubNode, CONST_S_ATT_NUMBER);
                    objProduct.Classifications.Add(new XMLHollowProductClassification(objProduct.Library, sClassificationPath, DoGetClassification));
                }
                #endregion
                #region Load 2D DWG graphic info
                else if (objSubNode.Name.Equals(CONST_S_TAG_PRODUCT_GRAPHIC_DWG, StringComparison.InvariantCultureIgnoreCase))
                {
                    string sFilename = AXmlDB.GetStringAttribute(objSubNode, CONST_S_ATT_GRAPHIC_FILENAME);
                    long lFilesize = AXmlDB.GetOptionalLongAttribute(objSubNode, CONST_S_ATT_GRAPHIC_FILESIZE, 0L);
                    // A missing file date becomes DateTime.MinValue and a missing size becomes 0.
                    DateTime dFileDate = AXmlDB.GetOptionalDateTimeAttribute(objSubNode, CONST_S_ATT_GRAPHIC_FILEDATE, DateTime.MinValue);
                    // The is3d flag picks the 3D or 2D slot; a later node for the same slot
                    // replaces the earlier graphic.
                    bool b3D = AXmlDB.GetBooleanAttribute(objSubNode, "is3d");
                    XmlGraphicDWG objGraphicDWG = new XmlGraphicDWG(objProduct, sFilename, lFilesize, dFileDate, b3D);
                    objGraphicDWG.Layer = AXmlDB.GetOptionalStringAttribute(objSubNode, "lay", string.Empty);
                    objGraphicDWG.IsMirrored = AXmlDB.GetOptionalBooleanAttribute(objSubNode, "mirrored", false);
                    if (b3D)
                        objProduct.DWG3D = objGraphicDWG;
                    else
                        objProduct.DWG2D = objGraphicDWG;
                }
                #endregion
                #region Load RFA graphic info
                else if (objSubNode.Name.Equals(CONST_S_TAG_PRODUCT_GRAPHIC_RFA, StringComparison.InvariantCultureIgnoreCase))
                {
                    string sFilename = AXmlDB.GetStringAttribute(objSubNode, CONST_S_ATT_GRAPHIC_FILENAME);
                    long lFilesize = AXmlDB.GetOptionalLongAttribute(objSubNode, CONST_S_ATT_GRAPHIC_FILESIZE, 0L);
                    DateTime dFileDate = AXmlDB.GetOptionalDateTimeAttribute(objSubNode, CONST_S_ATT_GRAPHIC_FILEDATE, DateTime.MinValue);
                    // The RFA family type is read with GetStringAttribute, while mirroring
                    // defaults to false.
                    string sFamilyType = AXmlDB.GetStringAttribute(objSubNode, CONST_S_ATT_GRAPHIC_RFA_FAMILYTYPE);
                    XmlGraphicRFA objGraphicRFA = new XmlGraphicRFA(objProduct, sFilename, lFilesize, dFileDate, sFamilyType);
                    objGraphicRFA.IsMirrored = AXmlDB.GetOptionalBooleanAttribute(objSubNode, "mirrored", false);
                    
                    // Load RFA Text graphic info
                    string sRFATextInfoFilename = AXmlDB.GetOptionalStringAttribute(objSubNode, CONST_S_ATT_GRAPHIC_RFA_TEXTINFO_FILENAME, string.Empty);
                    // Text info is attached only when its filename attribute is non-empty; its
                    // size and date default to 0 and DateTime.MinValue.
                    if (sRFATextInfoFilename.Length > 0)
                    {
                        long lRFATextInfoFilesize = AXmlDB.GetOptionalLongAttribute(objSubNode, CONST_S_ATT_GRAPHIC_RFA_TEXTINFO_FILESIZE, 0L);
                        DateTime dRFATextInfoFileDate = AXmlDB.GetOptionalDateTimeAttribute(objSubNode, CONST_S_ATT_GRAPHIC_RFA_TEXTINFO_FILEDATE, DateTime.MinValue);
                        
                        objGraphicRFA.TextInfo = new XmlGraphRFAText(objProduct, sRFATextInfoFilename, lRFATextInfoFilesize, dRFATextInfoFileDate);
                    }

                    // Load RFA CSV Info
                    string sRFACSVInfoFilename = AXmlDB.GetOptionalStringAttribute(objSubNode, CONST_S_ATT_GRAPHIC_RFA_CSVINFO_FILENAME, string.Empty);
                    // CSV info follows the same rule as the text info: attached only when its
                    // filename is non-empty.
                    if (sRFACSVInfoFilename.Length > 0)
                    {
                        long lRFACSVInfoFilesize = AXmlDB.GetOptionalLongAttribute(objSubNode, CONST_S_ATT_GRAPHIC_RFA_CSVINFO_FILESIZE, 0L);
                        DateTime dRFACSVInfoFileDate = AXmlDB.GetOptionalDateTimeAttribute(objSubNode, CONST_S_ATT_GRAPHIC_RFA_CSVINFO_FILEDATE, DateTime.MinValue);

                        objGraphicRFA.CSVInfo = new XmlGraphRFACSV(objProduct, sRFACSVInfoFilename, lRFACSVInfoFilesize, dRFACSVInfoFileDate);
                    }
                    
                    // The RFA graphic is assigned once its optional text and CSV parts are
                    // attached; a later RFA node replaces it.
                    objProduct.RFA = objGraphicRFA;
                }
                #endregion
                #region Load RVT graphic info
                else if (objSubNode.Name.Equals(CONST_S_TAG_PRODUCT_GRAPHIC_RVT, StringComparison.InvariantCultureIgnoreCase))
                {
                    string sFilename = AXmlDB.GetStringAttribute(objSubNode, CONST_S_ATT_GRAPHIC_FILENAME);
                    long lFilesize = AXmlDB.GetOptionalLongAttribute(objSubNode, CONST_S_ATT_GRAPHIC_FILESIZE, 0L);
                    DateTime dFileDate = AXmlDB.GetOptionalDateTimeAttribute(objSubNode, CONST_S_ATT_GRAPHIC_FILEDATE, DateTime.MinValue);
                    // The RVT graphic carries the family identifier from the "identifier"
                    // attribute.
                    string sFamilyIdentifier = AXmlDB.GetStringAttribute(objSubNode, "identifier");
                    
                    // A later RVT node replaces this graphic.
                    objProduct.RVT = new XmlGraphicRVT(objProduct, sFilename, lFilesize, dFileDate, sFamilyIdentifier);
                        
                }
                #endregion
                #region Load SKP graphic info
                else if (objSubNode.Name.Equals(CONST_S_TAG_PRODUCT_GRAPHIC_SKP, StringComparison.InvariantCultureIgnoreCase))
                {
                    string sFilename = AXmlDB.GetStringAttribute(objSubNode, CONST_S_ATT_GRAPHIC_FILENAME);
                    long lFilesize = AXmlDB.GetOptionalLongAttribute(objSubNode, CONST_S_ATT_GRAPHIC_FILESIZE, 0L);
                    DateTime dFileDate = AXmlDB.GetOptionalDateTimeAttribute(objSubNode, CONST_S_ATT_GRAPHIC_FILEDATE, DateTime.MinValue);
                    bool b3D = AXmlDB.GetBooleanAttribute(objSubNode, "is3d");
                    XmlGraphicSKP objGraphicSKP = new XmlGraphicSKP(objProduct, sFilename, lFilesize, dFileDate, b3D);
                    objGraphicSKP.Layer = AXmlDB.GetOptionalStringAttribute(objSubNode, "lay", string.Empty);
                    objGraphicSKP.IsMirrored = AXmlDB.GetOptionalBooleanAttribute(objSubNode, "mirrored", false);
                    // As for DWG, is3d picks the slot and a later node for the same slot replaces
                    // the earlier one.
                    if (b3D)
                        objProduct.SKP3D = objGraphicSKP;
                    else
                        objProduct.SKP2D = objGraphicSKP;
                }
                #endregion
                #region Load texture layers
                else if (objSubNode.Name.Equals(CONST_S_TAG_PRODUCT_TEXTURE_LAYER, StringComparison.InvariantCultureIgnoreCase))
                {
                    // Each texture-layer node adds a new layer tied to the library's author, with
                    // its attributes filled by DoLoadLayerAttributes.
                    XmlTextureLayer objTextureLayer = new XmlTextureLayer(objProduct.Library.Author);
                    DoLoadLayerAttributes(objTextureLayer, objSubNode);
                    objProduct.Layers.Add(objTextureLayer);
                }
                #endregion
                #region Load product sockets
                else if (objSubNode.Name.Equals(CONST_S_TAG_PRODUCT_SOCKETS, StringComparison.InvariantCultureIgnoreCase) && objProduct.Sockets.Count <= 0)
                {
                    // Sockets are read only while the product has none, so a later sockets block
                    // is used only if earlier ones added nothing. Each socket stays hollow,
                    // holding the node's attributes and GetProductSocket.
                    foreach (XmlNode objSocketNode in objSubNode.ChildNodes)
                        objProduct.Sockets.Add(new XmlHollowProductSocket(objSocketNode.Attributes, GetProductSocket));
                }
                #endregion
                #region Load product images
                else if (objSubNode.Name.Equals(CONST_S_TAG_PRODUCT_IMAGES, StringComparison.InvariantCultureIgnoreCase) && objProduct.Images.Count <= 0)
                {
                    // Images follow the same rule as sockets: a later images block is read only
                    // while the list is still empty.
                    foreach (XmlNode objProductImageNode in objSubNode.ChildNodes)
                    {
                        // Only image-tagged children with a name attribute add an entry; the name
                        // string itself is stored.
                        if (objProductImageNode.Name.Equals(CONST_S_TAG_PRODUCT_IMAGE, StringComparison.InvariantCultureIgnoreCase))
                        {
                            XmlAttribute objNameAttribute = objProductImageNode.Attributes["name"];
                            if(objNameAttribute != null)
                                objProduct.Images.Add(objNameAttribute.Value);
                        }
                    }
                }
                #endregion
            }
        }
        #endregion
    }
}
