/*
 * Writes authors, libraries, categories, products, families, tags, library resources and extended
 * properties into XML files, and bulk-imports categories and products from importer objects. Each
 * public method is a thin wrapper over a private DoPost or DoRemove overload, and the overload is
 * picked by the argument's interface type. Most writes follow the same path: look a node up by its
 * key, create it or clear it, rebuild its attributes and children, pass it to SaveNode, then
 * Commit with the backup flag from IsBackupEnabled. After the commit, callers refresh the caches
 * inherited from the base class and stamp the library modification date. Library and author root
 * files are rewritten by hand with an XmlTextWriter when generic extended properties are saved.
 */
using System;
using System.Collections.Generic;
using PELRIMEX.Core.Entities;
using PELRIMEX.Controller.Core.Importers;
using PELRIMEX.Core.DAO.XmlDAO;
using System.Xml;
using PELRIMEX.Core.Services;
using System.IO;
using PELRIMEX.Core.Utils.IOLongPaths;
using System.Collections;
using System.Xml.Linq;
using System.Linq;
using System.Text;
using PELRIMEX.Core.Utils;
using System.Globalization;
#pragma warning disable 1591
namespace PELRIMEX.Controller.Core.DAO.XmlDAO
{
	/// <summary>
	/// The write side of the XML store. GetLibraryDB, the author and resource path helpers, the
	/// caches and the backup switches all come from the base class, and this class combines them
	/// into post, remove, load and import operations.
	/// </summary>
	public class XmlControllerDAOLibrary : global::PELRIMEX.Core.DAO.XmlDAO.XmlDAOLibrary, IControllerLibraryDAO, global::PELRIMEX.Requirements.R0012, global::PELRIMEX.Requirements.R0013
    {
        /// <summary>
        /// Text handed to the progress bar by DoRemoveAuthor, with the percentage passed beside it
        /// as a separate argument. It is the only field this class declares.
        /// </summary>
        private string CONST_S_PROGRESS_MESSAGE = "{0}% Completed";

        /// <summary>
        /// All four dependencies go straight to the base constructor. The option-rule and texture
        /// handlers are not used directly anywhere in this class.
        /// </summary>
        public XmlControllerDAOLibrary(ILOCATION objLocation, GetOptionRuleHandler evGetOptionRule, GetTextureHandler evGetTexture, IProjectManager objProjectManager)
            : base(objLocation, evGetOptionRule, evGetTexture, objProjectManager)
        {
            
        }

        #region Posts

        /// <summary>
        /// Stores one category in the library DB, the same file that holds the library root
        /// attributes. A category found by number is updated in place, and one not found is
        /// created. Its ref and typical children are rebuilt from the Products and Typicals lists
        /// on every post.
        /// </summary>
        private void DoPost(IPRODUCT_CLASSIFICATION objClassification)
        {
            #region Classification
            // Categories share this DB with the library root attributes written by
            // DoPostWithoutUpdatingCache, so a category commit and a library commit write the same
            // file.
            IXmlDB objLibraryDB = GetLibraryDB(objClassification.Library).LibraryDB;
            XmlNode objClassNode;

            // The result of this lookup by category number decides between the update branch and
            // the insert branch below.
            objClassNode = objLibraryDB.GetNode(objClassification.Number);
            if (objClassNode != null)
            {
                // UPDATE
                for (int i = objClassNode.ChildNodes.Count - 1; i >= 0; i--)
                {
                    // The loop runs backwards because RemoveChild shrinks ChildNodes. With a
                    // forward index, the node right after each removed one would move into the
                    // freed slot and be skipped.
                    XmlNode objChildNode = objClassNode.ChildNodes[i];
                    // Only ref and typical children are removed and then rebuilt from the current
                    // lists. Nested child class nodes stay in place, so subcategories survive an
                    // update.
                    if (objChildNode.Name.Equals("ref", StringComparison.InvariantCultureIgnoreCase))
                        objClassNode.RemoveChild(objChildNode);
                    else if (objChildNode.Name.Equals("typical", StringComparison.InvariantCultureIgnoreCase))
                        objClassNode.RemoveChild(objChildNode);
                }
            }
            else
            {
                // INSERT
                objClassNode = AXmlDB.CreateNewEmptyElement("class");
            }

            // Number, name and order are written on both paths, so a node that was just created
            // gets the same three attributes as an updated one.
            AXmlDB.SetStringAttribute(objClassNode, "number", objClassification.Number);
            AXmlDB.SetStringAttribute(objClassNode, "name", objClassification.Name);
            AXmlDB.SetIntegerAttribute(objClassNode, "order", objClassification.Order);

            // With no Parent, an existing node keeps its current place in the tree, and a new node
            // goes to SaveNode without being attached to a parent.
            if (objClassification.Parent != null)
            {
                // If the parent number is not in the file, the node stays where it was on update,
                // or is saved at top level on insert.
                XmlNode objParentClassNode = objLibraryDB.GetNode(objClassification.Parent.Number);
                if (objParentClassNode != null)
                {
                    // AppendChild moves an existing node, so changing Parent relocates the whole
                    // subtree under the new parent.
                    objParentClassNode.AppendChild(objClassNode);
                }
            }

            // Each product becomes one ref element that holds only its part number, in the order
            // of the Products list. The same product listed twice gives two ref elements.
            foreach (IPRODUCT objProduct in objClassification.Products)
            {
                XmlNode objProductNode = AXmlDB.CreateNewEmptyElement("ref");
                AXmlDB.AppendStringAttribute(objProductNode, "pn", objProduct.PartNumber);
                objClassNode.AppendChild(objProductNode);
            }
            // Typicals are stored the same way, as typical elements that carry only the typical
            // number, after all the refs.
            foreach (ILIBRARY_TYPICAL objTypical in objClassification.Typicals)
            {
                XmlNode objTypicalNode = AXmlDB.CreateNewEmptyElement("typical");
                AXmlDB.AppendStringAttribute(objTypicalNode, "number", objTypical.Number);
                objClassNode.AppendChild(objTypicalNode);
            }

            // SaveNode runs even when the node was just moved under a parent. Commit then writes
            // the file, with the backup flag read fresh at that moment.
            objLibraryDB.SaveNode(objClassNode);
            objLibraryDB.Commit(IsBackupEnabled());
            #endregion
        }

        /// <summary>
        /// Stores one product in the split products DB, keyed by part number. The node is wiped and
        /// rebuilt, so any attribute or child not written below is gone after the post. Files,
        /// layers, images and sockets are each written only when the product has them.
        /// </summary>
        private void DoPost(IEDITABLE_PRODUCT objProduct)
        {
            #region Product
            IXmlDB objProductDB = GetLibraryDB(objProduct.Library).ProductsDB;
            XmlNode objProductNode;

            // A found node is reused so it keeps its place in the split file. Only a missing node
            // gets a new product element.
            objProductNode = objProductDB.GetNode(objProduct.PartNumber);
            if (objProductNode == null)
            {
                // INSERT
                objProductNode = AXmlDB.CreateNewEmptyElement("product");
            }

            // Remove any children nodes (we'll re-create it all)
            objProductNode.RemoveAll();
            
            // Description must not be null, because Trim is called on it. Leading and trailing
            // spaces never reach the file.
            AXmlDB.AppendStringAttribute(objProductNode, "pn", objProduct.PartNumber);
            AXmlDB.AppendStringAttribute(objProductNode, "desc", objProduct.Description.Trim());
            // Only the mirror's part number is stored. The mirrored product is neither posted nor
            // checked here.
            if (objProduct.MirrorProduct != null)
                AXmlDB.AppendStringAttribute(objProductNode, "mirror", objProduct.MirrorProduct.PartNumber);
            if (objProduct.Rule != null)
                AXmlDB.AppendStringAttribute(objProductNode, "rule", objProduct.Rule.Number);

            // These class children are the link from a product to its categories, and
            // LoadProductsListByClassification scans them. A category also lists the product as a
            // ref, and both sides are written separately.
            foreach (IEDITABLE_PRODUCT_CLASSIFICATION objClassification in objProduct.Classifications)
            {
                XmlNode objClassificationNode = AXmlDB.CreateNewEmptyElement("class");
                AXmlDB.AppendStringAttribute(objClassificationNode, "number", objClassification.Number);
                objProductNode.AppendChild(objClassificationNode);
            }

            // Stamps the object itself before writing, so the caller's product carries the same
            // moddate as the file.
            objProduct.UpdateLastModificationUTC();
            AXmlDB.AppendDateTimeAttribute(objProductNode, "moddate", objProduct.LastModificationUTC);

            // The four sizes are written as double attributes with no unit. The unit comes from
            // the library's ScaleUnit stored in the root attributes.
            AXmlDB.AppendDoubleAttribute(objProductNode, "width", objProduct.Width);
            AXmlDB.AppendDoubleAttribute(objProductNode, "height", objProduct.Height);
            AXmlDB.AppendDoubleAttribute(objProductNode, "length", objProduct.Length);
            AXmlDB.AppendDoubleAttribute(objProductNode, "defaultheight", objProduct.DefaultHeight);
            // A product with no category type is stored as the default category, so categorytype
            // is never missing.
            string categoryType = (objProduct.CategoryType == null ? Category.Default.Identifier : objProduct.CategoryType.Identifier);
            AXmlDB.AppendStringAttribute(objProductNode, "categorytype", categoryType);
            // The search weight is written as an integer attribute on every post, whatever its
            // value.
            AXmlDB.AppendIntegerAttribute(objProductNode, "searchwt", objProduct.SearchWeight);


            #region DWG
            // The 2D drawing is stored with its file name, size and UTC date, so the record on
            // disk describes the file as it was at post time. The layer attribute is left out when
            // Layer is null.
            if (objProduct.DWG2D != null)
            {
                XmlNode objDWGNode = AXmlDB.CreateNewEmptyElement("dwg");
                AXmlDB.AppendStringAttribute(objDWGNode, "file", objProduct.DWG2D.Filename);
                AXmlDB.AppendLongAttribute(objDWGNode, "size", objProduct.DWG2D.FileSize);
                AXmlDB.AppendDateTimeAttribute(objDWGNode, "date", objProduct.DWG2D.FileDateUTC);
                // DWG2D and DWG3D share the dwg element name. Only is3d tells them apart when they
                // are read back.
                AXmlDB.AppendBooleanAttribute(objDWGNode, "is3d", false);
                AXmlDB.AppendBooleanAttribute(objDWGNode, "mirrored", objProduct.DWG2D.IsMirrored);
                if (objProduct.DWG2D.Layer != null)
                    AXmlDB.AppendStringAttribute(objDWGNode, "lay", objProduct.DWG2D.Layer);

                objProductNode.AppendChild(objDWGNode);
            }

            // The 3D block builds the same shape as the 2D one, with is3d set to true. When both
            // are present, the 2D element always comes before the 3D element.
            if (objProduct.DWG3D != null)
            {
                XmlNode objDWGNode = AXmlDB.CreateNewEmptyElement("dwg");
                AXmlDB.AppendStringAttribute(objDWGNode, "file", objProduct.DWG3D.Filename);
                AXmlDB.AppendLongAttribute(objDWGNode, "size", objProduct.DWG3D.FileSize);
                AXmlDB.AppendDateTimeAttribute(objDWGNode, "date", objProduct.DWG3D.FileDateUTC);
                AXmlDB.AppendBooleanAttribute(objDWGNode, "is3d", true);
                AXmlDB.AppendBooleanAttribute(objDWGNode, "mirrored", objProduct.DWG3D.IsMirrored);
                if (objProduct.DWG3D.Layer != null)
                    AXmlDB.AppendStringAttribute(objDWGNode, "lay", objProduct.DWG3D.Layer);

                objProductNode.AppendChild(objDWGNode);
            }
            #endregion

            #region RFA
            // The companion text and CSV files are stored as prefixed attributes (textfile,
            // csvfile and so on) on the single rfa element rather than as child elements. Each
            // trio appears only when its info object is set.
            if (objProduct.RFA != null)
            {
                XmlNode objRFANode = AXmlDB.CreateNewEmptyElement("rfa");
                AXmlDB.AppendStringAttribute(objRFANode, "file", objProduct.RFA.Filename);
                AXmlDB.AppendLongAttribute(objRFANode, "size", objProduct.RFA.FileSize);
                AXmlDB.AppendDateTimeAttribute(objRFANode, "date", objProduct.RFA.FileDateUTC);
                AXmlDB.AppendBooleanAttribute(objRFANode, "mirrored", objProduct.RFA.IsMirrored);
                AXmlDB.AppendStringAttribute(objRFANode, "ftype", objProduct.RFA.FamilyType);
                if (objProduct.RFA.TextInfo != null)
                {
                    AXmlDB.AppendStringAttribute(objRFANode, "textfile", objProduct.RFA.TextInfo.Filename);
                    AXmlDB.AppendLongAttribute(objRFANode, "textsize", objProduct.RFA.TextInfo.FileSize);
                    AXmlDB.AppendDateTimeAttribute(objRFANode, "textdate", objProduct.RFA.TextInfo.FileDateUTC);
                }
                if (objProduct.RFA.CSVInfo != null)
                {
                    AXmlDB.AppendStringAttribute(objRFANode, "csvfile", objProduct.RFA.CSVInfo.Filename);
                    AXmlDB.AppendLongAttribute(objRFANode, "csvsize", objProduct.RFA.CSVInfo.FileSize);
                    AXmlDB.AppendDateTimeAttribute(objRFANode, "csvdate", objProduct.RFA.CSVInfo.FileDateUTC);
                }

                objProductNode.AppendChild(objRFANode);
            }
            #endregion

            #region RVT
            // The rvt element has no mirrored flag. It carries an identifier string in its place.
            if (objProduct.RVT != null)
            {
                XmlNode objRVTNode = AXmlDB.CreateNewEmptyElement("rvt");
                AXmlDB.AppendStringAttribute(objRVTNode, "file", objProduct.RVT.Filename);
                AXmlDB.AppendLongAttribute(objRVTNode, "size", objProduct.RVT.FileSize);
                AXmlDB.AppendDateTimeAttribute(objRVTNode, "date", objProduct.RVT.FileDateUTC);
                AXmlDB.AppendStringAttribute(objRVTNode, "identifier", objProduct.RVT.Identifier);

                objProductNode.AppendChild(objRVTNode);
            }
            #endregion

            #region SKP
            // The two skp elements follow the same 2D/3D rule as dwg, with is3d telling them
            // apart, an optional lay attribute, and 2D written first.
            if (objProduct.SKP2D != null)
            {
                XmlNode objSKPNode = AXmlDB.CreateNewEmptyElement("skp");
                AXmlDB.AppendStringAttribute(objSKPNode, "file", objProduct.SKP2D.Filename);
                AXmlDB.AppendLongAttribute(objSKPNode, "size", objProduct.SKP2D.FileSize);
                AXmlDB.AppendDateTimeAttribute(objSKPNode, "date", objProduct.SKP2D.FileDateUTC);
                AXmlDB.AppendBooleanAttribute(objSKPNode, "is3d", false);
                AXmlDB.AppendBooleanAttribute(objSKPNode, "mirrored", objProduct.SKP2D.IsMirrored);
                if (objProduct.SKP2D.Layer != null)
                    AXmlDB.AppendStringAttribute(objSKPNode, "lay", objProduct.SKP2D.Layer);

                objProductNode.AppendChild(objSKPNode);
            }

            if (objProduct.SKP3D != null)
            {
                XmlNode objSKPNode = AXmlDB.CreateNewEmptyElement("skp");
                AXmlDB.AppendStringAttribute(objSKPNode, "file", objProduct.SKP3D.Filename);
                AXmlDB.AppendLongAttribute(objSKPNode, "size", objProduct.SKP3D.FileSize);
                AXmlDB.AppendDateTimeAttribute(objSKPNode, "date", objProduct.SKP3D.FileDateUTC);
                AXmlDB.AppendBooleanAttribute(objSKPNode, "is3d", true);
                AXmlDB.AppendBooleanAttribute(objSKPNode, "mirrored", objProduct.SKP3D.IsMirrored);
                if (objProduct.SKP3D.Layer != null)
                    AXmlDB.AppendStringAttribute(objSKPNode, "lay", objProduct.SKP3D.Layer);

                objProductNode.AppendChild(objSKPNode);
            }
            #endregion

            #region TEXTURE LAYERS
            // Each texture layer becomes one tlay element with number, rotation and, when
            // available, texture. ImportProducts also writes a map attribute on tlay, and this
            // loop does not.
            foreach(ITEXTURE_LAYER objLayer in objProduct.Layers)
            {
                XmlNode objLayerNode = AXmlDB.CreateNewEmptyElement("tlay");
                AXmlDB.SetStringAttribute(objLayerNode, "number", objLayer.LayerNumber);
                AXmlDB.SetDoubleAttribute(objLayerNode, "rotation", objLayer.Rotation);
                // A layer with no texture throws on Texture.Number. The catch still keeps the
                // layer's number and rotation, only without the texture attribute.
                try
                {
                    AXmlDB.SetStringAttribute(objLayerNode, "texture", objLayer.Texture.Number);
                }
                catch (NullReferenceException)
                {
                }

                objProductNode.AppendChild(objLayerNode);
            }
            #endregion

            // A null Images list writes no images element. An empty list writes an empty images
            // element.
            if (objProduct.Images != null)
            {
                XmlNode objImagesNode = AXmlDB.CreateNewEmptyElement("images");
                foreach (string image in objProduct.Images)
                {
                    XmlNode objImageNode = AXmlDB.CreateNewEmptyElement("image");
                    AXmlDB.AppendStringAttribute(objImageNode, "name", image);

                    objImagesNode.AppendChild(objImageNode);
                }

                objProductNode.AppendChild(objImagesNode);
            }
            #region SOCKETS
            // Each socket becomes one socket element whose attributes are its extended property
            // values, named by their keys. Values of types outside the five handled below are
            // dropped.
            if (objProduct.Sockets != null)
            {
                XmlNode objSocketsNode = AXmlDB.CreateNewEmptyElement("sockets");
                foreach (IEDITABLE_SOCKET objSocket in objProduct.Sockets)
                {
                    XmlNode objSocketNode = AXmlDB.CreateNewEmptyElement("socket");
                    // Keys are used directly as attribute names, so every key must be a legal XML
                    // attribute name or the append fails.
                    foreach (KeyValuePair<string, IEXTENDED_PROPERTY_VALUE> kvp in objSocket.ExtendedProperties.GetMapExtendedPropertyValues())
                    {
                        // Each cast must match the declared property type. A value of a different
                        // runtime type throws InvalidCastException and stops the whole post before
                        // SaveNode.
                        if (kvp.Value.ExtendedProperty.Type == ExtendedPropertyType.Text)
                        {
                            AXmlDB.AppendStringAttribute(objSocketNode, kvp.Key, (string)kvp.Value.Value);
                        }
                        else if (kvp.Value.ExtendedProperty.Type == ExtendedPropertyType.Integer)
                        {
                            AXmlDB.AppendIntegerAttribute(objSocketNode, kvp.Key, (int)kvp.Value.Value);
                        }
                        else if (kvp.Value.ExtendedProperty.Type == ExtendedPropertyType.Float)
                        {
                            AXmlDB.AppendDoubleAttribute(objSocketNode, kvp.Key, (double)kvp.Value.Value);
                        }
                        else if (kvp.Value.ExtendedProperty.Type == ExtendedPropertyType.Boolean)
                        {
                            AXmlDB.AppendBooleanAttribute(objSocketNode, kvp.Key, (bool)kvp.Value.Value);
                        }
                        else if (kvp.Value.ExtendedProperty.Type == ExtendedPropertyType.Point3D)
                        {
                            double[] vector = (double[])kvp.Value.Value;
                            // A socket connection is written as three attributes, key_X, key_Y and
                            // key_Z. Vectors of any other length are dropped without a trace.
                            if (vector.Length == 3)
                            {
                                // For example, key "pos" with value {1, 2, 3} gives pos_X = 1,
                                // pos_Y = 2 and pos_Z = 3.
                                AXmlDB.AppendDoubleAttribute(objSocketNode, kvp.Key + "_X", vector[0]);
                                AXmlDB.AppendDoubleAttribute(objSocketNode, kvp.Key + "_Y", vector[1]);
                                AXmlDB.AppendDoubleAttribute(objSocketNode, kvp.Key + "_Z", vector[2]);
                            }
                        }
                    }

                    objSocketsNode.AppendChild(objSocketNode);
                }

                objProductNode.AppendChild(objSocketsNode);
            }
            #endregion

            // The node is saved and committed once, after all of its children are built.
            objProductDB.SaveNode(objProductNode);
            objProductDB.Commit(IsBackupEnabled());
            #endregion
        }

