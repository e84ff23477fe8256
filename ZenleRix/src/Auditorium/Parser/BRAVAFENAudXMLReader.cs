/*
 * Loads an auditorium catalogue XML file into the caller's collection of authors. Read decodes the
 * file as ISO-8859-1 into a memory stream and checks that the first element is "autor". It then
 * hands each child section to ReadLibrary, ReadBlocks or ReadAccessories, and ReadLibrary descends
 * through ReadModels into ReadModel. Blocks and accessories go into two static dictionaries, keyed
 * by their "pn" and "number" attributes, which Read clears on every call. Accessories and models
 * find their blocks and accessories in those dictionaries, so a "blocks" section must come before
 * the accessories that name its blocks, and both must come before any library whose models refer
 * to them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml;
using System.Globalization;
using ZenleRix.Auditorium.Model;
using Autodesk.AutoCAD.Geometry;

namespace ZenleRix.Auditorium.Parser
{
    /// <summary>
    /// Stateless apart from the two static lookup dictionaries; every member is static and the
    /// entry point is Read.
    /// </summary>
    internal class BRAVAFENAudXMLReader
    {
        /// <summary>
        /// Element and attribute names as they appear in the XML. Element names are compared after
        /// ToLower(), so the element constants must stay in lower case or their switch cases will
        /// never match.
        /// </summary>
        private const string CONST_S_NODE_AUTOR = "autor";
        private const string CONST_S_NODE_LIBRARY = "library";
        private const string CONST_S_ATT_NUMBER = "number";
        private const string CONST_S_ATT_NAME = "name";
        private const string CONST_S_ATT_ARC_MIN = "arc_min_lenght";
        private const string CONST_S_NODE_BLOCKS = "blocks";
        private const string CONST_S_NODE_BLOCK = "block";
        private const string CONST_S_NODE_ACCESSORIES = "accessories";
        private const string CONST_S_NODE_ACCESSORY = "accessory";
        private const string CONST_S_NODE_MODELS = "models";
        private const string CONST_S_NODE_MODEL = "model";
        private const string CONST_S_ATT_NP = "pn";
        private const string CONST_S_ATT_NP_IL = "pn_il";
        private const string CONST_S_ATT_NP_ID = "pn_id";
        private const string CONST_S_ATT_NP_ILID = "pn_ilid";
        private const string CONST_S_ATT_NPID = "pnid";
        private const string CONST_S_ATT_NPID_IL = "pnid_il";
        private const string CONST_S_ATT_NPID_ID = "pnid_id";
        private const string CONST_S_ATT_NPID_ILID = "pnid_ilid";
        private const string CONST_S_ATT_POSITION = "position";
        private const string CONST_S_ATT_WIDTH = "width";
        private const string CONST_S_ATT_DEPTH = "depth";
        private const string CONST_S_ATT_LEFT_BLOCK = "left_block";
        private const string CONST_S_ATT_CENTRAL_BLOCK = "central_block";
        private const string CONST_S_ATT_RIGHT_BLOCK = "right_block";
        private const string CONST_S_ATT_CHAIR_BLOCK = "chair_block";

        /// <summary>
        /// Lookup tables for one Read call: blocks by "pn" and accessories by "number". They hold
        /// the same block and accessory instances that later end up inside models, so changes made
        /// through them are seen there too.
        /// </summary>
        private static Dictionary<string, OFCAudBlock> _lstBlocks;
        private static Dictionary<string, OFCAudAccessory> _lstAccessories;

        /// <summary>
        /// The caller's collection is extended in place. The author read from the file is matched
        /// to an existing entry by GUID, so its libraries are added to that existing instance
        /// rather than to a duplicate.
        /// </summary>
        public static void Read(string sFileName, ref ObservableCollection<OFCAudAutor> lstAutor)
        {
            // Reset here so that blocks or accessories from an earlier file cannot satisfy lookups
            // made for this one.
            _lstBlocks = new Dictionary<string, OFCAudBlock>();
            _lstAccessories = new Dictionary<string, OFCAudAccessory>();

            using (Stream objStream = GetSream(sFileName))
            {
                // With whitespace, comments and processing instructions skipped, the loops below
                // only see elements, end elements and text.
                var settings = new XmlReaderSettings();
                settings.IgnoreComments = true;
                settings.IgnoreWhitespace = true;
                settings.IgnoreProcessingInstructions = true;

                var objReader = XmlReader.Create(objStream, settings);

                //Lê o cabeçalho do XML até encontrar o primeiro nó
                while (objReader.Read() && objReader.NodeType != XmlNodeType.Element) { }

                // The first element must be "autor" in any letter case; any other root element
                // stops the load before the collection is touched.
                if (!objReader.Name.Equals(CONST_S_NODE_AUTOR, StringComparison.CurrentCultureIgnoreCase))
                    throw new Exception("Invalid XML file or incorrect version");

                // A missing "number" or "name" attribute comes back from GetAttribute as null and
                // is passed on as it is.
                OFCAudAutor objAutor = new OFCAudAutor(objReader.GetAttribute(CONST_S_ATT_NUMBER), objReader.GetAttribute(CONST_S_ATT_NAME));

                // Verificar se o fabricante já'existe
                var lstAutores = lstAutor.Where(objTag => objTag.GUID.Equals(objAutor.GUID));

                // If an author with the same GUID is already present, the new instance is dropped
                // and the existing one receives the libraries.
                if (lstAutores.Count() > 0)
                    objAutor = lstAutores.First();
                else
                    lstAutor.Add(objAutor);

                // A self-closing <autor/> has no end element, so reading on would run past it; in
                // that case the author is kept with no content.
                if (!objReader.IsEmptyElement)
                {
                    while (objReader.Read())
                    {
                        // Stops at the matching </autor>; each child reader has already consumed
                        // its own end element.
                        if (objReader.NodeType == XmlNodeType.EndElement && objReader.Name.Equals(CONST_S_NODE_AUTOR, StringComparison.CurrentCultureIgnoreCase))
                            break;

                        // Child elements other than library, blocks and accessories are read past
                        // without effect.
                        switch (objReader.Name.ToLower())
                        {
                            case CONST_S_NODE_LIBRARY:
                                ReadLibrary(objReader, ref objAutor);
                                break;
                            case CONST_S_NODE_BLOCKS:
                                ReadBlocks(objReader);
                                break;
                            case CONST_S_NODE_ACCESSORIES:
                                ReadAccessories(objReader);
                                break;
                        }
                    }
                }
                objReader.Close();
            }
        }

        #region Leitura Biblioteca

        private static void ReadLibrary(XmlReader objReader, ref OFCAudAutor objSupplier)
        {
            OFCAudLibrary objLibrary = new OFCAudLibrary(objReader.GetAttribute(CONST_S_ATT_NUMBER), objReader.GetAttribute(CONST_S_ATT_NAME), Convert.ToDouble(objReader.GetAttribute(CONST_S_ATT_ARC_MIN), CultureInfo.InvariantCulture));

            objSupplier.AddLibrary(objLibrary);

            // A self-closing library element ends here with no models.
            if (!objReader.IsEmptyElement)
            {
                while (objReader.Read())
                {
                    if (objReader.NodeType == XmlNodeType.EndElement && objReader.Name.Equals(CONST_S_NODE_LIBRARY, StringComparison.CurrentCultureIgnoreCase))
                        break;

                    // Only "models" children are handled; reading stops at the closing "library"
                    // element.
                    switch (objReader.Name.ToLower())
                    {
                        case CONST_S_NODE_MODELS:
                            ReadModels(objReader, ref objLibrary);
                            break;
                    }
                }
            }
        }

        #endregion

        #region Leitura Bloco

        /// <summary>
        /// Each "block" element becomes an OFCAudBlock keyed by its "pn" attribute. A repeated "pn"
        /// makes Dictionary.Add throw ArgumentException and stops the whole load.
        /// </summary>
        private static void ReadBlocks(XmlReader objReader)
        {
            if (!objReader.IsEmptyElement)
            {
                while (objReader.Read())
                {
                    if (objReader.NodeType == XmlNodeType.EndElement && objReader.Name.Equals(CONST_S_NODE_BLOCKS, StringComparison.CurrentCultureIgnoreCase))
                        break;
                    if (objReader.NodeType != XmlNodeType.Element)
                        continue;

                    switch (objReader.Name.ToLower())
                    {
                        case CONST_S_NODE_BLOCK:
                            string sPosition = objReader.GetAttribute(CONST_S_ATT_POSITION);
                            // The position must hold at least three comma-separated numbers:
                            // "1.5,0,2" becomes Point3d(1.5, 0, 2). Fewer parts throw
                            // IndexOutOfRangeException, and extra parts are ignored.
                            string[] arrtPosition = sPosition.Split(',');
                            Autodesk.AutoCAD.Geometry.Point3d objPosition = new Autodesk.AutoCAD.Geometry.Point3d(Convert.ToDouble(arrtPosition[0], CultureInfo.InvariantCulture), Convert.ToDouble(arrtPosition[1], CultureInfo.InvariantCulture), Convert.ToDouble(arrtPosition[2], CultureInfo.InvariantCulture));

                            string sNp = objReader.GetAttribute(CONST_S_ATT_NP);
                            string sNp_Il = objReader.GetAttribute(CONST_S_ATT_NP_IL);
                            string sNp_Id = objReader.GetAttribute(CONST_S_ATT_NP_ID);
                            string sNp_Ilid = objReader.GetAttribute(CONST_S_ATT_NP_ILID);
                            string sNpid = objReader.GetAttribute(CONST_S_ATT_NPID);
                            string sNpid_Il = objReader.GetAttribute(CONST_S_ATT_NPID_IL);
                            string sNpid_Id = objReader.GetAttribute(CONST_S_ATT_NPID_ID);
                            string sNpid_Ilid = objReader.GetAttribute(CONST_S_ATT_NPID_ILID);

                            // The "width" attribute is what is passed as the block's thickness
                            // argument.
                            double dThickness = Convert.ToDouble(objReader.GetAttribute(CONST_S_ATT_WIDTH), CultureInfo.InvariantCulture);

                            OFCAudBlock objBlock = new OFCAudBlock(objPosition, dThickness, sNp, sNp_Il, sNp_Id, sNp_Ilid, sNpid, sNpid_Il, sNpid_Id, sNpid_Ilid);

                            _lstBlocks.Add(sNp, objBlock);

                            break;
                    }
                }
            }
        }

        #endregion

        #region Leitura Acessórios

        /// <summary>
        /// Each "accessory" element names three blocks by their "pn" values. Those blocks must
        /// already be in _lstBlocks, or the indexer throws KeyNotFoundException.
        /// </summary>
        private static void ReadAccessories(XmlReader objReader)
        {
            if (!objReader.IsEmptyElement)
            {
                while (objReader.Read())
                {
                    if (objReader.NodeType == XmlNodeType.EndElement && objReader.Name.Equals(CONST_S_NODE_ACCESSORIES, StringComparison.CurrentCultureIgnoreCase))
                        break;
                    if (objReader.NodeType != XmlNodeType.Element)
                        continue;

                    switch (objReader.Name.ToLower())
                    {
                        case CONST_S_NODE_ACCESSORY:
                            string sNumber = objReader.GetAttribute(CONST_S_ATT_NUMBER);
                            string sName = objReader.GetAttribute(CONST_S_ATT_NAME);

                            string sNpLeftBlock = objReader.GetAttribute(CONST_S_ATT_LEFT_BLOCK);
                            string sNpCenterBlock = objReader.GetAttribute(CONST_S_ATT_CENTRAL_BLOCK);
                            string sNpRightBlock = objReader.GetAttribute(CONST_S_ATT_RIGHT_BLOCK);

                            OFCAudBlock objBlockLeft = _lstBlocks[sNpLeftBlock];
                            OFCAudBlock objBlockCenter = _lstBlocks[sNpCenterBlock];
                            OFCAudBlock objBlockRight = _lstBlocks[sNpRightBlock];

                            // The block objects are shared, so the type set here changes the block
                            // everywhere it is referenced. If one block is named by several
                            // accessories, the last assignment wins.
                            objBlockLeft.EnTypeBlock = TypeBlock.AccessoryLeft;
                            objBlockCenter.EnTypeBlock = TypeBlock.AccessoryCentral;
                            objBlockRight.EnTypeBlock = TypeBlock.AccessoryRight;

                            OFCAudAccessory obj = new OFCAudAccessory(sNumber, sName, objBlockLeft, objBlockCenter, objBlockRight);

                            // Accessory numbers must be unique, because Add throws on a duplicate
                            // key.
                            _lstAccessories.Add(sNumber, obj);

                            break;
                    }
                }
            }
        }

        #endregion

        #region Leitura ListModels

        /// <summary>
        /// The optional "chair_block" attribute decides which OFCAudModel constructor is used. When
        /// it is present, the named block must already exist and is retyped as a chair.
        /// </summary>
        private static void ReadModels(XmlReader objReader, ref OFCAudLibrary objLibrary)
        {
            if (!objReader.IsEmptyElement)
            {
                while (objReader.Read())
                {
                    if (objReader.NodeType == XmlNodeType.EndElement && objReader.Name.Equals(CONST_S_NODE_MODELS, StringComparison.CurrentCultureIgnoreCase))
                        break;

                    switch (objReader.Name.ToLower())
                    {
                        case CONST_S_NODE_MODEL:
                            string stName = objReader.GetAttribute(CONST_S_ATT_NAME);
                            // Depth and width are parsed the same invariant way; a missing
                            // attribute gives 0.
                            double dDepth = Convert.ToDouble(objReader.GetAttribute(CONST_S_ATT_DEPTH), CultureInfo.InvariantCulture);
                            double dWidth = Convert.ToDouble(objReader.GetAttribute(CONST_S_ATT_WIDTH), CultureInfo.InvariantCulture);
                            string sNpChairBlock = objReader.GetAttribute(CONST_S_ATT_CHAIR_BLOCK);
                            if (sNpChairBlock != null)
                            {
                                OFCAudBlock objBlockChair = _lstBlocks[sNpChairBlock];

                                objBlockChair.EnTypeBlock = TypeBlock.Chair;

                                OFCAudModel objModel = new OFCAudModel(stName, dDepth, dWidth, objBlockChair);

                                // Accessories nested inside the model are collected before the
                                // model is added to the library, so the library never holds a
                                // half-read model.
                                ReadModel(objReader, ref objModel);

                                objLibrary.AddModel(objModel);
                            }
                            else
                            {
                                OFCAudModel objModel = new OFCAudModel(stName, dDepth, dWidth);

                                ReadModel(objReader, ref objModel);

                                objLibrary.AddModel(objModel);
                            }


                            break;
                    }
                }
            }
        }

        #endregion

        #region Leitura Model
        
        /// <summary>
        /// Each nested "accessory" refers by "number" to an accessory read earlier from the
        /// "accessories" section. The same instance is added to every model that names it, and an
        /// unknown number throws KeyNotFoundException.
        /// </summary>
        private static void ReadModel(XmlReader objReader, ref OFCAudModel objModel)
        {
            if (!objReader.IsEmptyElement)
            {
                while (objReader.Read())
                {
                    if (objReader.NodeType == XmlNodeType.EndElement && objReader.Name.Equals(CONST_S_NODE_MODEL, StringComparison.CurrentCultureIgnoreCase))
                        break;
                    if (objReader.NodeType != XmlNodeType.Element)
                        continue;

                    switch (objReader.Name.ToLower())
                    {
                        case CONST_S_NODE_ACCESSORY:
                            string sNumber = objReader.GetAttribute(CONST_S_ATT_NUMBER);
                            
                            OFCAudAccessory objAcessory = _lstAccessories[sNumber];

                            objModel.ListAcessories.Add(objAcessory);

                            break;
                    }
                }
            }
        }

        #endregion

        #region Métodos Auxiliares

        /// <summary>
        /// Reads the whole file as ISO-8859-1 text and returns it, re-encoded with
        /// Encoding.Default, as an in-memory stream. The XmlReader parses those bytes, and the
        /// using block in Read disposes the stream.
        /// </summary>
        private static Stream GetSream(string sFileName)
        {
            string sFileContent = string.Empty;

            using (StreamReader objSReader = new StreamReader(sFileName, Encoding.GetEncoding("iso8859-1")))
            {
                sFileContent = objSReader.ReadToEnd();

                objSReader.Close();
            }

            return new MemoryStream(Encoding.Default.GetBytes(sFileContent));
        }

        #endregion
    }
}
