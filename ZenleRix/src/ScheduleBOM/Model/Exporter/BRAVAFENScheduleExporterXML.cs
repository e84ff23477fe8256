/*
 * Writes a schedule as an XML document: an XML declaration, a comment with the creation time, then
 * an entities element holding one entity per top-level item, each with its own fields and a
 * components list of its children. The constructor groups the schedule by parent GUID before
 * anything is written. Export writes the header and date and formats every item through the passed
 * formatter, XMLFormat by default. It then wraps the result with the version, the escaped drawing
 * path and the item count. Field values are looked up by the names in _lstColumns, whose order has
 * to match the numbered placeholders of the field templates.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Text;
using PELRIMEX.Common.Interface.Classes;

namespace ZenleRix.ScheduleBOM.Model.Exporter
{
    public class BRAVAFENScheduleExporterXML : OFCScheduleExporterFile, IEXPORTABLE<OFCScheduleItem>
    {
        /// <summary>
        /// Written as the version attribute of the entities element.
        /// </summary>
        private const string _sVersion = "3";

        /// <summary>
        /// Constructs BRAVAFENScheduleExporterXML with given prepared (filled-in) BRAVAFENSchedule
        /// </summary>
        /// <param name="objSchedule">filled-in BRAVAFENSchedule</param>
        public BRAVAFENScheduleExporterXML(OFCSchedule objSchedule)
        {
            // Position matters: GetInfoData reads index 0 into {0} and so on up to index 11 into
            // {11}, so reordering this list swaps the contents of the XML elements. Each item's
            // FieldsAndValues is indexed with every name here during export.
            _lstColumns = new List<string>()
                              {
                                  "Class",
                                  "Group",
                                  "Part number",
                                  "Description",
                                  "Finishes",
                                  "GUID",
                                  "Parent GUID",
                                  "XData",
                                  "State",
                                  "Qt.Factor",
                                  "Author_Library",
                                  "Typical"
                              };

            Schedule = objSchedule;
            // Done once here, so items are already grouped when Export reads Schedule.Items and
            // their ChildItems.
            Schedule.GroupByParentGUID();

        }

        public List<string> Columns
        {
            get { return _lstColumns; }
        }

        public virtual bool CanExport()
        {
            return true;
        }


        /// <summary>
        /// Export data to XML
        /// </summary>
        /// <param name="sFullPath">path to the file to export</param>
        public string Export(string sFullPath)
        {
            // XMLFormat becomes the per-item formatter, so each top-level item yields one entity
            // block.
            return Export(XMLFormat, sFullPath);
        }

        public string Filter
        {
            get { return "XML Files|*.xml"; }
        }

        public bool AutoSave
        {
            get { return false;}
        }

        /// <summary>
        /// Builds a string with all values for export
        /// </summary>
        /// <param name="exportFormatter">Representation of each line</param>
        /// <param name="sFullPath">path to the file to export</param>
        /// <returns></returns>
        public string Export(CustomFormatter<OFCScheduleItem> exportFormatter, String sFullPath)
        {
            if(exportFormatter == null)
            {
                throw new ArgumentNullException("exportFormat");
            }
            // Any failure while building, such as a missing column key, is passed on to the
            // caller.
            string sData;
            try
            {
                StringBuilder pedido = new StringBuilder();
                WriteHeader(ref pedido);
                WriteDate(ref pedido);

                StringBuilder entities = new StringBuilder();

                // Only top-level Items are visited; child items are written inside their parent's
                // components element by XMLFormat.
                foreach (OFCScheduleItem item in Schedule.Items)
                {
                    entities.AppendLine(exportFormatter(item, sFullPath));
                }
                // Example: two items exported to a path containing "&" give an entities tag with
                // version="3", the path with "&amp;" as drawing, and count="2", followed by the
                // two entity blocks and the closing tag.
                pedido.AppendLine(string.Format(_sEntities, _sVersion, Esc(sFullPath), Schedule.Items.Count, entities.ToString()));
                sData = pedido.ToString();
            }
            catch (Exception)
            {
                throw;
            }
            return sData;
        }

        /// <summary>
        /// Values are escaped before they are put into elements, so text holding characters like
        /// "&lt;" or "&amp;" stays valid XML.
        /// </summary>
        private const string _sHeader = "<?xml version=\"1.0\" encoding=\"UTF-8\" ?>";
        /// <summary>
        /// {0} receives the time text from WriteDate; the trailing newline plus AppendLine leaves
        /// an empty line after the comment.
        /// </summary>
        private const string _sInfo = "<!-- Created on {0} by PelreNor (http://www.desksoftware.example/) -->\n";
        /// <summary>
        /// {0} is the child count and {1} the already formatted component blocks, each ending in a
        /// newline.
        /// </summary>
        private const string _sComponents = "\t\t<components count=\"{0}\">\n{1}\t\t</components>\n";
        private const string _sComponent = "\t\t\t<component>\n{0}\t\t\t</component>";
        private const string _sEntity = "\t<entity>\n{0}\t</entity>";
        private const string _sEntities = "<entities version=\"{0}\" drawing=\"{1}\" count=\"{2}\">\n{3}</entities>";

        /// <summary>
        /// Fields of a top-level entity at two tabs; {0} to {11} come from the columns in list
        /// order and {12} takes TypicalId directly.
        /// </summary>
        private const string _sEntityData = 
            "\t\t<Class>{0}</Class>\n" + 
            "\t\t<Group>{1}</Group>\n" +
            "\t\t<Part_number>{2}</Part_number>\n" + 
            "\t\t<Description>{3}</Description>\n" + 
            "\t\t<Finishes>{4}</Finishes>\n" + 
            "\t\t<GUID>{5}</GUID>\n" + 
            "\t\t<Parent_GUID>{6}</Parent_GUID>\n" + 
            "\t\t<XData>{7}</XData>\n" + 
            "\t\t<State>{8}</State>\n" + 
            "\t\t<Qt.Factor>{9}</Qt.Factor>\n" + 
            "\t\t<Author_Library>{10}</Author_Library>\n" + 
            "\t\t<Typical>{11}</Typical>\n" +
            "\t\t<Typical_ID>{12}</Typical_ID>\n";

        /// <summary>
        /// The same fields at four tabs, used for children so they nest inside a component element.
        /// </summary>
        private const string _sEntityData2 =
            "\t\t\t\t<Class>{0}</Class>\n" + 
            "\t\t\t\t<Group>{1}</Group>\n" +
            "\t\t\t\t<Part_number>{2}</Part_number>\n" + 
            "\t\t\t\t<Description>{3}</Description>\n" + 
            "\t\t\t\t<Finishes>{4}</Finishes>\n" + 
            "\t\t\t\t<GUID>{5}</GUID>\n" + 
            "\t\t\t\t<Parent_GUID>{6}</Parent_GUID>\n" + 
            "\t\t\t\t<XData>{7}</XData>\n" + 
            "\t\t\t\t<State>{8}</State>\n" + 
            "\t\t\t\t<Qt.Factor>{9}</Qt.Factor>\n" + 
            "\t\t\t\t<Author_Library>{10}</Author_Library>\n" + 
            "\t\t\t\t<Typical>{11}</Typical>\n" +
            "\t\t\t\t<Typical_ID>{12}</Typical_ID>\n";

        private const string _sComponentData = 
            "\t\t<Class>{0}</Class>\n" + 
            "\t\t<Group>{1}</Group>\n" +
            "\t\t<Part_number>{2}</Part_number>\n" + 
            "\t\t<Description>{3}</Description>\n" + 
            "\t\t<Finishes>{4}</Finishes>\n" + 
            "\t\t<GUID>{5}</GUID>\n" + 
            "\t\t<Parent_GUID>{6}</Parent_GUID>\n" + 
            "\t\t<XData>{7}</XData>\n" + 
            "\t\t<State>{8}</State>\n" + 
            "\t\t<Qt.Factor>{9}</Qt.Factor>\n" + 
            "\t\t<Author_Library>{10}</Author_Library>\n" + 
            "\t\t<Typical>{11}</Typical>\n" +
            "\t\t<Typical_ID>{12}</Typical_ID>\n";

        private List<string> _lstColumns;

        /// <summary>
        /// Null becomes an empty element; otherwise the ToString() text has &lt;, &gt;, &amp;, "
        /// and ' replaced by entity references, so "A&amp;B" becomes "A&amp;amp;B".
        /// </summary>
        private static string Esc(object value)
        {
            return value == null ? string.Empty : SecurityElement.Escape(value.ToString());
        }

        /// Defines the format for record an item 
        private string XMLFormat(OFCScheduleItem objItem, String sFullPath)
        {
            string sInfo = string.Empty;

            // The parent's own fields come first, then its child list.
            sInfo = GetInfoData(objItem, false);

            string sComponent = string.Empty;
            StringBuilder stbComponents = new StringBuilder();
            foreach(OFCScheduleItem objChild in objItem.ChildItems)
            {
                // Each child is wrapped in a component element using the deeper-indented field
                // template.
                stbComponents.AppendLine(string.Format(_sComponent, GetInfoData(objChild, true)));
            }
            // An item without children still gets a components element with count="0" and an empty
            // body.
            sComponent = string.Format(_sComponents, objItem.ChildItems.Count, stbComponents.ToString());

            return string.Format(_sEntity, sInfo + sComponent);
        }

        // Infomation of data
        private string GetInfoData(OFCScheduleItem objItem, Boolean Components)
        {
            // Both branches read the same twelve columns and TypicalId; only the template, and so
            // the indentation, differs.
            if (!Components)
            {
                return string.Format(_sEntityData, Esc(objItem.FieldsAndValues[_lstColumns[0]]),
                                     Esc(objItem.FieldsAndValues[_lstColumns[1]]),
                                     Esc(objItem.FieldsAndValues[_lstColumns[2]]),
                                     Esc(objItem.FieldsAndValues[_lstColumns[3]]),
                                     Esc(objItem.FieldsAndValues[_lstColumns[4]]),
                                     Esc(objItem.FieldsAndValues[_lstColumns[5]]),
                                     Esc(objItem.FieldsAndValues[_lstColumns[6]]),
                                     Esc(objItem.FieldsAndValues[_lstColumns[7]]),
                                     Esc(objItem.FieldsAndValues[_lstColumns[8]]),
                                     Esc(objItem.FieldsAndValues[_lstColumns[9]]),
                                     Esc(objItem.FieldsAndValues[_lstColumns[10]]),
                                     Esc(objItem.FieldsAndValues[_lstColumns[11]]),
                                     objItem.TypicalId);
            }
            return string.Format(_sEntityData2, Esc(objItem.FieldsAndValues[_lstColumns[0]]),
                Esc(objItem.FieldsAndValues[_lstColumns[1]]),
                Esc(objItem.FieldsAndValues[_lstColumns[2]]),
                Esc(objItem.FieldsAndValues[_lstColumns[3]]),
                Esc(objItem.FieldsAndValues[_lstColumns[4]]),
                Esc(objItem.FieldsAndValues[_lstColumns[5]]),
                Esc(objItem.FieldsAndValues[_lstColumns[6]]),
                Esc(objItem.FieldsAndValues[_lstColumns[7]]),
                Esc(objItem.FieldsAndValues[_lstColumns[8]]),
                Esc(objItem.FieldsAndValues[_lstColumns[9]]),
                Esc(objItem.FieldsAndValues[_lstColumns[10]]),
                Esc(objItem.FieldsAndValues[_lstColumns[11]]),
                objItem.TypicalId);
        }

        /// Creates the Header
        private void WriteHeader(ref StringBuilder data)
        {
            data.AppendLine(_sHeader);

        }

        /// Creates Date
        private void WriteDate(ref StringBuilder data)
        {
            // Local time of the machine running the export.
            DateTime DateValue = DateTime.Now;

            // Day and month abbreviations come from the current culture; the day has no leading
            // zero, while hours, minutes and seconds always have two digits.
            string Format = "ddd MMM d HH:mm:ss yyyy";
            string convertdate = DateValue.ToString(Format);

            data.AppendLine(string.Format(_sInfo, convertdate));
        }
    }
}