        /// <summary>
        /// Used by PostLibrary and by the category paths that repost the library.
        /// </summary>
        private void DoPost(IEDITABLE_LIBRARY objEditableLibrary)
        {
            // Writes the library root attributes and generic extended properties, then updates the
            // library cache only after the file write returns.
            DoPostWithoutUpdatingCache(objEditableLibrary);
            // The cached library is replaced by the object that was just posted.
            _mapLibrariesCache.Update(objEditableLibrary.Number, objEditableLibrary);
        }

        /// <summary>
        /// Writes the library root attributes and then its generic extended properties.
        /// ImportClassifications calls it directly after Reset, so the cached library object is not
        /// replaced on that path.
        /// </summary>
        private void DoPostWithoutUpdatingCache(ILIBRARY objLibrary)
        {
            // Root attributes go into the same DB that holds the category tree.
            SingleTreeLevelXmlDB objLibraryDB = GetLibraryDB(objLibrary).LibraryDB;
            // Case-insensitive keys let "versionDate" and "pricesDate" replace existing attributes
            // that differ only in case.
            Dictionary<string, string> dicAttribs = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
            // Every attribute value is a plain string here. Dates go through ConvertDateToString,
            // and flags through bool.ToString.
            dicAttribs["number"] = objLibrary.Number;
            dicAttribs["name"] = objLibrary.Name;
            dicAttribs["desc"] = objLibrary.Description;
            dicAttribs["version"] = objLibrary.Version;
            // versionDate and pricesDate use the same date text format that AXmlDB uses elsewhere,
            // so readers can parse them with AXmlDB.
            dicAttribs["versionDate"] = AXmlDB.ConvertDateToString(objLibrary.VersionDateUTC);
            dicAttribs["catcode"] = objLibrary.CatalogCode;
            // Enum names, not numbers, are stored, so renaming an enum member breaks reading older
            // files.
            dicAttribs["length"] = Enum.GetName(typeof(ScaleUnitType), objLibrary.ScaleUnit);
            dicAttribs["angle"] = Enum.GetName(typeof(AngleUnitType), objLibrary.AngleUnit);
            // bool.ToString gives "True" or "False", so the flags are stored with a capital
            // letter.
            dicAttribs["istextureson"] = objLibrary.IsTexturesON.ToString();
            dicAttribs["ispricingon"] = objLibrary.IsPricingON.ToString();
            dicAttribs["pricesDate"] = AXmlDB.ConvertDateToString(objLibrary.PricesMetadataDateUTC);
            dicAttribs["pricesPrivate"] = objLibrary.IsPricesPrivate.ToString();
            dicAttribs["private"] = objLibrary.IsPrivate.ToString();
            // The dictionary starts empty here. DoPost for authors starts from GetRootAttributes
            // instead.
            objLibraryDB.WriteRootAttributes(dicAttribs);

            // A failure while saving extended properties is logged and swallowed. The root
            // attributes written above are kept either way.
            try
            {
                // This runs after WriteRootAttributes, so the root node already holds the new
                // attributes that PostExtendedProperties copies into the rewritten file.
                PostExtendedProperties(objLibraryDB, objLibrary);
            }
            catch (Exception ex)
            {
                // The library name and number are included so the log entry can be traced to the
                // file that failed.
                ServiceLoggerAncestor.TryLogMessage(string.Format("***ERROR trying to save the ExtendedProperties for the Library [{0}] ({1}). See details below.", objLibrary.Name, objLibrary.Number));
                ServiceLoggerAncestor.TryLogError(ex);
            }
        }

