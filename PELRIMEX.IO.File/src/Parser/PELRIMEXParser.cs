/*
 * Reads and writes PELRIMEX projects as XML and caches projects loaded from file paths. Reading is
 * one forward pass of an XmlReader. Read checks the root name and version, then ReadProject
 * switches on each lowercased element name and hands the reader to that element's Read method.
 * Most of those methods take their attributes first, then loop to their own end tag, so the caller
 * resumes after the element. The Write methods mirror the same tree, one element each, with
 * attributes going through WriteXmlAttribute. Numbers, arrays and dates pass through shared
 * invariant-format helpers, and each reader must use the helper that matches its writer.
 * GetProject, SaveProject and Refresh share the path-keyed dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using PELRIMEX.IO.File.Data;
using PELRIMEX.IO.File.Data.Drawing;
using PELRIMEX.IO.File.Data.Drawing.Shape;
using PELRIMEX.IO.File.Data.Drawing.Operation;
using PELRIMEX.IO.File.Data.Drawing.Util;
using PELRIMEX.IO.File.Util;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Services;
using System.Globalization;
using PELRIMEX.Requirements;

namespace PELRIMEX.IO.File.Parser
{
    /// <summary>
    /// Each instance of this class can parse PELRIMEX objects, from/to XML files.
    /// </summary>
    public class PELRIMEXParser : IProjectManager, R0004, R0002, R0014
    {
        /// <summary>
        /// Format to store date time values.
        /// </summary>
        private const string CONST_S_DATETIME_FORMAT = "yyyyMMddHHmmss";
 
        /// <summary>
        /// Handles numbers.
        /// </summary>
        public static NumberFormatInfo G_OBJ_NUMBER_FORMAT = CultureInfo.InvariantCulture.NumberFormat;

        /// <summary>
        /// Version supported by this parser
        /// </summary>
        public const double G_D_PELRIMEX_VERSION = 1.1;

        /// <summary>
        /// Default extension of PELRIMEX files.
        /// </summary>
        public const string G_S_DEFAULT_EXTENSION = "pelrimex";

        #region XML nodes

        /// <summary>
        /// Node of a PELRIMEX file.
        /// </summary>
        private const string CONST_S_NODE_PELRIMEX = "pelrimex";

        /// <summary>
        /// Node of a PELRIMEXProject.
        /// </summary>
        private const string CONST_S_NODE_PROJECT = "project";
        /// <summary>
        /// Element names are compared against the lowercased reader name in the readers' switch
        /// statements. Every node constant used as a case label must therefore stay all lowercase,
        /// or its case never matches and the element is silently passed over.
        /// </summary>
        private const string CONST_S_NODE_LENGTH_UNIT = "lengthunit";
        private const string CONST_S_NODE_ANGLE_UNIT = "angleunit";
        /// <summary>
        /// Layers, phases, groups and views each pair a container element with a singular child
        /// element. The container is read by a method that collects one object per matching child
        /// and returns an array, which ReadProject then adds to the project in file order.
        /// </summary>
        private const string CONST_S_NODE_PROJECT_LAYERS = "layers";
        private const string CONST_S_NODE_PROJECT_LAYER = "layer";
        private const string CONST_S_NODE_PROJECT_PHASES = "phases";
        private const string CONST_S_NODE_PROJECT_PHASE = "phase";
        private const string CONST_S_NODE_PROJECT_GROUPS = "groups";
        private const string CONST_S_NODE_PROJECT_GROUP = "group";
        private const string CONST_S_NODE_PROJECT_VIEWS = "views";
        private const string CONST_S_NODE_PROJECT_VIEW = "view";

        /// <summary>
        /// Node of PELRIMEXProduct collection.
        /// </summary>
        private const string CONST_S_NODE_PRODUCTS = "products";

        /// <summary>
        /// Node of a PELRIMEXProduct.
        /// </summary>
        private const string CONST_S_NODE_PRODUCT = "product";

        /// <summary>
        /// Node of the local Transformation matrix of a PELRIMEXProduct.
        /// </summary>
        private const string CONST_S_NODE_PRODUCT_TRANSFORMATION = "transformation";

        /// <summary>
        /// Node of the properties of a PELRIMEXProduct.
        /// </summary>
        private const string CONST_S_NODE_PRODUCT_PROPERTIES = "properties";

        /// <summary>
        /// Node of a property of a PELRIMEXProduct.
        /// </summary>
        private const string CONST_S_NODE_PRODUCT_PROPERTY = "property";
        /// <summary>
        /// The drawing elements form this tree: drawing holds shapes (polygon, arc, spline) and
        /// operations (extrusion, which holds a plan). Point elements appear under polygon, arc,
        /// cpoint and plan, and each carries three comma-separated coordinates as text.
        /// </summary>
        private const string CONST_S_NODE_DRAWING = "drawing";
        private const string CONST_S_NODE_DRAWING_SHAPES = "shapes";
        private const string CONST_S_NODE_DRAWING_POLYGON = "polygon";
        private const string CONST_S_NODE_DRAWING_ARC = "arc";
        private const string CONST_S_NODE_DRAWING_SPLINE = "spline";
        /// <summary>
        /// A spline stores its control points as cpoints, then cpoint, then a single point. The
        /// knots element instead holds one comma list of numbers as its text content.
        /// </summary>
        private const string CONST_S_NODE_DRAWING_SPLINE_CPOINTS = "cpoints";
        private const string CONST_S_NODE_DRAWING_SPLINE_CPOINT = "cpoint";
        private const string CONST_S_NODE_DRAWING_SPLINE_KNOTS = "knots";
        private const string CONST_S_NODE_DRAWING_OPERATIONS = "operations";
        private const string CONST_S_NODE_DRAWING_EXTRUSION = "extrusion";
        private const string CONST_S_NODE_DRAWING_POINT = "point";
        private const string CONST_S_NODE_DRAWING_PLAN = "plan";
        /// <summary>
        /// A linestyle appears only as a child of a layer element and carries all its data in
        /// attributes.
        /// </summary>
        private const string CONST_S_NODE_LINESTYLE = "linestyle";
        /// <summary>
        /// Typicals sit in their own container directly under the project, next to layers and
        /// products.
        /// </summary>
        private const string CONST_S_NODE_TYPICALS = "typicals";
        private const string CONST_S_NODE_TYPICAL = "typical";
        /// <summary>
        /// These literals equal the product property constants. That is why ReadProject's switch
        /// names only this constant and ReadProduct's switch names only the product one, since one
        /// switch cannot carry both labels.
        /// </summary>
        private const string CONST_S_NODE_PROJECT_PROPERTIES = "properties";
        private const string CONST_S_NODE_PROJECT_PROPERTY = "property";
        /// <summary>
        /// Each of the five graphic kinds has its own element name and its own Add and Get methods
        /// on IProjectGraphics. The elements carry only attributes, with no text or children.
        /// </summary>
        private const string CONST_S_NODE_PROJECT_GRAPHICS = "graphics";
        private const string CONST_S_NODE_PROJECT_GRAPHIC_DWG2D = "dwg2d";
        private const string CONST_S_NODE_PROJECT_GRAPHIC_DWG3D = "dwg3d";
        private const string CONST_S_NODE_PROJECT_GRAPHIC_RFA = "rfa";
        private const string CONST_S_NODE_PROJECT_GRAPHIC_SKP2D = "skp2d";
        private const string CONST_S_NODE_PROJECT_GRAPHIC_SKP3D = "skp3d";
        #endregion XML nodes

        #region XML attributes

        /// <summary>
        /// Attribute of a PELRIMEX file.
        /// </summary>
        private const string CONST_S_ATTR_PELRIMEX_VERSION = "version";
        /// <summary>
        /// Attribute names are looked up with XmlReader.GetAttribute, which matches the exact case
        /// given here. So unlike element names, attribute spellings in a file must match these
        /// literals precisely.
        /// </summary>
        private const string CONST_S_ATTR_PROJECT_NAME = "name";
        private const string CONST_S_ATTR_PROJECT_NUMBER = "number";
        private const string CONST_S_ATTR_PROJECT_DESCRIPTION = "desc";
        /// <summary>
        /// The main part number of the project is stored as four attributes: the number itself plus
        /// its library, handle and author. All four are optional.
        /// </summary>
        private const string CONST_S_ATTR_PROJECT_MAIN_PN = "mainpn";
        private const string CONST_S_ATTR_PROJECT_MAIN_PN_LIBRARY = "mainlib";
        private const string CONST_S_ATTR_PROJECT_MAIN_PN_HANDLE = "mainhandle";
        private const string CONST_S_ATTR_PROJECT_MAIN_PN_AUTHOR = "mainauth";
        /// <summary>
        /// This has the same literal as the root version attribute but sits on the project element.
        /// It is kept as a plain string and never compared with G_D_PELRIMEX_VERSION.
        /// </summary>
        private const string CONST_S_ATTR_PROJECT_VERSION = "version";
        /// <summary>
        /// The type attributes hold the enum member name produced by ToString. Enum.Parse reads
        /// that name back, so renaming an enum member changes what files must contain.
        /// </summary>
        private const string CONST_S_ATTR_LENGTH_UNIT_TYPE = "type";
        private const string CONST_S_ATTR_LENGTH_UNIT_FRACTIONAL = "fractional";
        private const string CONST_S_ATTR_LENGTH_UNIT_PRECISION = "precision";
        private const string CONST_S_ATTR_ANGLE_UNIT_TYPE = "type";
        private const string CONST_S_ATTR_ANGLE_UNIT_PRECISION = "precision";
        private const string CONST_S_ATTR_PROJECT_LAYER_NAME = "name";
        private const string CONST_S_ATTR_PROJECT_LAYER_DESCRIPTION = "description";
        private const string CONST_S_ATTR_PROJECT_LAYER_VISIBLE = "visible";
        private const string CONST_S_ATTR_PROJECT_LAYER_FROZEN = "frozen";
        private const string CONST_S_ATTR_PROJECT_LAYER_LOCKED = "locked";
        private const string CONST_S_ATTR_PROJECT_PHASE_NAME = "name";
        private const string CONST_S_ATTR_PROJECT_PHASE_DESCRIPTION = "description";
        private const string CONST_S_ATTR_PROJECT_GROUP_NAME = "name";
        private const string CONST_S_ATTR_PROJECT_GROUP_DESCRIPTION = "description";
        private const string CONST_S_ATTR_PROJECT_VIEW_NAME = "name";
        private const string CONST_S_ATTR_PROJECT_VIEW_DESCRIPTION = "description";
        private const string CONST_S_ATTR_PROJECT_PROPERTY_NAME = "name";
        private const string CONST_S_ATTR_PRODUCT_ID = "id";
        private const string CONST_S_ATTR_PRODUCT_HANDLE = "handle";
        private const string CONST_S_ATTR_PRODUCT_LIBRARY = "library";
        private const string CONST_S_ATTR_PRODUCT_AUTHOR = "author";
        private const string CONST_S_ATTR_PRODUCT_LAYER = "layer";
        private const string CONST_S_ATTR_PRODUCT_PHASE_CREATED = "created";
        private const string CONST_S_ATTR_PRODUCT_PHASE_DEMOLISHED = "demolished";
        private const string CONST_S_ATTR_PRODUCT_GROUP = "group";
        private const string CONST_S_ATTR_PRODUCT_VIEW = "view";
        private const string CONST_S_ATTR_PRODUCT_IS3D = "is3d";
        /// <summary>
        /// These short names store a product's options number and options description. Both are
        /// optional and stay null when absent.
        /// </summary>
        private const string CONST_S_ATTR_PRODUCT_OPTIONS_NUMBER = "on";
        private const string CONST_S_ATTR_PRODUCT_OPTIONS_DESCRIPTION = "od";
        private const string CONST_S_ATTR_PRODUCT_PROPERTY_NAME = "name";
        private const string CONST_S_ATTR_PRODUCT_DESC = "desc";
        private const string CONST_S_ATTR_PRODUCT_CAT = "cat";
        /// <summary>
        /// Vertex and center are not attributes of the arc element. They are values of a point's id
        /// attribute, which tell the arc's two point children apart.
        /// </summary>
        private const string CONST_S_ATTR_DRAWING_ARC_ANGLE = "angle";
        private const string CONST_S_ATTR_DRAWING_ARC_POINT_VERTEX = "vertex";
        private const string CONST_S_ATTR_DRAWING_ARC_POINT_CENTER = "center";
        private const string CONST_S_ATTR_DRAWING_SPLINE_DEGREE = "degree";
        private const string CONST_S_ATTR_DRAWING_SPLINE_RATIONAL = "rational";
        private const string CONST_S_ATTR_DRAWING_SPLINE_CLOSED = "closed";
        private const string CONST_S_ATTR_DRAWING_SPLINE_PERIODIC = "periodic";
        private const string CONST_S_ATTR_DRAWING_SPLINE_CPOINTS_TOLERANCE = "tolerance";
        private const string CONST_S_ATTR_DRAWING_SPLINE_CPOINT_WEIGHT = "weight";
        private const string CONST_S_ATTR_DRAWING_SPLINE_KNOTS_TOLERANCE = "tolerance";
        private const string CONST_S_ATTR_DRAWING_EXTRUSION_HEIGHT = "height";
        /// <summary>
        /// A point's id is optional. Only arcs and plans require it, to decide which slot a point
        /// fills.
        /// </summary>
        private const string CONST_S_ATTR_DRAWING_POINT_ID = "id";
        /// <summary>
        /// Like vertex and center, p1 to p3 are values of the point id attribute inside a plan, not
        /// attributes of the plan element itself.
        /// </summary>
        private const string CONST_S_ATTR_DRAWING_PLAN_P1 = "p1";
        private const string CONST_S_ATTR_DRAWING_PLAN_P2 = "p2";
        private const string CONST_S_ATTR_DRAWING_PLAN_P3 = "p3";
        private const string CONST_S_ATTR_LINESTYLE_TYPE = "type";
        /// <summary>
        /// Color holds a comma list of integers whose count must equal the length of
        /// PELRIMEXLineStyle.Color. Width holds a single integer.
        /// </summary>
        private const string CONST_S_ATTR_LINESTYLE_COLOR = "color";
        private const string CONST_S_ATTR_LINESTYLE_WIDTH = "width";
        private const string CONST_S_ATTR_TYPICAL_ID = "id";
        private const string CONST_S_ATTR_TYPICAL_NAME = "name";
        /// <summary>
        /// This is the one mixed-case attribute literal. Because GetAttribute is case-sensitive, a
        /// file must spell it exactly groupName.
        /// </summary>
        private const string CONST_S_ATTR_TYPICAL_GROUP_NAME = "groupName";
        private const string CONST_S_ATTR_TYPICAL_NUMBER = "number";
        private const string CONST_S_ATTR_TYPICAL_AUTHOR = "author";
        private const string CONST_S_ATTR_TYPICAL_LIBRARY = "library";
        private const string CONST_S_ATTR_VIEW_ELEVATION = "elevation";
        /// <summary>
        /// A graphic's file name is stored under the literal name. Its date is stored in
        /// CONST_S_DATETIME_FORMAT and its size as an invariant integer.
        /// </summary>
        private const string CONST_S_ATTR_GRAPHIC_TITLE = "title";
        private const string CONST_S_ATTR_GRAPHIC_FILENAME = "name";
        private const string CONST_S_ATTR_GRAPHIC_FILEDATE = "date";
        private const string CONST_S_ATTR_GRAPHIC_FILESIZE = "size";
        /// <summary>
        /// The graphic type is the only optional graphic attribute. The writer leaves it out when
        /// it is null or empty.
        /// </summary>
        private const string CONST_S_ATTR_GRAPHIC_TYPE = "type";
        #endregion XML attributes

        #region PELRIMEX cell separators

        /// <summary>
        /// Separator used by arrays on PELRIMEX elements.
        /// </summary>
        private const char CONST_C_ARRAY_SEPARATOR = ',';

        /// <summary>
        /// Separator used by tokens on PELRIMEX elements.
        /// </summary>
        private const char CONST_C_TOKEN_SEPARATOR = ';';

        #endregion PELRIMEX cell separators

        #region PELRIMEX --> XML

        /// <summary>
        /// Reads a project from a file path. The reader is closed only on the normal path; an
        /// exception thrown here leaves it open.
        /// </summary>
        public static PELRIMEXProject Read(string sFileName)
        {
            PELRIMEXProject objPELRIMEXProject = null;
            // Comments and whitespace-only text are dropped, so the loops below see only elements,
            // text and end tags. Without this, indentation written by Write would appear as extra
            // nodes in every switch.
            XmlReaderSettings objXmlReaderSettings = new XmlReaderSettings();
            objXmlReaderSettings.IgnoreComments = true;
            objXmlReaderSettings.IgnoreWhitespace = true;
            // XmlReader.Create opens the file itself, so a missing or unreadable path throws here,
            // before anything is parsed.
            XmlReader objReader = XmlReader.Create(sFileName, objXmlReaderSettings);

            // go to start element
            do
            {

            } while ((objReader.Read()) && (objReader.NodeType != XmlNodeType.Element));
            // The root element must be pelrimex (compared ignoring case); any other first element
            // stops the read before the version check.
            if (!objReader.Name.Equals(CONST_S_NODE_PELRIMEX, StringComparison.CurrentCultureIgnoreCase))
            {
                // If the document holds no element at all, the loop above stops at end of input.
                // Name is then an empty string, and this exception reports an empty Found value.
                throw new Exception(string.Format("Invalid PELRIMEX file structure. Expected: {0}. Found: {1}", CONST_S_NODE_PELRIMEX, objReader.Name));
            }

            // version
            string sVersion = objReader.GetAttribute(CONST_S_ATTR_PELRIMEX_VERSION);
            // The culture is built with useUserOverride false. The decimal separator is therefore
            // a period regardless of machine settings, matching what Write produces.
            CultureInfo objCultureInfo = new CultureInfo("en-US", false);
            // NumberStyles.AllowDecimalPoint alone rejects a sign, exponent, thousands separator
            // or surrounding spaces. Values such as -1 or 1e0 therefore also fall back to 0.0.
            double dVersion = 0.0;
            // A missing or unparsable version leaves 0.0, so such files pass the version check and
            // are read as supported. Only files newer than G_D_PELRIMEX_VERSION are rejected.
            double.TryParse(sVersion, NumberStyles.AllowDecimalPoint, objCultureInfo, out dVersion);
            // Worked example: a version attribute of 1.2 gives 1.2 > 1.1, so the read throws.
            // Values of 1.1 or 1.0 pass and parsing continues.
            if (dVersion > G_D_PELRIMEX_VERSION)
            {
                throw new Exception(string.Format("This PELRIMEX file was created by a newer version and it is not supported. Please update your version and try again. Version read: {0}. Expected: {1}",
                    dVersion, G_D_PELRIMEX_VERSION));
            }

            // parse it
            while (objReader.Read())
            {
                // Only the first project element is read; the loop stops as soon as one is built,
                // so later content in the file is ignored. Returns null when no project element is
                // found.
                switch (objReader.Name.ToLower())
                {
                    // The reader's name is lowercased first, so an element spelled Project or
                    // PROJECT matches this label as well.
                    case CONST_S_NODE_PROJECT:
                    {
                        // ReadProject returns with the reader on the project end tag. For a
                        // self-closing project it returns still on the start tag, and the loop
                        // then stops because the result is non-null.
                        objPELRIMEXProject = ReadProject(objReader);
                        break;
                    }
                }
                if (objPELRIMEXProject != null)
                {
                    break;
                }
            }

            // Close releases the file handle that XmlReader.Create opened for this path.
            objReader.Close();
            return objPELRIMEXProject;
        }

        /// <summary>
        /// Same as the file overload but reads from a stream. The stream position is not reset
        /// first, so the caller must place it at the start of the document.
        /// </summary>
        public static PELRIMEXProject Read(Stream objStreamToRead)
        {
            PELRIMEXProject objPELRIMEXProject = null;
            XmlReaderSettings objXmlReaderSettings = new XmlReaderSettings();
            objXmlReaderSettings.IgnoreComments = true;
            objXmlReaderSettings.IgnoreWhitespace = true;
            // Apart from the source, this follows the file overload step for step: same settings,
            // same root search, same version rule and same single-project loop.
            XmlReader objReader = XmlReader.Create(objStreamToRead, objXmlReaderSettings);

            // go to start element
            do
            {

            } while ((objReader.Read()) && (objReader.NodeType != XmlNodeType.Element));
            // The root and version checks duplicate those in the file overload. A change to the
            // accepted root name or version rule has to be made in both places.
            if (!objReader.Name.Equals(CONST_S_NODE_PELRIMEX, StringComparison.CurrentCultureIgnoreCase))
            {
                throw new Exception(string.Format("Invalid PELRIMEX file structure. Expected: {0}. Found: {1}", CONST_S_NODE_PELRIMEX, objReader.Name));
            }

            // version
            string sVersion = objReader.GetAttribute(CONST_S_ATTR_PELRIMEX_VERSION);
            CultureInfo objCultureInfo = new CultureInfo("en-US", false);
            double dVersion = 0.0;
            double.TryParse(sVersion, NumberStyles.AllowDecimalPoint, objCultureInfo, out dVersion);
            if (dVersion > G_D_PELRIMEX_VERSION)
            {
                throw new Exception(string.Format("This PELRIMEX file was created by a newer version and it is not supported. Please update your version and try again. Version read: {0}. Expected: {1}",
                    dVersion, G_D_PELRIMEX_VERSION));
            }

            // parse it
            while (objReader.Read())
            {
                switch (objReader.Name.ToLower())
                {
                    case CONST_S_NODE_PROJECT:
                        {
                            objPELRIMEXProject = ReadProject(objReader);
                            break;
                        }
                }
                if (objPELRIMEXProject != null)
                {
                    break;
                }
            }

            // CloseInput is false by default in XmlReaderSettings, so closing the reader here
            // leaves the caller's stream open for the caller to dispose.
            objReader.Close();
            return objPELRIMEXProject;
        }


        /// <summary>
        /// Writes the full document: root element with the parser version, then the project.
        /// Closing the writer also flushes it into the stream.
        /// </summary>
        public static void Write(PELRIMEXProject objProject, Stream objStreamToWrite)
        {
            // Indentation adds line breaks and spaces between elements. The reader drops these
            // again through IgnoreWhitespace, so the indented output reads back unchanged.
            XmlWriterSettings objXmlWriterSettings = new XmlWriterSettings();
            objXmlWriterSettings.Indent = true;
            XmlWriter objWriter = XmlWriter.Create(objStreamToWrite, objXmlWriterSettings);
            objWriter.WriteStartDocument();
 
            objWriter.WriteStartElement(CONST_S_NODE_PELRIMEX);
            // The version is written with a period, as Read parses it.
            WriteXmlAttribute(CONST_S_ATTR_PELRIMEX_VERSION, ToString(G_D_PELRIMEX_VERSION), true, objWriter, CONST_S_NODE_PELRIMEX);
            // If WriteProject throws part way, Close below is not reached. Any output already
            // flushed then stays in the stream as an unfinished document.
            WriteProject(objProject, objWriter);
            objWriter.WriteEndElement();

            objWriter.WriteEndDocument();
            // XmlWriterSettings.CloseOutput is false by default, so the stream stays open after
            // Close. ToByteArray relies on that when it reads the MemoryStream afterwards.
            objWriter.Close();
        }


        /// <summary>
        /// Writes the same document as the stream overload. Here XmlWriter.Create creates the file
        /// at sFileName, replacing any existing file with that name.
        /// </summary>
        public static void Write(PELRIMEXProject objProject, string sFileName)
        {
            XmlWriterSettings objXmlWriterSettings = new XmlWriterSettings();
            objXmlWriterSettings.Indent = true;
            XmlWriter objWriter = XmlWriter.Create(sFileName, objXmlWriterSettings);
            objWriter.WriteStartDocument();

            objWriter.WriteStartElement(CONST_S_NODE_PELRIMEX);
            WriteXmlAttribute(CONST_S_ATTR_PELRIMEX_VERSION, ToString(G_D_PELRIMEX_VERSION), true, objWriter, CONST_S_NODE_PELRIMEX);
            WriteProject(objProject, objWriter);
            objWriter.WriteEndElement();
 
            objWriter.WriteEndDocument();
            // Because the writer created the file itself, closing it also closes and releases the
            // file.
            objWriter.Close();
        }


        /// <summary>
        /// Serialises into memory and copies the bytes out. The position is reset to 0 because
        /// Write leaves it at the end of the stream.
        /// </summary>
        public static byte[] ToByteArray(PELRIMEXProject objProject)
        {
            using (var objMemoryStream = new MemoryStream())
            {
                Write(objProject, objMemoryStream);
                // Length is read while the position is still at the end of the data. The array
                // therefore has exactly the size of the written document.
                byte[] arrPELRIMEXProject = new byte[objMemoryStream.Length];
                objMemoryStream.Position = 0;
                // MemoryStream.Read returns every requested byte that is available. From position
                // 0 with count equal to Length, one call copies the whole document.
                objMemoryStream.Read(arrPELRIMEXProject, 0, arrPELRIMEXProject.Length);

                return arrPELRIMEXProject;
            }
        }

        #endregion PELRIMEX --> XML

        #region Project Write & Read


        /// <summary>
        /// Builds a project from the current project element. Each child collection is taken only
        /// from its first occurrence; repeats of units, layers, phases, groups, views, typicals or
        /// products are skipped. Properties and graphics are merged every time they appear.
        /// </summary>
        private static PELRIMEXProject ReadProject(XmlReader objReader)
        {
            // Every attribute is read while the reader still sits on the project start tag. Once
            // the loop below calls Read, GetAttribute would look at whichever node comes next.
            PELRIMEXProject objProject = new PELRIMEXProject();
            objProject.Name = ReadXmlAttribute(CONST_S_ATTR_PROJECT_NAME, true, objReader);
            // The project attributes other than the name are optional. They stay null when absent,
            // and WriteProject then leaves them out again on save.
            objProject.Number = ReadXmlAttribute(CONST_S_ATTR_PROJECT_NUMBER, false, objReader);
            objProject.Description = ReadXmlAttribute(CONST_S_ATTR_PROJECT_DESCRIPTION, false, objReader);
            objProject.MainPartNumber = ReadXmlAttribute(CONST_S_ATTR_PROJECT_MAIN_PN, false, objReader);
            objProject.MainPartNumberHandle = ReadXmlAttribute(CONST_S_ATTR_PROJECT_MAIN_PN_HANDLE, false, objReader);
            objProject.MainPartNumberLibrary = ReadXmlAttribute(CONST_S_ATTR_PROJECT_MAIN_PN_LIBRARY, false, objReader);
            objProject.MainPartNumberAuthor = ReadXmlAttribute(CONST_S_ATTR_PROJECT_MAIN_PN_AUTHOR, false, objReader);
            objProject.Version = ReadXmlAttribute(CONST_S_ATTR_PROJECT_VERSION, false, objReader);
            // These locals double as first-seen flags for the switch below. A section that was
            // read but held no items still leaves a non-null empty array. For example, an empty
            // layers element also blocks any later layers element.
            PELRIMEXLengthUnit objLengthUnit = null;
            PELRIMEXAngleUnit objAngleUnit = null;
            PELRIMEXProjectLayer[] arrPELRIMEXProjectLayer = null;
            PELRIMEXProjectPhase[] arrPELRIMEXProjectPhase = null;
            PELRIMEXProjectGroup[] arrPELRIMEXProjectGroup = null;
            PELRIMEXProjectView[] arrPELRIMEXProjectView = null;
            PELRIMEXProduct[] arrPELRIMEXProduct = null;
            PELRIMEXTypical[] arrPELRIMEXTypical = null;

            // A self-closing project element has no children and no end tag, so reading on would
            // consume content outside the project.
            if (!objReader.IsEmptyElement)
            {
                // Each Read moves one node. Nested elements are handed to the section readers,
                // which return on their own end tags, so this loop resumes at the project's next
                // child.
                while (objReader.Read())
                {
                    // The name test alone is not enough: a nested product also has children with
                    // their own end tags, so only the project end element ends this loop.
                    if ((objReader.NodeType == XmlNodeType.EndElement) && (objReader.Name.Equals(CONST_S_NODE_PROJECT, StringComparison.CurrentCultureIgnoreCase)))
                    {
                        break;
                    }

                    // Names that match no case fall through and are ignored. This includes text
                    // nodes and the end tags of sections that were already consumed.
                    switch (objReader.Name.ToLower())
                    {
                        // A lengthunit is normally self-closing. ReadLengthUnit then returns
                        // without moving the reader, and the next Read here goes straight to the
                        // following sibling.
                        case CONST_S_NODE_LENGTH_UNIT:
                            {
                                if (objLengthUnit == null)
                                {
                                    objLengthUnit = ReadLengthUnit(objReader);
                                    objProject.LengthUnit = objLengthUnit;
                                }
                                break;
                            }
                        case CONST_S_NODE_ANGLE_UNIT:
                            {
                                if (objAngleUnit == null)
                                {
                                    objAngleUnit = ReadAngleUnit(objReader);
                                    objProject.AngleUnit = objAngleUnit;
                                }
                                break;
                            }
                        case CONST_S_NODE_PROJECT_LAYERS:
                            {
                                if (arrPELRIMEXProjectLayer == null)
                                {
                                    arrPELRIMEXProjectLayer = ReadProjectLayers(objReader);
                                    foreach (var objPELRIMEXProjectLayer in arrPELRIMEXProjectLayer)
                                    {
                                        objProject.AddLayer(objPELRIMEXProjectLayer);
                                    }
                                }
                                break;
                            }
                        case CONST_S_NODE_PROJECT_PHASES:
                            {
                                if (arrPELRIMEXProjectPhase == null)
                                {
                                    arrPELRIMEXProjectPhase = ReadProjectPhases(objReader);
                                    foreach (var objPELRIMEXProjectPhase in arrPELRIMEXProjectPhase)
                                    {
                                        objProject.AddPhase(objPELRIMEXProjectPhase);
                                    }
                                }
                                break;
                            }
                        case CONST_S_NODE_PROJECT_GROUPS:
                            {
                                if (arrPELRIMEXProjectGroup == null)
                                {
                                    arrPELRIMEXProjectGroup = ReadProjectGroups(objReader);
                                    foreach (var objPELRIMEXProjectGroup in arrPELRIMEXProjectGroup)
                                    {
                                        objProject.AddGroup(objPELRIMEXProjectGroup);
                                    }
                                }
                                break;
                            }
                        case CONST_S_NODE_PROJECT_VIEWS:
                            {
                                if (arrPELRIMEXProjectView == null)
                                {
                                    arrPELRIMEXProjectView = ReadProjectViews(objReader);
                                    foreach (var objPELRIMEXProjectView in arrPELRIMEXProjectView)
                                    {
                                        objProject.AddView(objPELRIMEXProjectView);
                                    }
                                }
                                break;
                            }
                        case CONST_S_NODE_TYPICALS:
                            {
                                if (arrPELRIMEXTypical == null)
                                {
                                    arrPELRIMEXTypical = ReadTypicals(objReader);
                                    foreach (var objPELRIMEXTypical in arrPELRIMEXTypical)
                                    {
                                        objProject.AddTypical(objPELRIMEXTypical);
                                    }
                                }
                                break;
                            }
                            
                        // Only the top-level products element reaches this case. A product's own
                        // products child is read inside ReadProduct, which consumes it together
                        // with its end tag.
                        case CONST_S_NODE_PRODUCTS:
                            {
                                if (arrPELRIMEXProduct == null)
                                {
                                    arrPELRIMEXProduct = ReadProducts(objReader);
                                    foreach (var objPELRIMEXProduct in arrPELRIMEXProduct)
                                    {
                                        objProject.AddProduct(objPELRIMEXProduct);
                                    }
                                }
                                break;
                            }
                        // The project and product property nodes share the name "properties".
                        // Product properties are consumed inside ReadProduct, so only the project
                        // level reaches this case.
                        case CONST_S_NODE_PROJECT_PROPERTIES:
                            {
                                ReadProjectProperties(objProject.ExtendedProperties, objReader);
                                break;
                            }
                        case CONST_S_NODE_PROJECT_GRAPHICS:
                            {
                                ReadProjectGraphics(objProject.Graphics, objReader);
                                break;
                            }
                    }
                }
            }

            return objProject;
        }

        /// <summary>
        /// Writes every section unconditionally. Empty collections still produce empty container
        /// elements, and a null unit or collection throws.
        /// </summary>
        private static void WriteProject(PELRIMEXProject objProject, XmlWriter objWriter)
        {
            // Attributes must follow WriteStartElement directly. XmlWriter refuses attributes
            // after any child content, so all project attributes are written before the first
            // section.
            objWriter.WriteStartElement(CONST_S_NODE_PROJECT);
            WriteXmlAttribute(CONST_S_ATTR_PROJECT_NAME, objProject.Name, true, objWriter, CONST_S_NODE_PROJECT);
            WriteXmlAttribute(CONST_S_ATTR_PROJECT_NUMBER, objProject.Number, false, objWriter, CONST_S_NODE_PROJECT);
            WriteXmlAttribute(CONST_S_ATTR_PROJECT_DESCRIPTION, objProject.Description, false, objWriter, CONST_S_NODE_PROJECT);
            WriteXmlAttribute(CONST_S_ATTR_PROJECT_MAIN_PN, objProject.MainPartNumber, false, objWriter, CONST_S_NODE_PROJECT);
            WriteXmlAttribute(CONST_S_ATTR_PROJECT_MAIN_PN_HANDLE, objProject.MainPartNumberHandle, false, objWriter, CONST_S_NODE_PROJECT);
            WriteXmlAttribute(CONST_S_ATTR_PROJECT_MAIN_PN_LIBRARY, objProject.MainPartNumberLibrary, false, objWriter, CONST_S_NODE_PROJECT);
            WriteXmlAttribute(CONST_S_ATTR_PROJECT_MAIN_PN_AUTHOR, objProject.MainPartNumberAuthor, false, objWriter, CONST_S_NODE_PROJECT);
            WriteXmlAttribute(CONST_S_ATTR_PROJECT_VERSION, objProject.Version, false, objWriter, CONST_S_NODE_PROJECT);
            // WriteLengthUnit and WriteAngleUnit dereference their argument, so a project without
            // units cannot be saved.
            WriteLengthUnit(objProject.LengthUnit, objWriter);
            WriteAngleUnit(objProject.AngleUnit, objWriter);
            // The section order here is the order that a save followed by a load produces.
            // ReadProject accepts the sections in any order because it dispatches on names.
            WriteProjectLayers(objProject.GetLayers(), objWriter);
            WriteProjectPhases(objProject.GetPhases(), objWriter);
            WriteProjectGroups(objProject.GetGroups(), objWriter);
            WriteProjectViews(objProject.GetViews(), objWriter);
            WriteTypicals(objProject.GetTypicals(), objWriter);
            // Products are written recursively. Each product gets its own nested products element
            // for its sub-products, even when there are none.
            WriteProducts(objProject.GetProducts(), objWriter);
            WriteProjectProperties(objProject.ExtendedProperties, objWriter);
            WriteProjectGraphics(objProject.Graphics, objWriter);
            objWriter.WriteEndElement();
        }

        /// <summary>
        /// Collects one typical per typical element until the typicals end tag. Other names inside
        /// are passed over, and a self-closing typicals element gives an empty array.
        /// </summary>
        private static PELRIMEXTypical[] ReadTypicals(XmlReader objReader)
        {
            List<PELRIMEXTypical> lstPELRIMEXTypical = new List<PELRIMEXTypical>();

            if (!objReader.IsEmptyElement)
            {
                while (objReader.Read())
                {
                    if ((objReader.NodeType == XmlNodeType.EndElement) && (objReader.Name.Equals(CONST_S_NODE_TYPICALS, StringComparison.CurrentCultureIgnoreCase)))
                    {
                        break;
                    }

                    switch (objReader.Name.ToLower())
                    {
                        case CONST_S_NODE_TYPICAL:
                            {
                                lstPELRIMEXTypical.Add(ReadTypical(objReader));
                                break;
                            }
                    }
                }
            }

            return lstPELRIMEXTypical.ToArray();
        }

        private static void WriteTypicals(PELRIMEXTypical[] objTypicals, XmlWriter objWriter)
        {
            objWriter.WriteStartElement(CONST_S_NODE_TYPICALS);
            foreach (var objTypical in objTypicals)
            {
                WriteTypical(objTypical, objWriter);
            }
            objWriter.WriteEndElement();
        }

        /// <summary>
        /// The required attributes that are missing come back as empty strings, because
        /// ReadXmlAttribute logs the error and returns string.Empty, so a typical is still built.
        /// Child elements are skipped.
        /// </summary>
        private static PELRIMEXTypical ReadTypical(XmlReader objReader)
        {
            // All six attributes are read while the reader is still on the typical start tag. The
            // loop below would otherwise move GetAttribute onto other nodes.
            string sId = ReadXmlAttribute(CONST_S_ATTR_TYPICAL_ID, true, objReader);
            string sName = ReadXmlAttribute(CONST_S_ATTR_TYPICAL_NAME, true, objReader);
            string sNameGroup = ReadXmlAttribute(CONST_S_ATTR_TYPICAL_GROUP_NAME, true, objReader);
            string sNumber = ReadXmlAttribute(CONST_S_ATTR_TYPICAL_NUMBER, true, objReader);
            string sAuthor = ReadXmlAttribute(CONST_S_ATTR_TYPICAL_AUTHOR, true, objReader);
            string sLibrary = ReadXmlAttribute(CONST_S_ATTR_TYPICAL_LIBRARY, true, objReader);
            PELRIMEXTypical objTypical = new PELRIMEXTypical(sId, sName, sNameGroup, sNumber, sAuthor, sLibrary);

            // The loop only advances to the typical end tag, so that the caller's loop resumes
            // after this element. Any content found inside is discarded.
            if (!objReader.IsEmptyElement)
            {
                while (objReader.Read())
                {
                    if ((objReader.NodeType == XmlNodeType.EndElement) && (objReader.Name.Equals(CONST_S_NODE_TYPICAL, StringComparison.CurrentCultureIgnoreCase)))
                    {
                        break;
                    }

                    switch (objReader.Name.ToLower())
                    {
                        default:
                            {
                                break;
                            }
                    }
                }
            }

            return objTypical;
        }

        /// <summary>
        /// All six values are written as required. A typical with any null field therefore throws
        /// here, after its start element has already been written.
        /// </summary>
        private static void WriteTypical(PELRIMEXTypical objTypical, XmlWriter objWriter)
        {
            objWriter.WriteStartElement(CONST_S_NODE_TYPICAL);
            WriteXmlAttribute(CONST_S_ATTR_TYPICAL_ID, objTypical.TypicalID, true, objWriter, CONST_S_NODE_TYPICAL);
            WriteXmlAttribute(CONST_S_ATTR_TYPICAL_NAME, objTypical.Name, true, objWriter, CONST_S_NODE_TYPICAL);
            WriteXmlAttribute(CONST_S_ATTR_TYPICAL_GROUP_NAME, objTypical.NameGroup, true, objWriter, CONST_S_NODE_TYPICAL);
            WriteXmlAttribute(CONST_S_ATTR_TYPICAL_NUMBER, objTypical.Number, true, objWriter, CONST_S_NODE_TYPICAL);
            WriteXmlAttribute(CONST_S_ATTR_TYPICAL_AUTHOR, objTypical.Author, true, objWriter, CONST_S_NODE_TYPICAL);
            WriteXmlAttribute(CONST_S_ATTR_TYPICAL_LIBRARY, objTypical.Library, true, objWriter, CONST_S_NODE_TYPICAL);
            objWriter.WriteEndElement();
        }

        /// <summary>
        /// Reads the three length unit attributes, then skips to the end tag. Each attribute is
        /// required, so each missing one is logged before its parse fails.
        /// </summary>
        private static PELRIMEXLengthUnit ReadLengthUnit(XmlReader objReader)
        {
            PELRIMEXLengthUnit objLengthUnit = new PELRIMEXLengthUnit();
            // A missing type gives an empty string, and Enum.Parse throws on it; this failure is
            // not caught here.
            objLengthUnit.Type = (ScaleUnitType)Enum.Parse(typeof(ScaleUnitType), ReadXmlAttribute(CONST_S_ATTR_LENGTH_UNIT_TYPE, true, objReader));
            // Because ReadXmlAttribute returns an empty string rather than null for a missing
            // required attribute, the default is used only when that lookup itself returns null.
            // An empty string reaches bool.Parse and throws.
            objLengthUnit.Fractional = ToBoolean(ReadXmlAttribute(CONST_S_ATTR_LENGTH_UNIT_FRACTIONAL, true, objReader), PELRIMEXLengthUnit.DefaultFractional);
            // Precision uses int.Parse with the invariant format. A value of 2 works, while 2.0 or
            // an empty string throws, so the default is reached only when the lookup returns null.
            objLengthUnit.Precision = ToInt(ReadXmlAttribute(CONST_S_ATTR_LENGTH_UNIT_PRECISION, true, objReader), PELRIMEXLengthUnit.DefaultPrecision);

            // The switch has no cases. The loop exists only to move past any content to the
            // lengthunit end tag, so that ReadProject continues after this element.
            if (!objReader.IsEmptyElement)
            {
                while (objReader.Read())
                {
                    if ((objReader.NodeType == XmlNodeType.EndElement) && (objReader.Name.Equals(CONST_S_NODE_LENGTH_UNIT, StringComparison.CurrentCultureIgnoreCase)))
                    {
                        break;
                    }

                    switch (objReader.Name.ToLower())
                    {
                    }
                }
            }

            return objLengthUnit;
        }

        /// <summary>
        /// Type is written by enum member name and read back by Enum.Parse. Renaming a
        /// ScaleUnitType member therefore makes files that use the old name fail to load.
        /// </summary>
        private static void WriteLengthUnit(PELRIMEXLengthUnit objLengthUnit, XmlWriter objWriter)
        {
            objWriter.WriteStartElement(CONST_S_NODE_LENGTH_UNIT);
            WriteXmlAttribute(CONST_S_ATTR_LENGTH_UNIT_TYPE, objLengthUnit.Type.ToString(), true, objWriter, CONST_S_NODE_LENGTH_UNIT);
            // Fractional is written as True or False and Precision as invariant digits. These are
            // exactly the forms that ToBoolean and ToInt accept on read.
            WriteXmlAttribute(CONST_S_ATTR_LENGTH_UNIT_FRACTIONAL, ToString(objLengthUnit.Fractional), true, objWriter, CONST_S_NODE_LENGTH_UNIT);
            WriteXmlAttribute(CONST_S_ATTR_LENGTH_UNIT_PRECISION, ToString(objLengthUnit.Precision), true, objWriter, CONST_S_NODE_LENGTH_UNIT);
            objWriter.WriteEndElement();
        }

        /// <summary>
        /// Mirrors ReadLengthUnit for AngleUnitType, with two required attributes and no fractional
        /// flag. It also skips any content up to the angleunit end tag.
        /// </summary>
        private static PELRIMEXAngleUnit ReadAngleUnit(XmlReader objReader)
        {
            PELRIMEXAngleUnit objAngleUnit = new PELRIMEXAngleUnit();
            // This Enum.Parse overload is case-sensitive, so the type must match a member name
            // exactly. A numeric string is also accepted and cast to the enum.
            objAngleUnit.Type = (AngleUnitType)Enum.Parse(typeof(AngleUnitType), ReadXmlAttribute(CONST_S_ATTR_ANGLE_UNIT_TYPE, true, objReader));
            objAngleUnit.Precision = ToInt(ReadXmlAttribute(CONST_S_ATTR_ANGLE_UNIT_PRECISION, true, objReader), PELRIMEXAngleUnit.DefaultPrecision);

            if (!objReader.IsEmptyElement)
            {
                while (objReader.Read())
                {
                    if ((objReader.NodeType == XmlNodeType.EndElement) && (objReader.Name.Equals(CONST_S_NODE_ANGLE_UNIT, StringComparison.CurrentCultureIgnoreCase)))
                    {
                        break;
                    }

                    switch (objReader.Name.ToLower())
                    {
                    }
                }
            }

            return objAngleUnit;
        }

        private static void WriteAngleUnit(PELRIMEXAngleUnit objAngleUnit, XmlWriter objWriter)
        {
            objWriter.WriteStartElement(CONST_S_NODE_ANGLE_UNIT);
            // The angle unit attributes are written as optional here but read back as required.
            WriteXmlAttribute(CONST_S_ATTR_ANGLE_UNIT_TYPE, objAngleUnit.Type.ToString(), false, objWriter, CONST_S_NODE_ANGLE_UNIT);
            WriteXmlAttribute(CONST_S_ATTR_ANGLE_UNIT_PRECISION, ToString(objAngleUnit.Precision), false, objWriter, CONST_S_NODE_ANGLE_UNIT);
            objWriter.WriteEndElement();
        }

        /// <summary>
        /// Same collecting loop as ReadTypicals, building one PELRIMEXProjectLayer per layer
        /// element. It stops at the layers end tag.
        /// </summary>
        private static PELRIMEXProjectLayer[] ReadProjectLayers(XmlReader objReader)
        {
            List<PELRIMEXProjectLayer> lstPELRIMEXProjectLayer = new List<PELRIMEXProjectLayer>();

            if (!objReader.IsEmptyElement)
            {
                while (objReader.Read())
                {
                    if ((objReader.NodeType == XmlNodeType.EndElement) && (objReader.Name.Equals(CONST_S_NODE_PROJECT_LAYERS, StringComparison.CurrentCultureIgnoreCase)))
                    {
                        break;
                    }

                    switch (objReader.Name.ToLower())
                    {
                        case CONST_S_NODE_PROJECT_LAYER:
                            {
                                lstPELRIMEXProjectLayer.Add(ReadProjectLayer(objReader));
                                break;
                            }
                    }
                }
            }

            return lstPELRIMEXProjectLayer.ToArray();
        }

        private static void WriteProjectLayers(PELRIMEXProjectLayer[] objLayers, XmlWriter objWriter)
        {
            objWriter.WriteStartElement(CONST_S_NODE_PROJECT_LAYERS);
            foreach (var objLayer in objLayers)
            {
                WriteProjectLayer(objLayer, objWriter);
            }
            objWriter.WriteEndElement();
        }

        /// <summary>
        /// A layer may hold at most one linestyle; a second one throws. A layer without a linestyle
        /// always gets a default one, so LineStyle is never null after reading.
        /// </summary>
        private static PELRIMEXProjectLayer ReadProjectLayer(XmlReader objReader)
        {
            // The name is the only required layer attribute and goes to the constructor. The three
            // flags fall back to the PELRIMEXProjectLayer defaults when their attributes are
            // absent.
            PELRIMEXProjectLayer objLayer = new PELRIMEXProjectLayer(ReadXmlAttribute(CONST_S_ATTR_PROJECT_LAYER_NAME, true, objReader));
            objLayer.Description = ReadXmlAttribute(CONST_S_ATTR_PROJECT_LAYER_DESCRIPTION, false, objReader);
            // Worked example: visible="false" gives false and visible="TRUE" gives true. No
            // visible attribute gives DefaultVisible, while visible="0" throws in bool.Parse.
            objLayer.Visible = ToBoolean(ReadXmlAttribute(CONST_S_ATTR_PROJECT_LAYER_VISIBLE, false, objReader), PELRIMEXProjectLayer.DefaultVisible);
            objLayer.Frozen = ToBoolean(ReadXmlAttribute(CONST_S_ATTR_PROJECT_LAYER_FROZEN, false, objReader), PELRIMEXProjectLayer.DefaultFrozen);
            objLayer.Locked = ToBoolean(ReadXmlAttribute(CONST_S_ATTR_PROJECT_LAYER_LOCKED, false, objReader), PELRIMEXProjectLayer.DefaultLocked);

            if (!objReader.IsEmptyElement)
            {
                while (objReader.Read())
                {
                    if ((objReader.NodeType == XmlNodeType.EndElement) && (objReader.Name.Equals(CONST_S_NODE_PROJECT_LAYER, StringComparison.CurrentCultureIgnoreCase)))
                    {
                        break;
                    }

                    switch (objReader.Name.ToLower())
                    {
                        case CONST_S_NODE_LINESTYLE:
                            {
                                if (objLayer.LineStyle != null)
                                {
                                    throw new Exception("Line style already set for layer '" + objLayer.ToString() + "'");
                                }
                                // ReadLineStyle leaves the reader on the linestyle end tag, or on
                                // the start tag when the element is self-closing. The layer loop
                                // then reads on toward the layer end tag.
                                objLayer.LineStyle = ReadLineStyle(objReader);
                                break;
                            }
                    }
                }
            }

            // ensures line style is not null
            if (objLayer.LineStyle == null)
            {
                objLayer.LineStyle = new PELRIMEXLineStyle();
            }
            
            return objLayer;
        }

        private static void WriteProjectLayer(PELRIMEXProjectLayer objLayer, XmlWriter objWriter)
        {
            objWriter.WriteStartElement(CONST_S_NODE_PROJECT_LAYER);
            WriteXmlAttribute(CONST_S_ATTR_PROJECT_LAYER_NAME, objLayer.Name, true, objWriter, CONST_S_NODE_PROJECT_LAYER);
            WriteXmlAttribute(CONST_S_ATTR_PROJECT_LAYER_DESCRIPTION, objLayer.Description, false, objWriter, CONST_S_NODE_PROJECT_LAYER);
            // The three flags are always written even though they are optional, because
            // ToString(bool) never returns null.
            WriteXmlAttribute(CONST_S_ATTR_PROJECT_LAYER_VISIBLE, ToString(objLayer.Visible), false, objWriter, CONST_S_NODE_PROJECT_LAYER);
            WriteXmlAttribute(CONST_S_ATTR_PROJECT_LAYER_FROZEN, ToString(objLayer.Frozen), false, objWriter, CONST_S_NODE_PROJECT_LAYER);
            WriteXmlAttribute(CONST_S_ATTR_PROJECT_LAYER_LOCKED, ToString(objLayer.Locked), false, objWriter, CONST_S_NODE_PROJECT_LAYER);

            // The null check lets a layer built in code without a line style be saved. When that
            // layer is read back, ReadProjectLayer gives it a default PELRIMEXLineStyle.
            if (objLayer.LineStyle != null)
            {
                WriteLineStyle(objLayer.LineStyle, objWriter);
            }

            objWriter.WriteEndElement();
        }

        /// <summary>
        /// Collects phases in file order until the phases end tag, one per phase element.
        /// </summary>
        private static PELRIMEXProjectPhase[] ReadProjectPhases(XmlReader objReader)
        {
            List<PELRIMEXProjectPhase> lstPELRIMEXProjectPhase = new List<PELRIMEXProjectPhase>();

            if (!objReader.IsEmptyElement)
            {
                while (objReader.Read())
                {
                    if ((objReader.NodeType == XmlNodeType.EndElement) && (objReader.Name.Equals(CONST_S_NODE_PROJECT_PHASES, StringComparison.CurrentCultureIgnoreCase)))
                    {
                        break;
                    }

                    switch (objReader.Name.ToLower())
                    {
                        case CONST_S_NODE_PROJECT_PHASE:
                            {
                                lstPELRIMEXProjectPhase.Add(ReadProjectPhase(objReader));
                                break;
                            }
                    }
                }
            }

            return lstPELRIMEXProjectPhase.ToArray();
        }

        private static void WriteProjectPhases(PELRIMEXProjectPhase[] objPhases, XmlWriter objWriter)
        {
            objWriter.WriteStartElement(CONST_S_NODE_PROJECT_PHASES);
            foreach (var objPhase in objPhases)
            {
                WriteProjectPhase(objPhase, objWriter);
            }
            objWriter.WriteEndElement();
        }

        /// <summary>
        /// A phase carries a required name and an optional description. Anything inside the element
        /// is skipped up to the phase end tag.
        /// </summary>
        private static PELRIMEXProjectPhase ReadProjectPhase(XmlReader objReader)
        {
            PELRIMEXProjectPhase objPhase = new PELRIMEXProjectPhase(ReadXmlAttribute(CONST_S_ATTR_PROJECT_PHASE_NAME, true, objReader));
            objPhase.Description = ReadXmlAttribute(CONST_S_ATTR_PROJECT_PHASE_DESCRIPTION, false, objReader);

            if (!objReader.IsEmptyElement)
            {
                while (objReader.Read())
                {
                    if ((objReader.NodeType == XmlNodeType.EndElement) && (objReader.Name.Equals(CONST_S_NODE_PROJECT_PHASE, StringComparison.CurrentCultureIgnoreCase)))
                    {
                        break;
                    }

                    switch (objReader.Name.ToLower())
                    {
                    }
                }
            }

            return objPhase;
        }

        private static void WriteProjectPhase(PELRIMEXProjectPhase objPhase, XmlWriter objWriter)
        {
            objWriter.WriteStartElement(CONST_S_NODE_PROJECT_PHASE);
            WriteXmlAttribute(CONST_S_ATTR_PROJECT_PHASE_NAME, objPhase.Name, true, objWriter, CONST_S_NODE_PROJECT_PHASE);
            WriteXmlAttribute(CONST_S_ATTR_PROJECT_PHASE_DESCRIPTION, objPhase.Description, false, objWriter, CONST_S_NODE_PROJECT_PHASE);
            objWriter.WriteEndElement();
        }

        /// <summary>
        /// Collects groups in file order until the groups end tag, one per group element.
        /// </summary>
        private static PELRIMEXProjectGroup[] ReadProjectGroups(XmlReader objReader)
        {
            List<PELRIMEXProjectGroup> lstPELRIMEXProjectGroup = new List<PELRIMEXProjectGroup>();

            if (!objReader.IsEmptyElement)
            {
                while (objReader.Read())
                {
                    if ((objReader.NodeType == XmlNodeType.EndElement) && (objReader.Name.Equals(CONST_S_NODE_PROJECT_GROUPS, StringComparison.CurrentCultureIgnoreCase)))
                    {
                        break;
                    }

                    switch (objReader.Name.ToLower())
                    {
                        case CONST_S_NODE_PROJECT_GROUP:
                            {
                                lstPELRIMEXProjectGroup.Add(ReadProjectGroup(objReader));
                                break;
                            }
                    }
                }
            }

            return lstPELRIMEXProjectGroup.ToArray();
        }

        private static void WriteProjectGroups(PELRIMEXProjectGroup[] objGroups, XmlWriter objWriter)
        {
            objWriter.WriteStartElement(CONST_S_NODE_PROJECT_GROUPS);
            foreach (var objGroup in objGroups)
            {
                WriteProjectGroup(objGroup, objWriter);
            }
            objWriter.WriteEndElement();
        }

        /// <summary>
        /// A group carries a required name and an optional description. Its content is skipped so
        /// the caller resumes after the group end tag.
        /// </summary>
        private static PELRIMEXProjectGroup ReadProjectGroup(XmlReader objReader)
        {
            PELRIMEXProjectGroup objGroup = new PELRIMEXProjectGroup(ReadXmlAttribute(CONST_S_ATTR_PROJECT_GROUP_NAME, true, objReader));
            objGroup.Description = ReadXmlAttribute(CONST_S_ATTR_PROJECT_GROUP_DESCRIPTION, false, objReader);

            if (!objReader.IsEmptyElement)
            {
                while (objReader.Read())
                {
                    if ((objReader.NodeType == XmlNodeType.EndElement) && (objReader.Name.Equals(CONST_S_NODE_PROJECT_GROUP, StringComparison.CurrentCultureIgnoreCase)))
                    {
                        break;
                    }

                    switch (objReader.Name.ToLower())
                    {
                    }
                }
            }

            return objGroup;
        }

        private static void WriteProjectGroup(PELRIMEXProjectGroup objGroup, XmlWriter objWriter)
        {
            objWriter.WriteStartElement(CONST_S_NODE_PROJECT_GROUP);
            WriteXmlAttribute(CONST_S_ATTR_PROJECT_GROUP_NAME, objGroup.Name, true, objWriter, CONST_S_NODE_PROJECT_GROUP);
            WriteXmlAttribute(CONST_S_ATTR_PROJECT_GROUP_DESCRIPTION, objGroup.Description, false, objWriter, CONST_S_NODE_PROJECT_GROUP);
            objWriter.WriteEndElement();
        }

        /// <summary>
        /// Collects views in file order until the views end tag, one per view element.
        /// </summary>
        private static PELRIMEXProjectView[] ReadProjectViews(XmlReader objReader)
        {
            List<PELRIMEXProjectView> lstPELRIMEXProjectView = new List<PELRIMEXProjectView>();

            if (!objReader.IsEmptyElement)
            {
                while (objReader.Read())
                {
                    if ((objReader.NodeType == XmlNodeType.EndElement) && (objReader.Name.Equals(CONST_S_NODE_PROJECT_VIEWS, StringComparison.CurrentCultureIgnoreCase)))
                    {
                        break;
                    }

                    switch (objReader.Name.ToLower())
                    {
                        case CONST_S_NODE_PROJECT_VIEW:
                            {
                                lstPELRIMEXProjectView.Add(ReadProjectView(objReader));
                                break;
                            }
                    }
                }
            }

            return lstPELRIMEXProjectView.ToArray();
        }

        private static void WriteProjectViews(PELRIMEXProjectView[] objViews, XmlWriter objWriter)
        {
            objWriter.WriteStartElement(CONST_S_NODE_PROJECT_VIEWS);
            foreach (var objView in objViews)
            {
                WriteProjectView(objView, objWriter);
            }
            objWriter.WriteEndElement();
        }

        /// <summary>
        /// A view carries a required name plus an optional description and elevation. Its content
        /// is skipped up to the view end tag.
        /// </summary>
        private static PELRIMEXProjectView ReadProjectView(XmlReader objReader)
        {
            PELRIMEXProjectView objView = new PELRIMEXProjectView(ReadXmlAttribute(CONST_S_ATTR_PROJECT_VIEW_NAME, true, objReader));
            objView.Description = ReadXmlAttribute(CONST_S_ATTR_PROJECT_VIEW_DESCRIPTION, false, objReader);
            // Elevation defaults to 0 when absent. It is written and parsed with the invariant
            // format.
            objView.Elevation = ToDouble(ReadXmlAttribute(CONST_S_ATTR_VIEW_ELEVATION, false, objReader), 0.0d);

            if (!objReader.IsEmptyElement)
            {
                while (objReader.Read())
                {
                    if ((objReader.NodeType == XmlNodeType.EndElement) && (objReader.Name.Equals(CONST_S_NODE_PROJECT_VIEW, StringComparison.CurrentCultureIgnoreCase)))
                    {
                        break;
                    }

                    switch (objReader.Name.ToLower())
                    {
                    }
                }
            }

            return objView;
        }

        private static void WriteProjectView(PELRIMEXProjectView objView, XmlWriter objWriter)
        {
            objWriter.WriteStartElement(CONST_S_NODE_PROJECT_VIEW);
            WriteXmlAttribute(CONST_S_ATTR_PROJECT_VIEW_NAME, objView.Name, true, objWriter, CONST_S_NODE_PROJECT_VIEW);
            WriteXmlAttribute(CONST_S_ATTR_PROJECT_VIEW_DESCRIPTION, objView.Description, false, objWriter, CONST_S_NODE_PROJECT_VIEW);
            WriteXmlAttribute(CONST_S_ATTR_VIEW_ELEVATION, ToString(objView.Elevation), false, objWriter, CONST_S_NODE_PROJECT_VIEW);
            objWriter.WriteEndElement();
        }

        /// <summary>
        /// Serves both the project's products and a product's sub-products. It stops at the first
        /// products end tag it meets. That tag is always its own, because any deeper products block
        /// is consumed by the nested ReadProduct first.
        /// </summary>
        private static PELRIMEXProduct[] ReadProducts(XmlReader objReader)
        {
            List<PELRIMEXProduct> lstPELRIMEXProduct = new List<PELRIMEXProduct>();

            if (!objReader.IsEmptyElement)
            {
                while (objReader.Read())
                {
                    if ((objReader.NodeType == XmlNodeType.EndElement) && (objReader.Name.Equals(CONST_S_NODE_PRODUCTS, StringComparison.CurrentCultureIgnoreCase)))
                    {
                        break;
                    }

                    switch (objReader.Name.ToLower())
                    {
                        case CONST_S_NODE_PRODUCT:
                            {
                                lstPELRIMEXProduct.Add(ReadProduct(objReader));
                                break;
                            }
                    }
                }
            }

            return lstPELRIMEXProduct.ToArray();
        }

        /// <summary>
        /// Also used for sub-products. Every written product therefore contains a products element,
        /// which reads back as an empty sub-product array.
        /// </summary>
        private static void WriteProducts(PELRIMEXProduct[] objProducts, XmlWriter objWriter)
        {
            objWriter.WriteStartElement(CONST_S_NODE_PRODUCTS);
            foreach (var objProduct in objProducts)
            {
                WriteProduct(objProduct, objWriter);
            }
            objWriter.WriteEndElement();
        }

        /// <summary>
        /// Reads the product's attributes first, then walks its children: transformation text, one
        /// properties block, one drawing and one nested products block. Any element not named by a
        /// case is passed over.
        /// </summary>
        private static PELRIMEXProduct ReadProduct(XmlReader objReader)
        {
            // The id, library and author attributes are required. A missing one is logged and
            // reaches the constructor as an empty string instead of stopping the read.
            string sId = ReadXmlAttribute(CONST_S_ATTR_PRODUCT_ID, true, objReader);
            string sHandle = ReadXmlAttribute(CONST_S_ATTR_PRODUCT_HANDLE, false, objReader);
            // A product without a handle gets a new GUID, so each read of such a file gives
            // different handles.
            if (string.IsNullOrEmpty(sHandle))
            {
                sHandle = Guid.NewGuid().ToString();
            }
            string sLibraryNumber = ReadXmlAttribute(CONST_S_ATTR_PRODUCT_LIBRARY, true, objReader);
            string sAuthorNumber = ReadXmlAttribute(CONST_S_ATTR_PRODUCT_AUTHOR, true, objReader);
            PELRIMEXProduct objProduct = new PELRIMEXProduct(sId, sHandle, sLibraryNumber, sAuthorNumber);
            objProduct.LayerName = ReadXmlAttribute(CONST_S_ATTR_PRODUCT_LAYER, false, objReader);
            objProduct.PhaseCreatedName = ReadXmlAttribute(CONST_S_ATTR_PRODUCT_PHASE_CREATED, false, objReader);
            objProduct.PhaseDemolishedName = ReadXmlAttribute(CONST_S_ATTR_PRODUCT_PHASE_DEMOLISHED, false, objReader);
            objProduct.GroupName = ReadXmlAttribute(CONST_S_ATTR_PRODUCT_GROUP, false, objReader);
            objProduct.ViewName = ReadXmlAttribute(CONST_S_ATTR_PRODUCT_VIEW, false, objReader);
            // Is3D defaults to false only when the attribute is absent. An empty or non-boolean
            // value throws in bool.Parse.
            objProduct.Is3D = ToBoolean(ReadXmlAttribute(CONST_S_ATTR_PRODUCT_IS3D, false, objReader), false);
            objProduct.OptionsNumber = ReadXmlAttribute(CONST_S_ATTR_PRODUCT_OPTIONS_NUMBER, false, objReader);
            objProduct.OptionsDescription = ReadXmlAttribute(CONST_S_ATTR_PRODUCT_OPTIONS_DESCRIPTION, false, objReader);
            objProduct.Description = ReadXmlAttribute(CONST_S_ATTR_PRODUCT_DESC, false, objReader);
            // Files written by WriteProduct always carry cat, which is empty when the category is
            // null. When such files are read, FromIdentifier receives an empty string rather than
            // null.
            string sCategoryValue = ReadXmlAttribute(CONST_S_ATTR_PRODUCT_CAT, false, objReader);
            // An absent cat attribute passes null to FromIdentifier.
            objProduct.Category = Category.FromIdentifier(sCategoryValue);

            
            
            // These locals only record whether each child block was already seen. The objects
            // themselves are attached to objProduct as soon as each block is read.
            PELRIMEXProductProperty[] arrPELRIMEXProductProperty = null;
            PELRIMEXDrawing objDrawing = null;
            PELRIMEXProduct[] arrPELRIMEXProduct = null;
            

            if (!objReader.IsEmptyElement)
            {
                while (objReader.Read())
                {
                    if ((objReader.NodeType == XmlNodeType.EndElement) && (objReader.Name.Equals(CONST_S_NODE_PRODUCT, StringComparison.CurrentCultureIgnoreCase)))
                    {
                        break;
                    }

                    switch (objReader.Name.ToLower())
                    {
                        case CONST_S_NODE_PRODUCT_TRANSFORMATION:
                            {
                                // ReadString takes the element text, which must hold exactly
                                // Transform.Length numbers because bFlexible is false. For
                                // example, with a 4-slot Transform, 1,0,0,1 fills it and 1,0,0
                                // throws. A repeated transformation element simply overwrites the
                                // values.
                                double[] arrTransformation = ToDoubleArray(objReader.ReadString(), objProduct.Transform.Length, false, 0.0d);
                                arrTransformation.CopyTo(objProduct.Transform, 0);
 
                                break;
                            }
                        case CONST_S_NODE_PRODUCT_PROPERTIES:
                            {
                                if (arrPELRIMEXProductProperty != null)
                                {
                                    throw new Exception("Properties already set for product '" + objProduct.ToString() + "'");
                                }

                                // If AddProperty refuses any property, the whole read stops with
                                // an exception. The property is not skipped.
                                arrPELRIMEXProductProperty = ReadProductProperties(objReader);
                                foreach (var objPELRIMEXProductProperty in arrPELRIMEXProductProperty)
                                {
                                    if (!objProduct.AddProperty(objPELRIMEXProductProperty))
                                    {
                                        throw new Exception("Cannot add property '" + objPELRIMEXProductProperty.ToString()
                                            + "' to product '" + objProduct.ToString() + "'");
                                    }
                                }

                                break;
                            }
                        case CONST_S_NODE_DRAWING:
                            {
                                if (objDrawing != null)
                                {
                                    throw new Exception("Drawing already set for product '" + objProduct.ToString() + "'");
                                }

                                // The same drawing goes to the product and to the local, and the
                                // local serves as the seen flag for a second drawing element.
                                objProduct.Drawing = objDrawing = ReadDrawing(objReader);

                                break;
                            }
                        // Nested products use the same products element recursively. The inner
                        // ReadProducts stops at its own end tag, so the outer product loop carries
                        // on.
                        case CONST_S_NODE_PRODUCTS:
                            {
                                if (arrPELRIMEXProduct != null)
                                {
                                    throw new Exception("Sub-products already set for product '" + objProduct.ToString() + "'");
                                }

                                arrPELRIMEXProduct = ReadProducts(objReader);
                                foreach (var objSubProduct in arrPELRIMEXProduct)
                                {
                                    if (!objProduct.AddSubProduct(objSubProduct))
                                    {
                                        // The message uses the parent product's name for both the
                                        // sub-product and the parent.
                                        throw new Exception("Cannot add sub-product '" + objProduct.ToString()
                                            + "' to product '" + objProduct.ToString() + "'");
                                    }
                                }

                                break;
                            }
                    }
                }
            }

            return objProduct;
        }

        private static void WriteProduct(PELRIMEXProduct objProduct, XmlWriter objWriter)
        {
            objWriter.WriteStartElement(CONST_S_NODE_PRODUCT);
            // Attributes are written in this fixed order, but ReadProduct looks each one up by
            // name, so the order carries no meaning in a file.
            WriteXmlAttribute(CONST_S_ATTR_PRODUCT_ID, objProduct.Id, true, objWriter, CONST_S_NODE_PRODUCT);
            // A null handle is replaced by a fresh GUID only in the output; the object keeps its
            // null handle.
            WriteXmlAttribute(CONST_S_ATTR_PRODUCT_HANDLE, (objProduct.Handle == null) ? Guid.NewGuid().ToString() : objProduct.Handle, true, objWriter, CONST_S_NODE_PRODUCT);
            WriteXmlAttribute(CONST_S_ATTR_PRODUCT_LIBRARY, objProduct.LibraryId, true, objWriter, CONST_S_NODE_PRODUCT);
            // The author is written as optional but ReadProduct reads it as required.
            WriteXmlAttribute(CONST_S_ATTR_PRODUCT_AUTHOR, objProduct.AuthorId, false, objWriter, CONST_S_NODE_PRODUCT);
            WriteXmlAttribute(CONST_S_ATTR_PRODUCT_LAYER, objProduct.LayerName, false, objWriter, CONST_S_NODE_PRODUCT);
            WriteXmlAttribute(CONST_S_ATTR_PRODUCT_PHASE_CREATED, objProduct.PhaseCreatedName, false, objWriter, CONST_S_NODE_PRODUCT);
            WriteXmlAttribute(CONST_S_ATTR_PRODUCT_PHASE_DEMOLISHED, objProduct.PhaseDemolishedName, false, objWriter, CONST_S_NODE_PRODUCT);
            WriteXmlAttribute(CONST_S_ATTR_PRODUCT_GROUP, objProduct.GroupName, false, objWriter, CONST_S_NODE_PRODUCT);
            WriteXmlAttribute(CONST_S_ATTR_PRODUCT_VIEW, objProduct.ViewName, false, objWriter, CONST_S_NODE_PRODUCT);
            // Is3D is always written, as True or False, so files from this writer never rely on
            // the reader's false default.
            WriteXmlAttribute(CONST_S_ATTR_PRODUCT_IS3D, ToString(objProduct.Is3D), false, objWriter, CONST_S_NODE_PRODUCT);
            WriteXmlAttribute(CONST_S_ATTR_PRODUCT_OPTIONS_NUMBER, objProduct.OptionsNumber, false, objWriter, CONST_S_NODE_PRODUCT);
            WriteXmlAttribute(CONST_S_ATTR_PRODUCT_OPTIONS_DESCRIPTION, objProduct.OptionsDescription, false, objWriter, CONST_S_NODE_PRODUCT);
            WriteXmlAttribute(CONST_S_ATTR_PRODUCT_DESC, objProduct.Description, false, objWriter, CONST_S_NODE_PRODUCT);
            // A null category is written as an empty attribute, not left out.
            WriteXmlAttribute(CONST_S_ATTR_PRODUCT_CAT, (objProduct.Category != null) ? objProduct.Category.Identifier : "", false, objWriter, CONST_S_NODE_PRODUCT);
            // The transformation is written as a child element holding a comma list. ReadProduct
            // needs exactly Transform.Length values back when it reads it.
            objWriter.WriteStartElement(CONST_S_NODE_PRODUCT_TRANSFORMATION);
            objWriter.WriteString(ToString(objProduct.Transform));
            objWriter.WriteEndElement();
            // Properties are always written, even when there are none, before the optional drawing
            // and the sub-products.
            WriteProductProperties(objProduct.GetProperties(), objWriter);

            // A product read without a drawing element keeps a null Drawing. Skipping it here lets
            // that product make the round trip unchanged.
            if (objProduct.Drawing != null)
            {
                WriteDrawing(objProduct.Drawing, objWriter);
            }

            WriteProducts(objProduct.GetSubProducts(), objWriter);

            objWriter.WriteEndElement();
        }

        /// <summary>
        /// Collects product properties in document order until the properties end tag. A
        /// self-closing properties element gives an empty array.
        /// </summary>
        private static PELRIMEXProductProperty[] ReadProductProperties(XmlReader objReader)
        {
            List<PELRIMEXProductProperty> lstPELRIMEXProductProperty = new List<PELRIMEXProductProperty>();

            if (!objReader.IsEmptyElement)
            {
                while (objReader.Read())
                {
                    if ((objReader.NodeType == XmlNodeType.EndElement) && (objReader.Name.Equals(CONST_S_NODE_PRODUCT_PROPERTIES, StringComparison.CurrentCultureIgnoreCase)))
                    {
                        break;
                    }

                    // Any node named property is taken, including its end tags; ReadString moves
                    // past the element content, so the end tag usually follows before the next
                    // start.
                    if (objReader.Name.ToLower() == CONST_S_NODE_PRODUCT_PROPERTY)
                    {
                        lstPELRIMEXProductProperty.Add(ReadProductProperty(objReader));
                    }
                }
            }

            return lstPELRIMEXProductProperty.ToArray();
        }

        private static void WriteProductProperties(PELRIMEXProductProperty[] objProperties, XmlWriter objWriter)
        {
            objWriter.WriteStartElement(CONST_S_NODE_PRODUCT_PROPERTIES);
            foreach (var objProperty in objProperties)
            {
                WriteProductProperty(objProperty, objWriter);
            }
            objWriter.WriteEndElement();
        }

        private static PELRIMEXProductProperty ReadProductProperty(XmlReader objReader)
        {
            // The name is required. Value is the raw element text, with no number or type
            // conversion.
            PELRIMEXProductProperty objProductProperty = new PELRIMEXProductProperty(ReadXmlAttribute(CONST_S_ATTR_PRODUCT_PROPERTY_NAME, true, objReader));
            // ReadString returns the text content and moves the reader to the end tag; an empty
            // element gives an empty value.
            objProductProperty.Value = objReader.ReadString();

            return objProductProperty;
        }

        private static void WriteProductProperty(PELRIMEXProductProperty objProperty, XmlWriter objWriter)
        {
            objWriter.WriteStartElement(CONST_S_NODE_PRODUCT_PROPERTY);
            WriteXmlAttribute(CONST_S_ATTR_PRODUCT_PROPERTY_NAME, objProperty.Name, true, objWriter, CONST_S_NODE_PRODUCT_PROPERTY);
            // WriteString escapes markup characters, so ordinary text comes back unchanged through
            // ReadString. A null Value writes no text and reads back as an empty string.
            objWriter.WriteString(objProperty.Value);
            objWriter.WriteEndElement();
        }

        /// <summary>
        /// A self-closing properties element has no end tag, so nothing is read for it.
        /// </summary>
        private static void ReadProjectProperties(IProjectProperties objProjectProperties, XmlReader objReader)
        {
            if (objReader.IsEmptyElement)
            {
                return;
            }
            while (objReader.Read())
            {
                if ((objReader.NodeType == XmlNodeType.EndElement) && (objReader.Name.Equals(CONST_S_NODE_PROJECT_PROPERTIES, StringComparison.InvariantCultureIgnoreCase)))
                {
                    return;
                }

                // Names are compared ignoring case with the invariant culture here, while most
                // other readers use the current culture.
                if (objReader.Name.Equals(CONST_S_NODE_PROJECT_PROPERTY, StringComparison.InvariantCultureIgnoreCase))
                {
                    // Each property is passed on as soon as it is read. For a repeated name, the
                    // IProjectProperties implementation decides which value remains.
                    var pair = ReadProjectProperty(objReader);
                    objProjectProperties.SetExtendedPropertyValue(pair.Key, pair.Value);
                }
            }
        }

        /// <summary>
        /// Values are fetched by each name in ExtendedPropertyNames. A null value writes a property
        /// element with no content, which ReadProjectProperty returns as an empty string.
        /// </summary>
        private static void WriteProjectProperties(IProjectProperties objProjectProperties, XmlWriter objWriter)
        {
            objWriter.WriteStartElement(CONST_S_NODE_PROJECT_PROPERTIES);
            object objValue;
            foreach (var sKey in objProjectProperties.ExtendedPropertyNames)
            {
                objValue = objProjectProperties.GetExtendedPropertyValue(sKey);
                WriteProjectProperty(sKey, objValue, objWriter);
            }

            objWriter.WriteEndElement();
        }

        private static KeyValuePair<string, object> ReadProjectProperty(XmlReader objReader)
        {
            // The name must be taken before ReadString, because ReadString moves the reader off
            // the property start tag.
            string key = ReadXmlAttribute(CONST_S_ATTR_PROJECT_PROPERTY_NAME, true, objReader);
            // Values are always read back as strings, whatever type was written.
            object value = objReader.ReadString();

            KeyValuePair<string, object> pair = new KeyValuePair<string, object>(key, value);
            return pair;
        }

        private static void WriteProjectProperty(string sKey, object objValue, XmlWriter objWriter)
        {
            objWriter.WriteStartElement(CONST_S_NODE_PROJECT_PROPERTY);
            WriteXmlAttribute(CONST_S_ATTR_PROJECT_PROPERTY_NAME, sKey, true, objWriter, CONST_S_NODE_PROJECT_PROPERTY);

            if (objValue != null)
            {
                // WriteValue formats the object by its runtime type. On read it becomes a string,
                // so the type is not kept through a save and load.
                objWriter.WriteValue(objValue);
            }

            objWriter.WriteEndElement();
        }

        /// <summary>
        /// A self-closing graphics element is not detected. The title is
        /// read before ReadProjectGraphic because both take attributes from the same element.
        /// </summary>
        private static void ReadProjectGraphics(IProjectGraphics objProjectGraphics, XmlReader objReader)
        {
            while (objReader.Read())
            {
                if ((objReader.NodeType == XmlNodeType.EndElement) && (objReader.Name.Equals(CONST_S_NODE_PROJECT_GRAPHICS, StringComparison.InvariantCultureIgnoreCase)))
                {
                    return;
                }

                string sGraphic = null;
                // Elements with names other than the five kinds fall through without error. A
                // graphic of any other kind is therefore dropped during reading.
                switch (objReader.Name.ToLowerInvariant())
                {
                    case CONST_S_NODE_PROJECT_GRAPHIC_DWG2D:
                        {
                            sGraphic = ReadXmlAttribute(CONST_S_ATTR_GRAPHIC_TITLE, true, objReader);
                            objProjectGraphics.AddDWG2D(ReadProjectGraphic(objReader), sGraphic);
                            break;
                        }
                    case CONST_S_NODE_PROJECT_GRAPHIC_DWG3D:
                        {
                            sGraphic = ReadXmlAttribute(CONST_S_ATTR_GRAPHIC_TITLE, true, objReader);
                            objProjectGraphics.AddDWG3D(ReadProjectGraphic(objReader), sGraphic);
                            break;
                        }
                    case CONST_S_NODE_PROJECT_GRAPHIC_RFA:
                        {
                            sGraphic = ReadXmlAttribute(CONST_S_ATTR_GRAPHIC_TITLE, true, objReader);
                            objProjectGraphics.AddRFA(ReadProjectGraphic(objReader), sGraphic);
                            break;
                        }
                    case CONST_S_NODE_PROJECT_GRAPHIC_SKP2D:
                        {
                            sGraphic = ReadXmlAttribute(CONST_S_ATTR_GRAPHIC_TITLE, true, objReader);
                            objProjectGraphics.AddSKP2D(ReadProjectGraphic(objReader), sGraphic);
                            break;
                        }
                    case CONST_S_NODE_PROJECT_GRAPHIC_SKP3D:
                        {
                            sGraphic = ReadXmlAttribute(CONST_S_ATTR_GRAPHIC_TITLE, true, objReader);
                            objProjectGraphics.AddSKP3D(ReadProjectGraphic(objReader), sGraphic);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Graphics are written grouped by kind, in the fixed order dwg2d, dwg3d, rfa, skp2d,
        /// skp3d, each keyed by its title. On read, each kind goes back through its own Add method.
        /// </summary>
        private static void WriteProjectGraphics(IProjectGraphics objProjectGraphics, XmlWriter objWriter)
        {
            objWriter.WriteStartElement(CONST_S_NODE_PROJECT_GRAPHICS);
            // The variable is reassigned in every loop only to carry that kind's element name into
            // WriteProjectGraphic. No value passes between the loops.
            string sGraphicNodeName = null;
            object objGraphic;
                        
            foreach (var sTitle in objProjectGraphics.GetDWG2DTitles())
            {
                sGraphicNodeName = CONST_S_NODE_PROJECT_GRAPHIC_DWG2D;
                objGraphic = objProjectGraphics.GetDWG2D(sTitle);
                // The cast throws when a stored graphic does not implement ITYPICAL_GRAPHIC.
                WriteProjectGraphic(sGraphicNodeName, sTitle, (ITYPICAL_GRAPHIC)objGraphic, objWriter);
            }

            foreach (var sTitle in objProjectGraphics.GetDWG3DTitles())
            {
                sGraphicNodeName = CONST_S_NODE_PROJECT_GRAPHIC_DWG3D;
                objGraphic = objProjectGraphics.GetDWG3D(sTitle);
                WriteProjectGraphic(sGraphicNodeName, sTitle, (ITYPICAL_GRAPHIC)objGraphic, objWriter);
            }

            foreach (var sTitle in objProjectGraphics.GetRFATitles())
            {
                sGraphicNodeName = CONST_S_NODE_PROJECT_GRAPHIC_RFA;
                objGraphic = objProjectGraphics.GetRFA(sTitle);
                WriteProjectGraphic(sGraphicNodeName, sTitle, (ITYPICAL_GRAPHIC)objGraphic, objWriter);
            }

            foreach (var sTitle in objProjectGraphics.GetSKP2DTitles())
            {
                sGraphicNodeName = CONST_S_NODE_PROJECT_GRAPHIC_SKP2D;
                objGraphic = objProjectGraphics.GetSKP2D(sTitle);
                WriteProjectGraphic(sGraphicNodeName, sTitle, (ITYPICAL_GRAPHIC)objGraphic, objWriter);
            }

            foreach (var sTitle in objProjectGraphics.GetSKP3DTitles())
            {
                sGraphicNodeName = CONST_S_NODE_PROJECT_GRAPHIC_SKP3D;
                objGraphic = objProjectGraphics.GetSKP3D(sTitle);
                WriteProjectGraphic(sGraphicNodeName, sTitle, (ITYPICAL_GRAPHIC)objGraphic, objWriter);
            }

            objWriter.WriteEndElement();
        }

        /// <summary>
        /// A graphic element has only attributes. The date must match yyyyMMddHHmmss, for example
        /// 20240105143000; ParseExact throws on any other form, including the empty string that a
        /// missing attribute gives.
        /// </summary>
        private static ITYPICAL_GRAPHIC ReadProjectGraphic(XmlReader objReader)
        {
            var obj = new PELRIMEXTypicalGraphic();
            obj.Filename = ReadXmlAttribute(CONST_S_ATTR_GRAPHIC_FILENAME, true, objReader);
            string sDate = ReadXmlAttribute(CONST_S_ATTR_GRAPHIC_FILEDATE, true, objReader);
            obj.FileDateUTC = ToDate(sDate);
            string sSize = ReadXmlAttribute(CONST_S_ATTR_GRAPHIC_FILESIZE, true, objReader);
            // An empty size is turned into null so that ToLong falls back to 0 instead of
            // throwing.
            obj.FileSize = ToLong(string.IsNullOrEmpty(sSize) ? null : sSize, 0);
            // The type is optional; a missing one stays null, and the writer leaves out a null or
            // empty type.
            obj.Type = ReadXmlAttribute(CONST_S_ATTR_GRAPHIC_TYPE, false, objReader);
            return obj;
        }

        private static void WriteProjectGraphic(string sGraphicNodeName, string sTitle, ITYPICAL_GRAPHIC objGraphic, XmlWriter objWriter)
        {
            // The element name comes from the caller, which lets one method write all five kinds
            // with identical attributes.
            objWriter.WriteStartElement(sGraphicNodeName);
            WriteXmlAttribute(CONST_S_ATTR_GRAPHIC_TITLE, sTitle, true, objWriter, sGraphicNodeName);
            // Only the file name is kept; the folder part of the path is dropped on save.
            WriteXmlAttribute(CONST_S_ATTR_GRAPHIC_FILENAME, Path.GetFileName(objGraphic.Filename), true, objWriter, sGraphicNodeName);
            // FileSize is written as an invariant integer, for example 2048, and ToLong parses it
            // back. The date goes through ToString(DateTime) in the fixed digit format.
            WriteXmlAttribute(CONST_S_ATTR_GRAPHIC_FILEDATE, ToString(objGraphic.FileDateUTC), true, objWriter, sGraphicNodeName);
            WriteXmlAttribute(CONST_S_ATTR_GRAPHIC_FILESIZE, ToString(objGraphic.FileSize), true, objWriter, sGraphicNodeName);

            if (!string.IsNullOrEmpty(objGraphic.Type))
            {
                WriteXmlAttribute(CONST_S_ATTR_GRAPHIC_TYPE, objGraphic.Type, false, objWriter, sGraphicNodeName);
            }

            objWriter.WriteEndElement();
        }

        #endregion Project Write & Read

        #region Drawing Write & Read

        /// <summary>
        /// A drawing holds at most one shapes and one operations block; a second of either throws,
        /// as does a shape or operation that the drawing refuses.
        /// </summary>
        private static PELRIMEXDrawing ReadDrawing(XmlReader objReader)
        {
            // A self-closing drawing gives an empty PELRIMEXDrawing. WriteDrawing still writes it
            // with empty shapes and operations elements.
            PELRIMEXDrawing objDrawing = new PELRIMEXDrawing();
            IDSIShape[] arrShape = null;
            IDSIOperation[] arrOperation = null;

            if (!objReader.IsEmptyElement)
            {
                while (objReader.Read())
                {
                    if ((objReader.NodeType == XmlNodeType.EndElement) && (objReader.Name.Equals(CONST_S_NODE_DRAWING, StringComparison.CurrentCultureIgnoreCase)))
                    {
                        break;
                    }

                    switch (objReader.Name.ToLower())
                    {
                        case CONST_S_NODE_DRAWING_SHAPES:
                            {
                                if (arrShape != null)
                                {
                                    throw new Exception("Shapes already set for drawing");
                                }

                                arrShape = ReadDrawingShapes(objReader);
                                foreach (var objShape in arrShape)
                                {
                                    if (!objDrawing.AddShape(objShape))
                                    {
                                        throw new Exception("Cannot add shape '" + objShape.ToString()
                                            + "' to drawing '" + objDrawing.ToString() + "'");
                                    }
                                }

                                break;
                            }
                        case CONST_S_NODE_DRAWING_OPERATIONS:
                            {
                                if (arrOperation != null)
                                {
                                    throw new Exception("Operations already set for drawing");
                                }

                                arrOperation = ReadDrawingOperations(objReader);
                                foreach (var objOperation in arrOperation)
                                {
                                    if (!objDrawing.AddOperation(objOperation))
                                    {
                                        throw new Exception("Cannot add operation '" + objOperation.ToString()
                                            + "' to drawing '" + objDrawing.ToString() + "'");
                                    }
                                }

                                break;
                            }
                    }
                }
            }

            return objDrawing;
        }

        /// <summary>
        /// Shapes are written before operations. ReadDrawing accepts either order because it
        /// switches on names.
        /// </summary>
        private static void WriteDrawing(PELRIMEXDrawing objDrawing, XmlWriter objWriter)
        {
            objWriter.WriteStartElement(CONST_S_NODE_DRAWING);
            WriteDrawingShapes(objDrawing.GetShapes(), objWriter);
            WriteDrawingOperations(objDrawing.GetOperations(), objWriter);
            objWriter.WriteEndElement();
        }

        /// <summary>
        /// Shapes are returned in document order, with polygons, arcs and splines mixed as they
        /// appear in the file.
        /// </summary>
        private static IDSIShape[] ReadDrawingShapes(XmlReader objReader)
        {
            List<IDSIShape> lstIDSIShape = new List<IDSIShape>();

            if (!objReader.IsEmptyElement)
            {
                while (objReader.Read())
                {
                    if ((objReader.NodeType == XmlNodeType.EndElement) && (objReader.Name.Equals(CONST_S_NODE_DRAWING_SHAPES, StringComparison.CurrentCultureIgnoreCase)))
                    {
                        break;
                    }

                    // Unknown shape elements are skipped on read, and shapes of other types are
                    // skipped on write.
                    switch (objReader.Name.ToLower())
                    {
                        case CONST_S_NODE_DRAWING_POLYGON:
                            {
                                lstIDSIShape.Add(ReadDrawingPolygon(objReader));
                                break;
                            }
                        case CONST_S_NODE_DRAWING_ARC:
                            {
                                lstIDSIShape.Add(ReadDrawingArc(objReader));
                                break;
                            }
                        case CONST_S_NODE_DRAWING_SPLINE:
                            {
                                lstIDSIShape.Add(ReadDrawingSpline(objReader));
                                break;
                            }
                    }
                }
            }

            return lstIDSIShape.ToArray();
        }

        /// <summary>
        /// The writer is chosen by is tests. A subclass of one of these types is written with its
        /// base type's element, and it reads back as the base type.
        /// </summary>
        private static void WriteDrawingShapes(IDSIShape[] arrShapes, XmlWriter objWriter)
        {
            objWriter.WriteStartElement(CONST_S_NODE_DRAWING_SHAPES);
            foreach (var objShape in arrShapes)
            {
                if (objShape is PELRIMEXPolygon)
                {
                    WriteDrawingPolygon((PELRIMEXPolygon)objShape, objWriter);
                }
                else if (objShape is PELRIMEXArc)
                {
                    WriteDrawingArc((PELRIMEXArc)objShape, objWriter);
                }
                else if (objShape is PELRIMEXSpline)
                {
                    WriteDrawingSpline((PELRIMEXSpline)objShape, objWriter);
                }
            }
            objWriter.WriteEndElement();
        }

        private static PELRIMEXPolygon ReadDrawingPolygon(XmlReader objReader)
        {
            // A polygon is just an ordered list of point elements. Each point is added in the
            // order it appears.
            PELRIMEXPolygon objPolygon = new PELRIMEXPolygon();
            string sId = null;

            if (!objReader.IsEmptyElement)
            {
                while (objReader.Read())
                {
                    if ((objReader.NodeType == XmlNodeType.EndElement) && (objReader.Name.Equals(CONST_S_NODE_DRAWING_POLYGON, StringComparison.CurrentCultureIgnoreCase)))
                    {
                        break;
                    }

                    switch (objReader.Name.ToLower())
                    {
                        case CONST_S_NODE_DRAWING_POINT:
                            {
                                // Polygon points carry no id; sId is filled only because
                                // ReadDrawingPoint needs the argument.
                                objPolygon.AddPoint(ReadDrawingPoint(ref sId, objReader));
                                break;
                            }
                    }
                }
            }

            return objPolygon;
        }

        /// <summary>
        /// Points are written without an id, which is consistent with ReadDrawingPolygon not
        /// looking at the id.
        /// </summary>
        private static void WriteDrawingPolygon(PELRIMEXPolygon objPolygon, XmlWriter objWriter)
        {
            objWriter.WriteStartElement(CONST_S_NODE_DRAWING_POLYGON);
            PELRIMEXPoint[] arrPoint = objPolygon.GetPoints();
            foreach (var objPoint in arrPoint)
            {
                WriteDrawingPoint(objPoint, null, objWriter);
            }
            objWriter.WriteEndElement();
        }

        /// <summary>
        /// An arc takes exactly the points with id vertex or center, each at most once. A point
        /// with any other id or none throws. A missing point just stays unset.
        /// </summary>
        private static PELRIMEXArc ReadDrawingArc(XmlReader objReader)
        {
            PELRIMEXArc objArc = new PELRIMEXArc();
            // Worked example: angle="90" gives 90. With no angle attribute, an empty string
            // reaches double.Parse and throws, so the 0.0 default is never used here.
            objArc.Angle = ToDouble(ReadXmlAttribute(CONST_S_ATTR_DRAWING_ARC_ANGLE, true, objReader), 0.0);
            string sId = null;
            PELRIMEXPoint objVertex = null;
            PELRIMEXPoint objCenter = null;

            if (!objReader.IsEmptyElement)
            {
                while (objReader.Read())
                {
                    if ((objReader.NodeType == XmlNodeType.EndElement) && (objReader.Name.Equals(CONST_S_NODE_DRAWING_ARC, StringComparison.CurrentCultureIgnoreCase)))
                    {
                        break;
                    }

                    switch (objReader.Name.ToLower())
                    {
                        case CONST_S_NODE_DRAWING_POINT:
                            {
                                // ReadDrawingPoint sets sId from the point's id before the
                                // comparisons below. The comparison is ordinal and case-sensitive,
                                // so id="Vertex" is rejected as invalid.
                                PELRIMEXPoint objPoint = ReadDrawingPoint(ref sId, objReader);
                                if ((sId != null) && (sId.Equals(CONST_S_ATTR_DRAWING_ARC_POINT_VERTEX)))
                                {
                                    if (objVertex != null)
                                    {
                                        throw new Exception("Vertex already set for arc '" + objArc.ToString() + "'");
                                    }
                                    objArc.Vertex = objVertex = objPoint;
                                }
                                else if ((sId != null) && (sId.Equals(CONST_S_ATTR_DRAWING_ARC_POINT_CENTER)))
                                {
                                    if (objCenter != null)
                                    {
                                        throw new Exception("Center already set for arc '" + objArc.ToString() + "'");
                                    }
                                    objArc.Center = objCenter = objPoint;
                                }
                                else
                                {
                                    throw new Exception("Invalid point identifier '" + sId + "' for arc '" + objArc.ToString() + "'");
                                }
                                break;
                            }
                    }
                }
            }

            return objArc;
        }

        /// <summary>
        /// The vertex and center are written with their ids after the angle. A null Vertex or
        /// Center throws in WriteDrawingPoint when it calls ToArray.
        /// </summary>
        private static void WriteDrawingArc(PELRIMEXArc objArc, XmlWriter objWriter)
        {
            objWriter.WriteStartElement(CONST_S_NODE_DRAWING_ARC);
            WriteXmlAttribute(CONST_S_ATTR_DRAWING_ARC_ANGLE, ToString(objArc.Angle), true, objWriter, CONST_S_NODE_DRAWING_ARC);
            WriteDrawingPoint(objArc.Vertex, CONST_S_ATTR_DRAWING_ARC_POINT_VERTEX, objWriter);
            WriteDrawingPoint(objArc.Center, CONST_S_ATTR_DRAWING_ARC_POINT_CENTER, objWriter);
            objWriter.WriteEndElement();
        }

        /// <summary>
        /// Degree, rational and closed are required; periodic is optional and defaults to false.
        /// Control points and knots may each appear only once.
        /// </summary>
        private static PELRIMEXSpline ReadDrawingSpline(XmlReader objReader)
        {
            PELRIMEXSpline objSpline = new PELRIMEXSpline();
            // Worked example: degree="3" rational="False" closed="True" gives Degree 3, Rational
            // false and Closed true. With periodic absent, Periodic is false.
            objSpline.Degree = ToInt(ReadXmlAttribute(CONST_S_ATTR_DRAWING_SPLINE_DEGREE, true, objReader), 0);
            objSpline.Rational = ToBoolean(ReadXmlAttribute(CONST_S_ATTR_DRAWING_SPLINE_RATIONAL, true, objReader), false);
            objSpline.Closed = ToBoolean(ReadXmlAttribute(CONST_S_ATTR_DRAWING_SPLINE_CLOSED, true, objReader), false);
            objSpline.Periodic = ToBoolean(ReadXmlAttribute(CONST_S_ATTR_DRAWING_SPLINE_PERIODIC, false, objReader), false);
            // The block readers fill these tolerances through ref, and they are then copied to the
            // spline. If a block is absent, the matching spline property is never assigned here.
            double dTolerance = 0.0;
            double dKnotTolerance = 0.0;
            PELRIMEXSpline.ControlPoint[] arrControlPoint = null;
            double[] arrKnot = null;

            if (!objReader.IsEmptyElement)
            {
                while (objReader.Read())
                {
                    if ((objReader.NodeType == XmlNodeType.EndElement) && (objReader.Name.Equals(CONST_S_NODE_DRAWING_SPLINE, StringComparison.CurrentCultureIgnoreCase)))
                    {
                        break;
                    }

                    switch (objReader.Name.ToLower())
                    {
                        case CONST_S_NODE_DRAWING_SPLINE_CPOINTS:
                            {
                                if (arrControlPoint != null)
                                {
                                    throw new Exception("Control points already set for spline '" + objSpline.ToString() + "'");
                                }

                                // The tolerance comes back through the ref parameter because the
                                // method's return value is the point array.
                                arrControlPoint = ReadDrawingSplineCPoints(ref dTolerance, objReader);
                                objSpline.ControlPointTolerance = dTolerance;
                                foreach (var objControlPoint in arrControlPoint)
                                {
                                    if (!objSpline.AddControlPoint(objControlPoint))
                                    {
                                        throw new Exception("Cannot add control point '" + objControlPoint.ToString()
                                            + "' to spline '" + objSpline.ToString() + "'");
                                    }
                                }

                                break;
                            }
                        case CONST_S_NODE_DRAWING_SPLINE_KNOTS:
                            {
                                if (arrKnot != null)
                                {
                                    throw new Exception("Knots already set for spline '" + objSpline.ToString() + "'");
                                }

                                arrKnot = ReadDrawingSplineKnots(ref dKnotTolerance, objReader);
                                objSpline.KnotTolerance = dKnotTolerance;
                                foreach (var dKnot in arrKnot)
                                {
                                    if (!objSpline.AddKnot(dKnot))
                                    {
                                        throw new Exception("Cannot add knot '" + dKnot.ToString()
                                            + "' to spline '" + objSpline.ToString() + "'");
                                    }
                                }

                                break;
                            }
                    }
                }
            }

            return objSpline;
        }

        /// <summary>
        /// Both cpoints and knots are always written. A spline that is saved and reloaded therefore
        /// always has both blocks, possibly empty.
        /// </summary>
        private static void WriteDrawingSpline(PELRIMEXSpline objSpline, XmlWriter objWriter)
        {
            objWriter.WriteStartElement(CONST_S_NODE_DRAWING_SPLINE);
            WriteXmlAttribute(CONST_S_ATTR_DRAWING_SPLINE_DEGREE, ToString(objSpline.Degree), true, objWriter, CONST_S_NODE_DRAWING_SPLINE);
            WriteXmlAttribute(CONST_S_ATTR_DRAWING_SPLINE_RATIONAL, ToString(objSpline.Rational), true, objWriter, CONST_S_NODE_DRAWING_SPLINE);
            WriteXmlAttribute(CONST_S_ATTR_DRAWING_SPLINE_CLOSED, ToString(objSpline.Closed), true, objWriter, CONST_S_NODE_DRAWING_SPLINE);
            WriteXmlAttribute(CONST_S_ATTR_DRAWING_SPLINE_PERIODIC, ToString(objSpline.Periodic), false, objWriter, CONST_S_NODE_DRAWING_SPLINE);
            WriteDrawingSplineCPoints(objSpline.GetControlPoints(), objSpline.ControlPointTolerance, objWriter);
            WriteDrawingSplineKnots(objSpline.GetKnots(), objSpline.KnotTolerance, objWriter);
            objWriter.WriteEndElement();
        }

        private static PELRIMEXSpline.ControlPoint[] ReadDrawingSplineCPoints(ref double dTolerance, XmlReader objReader)
        {
            // The tolerance is read while the reader is still on the cpoints start tag, before the
            // loop moves it. A missing tolerance throws in double.Parse.
            dTolerance = ToDouble(ReadXmlAttribute(CONST_S_ATTR_DRAWING_SPLINE_CPOINTS_TOLERANCE, true, objReader), 0.0d);
            List<PELRIMEXSpline.ControlPoint> lstControlPoint = new List<PELRIMEXSpline.ControlPoint>();

            if (!objReader.IsEmptyElement)
            {
                while (objReader.Read())
                {
                    if ((objReader.NodeType == XmlNodeType.EndElement) && (objReader.Name.Equals(CONST_S_NODE_DRAWING_SPLINE_CPOINTS, StringComparison.CurrentCultureIgnoreCase)))
                    {
                        break;
                    }

                    switch (objReader.Name.ToLower())
                    {
                        case CONST_S_NODE_DRAWING_SPLINE_CPOINT:
                            {
                                lstControlPoint.Add(ReadDrawingSplineCPoint(objReader));
                                break;
                            }
                    }
                }
            }

            return lstControlPoint.ToArray();
        }

        private static void WriteDrawingSplineCPoints(PELRIMEXSpline.ControlPoint[] arrCPoints, double dTolerance, XmlWriter objWriter)
        {
            objWriter.WriteStartElement(CONST_S_NODE_DRAWING_SPLINE_CPOINTS);
            WriteXmlAttribute(CONST_S_ATTR_DRAWING_SPLINE_CPOINTS_TOLERANCE, ToString(dTolerance), true, objWriter, CONST_S_NODE_DRAWING_SPLINE_CPOINTS);
            foreach (var objCPoint in arrCPoints)
            {
                WriteDrawingSplineCPoint(objCPoint, objWriter);
            }
            objWriter.WriteEndElement();
        }

        /// <summary>
        /// A control point must contain exactly one point element; none or more than one throws.
        /// </summary>
        private static PELRIMEXSpline.ControlPoint ReadDrawingSplineCPoint(XmlReader objReader)
        {
            // The weight is read first, from the cpoint start tag. After that, the loop looks for
            // the single point child.
            double dWeight = ToDouble(ReadXmlAttribute(CONST_S_ATTR_DRAWING_SPLINE_CPOINT_WEIGHT, true, objReader), 0.0d);
            string sId = null;
            PELRIMEXPoint objBase = null;

            if (!objReader.IsEmptyElement)
            {
                while (objReader.Read())
                {
                    if ((objReader.NodeType == XmlNodeType.EndElement) && (objReader.Name.Equals(CONST_S_NODE_DRAWING_SPLINE_CPOINT, StringComparison.CurrentCultureIgnoreCase)))
                    {
                        break;
                    }

                    switch (objReader.Name.ToLower())
                    {
                        case CONST_S_NODE_DRAWING_POINT:
                            {
                                if (objBase != null)
                                {
                                    throw new Exception("Base point already set for spline control point");
                                }
                                // The point's id, if present, goes into sId but is not used for
                                // control points.
                                objBase = ReadDrawingPoint(ref sId, objReader);
                                break;
                            }
                    }
                }
            }

            if (objBase == null)
            {
                throw new Exception("Base point not set for spline control point");
            }

            return new PELRIMEXSpline.ControlPoint(objBase, dWeight);
        }

        private static void WriteDrawingSplineCPoint(PELRIMEXSpline.ControlPoint objCPoint, XmlWriter objWriter)
        {
            objWriter.WriteStartElement(CONST_S_NODE_DRAWING_SPLINE_CPOINT);
            WriteXmlAttribute(CONST_S_ATTR_DRAWING_SPLINE_CPOINT_WEIGHT, ToString(objCPoint.Weight), true, objWriter, CONST_S_NODE_DRAWING_SPLINE_CPOINT);
            // The control point is passed as the point itself, so ControlPoint must be a
            // PELRIMEXPoint.
            WriteDrawingPoint(objCPoint, null, objWriter);
            objWriter.WriteEndElement();
        }

        private static double[] ReadDrawingSplineKnots(ref double dTolerance, XmlReader objReader)
        {
            dTolerance = ToDouble(ReadXmlAttribute(CONST_S_ATTR_DRAWING_SPLINE_KNOTS_TOLERANCE, true, objReader), 0.0d);
            // Knots are a comma list of any length. An empty knots element, as written for a
            // spline without knots, gives no knots.
            string sKnots = objReader.ReadString();
            // With an expected length of -1, the count comes from the text. For example, 0,0,1,1
            // gives four knots. The flexible flag has no effect when the length is negative.
            double[] arrKnot = (sKnots.Length == 0) ? new double[0] : ToDoubleArray(sKnots, -1, true, 0.0d);

            return arrKnot;
        }

        private static void WriteDrawingSplineKnots(double[] arrKnots, double dTolerance, XmlWriter objWriter)
        {
            objWriter.WriteStartElement(CONST_S_NODE_DRAWING_SPLINE_KNOTS);
            // The knot tolerance is written as optional but read as required.
            WriteXmlAttribute(CONST_S_ATTR_DRAWING_SPLINE_KNOTS_TOLERANCE, ToString(dTolerance), false, objWriter, CONST_S_NODE_DRAWING_SPLINE_KNOTS);
            objWriter.WriteString(ToString(arrKnots));
            objWriter.WriteEndElement();
        }

        /// <summary>
        /// Only extrusion elements become operations. Any other element name inside operations is
        /// passed over.
        /// </summary>
        private static IDSIOperation[] ReadDrawingOperations(XmlReader objReader)
        {
            List<IDSIOperation> lstOperation = new List<IDSIOperation>();

            if (!objReader.IsEmptyElement)
            {
                while (objReader.Read())
                {
                    if ((objReader.NodeType == XmlNodeType.EndElement) && (objReader.Name.Equals(CONST_S_NODE_DRAWING_OPERATIONS, StringComparison.CurrentCultureIgnoreCase)))
                    {
                        break;
                    }

                    switch (objReader.Name.ToLower())
                    {
                        case CONST_S_NODE_DRAWING_EXTRUSION:
                            {
                                lstOperation.Add(ReadDrawingExtrusion(objReader));
                                break;
                            }
                    }
                }
            }

            return lstOperation.ToArray();
        }

        /// <summary>
        /// Operations that are not PELRIMEXExtrusion are not written, so they are absent after a
        /// save and reload.
        /// </summary>
        private static void WriteDrawingOperations(IDSIOperation[] arrOperations, XmlWriter objWriter)
        {
            objWriter.WriteStartElement(CONST_S_NODE_DRAWING_OPERATIONS);
            foreach (var objOperation in arrOperations)
            {
                if (objOperation is PELRIMEXExtrusion)
                {
                    WriteDrawingExtrusion((PELRIMEXExtrusion)objOperation, objWriter);
                }
            }
            objWriter.WriteEndElement();
        }

        private static PELRIMEXExtrusion ReadDrawingExtrusion(XmlReader objReader)
        {
            PELRIMEXExtrusion objExtrusion = new PELRIMEXExtrusion();
            // Height is required. For example, height="2.5" gives 2.5 under the invariant format.
            objExtrusion.Height = ToDouble(ReadXmlAttribute(CONST_S_ATTR_DRAWING_EXTRUSION_HEIGHT, true, objReader), 0.0d);

            if (!objReader.IsEmptyElement)
            {
                while (objReader.Read())
                {
                    if ((objReader.NodeType == XmlNodeType.EndElement) && (objReader.Name.Equals(CONST_S_NODE_DRAWING_EXTRUSION, StringComparison.CurrentCultureIgnoreCase)))
                    {
                        break;
                    }

                    switch (objReader.Name.ToLower())
                    {
                        case CONST_S_NODE_DRAWING_PLAN:
                            {
                                // An extrusion may hold only one plan; a second throws.
                                if (objExtrusion.Plan == null)
                                {
                                    objExtrusion.Plan = ReadDrawingPlan(objReader);
                                }
                                else
                                {
                                    throw new Exception("Unexpected element: '" + objReader.Name + "'");
                                }
                                break;
                            }
                    }
                }
            }

            return objExtrusion;
        }

        private static void WriteDrawingExtrusion(PELRIMEXExtrusion objExtrusion, XmlWriter objWriter)
        {
            objWriter.WriteStartElement(CONST_S_NODE_DRAWING_EXTRUSION);
            WriteXmlAttribute(CONST_S_ATTR_DRAWING_EXTRUSION_HEIGHT, ToString(objExtrusion.Height), true, objWriter, CONST_S_NODE_DRAWING_EXTRUSION);
            // The plan is written unconditionally. A null Plan throws in WriteDrawingPlan when it
            // reads P1.
            WriteDrawingPlan(objExtrusion.Plan, objWriter);
            objWriter.WriteEndElement();
        }

        /// <summary>
        /// Shared by polygons, arcs, plans and control points. The id comes back through ref so
        /// that arcs and plans can tell their points apart.
        /// </summary>
        private static PELRIMEXPoint ReadDrawingPoint(ref string sId, XmlReader objReader)
        {
            // GetAttribute must run before ReadString, which moves the reader past the start tag.
            // After ReadString the id would no longer be reachable.
            sId = objReader.GetAttribute(CONST_S_ATTR_DRAWING_POINT_ID);
 
            // Exactly three coordinates are required. For example, 1.5,0,2 gives the point (1.5,
            // 0, 2), while two or four values throw.
            PELRIMEXPoint objPELRIMEXPoint = new PELRIMEXPoint(ToDoubleArray(objReader.ReadString(), 3, false, 0.0d));
            return objPELRIMEXPoint;
        }

        private static void WriteDrawingPoint(PELRIMEXPoint objPoint, string sId, XmlWriter objWriter)
        {
            objWriter.WriteStartElement(CONST_S_NODE_DRAWING_POINT);
            // A null id is simply left out, since it is optional.
            WriteXmlAttribute(CONST_S_ATTR_DRAWING_POINT_ID, sId, false, objWriter, CONST_S_NODE_DRAWING_POINT);
            // Coordinates come from objPoint.ToArray() and are joined with commas. The reader
            // accepts only three entries, so ToArray must give three values for the file to read
            // back.
            objWriter.WriteString(ToString(objPoint.ToArray()));
            objWriter.WriteEndElement();
        }

        /// <summary>
        /// A plan takes points p1, p2 and p3, each at most once. Any other or missing id throws. A
        /// point that never appears stays unset.
        /// </summary>
        private static PELRIMEXPlan ReadDrawingPlan(XmlReader objReader)
        {
            PELRIMEXPlan objPlan = new PELRIMEXPlan();
            string sId = null;
            PELRIMEXPoint objP1 = null;
            PELRIMEXPoint objP2 = null;
            PELRIMEXPoint objP3 = null;

            if (!objReader.IsEmptyElement)
            {
                while (objReader.Read())
                {
                    if ((objReader.NodeType == XmlNodeType.EndElement) && (objReader.Name.Equals(CONST_S_NODE_DRAWING_PLAN, StringComparison.CurrentCultureIgnoreCase)))
                    {
                        break;
                    }

                    switch (objReader.Name.ToLower())
                    {
                        case CONST_S_NODE_DRAWING_POINT:
                            {
                                // The id decides the slot through exact, case-sensitive matches
                                // against p1, p2 and p3, in that order.
                                PELRIMEXPoint objPoint = ReadDrawingPoint(ref sId, objReader);
                                if ((sId != null) && (sId.Equals(CONST_S_ATTR_DRAWING_PLAN_P1)))
                                {
                                    if (objP1 != null)
                                    {
                                        throw new Exception("Base point 1 already set for plan '" + objPlan.ToString() + "'");
                                    }
                                    objPlan.P1 = objP1 = objPoint;
                                }
                                else if ((sId != null) && (sId.Equals(CONST_S_ATTR_DRAWING_PLAN_P2)))
                                {
                                    if (objP2 != null)
                                    {
                                        throw new Exception("Base point 2 already set for plan '" + objPlan.ToString() + "'");
                                    }
                                    objPlan.P2 = objP2 = objPoint;
                                }
                                else if ((sId != null) && (sId.Equals(CONST_S_ATTR_DRAWING_PLAN_P3)))
                                {
                                    if (objP3 != null)
                                    {
                                        throw new Exception("Base point 3 already set for plan '" + objPlan.ToString() + "'");
                                    }
                                    objPlan.P3 = objP3 = objPoint;
                                }
                                else
                                {
                                    throw new Exception("Invalid point identifier '" + sId + "' for plan '" + objPlan.ToString() + "'");
                                }
                                break;
                            }
                    }
                }
            }

            return objPlan;
        }

        private static void WriteDrawingPlan(PELRIMEXPlan objPlan, XmlWriter objWriter)
        {
            objWriter.WriteStartElement(CONST_S_NODE_DRAWING_PLAN);
            // All three points are written with the ids p1 to p3. A null point throws in
            // WriteDrawingPoint.
            WriteDrawingPoint(objPlan.P1, CONST_S_ATTR_DRAWING_PLAN_P1, objWriter);
            WriteDrawingPoint(objPlan.P2, CONST_S_ATTR_DRAWING_PLAN_P2, objWriter);
            WriteDrawingPoint(objPlan.P3, CONST_S_ATTR_DRAWING_PLAN_P3, objWriter);
            objWriter.WriteEndElement();
        }

        #endregion Drawing Write & Read

        #region GUI Write & Read

        private static PELRIMEXLineStyle ReadLineStyle(XmlReader objReader)
        {
            PELRIMEXLineStyle obj = new PELRIMEXLineStyle();
            // A missing type becomes an empty string, and Enum.Parse throws. A linestyle without
            // type therefore stops the whole read.
            obj.Type = (PELRIMEXLineStyleType)Enum.Parse(typeof(PELRIMEXLineStyleType), ReadXmlAttribute(CONST_S_ATTR_LINESTYLE_TYPE, true, objReader));
            // Width falls back to DefaultWidth only when the attribute is absent. An empty value
            // throws in int.Parse.
            obj.Width = ToInt(ReadXmlAttribute(CONST_S_ATTR_LINESTYLE_WIDTH, false, objReader), PELRIMEXLineStyle.DefaultWidth);
            
            // The color must have exactly as many comma separated integers as Color has slots, or
            // be absent. When absent every slot gets 0.
            var arrColor = ToIntArray(ReadXmlAttribute(CONST_S_ATTR_LINESTYLE_COLOR, false, objReader), obj.Color.Length, false, 0);
            // CopyTo fills the existing Color array in place, so the length created by the
            // constructor decides how many values are needed.
            arrColor.CopyTo(obj.Color, 0);

            if (!objReader.IsEmptyElement)
            {
                while (objReader.Read())
                {
                    if ((objReader.NodeType == XmlNodeType.EndElement) && (objReader.Name.Equals(CONST_S_NODE_LINESTYLE, StringComparison.CurrentCultureIgnoreCase)))
                    {
                        break;
                    }

                    switch (objReader.Name.ToLower())
                    {
                    }
                }
            }

            return obj;
        }

        private static void WriteLineStyle(PELRIMEXLineStyle objLine, XmlWriter objWriter)
        {
            objWriter.WriteStartElement(CONST_S_NODE_LINESTYLE);
            // Type is written as optional but read as required. Since enum ToString never returns
            // null, the attribute is always present in written files.
            WriteXmlAttribute(CONST_S_ATTR_LINESTYLE_TYPE, objLine.Type.ToString(), false, objWriter, CONST_S_NODE_LINESTYLE);
            WriteXmlAttribute(CONST_S_ATTR_LINESTYLE_COLOR, ToString(objLine.Color), false, objWriter, CONST_S_NODE_LINESTYLE);
            WriteXmlAttribute(CONST_S_ATTR_LINESTYLE_WIDTH, ToString(objLine.Width), false, objWriter, CONST_S_NODE_LINESTYLE);
            objWriter.WriteEndElement();
        }

        #endregion GUI Write & Read

        #region Util

        /// <summary>
        /// Returns the attribute value, or null when an optional attribute is missing. A missing
        /// required attribute is logged and turned into string.Empty rather than thrown, so later
        /// parsing meets an empty string.
        /// </summary>
        private static string ReadXmlAttribute(string sName, bool bRequired, XmlReader objReader)
        {
            // Throwing and catching inside this method turns a missing required attribute into a
            // log entry and an empty return value. Callers therefore never see this exception.
            try
            {
                string sValue = objReader.GetAttribute(sName);
                if (sValue == null)
                {
                    if (bRequired)
                    {
                        // At this point Name is the element whose attributes are being read, which
                        // gives the logged message its context.
                        throw new Exception("Required attribute '" + sName + "' not specified in element '" + objReader.Name + "'");

                    }
                }

                return sValue;
            }
            catch (Exception err)
            {
                ServiceLoggerAncestor.TryLogError(err);
                return string.Empty;
            }
        }
            
        /// <summary>
        /// Null optional values are left out. A null required value throws, naming the element for
        /// the message.
        /// </summary>
        private static void WriteXmlAttribute(string sName, string sValue, bool bRequired, XmlWriter objWriter, string sParentTag)
        {
            // An empty string is still written as an empty attribute. Only null counts as a
            // missing value.
            if (sValue != null)
            {
                objWriter.WriteAttributeString(sName, sValue);
            }
            else
            {
                if (bRequired)
                {
                    throw new Exception("Required value for attribute '" + sName + "' not specified (value is null). Tag owner: " + sParentTag);
                }
            }
        }

        private static bool ToBoolean(string sValue, bool bDefault)
        {
            if (sValue != null)
            {
                // bool.Parse accepts only True or False, ignoring case and surrounding white
                // space.
                return bool.Parse(sValue);
            }

            return bDefault;
        }

        /// <summary>
        /// Only null selects the default. int.Parse with the invariant format accepts a sign and
        /// surrounding white space, so " -3 " gives -3, while "3.0" or "" throws.
        /// </summary>
        private static int ToInt(string sValue, int iDefault)
        {
            if (sValue != null)
            {
                return int.Parse(sValue, G_OBJ_NUMBER_FORMAT);
            }

            return iDefault;
        }

        /// <summary>
        /// double.Parse uses Float plus AllowThousands here, and the invariant group separator is a
        /// comma. For example, 1,5 in a single attribute parses as 15, not 1.5.
        /// </summary>
        private static double ToDouble(string sValue, double dDefault)
        {
            if (sValue != null)
            {
                return double.Parse(sValue, G_OBJ_NUMBER_FORMAT);
            }

            return dDefault;
        }

        /// <summary>
        /// Same null-only default as ToInt. long.Parse also accepts values beyond the int range,
        /// such as file sizes above 2147483647.
        /// </summary>
        private static long ToLong(string sValue, long dDefault)
        {
            if (sValue != null)
            {
                return long.Parse(sValue, G_OBJ_NUMBER_FORMAT);
            }

            return dDefault;
        }

        /// <summary>
        /// A negative expected length takes however many values are present. With bFlexible the
        /// result has exactly the expected length, padded with the default or cut short. A null
        /// string counts as zero values.
        /// </summary>
        private static int[] ToIntArray(string sValue, int iExpectedLength, bool bFlexible, int iDefault)
        {
            // Worked example: 7,8,9,10 with an expected length of 3 and bFlexible set keeps 7, 8
            // and 9 and drops 10. The string 255,0,0 with expected length 3 gives [255, 0, 0].
            string[] arrs = (sValue != null) ? sValue.Split(CONST_C_ARRAY_SEPARATOR) : null;
            int iActualLength = (sValue == null) ? 0 : arrs.Length;
            if (iExpectedLength < 0)
            {
                iExpectedLength = iActualLength;
            }
            else
            {
                // Without bFlexible the count must match exactly. For example "1,2" with an
                // expected length of 3 throws.
                if ((iExpectedLength != iActualLength) && (!bFlexible))
                {
                    throw new Exception("Wrong array size: " + iActualLength + " while expecting " + iExpectedLength);
                }
            }

            // The loop runs over the expected length. Extra tokens are dropped, and any position
            // past the last token takes iDefault.
            int[] numbers = new int[iExpectedLength];
            for (int i = 0; i < iExpectedLength; i++)
            {
                numbers[i] = (i < iActualLength) ? ToInt(arrs[i], iDefault) : iDefault;
            }

            return numbers;
        }

        /// <summary>
        /// Same rules as ToIntArray, but producing doubles. It is used for points (three values,
        /// strict), transformations (Transform.Length values, strict) and knots (any count).
        /// </summary>
        private static double[] ToDoubleArray(string sValue, int iExpectedLength, bool bFlexible, double dDefault)
        {
            string[] arrs = (sValue != null) ? sValue.Split(CONST_C_ARRAY_SEPARATOR) : null;
            // For example "1,2" with an expected length of 3 and bFlexible set gives [1, 2,
            // dDefault]. An empty string splits into one empty token, which then fails to parse.
            int iActualLength = (sValue == null) ? 0 : arrs.Length;
            if (iExpectedLength < 0)
            {
                iExpectedLength = iActualLength;
            }
            else
            {
                if ((iExpectedLength != iActualLength) && (!bFlexible))
                {
                    throw new Exception("Wrong array size: " + iActualLength + " while expecting " + iExpectedLength);
                }
            }

            double[] numbers = new double[iExpectedLength];
            for (int i = 0; i < iExpectedLength; i++)
            {
                numbers[i] = (i < iActualLength) ? ToDouble(arrs[i], dDefault) : dDefault;
            }

            return numbers;
        }

        /// <summary>
        /// Splits on semicolons without removing empty entries. For example, a;;b gives three
        /// tokens with an empty middle one.
        /// </summary>
        private static string[] ToTokens(string sValue)
        {
            return sValue.Split(CONST_C_TOKEN_SEPARATOR);
        }

        private static string ToString(bool bValue)
        {
            // bool ignores the format provider, so this gives True or False, which ToBoolean reads
            // back.
            return bValue.ToString(G_OBJ_NUMBER_FORMAT);
        }

        private static string ToString(int iValue)
        {
            return iValue.ToString(G_OBJ_NUMBER_FORMAT);
        }

        private static string ToString(double dValue)
        {
            return dValue.ToString(G_OBJ_NUMBER_FORMAT);
        }
        
        private static string ToString(long dValue)
        {
            return dValue.ToString(G_OBJ_NUMBER_FORMAT);
        }

        /// <summary>
        /// A non-null empty array makes iLastIndex -1, so the last access throws. A null array
        /// gives an empty string.
        /// </summary>
        private static string ToString(int[] arrValue)
        {
            string sValue = "";
            if (arrValue != null)
            {
                int iLastIndex = arrValue.Length - 1;
                for (int i = 0; i < iLastIndex; i++)
                {
                    sValue += ToString(arrValue[i]) + CONST_C_ARRAY_SEPARATOR;
                }
                sValue += ToString(arrValue[iLastIndex]);
            }

            return sValue;
        }

        /// <summary>
        /// This overload checks Length, so an empty array gives an empty string. For example, [1,
        /// 2.5] gives 1,2.5.
        /// </summary>
        private static string ToString(double[] arrValue)
        {
            string sValue = "";
            if ((arrValue != null) && (arrValue.Length > 0))
            {
                int iLastIndex = arrValue.Length - 1;
                for (int i = 0; i < iLastIndex; i++)
                {
                    sValue += ToString(arrValue[i]) + CONST_C_ARRAY_SEPARATOR;
                }
                sValue += ToString(arrValue[iLastIndex]);
            }

            return sValue;
        }

        /// <summary>
        /// Joins the tokens with semicolons, the inverse of ToTokens for tokens that contain no
        /// semicolon. For example, ["a", "b"] gives a;b.
        /// </summary>
        private static string ToString(string[] arrValue)
        {
            string sValue = "";
            if (arrValue != null)
            {
                int iLastIndex = arrValue.Length - 1;
                for (int i = 0; i < iLastIndex; i++)
                {
                    sValue += arrValue[i] + CONST_C_TOKEN_SEPARATOR;
                }
                sValue += arrValue[iLastIndex];
            }

            return sValue;
        }

        /// <summary>
        /// ParseExact with the invariant culture needs all fourteen digits. For example,
        /// 20240105143000 parses, while 202401051430, which has no seconds, throws.
        /// </summary>
        private static DateTime ToDate(string sValue)
        {
            return DateTime.ParseExact(sValue, CONST_S_DATETIME_FORMAT, CultureInfo.InvariantCulture );
        }

        /// <summary>
        /// The time is changed to UTC before formatting. Reading it back with ToDate gives
        /// DateTimeKind.Unspecified, so the value is UTC by convention only.
        /// </summary>
        private static string ToString(DateTime dtValue)
        {
            return dtValue.ToUniversalTime().ToString(CONST_S_DATETIME_FORMAT);
        }

        #endregion Util

        #region IProjectManager

        /// <summary>
        /// Cache of loaded projects keyed by file path, compared ignoring case. Different spellings
        /// of the same path still miss.
        /// </summary>
        private Dictionary<string, IProject> _mapProjectByFilepath = new Dictionary<string, IProject>(StringComparer.InvariantCultureIgnoreCase);

        /// <summary>
        /// The lock is static, so one lock is shared by every parser instance, even though each
        /// instance has its own dictionary.
        /// </summary>
        private static object _objLocker = new object();

        /// <summary>
        /// Gets an <see cref="IProject" /> from a stream.
        /// </summary>
        /// <param name="objStream">Stream to read</param>
        /// <returns>
        /// The <see cref="IProject" /> read from the given stream, or null in case of error.
        /// </returns>
        /// <remarks>
        /// We cannot store the loaded project into cache because we have no key to the stream.
        /// </remarks>
        public IProject GetProject(Stream objStream)
        {
            try
            {
                // A stream has no key, so the result is never cached.
                var objProject = PELRIMEXParser.Read(objStream);
                // LoadItemDetails runs before the return so the caller gets author and library
                // names. An exception inside it is logged here and makes the whole call return
                // null.
                LoadItemDetails(objProject);
                return objProject;
            }
            catch (Exception err)
            {
                ServiceLoggerAncestor.TryLogMessage("*** ERROR trying to get an PELRIMEXProject from the stream argument. See details below.");
                ServiceLoggerAncestor.TryLogError(err);
                return null;
            }
        }

        /// <summary>
        /// Gets an <see cref="IProject" /> from a file.
        /// </summary>
        /// <param name="sFilePath">Filepath of the file that contains the stream to read</param>
        /// <returns>
        /// The <see cref="IProject" /> read from the given file, or null in case of error.
        /// </returns>
        public IProject GetProject(string sFilePath)
        {
            // The check and the read are done without the lock; only the insert is locked, so two
            // callers may each load the same file.
            if (_mapProjectByFilepath.ContainsKey(sFilePath))
            {
                // Keys are compared ignoring case. For example, Project.pelrimex and
                // project.pelrimex in the same folder share one cache entry.
                return _mapProjectByFilepath[sFilePath];
            }
            else
            {
                try
                {
                    // A failed read is not cached, so the next call for the same path tries the
                    // file again.
                    var objProject = PELRIMEXParser.Read(sFilePath);
                    LoadItemDetails(objProject);
                    lock (_objLocker)
                    {
                        // The indexer assignment replaces any existing entry. A second load of the
                        // same path therefore overwrites the first one without error.
                        _mapProjectByFilepath[sFilePath] = objProject;
                    }
                    return objProject;
                }
                catch (Exception err)
                {
                    ServiceLoggerAncestor.TryLogMessage(string.Format("*** ERROR trying to get an PELRIMEXProject from the file {0}. See details below.", sFilePath));
                    ServiceLoggerAncestor.TryLogError(err);
                    return null;
                }
            }
        }


        /// <summary>
        /// Save an <see cref="IProject" /> into a stream.
        /// </summary>
        /// <param name="objProject">Project to save</param>
        /// <param name="objStream">Stream to write into</param>
        /// <param name="sName">Name of the project</param>
        /// <param name="sNumber">Number of the project</param>
        /// <param name="sDescription">Description of the project</param>
        public void SaveProject(IProject objProject, Stream objStream, string sNumber, string sName, string sDescription)
        {
            // A project that is not a PELRIMEXProject makes the cast give null, and the next line
            // then throws.
            var objPELRIMEXProject = objProject as PELRIMEXProject;
            // The three values are set on the caller's project object itself before writing, so
            // the object keeps them after the call.
            objPELRIMEXProject.Number = sNumber;
            objPELRIMEXProject.Name = sName;
            objPELRIMEXProject.Description = sDescription;
            PELRIMEXParser.Write(objPELRIMEXProject, objStream);
        }

        /// <summary>
        /// Save an <see cref="IProject" /> into a file.
        /// </summary>
        /// <param name="objProject">Project to save</param>
        /// <param name="sFilePath">Filepath of the file to write the stream into</param>
        /// <param name="sName">Name of the project</param>
        /// <param name="sNumber">Number of the project</param>
        /// <param name="sDescription">Description of the project</param>
        public void SaveProject(IProject objProject, string sFilePath, string sNumber, string sName, string sDescription)
        {
            var objPELRIMEXProject = objProject as PELRIMEXProject;
            objPELRIMEXProject.Number = sNumber;
            objPELRIMEXProject.Name = sName;
            objPELRIMEXProject.Description = sDescription;
            // The cache is updated before the file is written, so a failed write still leaves this
            // instance in the cache.
            lock (_objLocker)
            {
                _mapProjectByFilepath[sFilePath] = objProject;
            }
            PELRIMEXParser.Write(objPELRIMEXProject, sFilePath);
        }

        /// <summary>
        /// Refreshes cache.
        /// </summary>
        public void Refresh()
        {
            // Replaces the dictionary instead of clearing it, so a reader already holding the old
            // map is not affected.
            _mapProjectByFilepath = new Dictionary<string, IProject>(StringComparer.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Loads name of libraries and authors.
        /// </summary>
        private void LoadItemDetails(PELRIMEXProject objProject)
        {
            // Read returns null when the file has no project element. In that case GetProject gets
            // null back without any lookups being made.
            if (objProject == null)
            {
                return;
            }

            IEnumerable<PELRIMEXProduct> lstProducts = objProject.GetProducts();
            foreach (PELRIMEXProduct objProduct in lstProducts)
            {
                // load author
                var objAuthor = objProduct.Author;
                // Author and Library are used without a null check, so each product must provide
                // them. A name is looked up only when it is empty, so a name that is already
                // present is kept.
                if (string.IsNullOrEmpty(objAuthor.Name))
                {
                    objAuthor.Name = AuthorServices.FindAuthorName(objProduct.AuthorNumber);
                }

                // load library
                var objLibrary = objProduct.Library;
                if (string.IsNullOrEmpty(objLibrary.Name))
                {
                    // Library names are looked up by author and library number together.
                    objLibrary.Name = LibraryServices.FindLibraryName(objProduct.AuthorNumber, objProduct.LibraryNumber);
                }
            }
        }

        #endregion IProjectManager
    }
}