        /// <summary>
        /// Adds or updates genericExtendedProperty elements under a genericExtendedProperties
        /// element in the library DB's root, then writes the whole root back to disk with an
        /// XmlTextWriter instead of a DB commit.
        /// </summary>
        private void PostExtendedProperties(IXmlDB objDB, ILIBRARY objLibrary)
        {
            // With no properties, nothing is written and any existing genericExtendedProperties
            // element is left as it is.
            if (objLibrary.GenericExtendedProperties == null)
                return;

            Dictionary<string, IEXTENDED_PROPERTY_VALUE> mapExtendedProperties = objLibrary.GenericExtendedProperties.GetMapExtendedPropertyValues();
            if (mapExtendedProperties.Count == 0)
                return;

            // The root node is kept because its attributes and content are what gets serialised at
            // the end.
            XmlNode rootNode = objDB.GetNodeRoot();
            // The container is looked up through the DB by its element name. When it is missing,
            // it is created and attached to the root once, before the loop.
            XmlNode parentNode = objDB.GetNode("genericExtendedProperties");
            if (parentNode == null)
            {
                parentNode = AXmlDB.CreateNewEmptyElement("genericExtendedProperties");
                rootNode.AppendChild(parentNode);
            }

            foreach (KeyValuePair<string, IEXTENDED_PROPERTY_VALUE> kvp in mapExtendedProperties)
            {
                // Looks the property up by its key in the same DB. When nothing is found, a new
                // genericExtendedProperty element is made.
                XmlNode node = objDB.GetNode(kvp.Key);
                if (node == null)
                {
                    node = AXmlDB.CreateNewEmptyElement("genericExtendedProperty");
                }

                // The identifier attribute ties the element to the property key.
                AXmlDB.SetStringAttribute(node, "identifier", kvp.Key);
                // The type is stored as the enum name text, for example "Text". Per-category
                // extended property files store the type as an integer instead.
                AXmlDB.SetStringAttribute(node, "type", kvp.Value.ExtendedProperty.Type.ToString());

                // Simple types go into one value attribute, while GenericProperty and LayerList
                // also add a child element.
                switch (kvp.Value.ExtendedProperty.Type)
                {
                    case ExtendedPropertyType.Text:
                        AXmlDB.SetStringAttribute(node, "value", (string)kvp.Value.Value);
                        break;
                    case ExtendedPropertyType.Integer:
                        AXmlDB.AppendIntegerAttribute(node, "value", (int)kvp.Value.Value);
                        break;
                    case ExtendedPropertyType.Float:
                        AXmlDB.AppendDoubleAttribute(node, "value", (double)kvp.Value.Value);
                        break;
                    case ExtendedPropertyType.Boolean:
                        AXmlDB.AppendBooleanAttribute(node, "value", (bool)kvp.Value.Value);
                        break;
                    // The cast throws InvalidCastException when the value is not an
                    // IGENERIC_PROPERTY. The exception reaches the caller's catch, which logs it.
                    case ExtendedPropertyType.GenericProperty:
                        
                        // Validates the structure
                        IGENERIC_PROPERTY suggestedValues = (IGENERIC_PROPERTY)kvp.Value.Value;

                        AXmlDB.AppendBooleanAttribute(node, "isOnlySuggested", suggestedValues.IsOnlySuggested);
                        AXmlDB.SetStringAttribute(node, "name", suggestedValues.Name);
                        AXmlDB.SetStringAttribute(node, "category", suggestedValues.Category);
                        AXmlDB.SetStringAttribute(node, "order", suggestedValues.Order);
                        AXmlDB.SetStringAttribute(node, "defaultValue", suggestedValues.DefaultValue);
                        AXmlDB.AppendIntegerAttribute(node, "defaultValueIndex", suggestedValues.DefaultValueIndex);

                        // Every suggested value becomes one value child holding value, mask and
                        // group attributes, gathered under suggested-values.
                        XmlNode rootSuggestedValues = AXmlDB.CreateNewEmptyElement("suggested-values");

                        foreach (IGENERIC_VALUE genericValue in suggestedValues.Values)
                        {
                            XmlNode itemSuggestedValues = AXmlDB.CreateNewEmptyElement("value");

                            AXmlDB.SetStringAttribute(itemSuggestedValues, "value", genericValue.Value);
                            AXmlDB.SetStringAttribute(itemSuggestedValues, "mask", genericValue.Mask);
                            AXmlDB.SetStringAttribute(itemSuggestedValues, "group", genericValue.Group);

                            rootSuggestedValues.AppendChild(itemSuggestedValues);
                        }

                        node.AppendChild(rootSuggestedValues);

                        break;

                    case ExtendedPropertyType.LayerList:

                        // When Value is not an IList<ILAYER>, the as cast gives null and the List
                        // constructor throws ArgumentNullException. The caller logs it, and
                        // nothing is written to disk.
                        List<ILAYER> lstLayers = new List<ILAYER>(kvp.Value.Value as IList<ILAYER>);
                        XmlNode rootLayers = AXmlDB.CreateNewEmptyElement("layers");
                        foreach (ILAYER item in lstLayers)
                        {
                            XmlNode itemLayers = AXmlDB.CreateNewEmptyElement("layer");
                            AXmlDB.AppendStringAttribute(itemLayers, "name", item.Name);
                            AXmlDB.AppendBooleanAttribute(itemLayers, "visible", item.Visible);
                            AXmlDB.AppendBooleanAttribute(itemLayers, "locked", item.Locked);
                            AXmlDB.AppendBooleanAttribute(itemLayers, "frozen", item.Frozen);
                            AXmlDB.AppendStringAttribute(itemLayers, "lineType", item.LineType);
                            AXmlDB.AppendStringAttribute(itemLayers, "color", item.Color);
                            AXmlDB.AppendDoubleAttribute(itemLayers, "lineWeight", item.LineWeight);
                            rootLayers.AppendChild(itemLayers);
                        }

                        node.AppendChild(rootLayers);
                        
                        break;
                    
                    default:
                        // Types this switch does not handle are skipped entirely. The continue
                        // also skips the AppendChild below.
                        continue;
                }

                // AppendChild also accepts a node that is already in the tree. It moves the node
                // to the end of the container instead of copying it.
                parentNode.AppendChild(node);
            }

            // The whole file is rewritten under a library root element, with its attributes copied
            // over and then the full root content. The "library" name must match what GetLibraryDB
            // reads.
            using (XmlTextWriter writer = new XmlTextWriter(objDB.GetXmlPath(), Encoding.Default))
            {
                // Indented output only changes the whitespace between elements, not the data
                // stored.
                writer.Formatting = System.Xml.Formatting.Indented;
                // WriteStartDocument puts an XML declaration at the top of the rewritten file.
                writer.WriteStartDocument();
                writer.WriteStartElement("library");
                // The root attributes are copied from the in-memory root, including the ones
                // WriteRootAttributes has just set.
                foreach (XmlAttribute attribute in rootNode.Attributes)
                {
                    writer.WriteAttributeString(attribute.Name, attribute.Value);
                }

                // WriteContentTo writes the children of the root and not the root itself, which is
                // why the root element is opened by hand above.
                rootNode.WriteContentTo(writer);

                writer.WriteEndElement();
            }
            // Written past the DB, so the file contents it keeps for readers are dropped.
            AXmlDB.ClearCache(objDB.GetXmlPath());
        }

        /// <summary>
        /// Writes the author file, creating its folder when needed. The root attributes are merged
        /// into the existing ones, then the generic extended properties are saved, and finally the
        /// author cache is updated.
        /// </summary>
        private void DoPost(IEDITABLE_AUTHOR objAuthor)
        {
            // The author file path comes from the base class. GetAuthorInfoFilePath returns the
            // same path.
            string sXMLFile = GetAuthorLocationFile(objAuthor);
            // Creates the author folder first so that the single-file DB can be opened on a new
            // author.
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(sXMLFile));
            // This opens a single-level DB whose root element is author and whose entries are
            // author elements keyed by number.
            SingleTreeLevelXmlDB objDB = new SingleTreeLevelXmlDB(sXMLFile, "author", new XmlTagType("author", "number"));
            // Existing root attributes are kept and only the listed keys are replaced, so
            // attributes written elsewhere survive.
            Dictionary<string, string> dicAttribs = objDB.GetRootAttributes();
            // GetRootAttributes can return null, for example for a file that has just been
            // created. A new case-insensitive dictionary is used then.
            if (dicAttribs == null)
            {
                dicAttribs = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
            }
            dicAttribs["number"] = objAuthor.Number;
            dicAttribs["name"] = objAuthor.Name;
            dicAttribs["mancode"] = objAuthor.ManufacturerCode;
            // Units are stored by enum name, as for libraries, so renaming a member changes how
            // existing files read.
            dicAttribs["angle"] = Enum.GetName(typeof(AngleUnitType), objAuthor.AngleUnit);
            dicAttribs["length"] = Enum.GetName(typeof(ScaleUnitType), objAuthor.ScaleUnit);
            // The textures metadata date uses the same date text format as the library dates.
            dicAttribs["texturesDate"] = AXmlDB.ConvertDateToString(objAuthor.TexturesMetadataDateUTC);
            dicAttribs["autocadDHname"] = objAuthor.AutoCADDefaultHeightName;
            dicAttribs["revitDHname"] = objAuthor.RevitDefaultHeightName;
            objDB.WriteRootAttributes(dicAttribs);

            try
            {
                // This resolves to the IAUTHOR overload below, which has no LayerList case.
                PostExtendedProperties(objDB, objAuthor);
            }
            catch (Exception ex)
            {
                ServiceLoggerAncestor.TryLogMessage(string.Format("***ERROR trying to save the ExtendedProperties for the Author [{0}] ({1}). See details below.", objAuthor.Name, objAuthor.Number));
                ServiceLoggerAncestor.TryLogError(ex);
            }

            // The cache is updated even if saving the extended properties failed above.
            _mapAuthorsCache.Update(objAuthor.Number, objAuthor);
        }

        /// <summary>
        /// This mirrors the library version, but without the Layers case, and writes an author root
        /// element. Layer-type properties of an author are therefore never stored.
        /// </summary>
        private void PostExtendedProperties(IXmlDB objDB, IAUTHOR objAuthor)
        {
            if (objAuthor.GenericExtendedProperties == null)
                return;

            Dictionary<string, IEXTENDED_PROPERTY_VALUE> mapExtendedProperties = objAuthor.GenericExtendedProperties.GetMapExtendedPropertyValues();
            if (mapExtendedProperties.Count == 0)
                return;

            XmlNode rootNode = objDB.GetNodeRoot();
            XmlNode parentNode = objDB.GetNode("genericExtendedProperties");
            if (parentNode == null)
            {
                parentNode = AXmlDB.CreateNewEmptyElement("genericExtendedProperties");
                rootNode.AppendChild(parentNode);
            }

            foreach (KeyValuePair<string, IEXTENDED_PROPERTY_VALUE> kvp in mapExtendedProperties)
            {
                // Properties are found through the DB by key, exactly as in the library version.
                XmlNode node = objDB.GetNode(kvp.Key);
                if (node == null)
                {
                    node = AXmlDB.CreateNewEmptyElement("genericExtendedProperty");
                }

                AXmlDB.SetStringAttribute(node, "identifier", kvp.Key);
                // As in the library version, the type is stored by enum name.
                AXmlDB.SetStringAttribute(node, "type", kvp.Value.ExtendedProperty.Type.ToString());

                switch (kvp.Value.ExtendedProperty.Type)
                {
                    case ExtendedPropertyType.Text:
                        AXmlDB.SetStringAttribute(node, "value", (string)kvp.Value.Value);
                        break;
                    case ExtendedPropertyType.Integer:
                        AXmlDB.AppendIntegerAttribute(node, "value", (int)kvp.Value.Value);
                        break;
                    case ExtendedPropertyType.Float:
                        AXmlDB.AppendDoubleAttribute(node, "value", (double)kvp.Value.Value);
                        break;
                    case ExtendedPropertyType.Boolean:
                        AXmlDB.AppendBooleanAttribute(node, "value", (bool)kvp.Value.Value);
                        break;
                    case ExtendedPropertyType.GenericProperty:

                        // Validates the structure
                        IGENERIC_PROPERTY suggestedValues = (IGENERIC_PROPERTY)kvp.Value.Value;

                        AXmlDB.AppendBooleanAttribute(node, "isOnlySuggested", suggestedValues.IsOnlySuggested);
                        AXmlDB.SetStringAttribute(node, "name", suggestedValues.Name);
                        AXmlDB.SetStringAttribute(node, "category", suggestedValues.Category);
                        AXmlDB.SetStringAttribute(node, "order", suggestedValues.Order);
                        AXmlDB.SetStringAttribute(node, "defaultValue", suggestedValues.DefaultValue);
                        AXmlDB.AppendIntegerAttribute(node, "defaultValueIndex", suggestedValues.DefaultValueIndex);

                        XmlNode rootSuggestedValues = AXmlDB.CreateNewEmptyElement("suggested-values");

                        foreach (IGENERIC_VALUE genericValue in suggestedValues.Values)
                        {
                            XmlNode itemSuggestedValues = AXmlDB.CreateNewEmptyElement("value");

                            AXmlDB.SetStringAttribute(itemSuggestedValues, "value", genericValue.Value);
                            AXmlDB.SetStringAttribute(itemSuggestedValues, "mask", genericValue.Mask);
                            AXmlDB.SetStringAttribute(itemSuggestedValues, "group", genericValue.Group);

                            rootSuggestedValues.AppendChild(itemSuggestedValues);
                        }

                        node.AppendChild(rootSuggestedValues);

                        break;
                    
                    // LayerList and every other unhandled type land here and are not appended.
                    default:
                        continue;
                }

                parentNode.AppendChild(node);
            }

            using (XmlTextWriter writer = new XmlTextWriter(objDB.GetXmlPath(), Encoding.Default))
            {
                writer.Formatting = System.Xml.Formatting.Indented;
                writer.WriteStartDocument();
                // The root element name must stay "author" to match the name passed when the
                // author DB was opened.
                writer.WriteStartElement("author");
                // The attributes come from the in-memory author root after WriteRootAttributes.
                foreach (XmlAttribute attribute in rootNode.Attributes)
                {
                    writer.WriteAttributeString(attribute.Name, attribute.Value);
                }

                rootNode.WriteContentTo(writer);

                writer.WriteEndElement();
            }
            // Written past the DB, so the file contents it keeps for readers are dropped.
            AXmlDB.ClearCache(objDB.GetXmlPath());
        }

        #region Delete

        /// <summary>
        /// Deletes the author's whole folder from disk and reports progress after each subfolder.
        /// No cache entry is removed here.
        /// </summary>
        private void DoRemoveAuthor(IEDITABLE_AUTHOR objAuthor, IProgressBar objBarProgress)
        {
            // The whole folder holding the author file is deleted, including every subfolder
            // beneath it.
            string sAuthorParentPath = Path.GetDirectoryName(GetAuthorLocationFile(objAuthor));

            // A missing folder returns at once, without any progress reports.
            if (!Directory.Exists(sAuthorParentPath)) 
                return;

                // Only the top-level subfolders are counted for progress. Each one is deleted
                // recursively, and files lying directly in the author folder go with the final
                // delete.
                string[] lstAuthorDirs = Directory.GetDirectories(sAuthorParentPath);
                for (int i = 0; i < lstAuthorDirs.Length; i++)
                {
                    Directory.Delete(lstAuthorDirs[i], true);

                    // Progress percentage after each deleted subfolder. For example, with 4
                    // folders it reports 25, 50, 75 and 100.
                    int iValue = (i + 1) * 100 / lstAuthorDirs.Length;
                    string sMessage = CONST_S_PROGRESS_MESSAGE;
                    // The percentage uses integer division, so 3 subfolders report 33, 66 and 100.
                    // With no subfolders the loop never runs, so there is no division by zero.
                    objBarProgress.ReportProgress(sMessage, iValue);
                };
                // Removes the author folder itself last, once the progress loop over its
                // subfolders has finished.
                Directory.Delete(sAuthorParentPath, true);
                
        }

        #endregion

        #region Library Resources

        /// <summary>
        /// Creates or updates a library resource file in its own folder, with number and title as
        /// root attributes, then caches the resource under its composite key.
        /// </summary>
        private void DoPost(IEDITABLE_LIBRARY_RESOURCE objLibraryResource)
        {
            string sLibraryResourceFolder = GetLibraryResourceFolder(objLibraryResource);
            ZlpIOHelper.CreateDirectory(sLibraryResourceFolder);
            // This returns the existing resource XML file in the folder, or an empty value when
            // there is none.
            string sLibraryResourceXMLFile = GetLibraryResourceXMLFile(sLibraryResourceFolder);
            // An existing resource file in the folder is reused whatever its name. A new one is
            // named by IsLocal.
            if (string.IsNullOrEmpty(sLibraryResourceXMLFile))
            {
                if (objLibraryResource.IsLocal)
                    sLibraryResourceXMLFile = ZlpPathHelper.Combine(sLibraryResourceFolder, "LibraryResource.Local.xml");
                else
                    sLibraryResourceXMLFile = ZlpPathHelper.Combine(sLibraryResourceFolder, "LibraryResource.xml");
            }
            // Root element and entry element are both libraryresource, keyed by number.
            SingleTreeLevelXmlDB objDB = new SingleTreeLevelXmlDB(sLibraryResourceXMLFile, "libraryresource", new XmlTagType("libraryresource", "number"));
            Dictionary<string, string> dicAttribs = objDB.GetRootAttributes();
            if (dicAttribs == null)
            {
                dicAttribs = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
            }
            // Only number and title are replaced. Any other root attributes in the file are kept
            // through GetRootAttributes.
            dicAttribs["number"] = objLibraryResource.Number;
            dicAttribs["title"] = objLibraryResource.Title;
            objDB.WriteRootAttributes(dicAttribs);

            // Cache key is author, library and resource number joined by underscores, for example
            // "A_L_R". Every resource method builds the key the same way.
            string sKey = string.Format("{0}_{1}_{2}", objLibraryResource.Library.Author.Number, objLibraryResource.Library.Number, objLibraryResource.Number);
            _mapLibraryResourcesCache.Update(sKey, objLibraryResource);
        }

        /// <summary>
        /// Writes one product of a library resource into the resource's Products folder, creating
        /// the resource first when it is not cached. It then adds the item to the cached resource.
        /// </summary>
        private void DoPost(IEDITABLE_LIBRARY_RESOURCE_PRODUCT objLibraryResourceItem)
        {
            string sKey = string.Format("{0}_{1}_{2}", objLibraryResourceItem.LibraryResource.Library.Author.Number, objLibraryResourceItem.LibraryResource.Library.Number, objLibraryResourceItem.LibraryResource.Number);
            // Posting an item first makes sure its parent resource exists on disk and in the
            // cache, so TryAddItem below has a resource to add to.
            if (!_mapLibraryResourcesCache.Contains(sKey))
            {
                // This recursive post writes the resource file and caches the resource under sKey.
                DoPost(objLibraryResourceItem.LibraryResource);
            }

            string sLibraryResourceFolder = GetLibraryResourceFolder(objLibraryResourceItem.LibraryResource);
            sLibraryResourceFolder = ZlpPathHelper.Combine(sLibraryResourceFolder, "Products");
            ZlpIOHelper.CreateDirectory(sLibraryResourceFolder);
            // Products are split across files named PROD_{0}.xml. The 2 is passed as the split
            // parameter, and changing it means existing files no longer match.
            SplittedSingleDepthXmlDB objDB = new SplittedSingleDepthXmlDB(sLibraryResourceFolder, "PROD_{0}.xml", 2 /* Hardcoded */, "products", "product", "pn");
            // The lookup by part number decides between reusing a node and creating a new product
            // element.
            XmlNode node = objDB.GetNode(objLibraryResourceItem.Number);
            if (node == null)
            {
                node = AXmlDB.CreateNewEmptyElement("product");
            }

            // Rebuilt from scratch, so only pn and desc remain on a resource product.
            node.RemoveAll();
            AXmlDB.AppendStringAttribute(node, "pn", objLibraryResourceItem.Number);
            // ExtendedDescription must not be null, because Trim is called on it.
            AXmlDB.AppendStringAttribute(node, "desc", objLibraryResourceItem.ExtendedDescription.Trim());
            objDB.SaveNode(node);
            objDB.Commit(IsBackupEnabled());

            // The as cast leaves the in-memory resource untouched when the cached item is some
            // other type.
            XMLLibraryResource theLibraryResource = _mapLibraryResourcesCache.GetItem(sKey) as XMLLibraryResource;
            if (theLibraryResource != null)
            {
                // The in-memory resource is updated only after the commit, so it does not list an
                // item whose write failed.
                theLibraryResource.TryAddItem(objLibraryResourceItem);
            }
        }

        /// <summary>
        /// Same flow as resource products, but it writes to the Options folder using OPT_ files
        /// with options/option elements keyed by pn.
        /// </summary>
        private void DoPost(IEDITABLE_LIBRARY_RESOURCE_FINISH_OPTION objLibraryResourceItem)
        {
            string sKey = string.Format("{0}_{1}_{2}", objLibraryResourceItem.LibraryResource.Library.Author.Number, objLibraryResourceItem.LibraryResource.Library.Number, objLibraryResourceItem.LibraryResource.Number);
            if (!_mapLibraryResourcesCache.Contains(sKey))
            {
                DoPost(objLibraryResourceItem.LibraryResource);
            }

            string sLibraryResourceFolder = GetLibraryResourceFolder(objLibraryResourceItem.LibraryResource);
            sLibraryResourceFolder = ZlpPathHelper.Combine(sLibraryResourceFolder, "Options");
            ZlpIOHelper.CreateDirectory(sLibraryResourceFolder);
            SplittedSingleDepthXmlDB objDB = new SplittedSingleDepthXmlDB(sLibraryResourceFolder, "OPT_{0}.xml", 2 /* Hardcoded */, "options", "option", "pn");
            XmlNode node = objDB.GetNode(objLibraryResourceItem.Number);
            if (node == null)
            {
                node = AXmlDB.CreateNewEmptyElement("option");
            }

            node.RemoveAll();
            // The finish option's number goes into pn, as for resource products.
            AXmlDB.AppendStringAttribute(node, "pn", objLibraryResourceItem.Number);
            AXmlDB.AppendStringAttribute(node, "desc", objLibraryResourceItem.ExtendedDescription.Trim());
            objDB.SaveNode(node);
            objDB.Commit(IsBackupEnabled());

            XMLLibraryResource theLibraryResource = _mapLibraryResourcesCache.GetItem(sKey) as XMLLibraryResource;
            if (theLibraryResource != null)
            {
                theLibraryResource.TryAddItem(objLibraryResourceItem);
            }
        }

        /// <summary>
        /// Same flow again for typicals, in the Typicals folder with TYP_ files.
        /// </summary>
        private void DoPost(IEDITABLE_LIBRARY_RESOURCE_TYPICAL objLibraryResourceItem)
        {
            string sKey = string.Format("{0}_{1}_{2}", objLibraryResourceItem.LibraryResource.Library.Author.Number, objLibraryResourceItem.LibraryResource.Library.Number, objLibraryResourceItem.LibraryResource.Number);
            if (!_mapLibraryResourcesCache.Contains(sKey))
            {
                DoPost(objLibraryResourceItem.LibraryResource);
            }

            string sLibraryResourceFolder = GetLibraryResourceFolder(objLibraryResourceItem.LibraryResource);
            sLibraryResourceFolder = ZlpPathHelper.Combine(sLibraryResourceFolder, "Typicals");
            ZlpIOHelper.CreateDirectory(sLibraryResourceFolder);
            // Typicals reuse the options/option element names but are keyed by tn rather than pn.
            SplittedSingleDepthXmlDB objDB = new SplittedSingleDepthXmlDB(sLibraryResourceFolder, "TYP_{0}.xml", 2 /* Hardcoded */, "options", "option", "tn");
            XmlNode node = objDB.GetNode(objLibraryResourceItem.Number);
            if (node == null)
            {
                node = AXmlDB.CreateNewEmptyElement("option");
            }

            node.RemoveAll();
            // Here the number is written as tn, matching the key attribute this DB was opened
            // with. A pn attribute would not be found.
            AXmlDB.AppendStringAttribute(node, "tn", objLibraryResourceItem.Number);
            AXmlDB.AppendStringAttribute(node, "desc", objLibraryResourceItem.ExtendedDescription.Trim());
            objDB.SaveNode(node);
            objDB.Commit(IsBackupEnabled());

            XMLLibraryResource theLibraryResource = _mapLibraryResourcesCache.GetItem(sKey) as XMLLibraryResource;
            if (theLibraryResource != null)
            {
                theLibraryResource.TryAddItem(objLibraryResourceItem);
            }
        }

        /// <summary>
        /// Removes a library resource by deleting its folder, then drops it from the cache.
        /// </summary>
        private void DoRemove(IEDITABLE_LIBRARY_RESOURCE objLibraryResource)
        {
            string sLibraryResourceFolder = GetLibraryResourceFolder(objLibraryResource);
            // A missing folder returns early, and the cache entry, if there is one, is kept.
            if (!ZlpIOHelper.DirectoryExists(sLibraryResourceFolder))
                return;

            // Deletes the folder recursively with all its products, options and typicals, then
            // drops the cached resource.
            ZlpIOHelper.DeleteDirectory(sLibraryResourceFolder, true);

            string sKey = string.Format("{0}_{1}_{2}", objLibraryResource.Library.Author.Number, objLibraryResource.Library.Number, objLibraryResource.Number);
            // This key must be built exactly as in DoPost for resources, or the entry stays
            // cached.
            _mapLibraryResourcesCache.Remove(sKey);
        }

        /// <summary>
        /// Removes one resource product from its split file and from the cached resource.
        /// </summary>
        private void DoRemove(IEDITABLE_LIBRARY_RESOURCE_PRODUCT objLibraryResourceItem)
        {
            string sLibraryResourceFolder = GetLibraryResourceFolder(objLibraryResourceItem.LibraryResource);
            sLibraryResourceFolder = ZlpPathHelper.Combine(sLibraryResourceFolder, "Products");
            // If the folder is missing there is nothing stored, so the cache is left as it is too.
            if (!ZlpIOHelper.DirectoryExists(sLibraryResourceFolder))
                return;

            SplittedSingleDepthXmlDB objDB = new SplittedSingleDepthXmlDB(sLibraryResourceFolder, "PROD_{0}.xml", 2 /* Hardcoded */, "products", "product", "pn");
            objDB.RemoveNode(objLibraryResourceItem.Number); // Removes node only, no need to search for it

            // The removal reaches the file only through this commit.
            objDB.Commit(IsBackupEnabled());

            string sKey = string.Format("{0}_{1}_{2}", objLibraryResourceItem.LibraryResource.Library.Author.Number, objLibraryResourceItem.LibraryResource.Library.Number, objLibraryResourceItem.LibraryResource.Number);
            XMLLibraryResource theLibraryResource = _mapLibraryResourcesCache.GetItem(sKey) as XMLLibraryResource;
            if (theLibraryResource != null)
            {
                // When the resource is not cached, the removal affects only the file.
                theLibraryResource.TryRemoveItem(objLibraryResourceItem);
            }
        }

        /// <summary>
        /// Mirrors the product removal for finish options in the Options folder.
        /// </summary>
        private void DoRemove(IEDITABLE_LIBRARY_RESOURCE_FINISH_OPTION objLibraryResourceItem)
        {
            string sLibraryResourceFolder = GetLibraryResourceFolder(objLibraryResourceItem.LibraryResource);
            sLibraryResourceFolder = ZlpPathHelper.Combine(sLibraryResourceFolder, "Options");
            if (!ZlpIOHelper.DirectoryExists(sLibraryResourceFolder))
                return;

            SplittedSingleDepthXmlDB objDB = new SplittedSingleDepthXmlDB(sLibraryResourceFolder, "OPT_{0}.xml", 2 /* Hardcoded */, "options", "option", "pn");
            objDB.RemoveNode(objLibraryResourceItem.Number); // Removes node only, no need to search for it

            objDB.Commit(IsBackupEnabled());

            string sKey = string.Format("{0}_{1}_{2}", objLibraryResourceItem.LibraryResource.Library.Author.Number, objLibraryResourceItem.LibraryResource.Library.Number, objLibraryResourceItem.LibraryResource.Number);
            XMLLibraryResource theLibraryResource = _mapLibraryResourcesCache.GetItem(sKey) as XMLLibraryResource;
            if (theLibraryResource != null)
            {
                theLibraryResource.TryRemoveItem(objLibraryResourceItem);
            }
        }

        /// <summary>
        /// Mirrors the product removal for typicals. The DB is opened with tn as key, so RemoveNode
        /// matches on tn.
        /// </summary>
        private void DoRemove(IEDITABLE_LIBRARY_RESOURCE_TYPICAL objLibraryResourceItem)
        {
            string sLibraryResourceFolder = GetLibraryResourceFolder(objLibraryResourceItem.LibraryResource);
            sLibraryResourceFolder = ZlpPathHelper.Combine(sLibraryResourceFolder, "Typicals");
            if (!ZlpIOHelper.DirectoryExists(sLibraryResourceFolder))
                return;

            SplittedSingleDepthXmlDB objDB = new SplittedSingleDepthXmlDB(sLibraryResourceFolder, "TYP_{0}.xml", 2 /* Hardcoded */, "options", "option", "tn");
            objDB.RemoveNode(objLibraryResourceItem.Number); // Removes node only, no need to search for it

            objDB.Commit(IsBackupEnabled());

            string sKey = string.Format("{0}_{1}_{2}", objLibraryResourceItem.LibraryResource.Library.Author.Number, objLibraryResourceItem.LibraryResource.Library.Number, objLibraryResourceItem.LibraryResource.Number);
            XMLLibraryResource theLibraryResource = _mapLibraryResourcesCache.GetItem(sKey) as XMLLibraryResource;
            if (theLibraryResource != null)
            {
                theLibraryResource.TryRemoveItem(objLibraryResourceItem);
            }
        }

        #endregion

        #region Extended Properties

        /// <summary>
        /// Writes one file per category that has extended properties, each through
        /// DoPostExtendedProperty.
        /// </summary>
        private void DoPost(IEDITABLE_AUTHOR_EXTENDED_PROPERTIES_MANAGER objExtendedProperties)
        {
            // Null or empty managers are a no-op, so no empty property files are created.
            if (objExtendedProperties == null || objExtendedProperties.HasExtendedProperties == false)
                return;

            foreach (Category objCategory in objExtendedProperties.CategoriesWithExtendedProperties)
            {
                // The manager's indexer returns the property list for that category.
                DoPostExtendedProperty(objCategory, objExtendedProperties.Author, objExtendedProperties[objCategory]);
            }
        }

        /// <summary>
        /// One XML file per author and category. The Category root attribute records which one the
        /// file is for.
        /// </summary>
        private void DoPostExtendedProperty(Category objCategory, IAUTHOR objAuthor, IList<IEXTENDED_PROPERTY> lstExtendedProperties)
        {
            // The file path depends on both the author and the category, so each category has its
            // own file.
            string sExtendedPropertyFilename = GetExtendedPropertyFilename(objAuthor, objCategory);

            string sExtendedPropertyFolder = ZlpPathHelper.GetDirectoryNameFromFilePath(sExtendedPropertyFilename);
            ZlpIOHelper.CreateDirectory(sExtendedPropertyFolder);

            // Root ExtendedProperties, with entries ExtendedProperty keyed by Identifier. The
            // removal methods open the same file with the same names.
            SingleTreeLevelXmlDB objDB = new SingleTreeLevelXmlDB(sExtendedPropertyFilename, "ExtendedProperties", new XmlTagType("ExtendedProperty", "Identifier"));
            Dictionary<string, string> dicAttribs = objDB.GetRootAttributes();
            if (dicAttribs == null)
            {
                dicAttribs = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
            }
            // Other root attributes already in the file are kept through GetRootAttributes.
            dicAttribs["Category"] = objCategory.Identifier;
            objDB.WriteRootAttributes(dicAttribs);

            // New nodes are attached to this root before SaveNode.
            XmlNode root = objDB.GetRootNodeInfo();
            foreach (IEXTENDED_PROPERTY objExtendedProperty in lstExtendedProperties)
            {
                // A property found by identifier is rebuilt in place, and one not found gets a new
                // element.
                XmlNode node = objDB.GetNode(objExtendedProperty.Identifier);
                if (node == null)
                {
                    node = AXmlDB.CreateNewEmptyElement("ExtendedProperty");
                }

                // RemoveAll clears attributes too, which is why Identifier and Type are written
                // again straight after.
                node.RemoveAll();

                AXmlDB.AppendStringAttribute(node, "Identifier", objExtendedProperty.Identifier);
                // Type is stored as the enum's integer value. Renumbering ExtendedPropertyType
                // changes the meaning of stored files.
                AXmlDB.AppendIntegerAttribute(node, "Type", (int)objExtendedProperty.Type);

                if (objExtendedProperty.ListValues != null)
                {
                    // ValueList is created only when the first non-empty value appears, so a list
                    // made only of null or empty entries writes no ValueList. For example, {"b",
                    // "", "a"} writes ListItem "a" and then "b".
                    XmlNode values = null;
                    // List values are written sorted, and null or empty ones are skipped.
                    foreach (string strValue in objExtendedProperty.ListValues.OrderBy(sItem => sItem))
                    {
                        if (string.IsNullOrEmpty(strValue))
                        {
                            continue;
                        }

                        if (values == null)
                        {
                            values = AXmlDB.CreateNewEmptyElement("ValueList");
                        }

                        XmlNode value = AXmlDB.CreateNewEmptyElement("ListItem");
                        AXmlDB.AppendStringAttribute(value, "Value", strValue);
                        values.AppendChild(value);
                        // Appending the same ValueList again on later values only moves it within
                        // node, so node ends with one ValueList.
                        node.AppendChild(values);
                    }
                }

                // The attribute names MinLengh and MaxLengh are the names on disk. Readers depend
                // on this exact spelling.
                AXmlDB.AppendDoubleAttribute(node, "MinLengh", objExtendedProperty.MinLength);
                // Both limits are written as doubles even for text properties.
                AXmlDB.AppendDoubleAttribute(node, "MaxLengh", objExtendedProperty.MaxLength);
                AXmlDB.AppendStringAttribute(node, "Format", objExtendedProperty.Format);
                AXmlDB.AppendStringAttribute(node, "Default", objExtendedProperty.DefaultValue);

                // AppendChild moves an existing node to the end of the root, so properties are
                // ordered as in the posted list.
                root.AppendChild(node);

                objDB.SaveNode(node);
            }

            // One commit covers every property of the category.
            objDB.Commit(IsBackupEnabled());
        }

        /// <summary>
        /// Library version of the author flow, with one file per category for the library.
        /// </summary>
        private void DoPost(IEDITABLE_LIBRARY_EXTENDED_PROPERTIES_MANAGER objExtendedProperties)
        {
            if (objExtendedProperties == null || objExtendedProperties.HasExtendedProperties == false)
                return;

            foreach (Category objCategory in objExtendedProperties.CategoriesWithExtendedProperties)
            {
                // The indexer gives this category's list, which can include properties inherited
                // from the author.
                DoPostExtendedProperty(objCategory, objExtendedProperties.Library, objExtendedProperties[objCategory]);
            }
        }

        private void DoPostExtendedProperty(Category objCategory, ILIBRARY objLibrary, IList<IEDITABLE_LIBRARY_EXTENDED_PROPERTY> lstExtendedProperties)
        {
            // Only properties the library defines itself are stored. Inherited ones stay in the
            // author's file.
            var lstItemsInherited = from objItem in lstExtendedProperties where objItem.IsInheritedFromAuthor == false select objItem;
            // When every property is inherited, no library file is created or touched.
            if (lstItemsInherited == null || lstItemsInherited.Count() == 0)
                return;

            // The path depends on the library and the category, separate from the author file.
            string sExtendedPropertyFilename = GetExtendedPropertyFilename(objLibrary, objCategory);

            string sExtendedPropertyFolder = ZlpPathHelper.GetDirectoryNameFromFilePath(sExtendedPropertyFilename);
            ZlpIOHelper.CreateDirectory(sExtendedPropertyFolder);

            // Same root and entry names as the author files, so the same readers and removal code
            // apply.
            SingleTreeLevelXmlDB objDB = new SingleTreeLevelXmlDB(sExtendedPropertyFilename, "ExtendedProperties", new XmlTagType("ExtendedProperty", "Identifier"));
            Dictionary<string, string> dicAttribs = objDB.GetRootAttributes();
            if (dicAttribs == null)
            {
                dicAttribs = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
            }
            dicAttribs["Category"] = objCategory.Identifier;
            objDB.WriteRootAttributes(dicAttribs);

            XmlNode root = objDB.GetRootNodeInfo();
            // lstItemsInherited holds the items whose IsInheritedFromAuthor is false, as selected
            // by the query above.
            foreach (IEDITABLE_LIBRARY_EXTENDED_PROPERTY objExtendedProperty in lstItemsInherited)
            {
                XmlNode node = objDB.GetNode(objExtendedProperty.Identifier);
                if (node == null)
                {
                    node = AXmlDB.CreateNewEmptyElement("ExtendedProperty");
                }

                node.RemoveAll();

                AXmlDB.AppendStringAttribute(node, "Identifier", objExtendedProperty.Identifier);
                AXmlDB.AppendIntegerAttribute(node, "Type", (int)objExtendedProperty.Type);

                if (objExtendedProperty.ListValues != null)
                {
                    XmlNode values = null;
                    // Values are sorted and empty ones are skipped, exactly as in the author
                    // version.
                    foreach (string strValue in objExtendedProperty.ListValues.OrderBy(sItem => sItem))
                    {
                        if (string.IsNullOrEmpty(strValue))
                        {
                            continue;
                        }

                        if (values == null)
                        {
                            values = AXmlDB.CreateNewEmptyElement("ValueList");
                        }

                        XmlNode value = AXmlDB.CreateNewEmptyElement("ListItem");
                        AXmlDB.AppendStringAttribute(value, "Value", strValue);
                        values.AppendChild(value);
                        node.AppendChild(values);
                    }
                }

                AXmlDB.AppendDoubleAttribute(node, "MinLengh", objExtendedProperty.MinLength);
                AXmlDB.AppendDoubleAttribute(node, "MaxLengh", objExtendedProperty.MaxLength);
                AXmlDB.AppendStringAttribute(node, "Format", objExtendedProperty.Format);
                AXmlDB.AppendStringAttribute(node, "Default", objExtendedProperty.DefaultValue);

                root.AppendChild(node);

                objDB.SaveNode(node);
            }

            // All non-inherited properties of the category are committed together.
            objDB.Commit(IsBackupEnabled());
        }

        /// <summary>
        /// Writes a product's extended property values into the PEP_ files under the library common
        /// path, as one item per part number. Unlike the author and library managers, an empty
        /// manager still writes an item.
        /// </summary>
        private void DoPost(IPRODUCT_EXTENDED_PROPERTIES_MANAGER objExtendedProperties)
        {
            if (objExtendedProperties == null)
                return;

            IPRODUCT objProduct = objExtendedProperties.Product;

            // Product extended properties sit in an Extended\Properties folder under the library
            // common path, split over PEP_{0}.xml files.
            string sExtendedPropertiesFolder = ZlpPathHelper.Combine(ServiceManager.GetCurrentLocationLibraryCommonPath(objProduct.Library), Path.Combine("Extended", "Properties"));
            ZlpIOHelper.CreateDirectory(sExtendedPropertiesFolder);
            // Split files named PEP_{0}.xml, with items/item elements keyed by pn.
            SplittedSingleDepthXmlDB objDB = new SplittedSingleDepthXmlDB(sExtendedPropertiesFolder, "PEP_{0}.xml", 2 /* Hardcoded */, "items", "item", "pn");
            XmlNode node = objDB.GetNode(objProduct.PartNumber);
            if (node == null)
            {
                node = AXmlDB.CreateNewEmptyElement("item");
            }

            // Clearing the node drops any extprop that is no longer in Values.
            node.RemoveAll();
            AXmlDB.AppendStringAttribute(node, "pn", objProduct.PartNumber);
            // A product with no category type is stored as the default category, as DoPost for
            // products does.
            AXmlDB.AppendStringAttribute(node, "categorytype", (objProduct.CategoryType == null ? Category.Default.Identifier : objProduct.CategoryType.Identifier));

            // Every value becomes one extprop element holding Identifier and a typed Value.
            foreach (IEXTENDED_PROPERTY_VALUE objExtendedPropertyValue in objExtendedProperties.Values)
            {
                XmlNode attribute = AXmlDB.CreateNewEmptyElement("extprop");
                AXmlDB.AppendStringAttribute(attribute, "Identifier", objExtendedPropertyValue.ExtendedProperty.Identifier);

                // Types not listed here still get an extprop element holding only Identifier, with
                // no Value.
                switch (objExtendedPropertyValue.ExtendedProperty.Type)
                {
                    case ExtendedPropertyType.Text:
                    // List values are stored as their string form, like Text.
                    case ExtendedPropertyType.List:
                        AXmlDB.AppendStringAttribute(attribute, "Value", objExtendedPropertyValue.AsString());
                        break;

                    case ExtendedPropertyType.Integer:
                        AXmlDB.AppendIntegerAttribute(attribute, "Value", objExtendedPropertyValue.AsInteger());
                        break;

                    case ExtendedPropertyType.FilenameOnly:
                        AXmlDB.AppendStringAttribute(attribute, "Value", objExtendedPropertyValue.AsString());
                        break;

                    case ExtendedPropertyType.Float:
                        AXmlDB.AppendDoubleAttribute(attribute, "Value", objExtendedPropertyValue.AsDouble());
                        break;

                    // Dates use AXmlDB's date text format.
                    case ExtendedPropertyType.Date:
                        AXmlDB.AppendDateTimeAttribute(attribute, "Value", objExtendedPropertyValue.AsDateTime());
                        break;

                    case ExtendedPropertyType.Boolean:
                        AXmlDB.AppendBooleanAttribute(attribute, "Value", objExtendedPropertyValue.AsBoolean());
                        break;
                }

                node.AppendChild(attribute);
            }
            objDB.SaveNode(node);

            objDB.Commit(IsBackupEnabled());
        }

        /// <summary>
        /// Removes the product node from the split products DB and commits it.
        /// </summary>
        private void DoRemove(IPRODUCT objProduct)
        {
            XmlDAOLibrary.LibraryDBManager objLibrary = GetLibraryDB(objProduct.Library);
            IXmlDB objXmlDB = objLibrary.ProductsDB;

            // Only the product node is removed. The category ref nodes and PEP extended properties
            // that point to it are left as they are.
            objXmlDB.RemoveNode(objProduct.PartNumber);
            objXmlDB.Commit(IsBackupEnabled());
        }

        /// <summary>
        /// Removes the category node from the library DB and commits it.
        /// </summary>
        private void DoRemove(IPRODUCT_CLASSIFICATION objClassification)
        {
            XmlDAOLibrary.LibraryDBManager objLibrary = GetLibraryDB(objClassification.Library);
            IXmlDB objXmlDB = objLibrary.LibraryDB;

            objXmlDB.RemoveNode(objClassification.Number);
            objXmlDB.Commit(IsBackupEnabled());
        }

        /// <summary>
        /// Removes one property from the author's file for the property's Owner category. When that
        /// file does not exist, there is nothing to do.
        /// </summary>
        private void DoRemove(IAUTHOR objAuthor, IEDITABLE_EXTENDED_PROPERTY objExtendedProperty)
        {
            string sExtendedPropertyFilename = GetExtendedPropertyFilename(objAuthor, objExtendedProperty.Owner);
            if(!ZlpIOHelper.FileExists(sExtendedPropertyFilename))
                return;

            SingleTreeLevelXmlDB objDB = new SingleTreeLevelXmlDB(sExtendedPropertyFilename, "ExtendedProperties", new XmlTagType("ExtendedProperty", "Identifier"));
            objDB.RemoveNode(objExtendedProperty.Identifier);

            objDB.Commit(IsBackupEnabled());
        }

        /// <summary>
        /// Removes one library-defined property from the library's file for its Owner category.
        /// </summary>
        private void DoRemove(ILIBRARY objLibrary, IEDITABLE_LIBRARY_EXTENDED_PROPERTY objExtendedProperty)
        {
            // Inherited properties live in the author's file, so removing them through the library
            // is refused.
            if (objExtendedProperty.IsInheritedFromAuthor)
                throw new Exception("Cannot delete an extended property inherited from the author");

            string sExtendedPropertyFilename = GetExtendedPropertyFilename(objLibrary, objExtendedProperty.Owner);
            if (!ZlpIOHelper.FileExists(sExtendedPropertyFilename))
                return;

            SingleTreeLevelXmlDB objDB = new SingleTreeLevelXmlDB(sExtendedPropertyFilename, "ExtendedProperties", new XmlTagType("ExtendedProperty", "Identifier"));
            objDB.RemoveNode(objExtendedProperty.Identifier);

            objDB.Commit(IsBackupEnabled());
        }

        /// <summary>
        /// Removes one extprop of a product from its PEP entry. A missing folder or a missing item
        /// returns without a commit.
        /// </summary>
        private void DoRemove(IPRODUCT objProduct, IEDITABLE_EXTENDED_PROPERTY_VALUE objExtendedPropertyValue)
        {
            string sExtendedPropertiesFolder = ZlpPathHelper.Combine(ServiceManager.GetCurrentLocationLibraryCommonPath(objProduct.Library), Path.Combine("Extended", "Properties"));
            if (!ZlpIOHelper.DirectoryExists(sExtendedPropertiesFolder))
                return;
            SplittedSingleDepthXmlDB objDB = new SplittedSingleDepthXmlDB(sExtendedPropertiesFolder, "PEP_{0}.xml", 2 /* Hardcoded */, "items", "item", "pn");
            XmlNode node = objDB.GetNode(objProduct.PartNumber);
            if (node == null)
                return;

            // The children are copied to a list first, so removing one during the loop does not
            // disturb the enumeration.
            List<XmlNode> lstAttributes = new List<XmlNode>(node.ChildNodes.Cast<XmlNode>());
            foreach (XmlNode attribute in lstAttributes)
            {
                // Identifier matching is case-sensitive here. Only the first matching extprop is
                // removed.
                if (attribute.Attributes["Identifier"] != null && objExtendedPropertyValue.ExtendedProperty.Identifier.Equals(attribute.Attributes["Identifier"].Value))
                {
                    node.RemoveChild(attribute);
                    break;
                }
            }

            // Commit runs even when no extprop matched.
            objDB.Commit(IsBackupEnabled());
        }

        #endregion
        
        #region Loads

        /// <summary>
        /// Appends to lstProduct every product whose rule attribute matches sChildRuleNumber,
        /// ignoring case. The list is not cleared first. A null sChildRuleNumber throws inside the
        /// try for each product, so nothing is added.
        /// </summary>
        public void LoadProductsListByRule(IList<IEDITABLE_PRODUCT> lstProduct, ILIBRARY objLibrary, string sChildRuleNumber)
        {
            XmlDAOLibrary.LibraryDBManager objLibraryDB = GetLibraryDB(objLibrary);
            SplittedSingleDepthXmlDB objProductDB = objLibraryDB.ProductsDB;

            // Every product node in every split file is visited, so the cost grows with library
            // size.
            objProductDB.ExecuteOnAllNodes(delegate(XmlNode objProductNode, IList<XmlReader> lstParentReaders)
            {
                try
                {
                    // The rule is read as text and compared, and the product is built only after a
                    // match.
                    string sRule = AXmlDB.GetStringAttribute(objProductNode, "rule");
                    // Products with no rule attribute may throw here. The catch below skips those
                    // products instead of aborting the scan.
                    if (sChildRuleNumber.Equals(sRule, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // DoGetProduct builds the editable product from the node with its library.
                        lstProduct.Add(DoGetProduct(objProductNode, objLibrary));
                    }
                }
                catch (System.NullReferenceException)
                {
                }
            });
        }

        /// <summary>
        /// Appends to lstProduct each product linked to the category number, ignoring case, through
        /// either the legacy class attribute or class child elements. The list is not cleared.
        /// </summary>
        public void LoadProductsListByClassification(IList<IEDITABLE_PRODUCT> lstProduct, ILIBRARY objLibrary, string sClassificationNumber)
        {
            XmlDAOLibrary.LibraryDBManager objLibraryDB = GetLibraryDB(objLibrary);
            SplittedSingleDepthXmlDB objProductDB = objLibraryDB.ProductsDB;
            objProductDB.ExecuteOnAllNodes(delegate(XmlNode objProductNode, IList<XmlReader> lstParentReaders) {
                try
                {
                    // An older layout keeps a single class attribute on the product. When it is
                    // present, the child class elements are not checked.
                    string sClassification = AXmlDB.GetOptionalStringAttribute(objProductNode, "class", null);
                    // A null or empty legacy attribute falls through to the child scan.
                    if (!string.IsNullOrEmpty(sClassification))
                    {
                        // Legacy version of class
                        if (sClassificationNumber.Equals(sClassification, StringComparison.InvariantCultureIgnoreCase))
                        {
                            lstProduct.Add(DoGetProduct(objProductNode, objLibrary));
                        }
                    }
                    else
                    { 
                        foreach (XmlNode objChildNode in objProductNode.ChildNodes)
                        {
                            if (objChildNode.Name.Equals("class", StringComparison.InvariantCultureIgnoreCase))
                            {
                                // A class child with no number attribute is skipped.
                                sClassification = AXmlDB.GetOptionalStringAttribute(objChildNode, "number", null);
                                if (!string.IsNullOrEmpty(sClassification))
                                {
                                    if (sClassificationNumber.Equals(sClassification, StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        lstProduct.Add(DoGetProduct(objProductNode, objLibrary));
                                        // Stops after the first match so a product linked twice to
                                        // the category is added only once.
                                        break; // Out of the child's foreach
                                    }
                                }
                            }
                        }
                    }
                }
                catch (System.NullReferenceException)
                {
                }
            });
        }

        /// <summary>
        /// Appends products whose DWG, RFA or RVT file name matches sFileName, ignoring case. There
        /// is no try/catch here, so an exception from DoGetProduct leaves the delegate.
        /// </summary>
        public void LoadProductsListByFileName(IList<IEDITABLE_PRODUCT> lstProduct, ILIBRARY objLibrary, string sFileName)
        {
            XmlDAOLibrary.LibraryDBManager objLibraryDB = GetLibraryDB(objLibrary);
            SplittedSingleDepthXmlDB objProductDB = objLibraryDB.ProductsDB;
            objProductDB.ExecuteOnAllNodes(delegate(XmlNode objProductNode, IList<XmlReader> lstParentReaders) {
                // Every product is fully built before it is compared, which is slower than the
                // rule and category scans that read attributes.
                IEDITABLE_PRODUCT objProduct = DoGetProduct(objProductNode, objLibrary);
                // Checks go in order DWG2D, DWG3D, RFA, RVT, and the first match adds the product
                // once. SKP files are not matched.
                if (objProduct.DWG2D != null && sFileName.Equals(objProduct.DWG2D.Filename, StringComparison.InvariantCultureIgnoreCase))
                {
                    lstProduct.Add(objProduct);
                }
                else if (objProduct.DWG3D != null && sFileName.Equals(objProduct.DWG3D.Filename, StringComparison.InvariantCultureIgnoreCase))
                {
                    lstProduct.Add(objProduct);
                }
                else if (objProduct.RFA != null && sFileName.Equals(objProduct.RFA.Filename, StringComparison.InvariantCultureIgnoreCase))
                {
                    // Whichever RFA branch is taken, a matching RFA file name adds the product
                    // once.
                    if (objProduct.RFA.TextInfo != null && sFileName.Equals(objProduct.RFA.Filename, StringComparison.InvariantCultureIgnoreCase)) // This is just if we need it (not now)
                        lstProduct.Add(objProduct);
                    else if (objProduct.RFA.CSVInfo != null && sFileName.Equals(objProduct.RFA.Filename, StringComparison.InvariantCultureIgnoreCase)) // This is just if we need it (not now)
                        lstProduct.Add(objProduct);
                    else
                        lstProduct.Add(objProduct);
                }
                else if (objProduct.RVT != null && sFileName.Equals(objProduct.RVT.Filename, StringComparison.InvariantCultureIgnoreCase))
                {
                    lstProduct.Add(objProduct);
                }
            });
        }

        #endregion
        #endregion

        #region General

        #region Author
        /// <summary>
        /// Public entry point for saving an author. It resolves to the author overload of DoPost.
        /// </summary>
        public void PostAuthor(IEDITABLE_AUTHOR objAuthor)
        {
            DoPost(objAuthor);
        }
        #endregion

        #region Library
        /// <summary>
        /// Saves the library root and its generic extended properties, then updates the cache and
        /// the modification date.
        /// </summary>
        public void PostLibrary(IEDITABLE_LIBRARY objLibrary)
        {
            DoPost(objLibrary);
            // The modification date is updated after the post, so a failed write leaves the
            // previous date.
            UpdateLibraryModificationDate(objLibrary); 
        }
        #endregion

        #region Product
        /// <summary>
        /// Writes the product first, then caches it, then stamps the library date, in that order.
        /// </summary>
        public void PostProduct(IEDITABLE_PRODUCT objProduct)
        {
            DoPost(objProduct);
            // The product cache is refreshed only after the file commit in DoPost.
            GetLibraryDB(objProduct.Library).SetProductCache(objProduct);
            UpdateLibraryModificationDate(objProduct.Library);
        }
        #endregion

        #region Family
        /// <summary>
        /// Posts a batch of families to the library's families DB, keyed by GUID, with one commit
        /// for the whole list. The families cache is updated afterwards and the library date is
        /// stamped.
        /// </summary>
        public void PostFamilies(ILIBRARY objLibrary, System.Collections.Generic.IList<IEDITABLE_PRODUCT_FAMILY> lstFamilies)
        {
            XmlDAOLibrary.LibraryDBManager libdb = GetLibraryDB(objLibrary);
            // FamiliesDB belongs to the library passed in, not to each family's own Library.
            IXmlDB xmlDb = libdb.FamiliesDB;

            foreach (IEDITABLE_PRODUCT_FAMILY family in lstFamilies)
            {
                // Families are keyed by GUID. Reposting replaces all attributes and parameters of
                // an existing family.
                XmlNode familyNode = xmlDb.GetNode(family.GUID);

                if (familyNode == null)
                    familyNode = AXmlDB.CreateNewEmptyElement("family");
                else
                    familyNode.RemoveAll();

                AXmlDB.SetStringAttribute(familyNode, "guid", family.GUID);
                AXmlDB.SetStringAttribute(familyNode, "name", family.Name);
                // The author name is stored here, not the author number.
                AXmlDB.SetStringAttribute(familyNode, "author", family.Library.Author.Name);
                AXmlDB.SetStringAttribute(familyNode, "computer", family.Computer);
                AXmlDB.SetStringAttribute(familyNode, "version", family.Version);
                // The two-argument CreateNewEmptyElement is given the parent node, and no separate
                // AppendChild follows for these children.
                XmlNode parametersNode = AXmlDB.CreateNewEmptyElement("parameters", familyNode);
                foreach (IEDITABLE_PRODUCT_PARAMETER param in family.GetParameters())
                {
                    XmlNode paramNode = AXmlDB.CreateNewEmptyElement("parameter", parametersNode);
                    AXmlDB.SetStringAttribute(paramNode, "name", param.Name);
                    AXmlDB.SetStringAttribute(paramNode, "formula", param.Formula);
                    AXmlDB.SetStringAttribute(paramNode, "group", param.Group);
                    AXmlDB.SetBooleanAttribute(paramNode, "locked", param.Locked);
                    AXmlDB.SetBooleanAttribute(paramNode, "remove", param.Remove);
                    AXmlDB.SetBooleanAttribute(paramNode, "reporting", param.Reporting);
                    AXmlDB.SetIntegerAttribute(paramNode, "type", param.Type);
                    AXmlDB.SetIntegerAttribute(paramNode, "disc", param.Discipline);
                    AXmlDB.SetIntegerAttribute(paramNode, "revitType", param.RevitType);
                    AXmlDB.SetIntegerAttribute(paramNode, "revitGroup", param.RevitGroup);
                    AXmlDB.SetIntegerAttribute(paramNode, "revitStorageType", param.RevitStorageType);
                    AXmlDB.SetIntegerAttribute(paramNode, "revitParameterStatus", param.RevitParameterStatus);
                    AXmlDB.SetIntegerAttribute(paramNode, "revitCategory", param.RevitCategory);
                    AXmlDB.SetIntegerAttribute(paramNode, "creation", param.Creation);

                    XmlNode valuesOuterNode = AXmlDB.CreateNewEmptyElement("values", paramNode);
                    // There is one value element per part number. For example, part numbers "A"
                    // and "B" give two value elements, each with the value returned by GetValue
                    // for that part.
                    foreach (string sPartNumber in param.GetPartNumbers())
                    {
                        XmlNode valueNode = AXmlDB.CreateNewEmptyElement("value", valuesOuterNode);
                        AXmlDB.SetStringAttribute(valueNode, "partNumber", sPartNumber);
                        AXmlDB.SetStringAttribute(valueNode, "value", param.GetValue(sPartNumber));
                    }
                }

                // Each family is saved as it is built. Nothing reaches disk until the single
                // Commit below.
                xmlDb.SaveNode(familyNode);
            }

            // Committed once for the whole list. The cache is updated afterwards, so it never
            // holds families that were not written.
            xmlDb.Commit(IsBackupEnabled());

            foreach (IEDITABLE_PRODUCT_FAMILY family in lstFamilies)
            {
                // Cache key is library number followed directly by GUID, with no separator.
                string strKey = objLibrary.Number + family.GUID;
                // For example, library "L1" with GUID "G" gives key "L1G".
                _mapFamiliesCache.Update(strKey, family);
            }

            UpdateLibraryModificationDate(objLibrary);
        }
        #endregion

        #region Tag
        /// <summary>
        /// Posts a batch of tags to the library's tags DB, keyed by name, then commits once and
        /// stamps the library date. No tag cache is updated.
        /// </summary>
        public void PostTags(ILIBRARY objLibrary, System.Collections.Generic.IList<IEDITABLE_PRODUCT_TAG> lstTags)
        {
            XmlDAOLibrary.LibraryDBManager libdb = GetLibraryDB(objLibrary);

            IXmlDB xmlDb = libdb.TagsDB;

            foreach (IEDITABLE_PRODUCT_TAG tag in lstTags)
            {
                // Tags are keyed by name, so renaming a tag creates a new entry and leaves the old
                // one.
                XmlNode tagNode = xmlDb.GetNode(tag.Name);

                if (tagNode == null)
                    tagNode = AXmlDB.CreateNewEmptyElement("tag");
                else
                    tagNode.RemoveAll();

                AXmlDB.SetStringAttribute(tagNode, "name", tag.Name);
                XmlNode productsNode = AXmlDB.CreateNewEmptyElement("products", tagNode);
                // Each part number becomes one product element with a partNumber attribute under
                // products.
                foreach (string sProductPartNumber in tag.ProductPartNumbers)
                {
                    XmlNode familyNode = AXmlDB.CreateNewEmptyElement("product", productsNode);
                    AXmlDB.SetStringAttribute(familyNode, "partNumber", sProductPartNumber);
                }

                xmlDb.SaveNode(tagNode);
            }

            // A single commit covers the whole list.
            xmlDb.Commit(IsBackupEnabled());

            UpdateLibraryModificationDate(objLibrary); 
        }
        #endregion

        #region Classification
        /// <summary>
        /// Saves a category, reposts its library, refreshes the category cache and stamps the date.
        /// </summary>
        public void PostClassification(IEDITABLE_PRODUCT_CLASSIFICATION objClassification)
        {
            // The cast selects the category overload of DoPost.
            DoPost((IPRODUCT_CLASSIFICATION)objClassification);
            // The library is reposted after the category, and the cache is refreshed through
            // DoPost. This needs the category's Library to be an IEDITABLE_LIBRARY.
            DoPost(objClassification.Library as IEDITABLE_LIBRARY);
            // The category cache is refreshed only after both writes.
            GetLibraryDB(objClassification.Library).SetClassificationCache(objClassification);
            UpdateLibraryModificationDate(objClassification.Library);
        }
        #endregion

        #region Delete
        /// <summary>
        /// Deletes the author's folder and always returns true. Any exception from the delete
        /// propagates to the caller.
        /// </summary>
        public bool RemoveAuthor(IEDITABLE_AUTHOR objAuthor, IProgressBar objBarProgress)
        {
            DoRemoveAuthor(objAuthor, objBarProgress);
            return true;
        }

        /// <summary>
        /// Removes a tag by name if it exists, stamps the library date and always returns true.
        /// </summary>
        public bool RemoveTag(ILIBRARY objLibrary, IPRODUCT_TAG objTag)
        {
            XmlDAOLibrary.LibraryDBManager libdb = GetLibraryDB(objLibrary);
            IXmlDB xmlDb = libdb.TagsDB;

            // Checking first avoids a commit when the tag is absent. The library date is updated
            // either way.
            if (xmlDb.GetNode(objTag.Name) != null)
            {
                xmlDb.RemoveNode(objTag.Name);                
                xmlDb.Commit(IsBackupEnabled());
            }

            UpdateLibraryModificationDate(objLibrary);

            return true;
        }

        /// <summary>
        /// Removes the product node and its cache entry, stamps the date and always returns true.
        /// </summary>
        public bool RemoveProduct(ILIBRARY objLibrary, IPRODUCT objProduct)
        {
            DoRemove(objProduct);

            // The cache is cleared through the product's own library, while the date uses the
            // objLibrary passed in.
            GetLibraryDB(objProduct.Library).RemoveProductFromCache(objProduct.PartNumber);
            UpdateLibraryModificationDate(objLibrary);
            return true;
        }

        /// <summary>
        /// Removes the category node, reposts the library, drops the category from the cache and
        /// stamps the date.
        /// </summary>
        public bool RemoveClassification(ILIBRARY objLibrary, IPRODUCT_CLASSIFICATION objClassification)
        {
            DoRemove(objClassification);
            // Removing a category node also removes its nested subcategories. The library is then
            // reposted.
            DoPost(objClassification.Library as IEDITABLE_LIBRARY);
            GetLibraryDB(objClassification.Library).RemoveClassificationFromCache(objClassification.Number);
            UpdateLibraryModificationDate(objLibrary);
            return true;
        }
        #endregion

        #region Import
        /// <summary>
        /// Rebuilds the library's whole category tree from the importer and returns the number of
        /// rows read. Rows with the same number share one node, and a row is nested only under a
        /// parent read before it.
        /// </summary>
        public int ImportClassifications(ILIBRARY objLibrary, IImportClassification objImporter)
        {
            XmlDAOLibrary.LibraryDBManager objLibraryDB = GetLibraryDB(objLibrary);
            SingleTreeLevelXmlDB objDB = objLibraryDB.LibraryDB;

            objDB.Abort();
            // Abort drops any pending uncommitted changes before Reset clears the file, so a bulk
            // import always starts from an empty category tree rather than merging with existing
            // categories.
            objDB.Reset(); // Remove all contents of the file

            int iImported = 0;
            // Keyed case-insensitively so that "A1" and "a1" from the importer resolve to the same
            // category node. This map is what lets a later row attach to a parent read earlier.
            Dictionary<string, XmlNode> mapClassifications = new Dictionary<string, XmlNode>(StringComparer.InvariantCultureIgnoreCase);
            while (objImporter.OpenReaderForNextClassification())
            {   
                // The number is the key of the map below.
                string sNumber = objImporter.ReadNumber();

                XmlNode node = null;
                // A repeated number reuses the node from the earlier row, so refs and typicals
                // from both rows end up on the same node.
                if (mapClassifications.ContainsKey(sNumber))
                    node = mapClassifications[sNumber];
                else
                    node = AXmlDB.CreateNewEmptyElement("class");

                AXmlDB.AppendStringAttribute(node, "number", sNumber);
                AXmlDB.AppendStringAttribute(node, "name", objImporter.ReadName());
                // The order is set, replacing any earlier value on a reused node.
                AXmlDB.SetIntegerAttribute(node, "order", objImporter.ReadOrder());
                

                // Each product part number read for this row becomes a ref child.
                while (objImporter.ReadNextProduct())
                {
                    XmlNode productNode = AXmlDB.CreateNewEmptyElement("ref");
                    AXmlDB.AppendStringAttribute(productNode, "pn", objImporter.ReadProductPartNumber());
                    node.AppendChild(productNode);
                }
                while (objImporter.ReadNextTypical())
                {
                    XmlNode typicalNode = AXmlDB.CreateNewEmptyElement("typical");
                    AXmlDB.AppendStringAttribute(typicalNode, "number", objImporter.ReadChildTypicalNumber());
                    node.AppendChild(typicalNode);
                }

                string strParentNumber = objImporter.ReadParentNumber();
                // A category is nested only if its parent was read before it. A parent that
                // appears later, or is missing, leaves the child saved at top level, so the
                // importer's order decides the tree shape.
                if (strParentNumber != null && mapClassifications.ContainsKey(strParentNumber))
                {
                    // For example, for rows A and then B with parent A, B is appended inside A's
                    // node, which A's row had already saved.
                    mapClassifications[strParentNumber].AppendChild(node);
                }
                else
                {
                    // Only top-level categories are saved directly. Nested ones reach the file
                    // because they are children of an already saved ancestor node.
                    objDB.SaveNode(node);
                }
                // Runs after the parent check, so a category that names itself as parent is not
                // found yet and is saved at top level. A repeated number replaces the map entry
                // with the node just filled.
                mapClassifications[sNumber] = node;
                objImporter.CloseCurrentReader();
                // The count includes repeated numbers, so two rows for "A" count as 2.
                iImported++;
            }

            // The tree is committed before the root attributes are rewritten into the same file.
            objDB.Commit(IsBackupEnabled());

            // The library root attributes are rewritten here because Reset cleared the whole
            // library file. The cached library object is left unchanged.
            DoPostWithoutUpdatingCache(objLibrary);

            UpdateLibraryModificationDate(objLibrary);

            return iImported;
        }

        /// <summary>
        /// Replaces every product of the library with the importer's products, in a single commit.
        /// It returns the number of changes written and the number of layers that name a texture.
        /// </summary>
        public ImportProductResult ImportProducts(ILIBRARY objLibrary, IImportProduct objImporter)
        {
            XmlDAOLibrary.LibraryDBManager objLibraryDB = GetLibraryDB(objLibrary);
            SplittedSingleDepthXmlDB objDB = objLibraryDB.ProductsDB;
            objDB.Abort();
            // Abort then Reset empties every split product file first. The later count from
            // GetTotalChangesCount therefore covers only the products written during this import.
            objDB.Reset(); // Remove all contents of the file
            
            int texturesImported = 0;
            while (objImporter.OpenReaderForNextProduct())
            {
                // There is no lookup, because Reset has emptied the DB and each product gets a new
                // node.
                XmlNode node = AXmlDB.CreateNewEmptyElement("product");

                string sPartNumber = objImporter.ReadPartNumber();
                string sDescription = objImporter.ReadDescription();
                string sMirrorProductNumber = objImporter.ReadMirrorProductNumber();
                string sRuleNumber = objImporter.ReadRuleNumber();
                DateTime dLastModificationUTC = objImporter.ReadLastModificationUTC();
                double dWidth = objImporter.ReadWidth();
                double dHeight = objImporter.ReadHeight();
                double dLength = objImporter.ReadLength();
                double dDefaultHeight = objImporter.ReadDefaultHeight();

                AXmlDB.AppendStringAttribute(node, "pn", sPartNumber);
                AXmlDB.AppendStringAttribute(node, "desc", sDescription);
                // The modification date comes from the importer, whereas DoPost for products
                // stamps the current time.
                AXmlDB.AppendDateTimeAttribute(node, "moddate", dLastModificationUTC);
                if (sMirrorProductNumber != null)
                    AXmlDB.AppendStringAttribute(node, "mirror", sMirrorProductNumber);
                if (sRuleNumber != null)
                    AXmlDB.AppendStringAttribute(node, "rule", sRuleNumber);
                // Each linked category becomes a class child, the same link DoPost for products
                // writes.
                while (objImporter.ReadNextLinkedClassification())
                {
                    string sClassificationNumber = objImporter.ReadClassificationNumber();

                    XmlNode classificationNode = AXmlDB.CreateNewEmptyElement("class");
                    AXmlDB.AppendStringAttribute(classificationNode, "number", sClassificationNumber);
                    node.AppendChild(classificationNode);
                }
                AXmlDB.AppendDoubleAttribute(node, "width", dWidth);
                AXmlDB.AppendDoubleAttribute(node, "height", dHeight);
                AXmlDB.AppendDoubleAttribute(node, "length", dLength);
                AXmlDB.AppendDoubleAttribute(node, "defaultheight", dDefaultHeight);
                // ReadCategory must return a category, because Identifier is read from it without
                // the null default DoPost for products uses.
                var categoryType = objImporter.ReadCategory();
                AXmlDB.AppendStringAttribute(node, "categorytype", categoryType.Identifier);
                AXmlDB.AppendIntegerAttribute(node, "searchwt", objImporter.ReadSearchWeight());

                #region DWG
                // The file blocks run in the same order as in DoPost for products: DWG 2D, DWG 3D,
                // RFA, SKP and RVT.
                if (objImporter.Read2DDWG())
                {
                    XmlNode objDWGNode = AXmlDB.CreateNewEmptyElement("dwg");
                    // Each Read* flag moves the importer onto a file record, and the ReadDAT*
                    // calls that follow read that current record. The calls must stay in this
                    // order: flag first, then name, size, date and the rest.
                    AXmlDB.AppendStringAttribute(objDWGNode, "file", objImporter.ReadDATFilename());
                    AXmlDB.AppendLongAttribute(objDWGNode, "size", objImporter.ReadDATFileSize());
                    AXmlDB.AppendDateTimeAttribute(objDWGNode, "date", objImporter.ReadDATFileDateUTC());
                    AXmlDB.AppendBooleanAttribute(objDWGNode, "is3d", false);
                    AXmlDB.AppendBooleanAttribute(objDWGNode, "mirrored", objImporter.ReadDATIsMirrored());
                    string sDWGLayer = objImporter.ReadDATDWGLayer();
                    if (sDWGLayer != null)
                        AXmlDB.AppendStringAttribute(objDWGNode, "lay", sDWGLayer);

                    node.AppendChild(objDWGNode);
                }

                if (objImporter.Read3DDWG())
                {
                    XmlNode objDWGNode = AXmlDB.CreateNewEmptyElement("dwg");
                    AXmlDB.AppendStringAttribute(objDWGNode, "file", objImporter.ReadDATFilename());
                    AXmlDB.AppendLongAttribute(objDWGNode, "size", objImporter.ReadDATFileSize());
                    AXmlDB.AppendDateTimeAttribute(objDWGNode, "date", objImporter.ReadDATFileDateUTC());
                    AXmlDB.AppendBooleanAttribute(objDWGNode, "is3d", true);
                    AXmlDB.AppendBooleanAttribute(objDWGNode, "mirrored", objImporter.ReadDATIsMirrored());
                    string sDWGLayer = objImporter.ReadDATDWGLayer();
                    if (sDWGLayer != null)
                        AXmlDB.AppendStringAttribute(objDWGNode, "lay", sDWGLayer);

                    node.AppendChild(objDWGNode);
                }
                #endregion

                #region RFA
                if (objImporter.ReadRFA())
                {
                    XmlNode objRFANode = AXmlDB.CreateNewEmptyElement("rfa");
                    AXmlDB.AppendStringAttribute(objRFANode, "file", objImporter.ReadDATFilename());
                    AXmlDB.AppendLongAttribute(objRFANode, "size", objImporter.ReadDATFileSize());
                    AXmlDB.AppendDateTimeAttribute(objRFANode, "date", objImporter.ReadDATFileDateUTC());
                    AXmlDB.AppendBooleanAttribute(objRFANode, "mirrored", objImporter.ReadDATIsMirrored());
                    AXmlDB.AppendStringAttribute(objRFANode, "ftype", objImporter.ReadDATRFAFamilyType());
                    // The text and CSV entries reuse the same ReadDAT* getters as the main family
                    // file. This works only because ReadRFAText and ReadRFACSV switch the current
                    // record first.
                    if (objImporter.ReadRFAText())
                    {
                        AXmlDB.AppendStringAttribute(objRFANode, "textfile", objImporter.ReadDATFilename());
                        AXmlDB.AppendLongAttribute(objRFANode, "textsize", objImporter.ReadDATFileSize());
                        AXmlDB.AppendDateTimeAttribute(objRFANode, "textdate", objImporter.ReadDATFileDateUTC());
                    }
                    if (objImporter.ReadRFACSV())
                    {
                        AXmlDB.AppendStringAttribute(objRFANode, "csvfile", objImporter.ReadDATFilename());
                        AXmlDB.AppendLongAttribute(objRFANode, "csvsize", objImporter.ReadDATFileSize());
                        AXmlDB.AppendDateTimeAttribute(objRFANode, "csvdate", objImporter.ReadDATFileDateUTC());
                    }

                    node.AppendChild(objRFANode);
                }
                #endregion

                #region SKP
                // The skp elements written by the import carry no mirrored flag, and their layer
                // comes from ReadSKP2DLayer or ReadSKP3DLayer rather than ReadDATDWGLayer.
                if (objImporter.Read2DSKP())
                {
                    XmlNode objSKPNode = AXmlDB.CreateNewEmptyElement("skp");
                    AXmlDB.AppendStringAttribute(objSKPNode, "file", objImporter.ReadDATFilename());
                    AXmlDB.AppendLongAttribute(objSKPNode, "size", objImporter.ReadDATFileSize());
                    AXmlDB.AppendDateTimeAttribute(objSKPNode, "date", objImporter.ReadDATFileDateUTC());
                    AXmlDB.AppendBooleanAttribute(objSKPNode, "is3d", false);
                    string sSKPLayer = objImporter.ReadSKP2DLayer();
                    if (sSKPLayer != null)
                        AXmlDB.AppendStringAttribute(objSKPNode, "lay", sSKPLayer);

                    node.AppendChild(objSKPNode);
                }

                if (objImporter.Read3DSKP())
                {
                    XmlNode objSKPNode = AXmlDB.CreateNewEmptyElement("skp");
                    AXmlDB.AppendStringAttribute(objSKPNode, "file", objImporter.ReadDATFilename());
                    AXmlDB.AppendLongAttribute(objSKPNode, "size", objImporter.ReadDATFileSize());
                    AXmlDB.AppendDateTimeAttribute(objSKPNode, "date", objImporter.ReadDATFileDateUTC());
                    AXmlDB.AppendBooleanAttribute(objSKPNode, "is3d", true);
                    string sSKPLayer = objImporter.ReadSKP3DLayer();
                    if (sSKPLayer != null)
                        AXmlDB.AppendStringAttribute(objSKPNode, "lay", sSKPLayer);

                    node.AppendChild(objSKPNode);
                }
                #endregion

                #region RVT
                // The rvt element gets the identifier from ReadRVTIdentifier after the shared
                // ReadDAT fields.
                if(objImporter.ReadRVT())
                {
                    XmlNode objRVTNode = AXmlDB.CreateNewEmptyElement("rvt");
                    AXmlDB.AppendStringAttribute(objRVTNode, "file", objImporter.ReadDATFilename());
                    AXmlDB.AppendLongAttribute(objRVTNode, "size", objImporter.ReadDATFileSize());
                    AXmlDB.AppendDateTimeAttribute(objRVTNode, "date", objImporter.ReadDATFileDateUTC());
                    AXmlDB.AppendStringAttribute(objRVTNode, "identifier", objImporter.ReadRVTIdentifier());

                    node.AppendChild(objRVTNode);
                }
                #endregion
                #region TEXTURE LAYERS
                // Each layer is written with number, rotation, an optional texture and the map
                // type stored by enum name.
                while (objImporter.ReadNextLayer())
                {
                    XmlNode objLayerNode = AXmlDB.CreateNewEmptyElement("tlay");

                    string sLayerNumber = objImporter.ReadLayerNumber();
                    double dLayerRotation = objImporter.ReadLayerRotation();
                    string sTextureNumber = objImporter.ReadLayerTextureNumber();
                    TextureMapType eMapType = objImporter.ReadLayerMapType();

                    AXmlDB.SetStringAttribute(objLayerNode, "number", sLayerNumber);
                    AXmlDB.SetDoubleAttribute(objLayerNode, "rotation", dLayerRotation);
                    if (sTextureNumber != null)
                    {
                        AXmlDB.SetStringAttribute(objLayerNode, "texture", sTextureNumber);
                        // Counts only layers that name a texture. Layers without one are still
                        // written, but are left out of ProductsTexturesImported.
                        ++texturesImported;
                    }
                    AXmlDB.SetStringAttribute(objLayerNode, "map", Enum.GetName(typeof(TextureMapType), eMapType));

                    node.AppendChild(objLayerNode);
                }
                #endregion

                // EXTENDED PROPERTIES
                while (objImporter.ReadNextExtendedProperty())
                {
                    // Each importer extended property manager is posted to its own PEP entry
                    // through the product extended properties overload.
                    IPRODUCT_EXTENDED_PROPERTIES_MANAGER objItem = objImporter.ReadExtendedProperty();
                    // Extended properties go to their own PEP files and are committed there one
                    // product at a time. They are not part of the product file commit below.
                    DoPost(objItem);
                }

                //SOCKETS
                XmlNode rootSockets = AXmlDB.CreateNewEmptyElement("sockets");

                // A sockets element is always added, even when there are no sockets, whereas
                // DoPost for products omits it when Sockets is null.
                while (objImporter.ReadNextSocket())
                {
                    ISOCKET socket = objImporter.ReadSockets();
                    
                    XmlNode thisSocket = AXmlDB.CreateNewEmptyElement("socket");

                    // Socket properties are turned into attributes with the same rules as in
                    // DoPost for products, and Point3D becomes key_X, key_Y and key_Z.
                    foreach (KeyValuePair<string, IEXTENDED_PROPERTY_VALUE> kvp in socket.ExtendedProperties.GetMapExtendedPropertyValues())
                    {
                        if (kvp.Value.ExtendedProperty.Type == ExtendedPropertyType.Text)
                        {
                            AXmlDB.AppendStringAttribute(thisSocket, kvp.Key, (string)kvp.Value.Value);
                        }
                        else if (kvp.Value.ExtendedProperty.Type == ExtendedPropertyType.Integer)
                        {
                            AXmlDB.AppendIntegerAttribute(thisSocket, kvp.Key, (int)kvp.Value.Value);
                        }
                        else if (kvp.Value.ExtendedProperty.Type == ExtendedPropertyType.Float)
                        {
                            AXmlDB.AppendDoubleAttribute(thisSocket, kvp.Key, (double)kvp.Value.Value);
                        }
                        else if (kvp.Value.ExtendedProperty.Type == ExtendedPropertyType.Boolean)
                        {
                            AXmlDB.AppendBooleanAttribute(thisSocket, kvp.Key, (bool)kvp.Value.Value);
                        }
                        else if (kvp.Value.ExtendedProperty.Type == ExtendedPropertyType.Point3D)
                        {
                            double[] vector = (double[])kvp.Value.Value;
                            if (vector.Length == 3)
                            {
                                AXmlDB.AppendDoubleAttribute(thisSocket, kvp.Key + "_X", vector[0]);
                                AXmlDB.AppendDoubleAttribute(thisSocket, kvp.Key + "_Y", vector[1]);
                                AXmlDB.AppendDoubleAttribute(thisSocket, kvp.Key + "_Z", vector[2]);
                            }
                        }
                    }

                    rootSockets.AppendChild(thisSocket);
                }

                node.AppendChild(rootSockets);

                // IMAGES
                XmlNode rootImages = AXmlDB.CreateNewEmptyElement("images");
                {
                    // An images element is always added, and it is empty when the importer has no
                    // images.
                    while (objImporter.ReadNextImages())
                    {
                        string image = objImporter.ReadImage();
                        XmlNode thisImage = AXmlDB.CreateNewEmptyElement("image");
                        AXmlDB.AppendStringAttribute(thisImage, "name", image);

                        rootImages.AppendChild(thisImage);
                    }

                    node.AppendChild(rootImages);
                }

                // The node is saved before the importer's reader is closed. The file is written
                // only by the commit after the loop.
                objDB.SaveNode(node);
                objImporter.CloseCurrentReader();
            }

            // Read before Commit, because the pending change count belongs to the uncommitted
            // state.
            int iTotalProducts = objDB.GetTotalChangesCount();

            objDB.Commit(IsBackupEnabled());

            UpdateLibraryModificationDate(objLibrary);

            // ProductsImported is the change count taken before the commit.
            return new ImportProductResult() { ProductsImported = iTotalProducts, ProductsTexturesImported = texturesImported };
        }
        #endregion

        #region Dates
        /// <summary>
        /// Both dates come from the base class.
        /// </summary>
        public DateTime GetLibraryLastModificationDateUTC(ILIBRARY objLibrary)
        {
            return base.GetLibraryModificationDate(objLibrary);
        }

        public DateTime GetLibraryCreationDateUTC(ILIBRARY objLibrary)
        {
            return base.GetLibraryCreationDate(objLibrary);
        }
        #endregion

        #region Get Paths

        /// <summary>
        /// The path getters also come straight from the base class.
        /// </summary>
        public string GetAuthorInfoFilePath(IAUTHOR objAuthor)
        {
            return base.GetAuthorLocationFile(objAuthor);
        }

        public string GetAuthorImgFilePath(IAUTHOR objAuthor)
        {
            return base.GetAuthorImgFile(objAuthor);
        }
        #endregion

        #region Backup

        /// <summary>
        /// The backup switches pass through to the base class, and each later Commit reads the
        /// resulting flag.
        /// </summary>
        public void EnableBackup()
        {
            DoEnableBackup();
        }

        public void DisableBackup()
        {
            DoDisableBackup();
        }

        /// <summary>
        /// Every commit in this class asks this flag, so turning backup off affects all later
        /// writes.
        /// </summary>
        public bool IsBackupEnabled()
        {
            return DoIsBackupEnabled();
        }

        #endregion

        #endregion

        #region Library Resources

        /// <summary>
        /// These resource wrappers pick the matching DoPost overload by the argument's type.
        /// </summary>
        public void PostLibraryResource(IEDITABLE_LIBRARY_RESOURCE objLibraryResource)
        {
            DoPost(objLibraryResource);
        }

        public void PostLibraryResourceProduct(IEDITABLE_LIBRARY_RESOURCE_PRODUCT objLibraryResourceItem)
        {
            DoPost(objLibraryResourceItem);
        }

        public void PostLibraryResourceFinishOption(IEDITABLE_LIBRARY_RESOURCE_FINISH_OPTION objLibraryResourceItem)
        {
            DoPost(objLibraryResourceItem);
        }

        public void PostLibraryResourceTypical(IEDITABLE_LIBRARY_RESOURCE_TYPICAL objLibraryResourceItem)
        {
            DoPost(objLibraryResourceItem);
        }

        /// <summary>
        /// The remove wrappers always return true, whether or not anything was found on disk.
        /// </summary>
        public bool RemoveLibraryResource(IEDITABLE_LIBRARY_RESOURCE objLibraryResource)
        {
            DoRemove(objLibraryResource);
            return true;
        }

        public bool RemoveLibraryResourceProduct(IEDITABLE_LIBRARY_RESOURCE_PRODUCT objLibraryResourceItem)
        {
            DoRemove(objLibraryResourceItem);
            return true;
        }

        public bool RemoveLibraryResourceFinishOption(IEDITABLE_LIBRARY_RESOURCE_FINISH_OPTION objLibraryResourceItem)
        {
            DoRemove(objLibraryResourceItem);
            return true;
        }

        public bool RemoveLibraryResourceTypical(IEDITABLE_LIBRARY_RESOURCE_TYPICAL objLibraryResourceItem)
        {
            DoRemove(objLibraryResourceItem);
            return true;
        }

        #endregion

        #region Extended Properties

        #region SetterMethods

        /// <summary>
        /// These setters pass the managers to the matching DoPost overload.
        /// </summary>
        public void PostAuthorExtendedProperties(IEDITABLE_AUTHOR_EXTENDED_PROPERTIES_MANAGER objExtendedProperties)
        {
            DoPost(objExtendedProperties);
        }

        public void PostLibraryExtendedProperties(IEDITABLE_LIBRARY_EXTENDED_PROPERTIES_MANAGER objExtendedProperties)
        {
            DoPost(objExtendedProperties);
        }

        public void PostProductExtendedProperties(IEDITABLE_PRODUCT_EXTENDED_PROPERTIES_MANAGER objExtendedProperties)
        {
            // The cast selects the DoPost overload that takes
            // IPRODUCT_EXTENDED_PROPERTIES_MANAGER.
            DoPost((IPRODUCT_EXTENDED_PROPERTIES_MANAGER)objExtendedProperties);
        }
        #endregion

        #region GetterMethods
        /// <summary>
        /// The removal wrappers forward to DoRemove and always return true. Library removal throws
        /// for inherited properties.
        /// </summary>
        public bool RemoveAuthorExtendedProperty(IAUTHOR objAuthor, IEDITABLE_EXTENDED_PROPERTY objExtendedProperty)
        {
            DoRemove(objAuthor, objExtendedProperty);
            return true;
        }

        public bool RemoveLibraryExtendedProperty(ILIBRARY objLibrary, IEDITABLE_LIBRARY_EXTENDED_PROPERTY objExtendedProperty)
        {
            DoRemove(objLibrary, objExtendedProperty);
            return true;
        }

        public bool RemoveProductExtendedProperty(IPRODUCT objProduct, IEDITABLE_EXTENDED_PROPERTY_VALUE objExtendedPropertyValue)
        {
            DoRemove(objProduct, objExtendedPropertyValue);
            return true;
        }
        #endregion
        #endregion
    }
}
#pragma warning restore 1591
