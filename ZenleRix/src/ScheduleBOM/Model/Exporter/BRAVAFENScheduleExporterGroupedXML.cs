/*
 * Builds a grouped XML bill of materials. The schedule is grouped by parent GUID at construction,
 * and Export writes the XML declaration, a creation comment and a typicals element whose content
 * comes from XMLFormat. XMLFormat first runs MontStructure, which turns every top-level item and
 * its children into ExportItemGXML trees and files them under ExportTypicalGXML entries keyed by
 * typical id or GUID. Typicals with identical content are then merged into one entry with a raised
 * quantity. Each merged typical is written with its entities and one level of components, and keys
 * built from library, part number, group, finishes and component counts decide duplicates at every
 * level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using Autodesk.AutoCAD.ApplicationServices;
using ApplicationServices = Autodesk.AutoCAD.ApplicationServices;
using PELRIMEX.Common.Interface.Classes;

namespace ZenleRix.ScheduleBOM.Model.Exporter
{
    public class BRAVAFENScheduleExporterGroupedXML : OFCScheduleExporterFile,
        PELRIMEX.Common.Interface.Classes.IEXPORTABLE<OFCScheduleItem>
    {
        #region Variables

        private const string _sVersion = "1";
        private const string _sPlatform = "2013";
        private const string _sHeader = "<?xml version=\"1.0\" encoding=\"UTF-8\" ?>";
        private const string _sInfo = "<!-- Created on {0} by PelreNor (http://www.vendor.example/) -->\n";
        private const string _sTypicals = "<typicals platform=\"{0}\" version=\"{1}\" drawing=\"{2}\" count=\"{3}\">\n{4}</typicals>";
        private const string _sTypical = "    <typical name=\"{0}\" id=\"{1}\" entities=\"{2}\" qtt=\"{3}\" desc=\"{4}\">\n{5}\t</typical>";
        private const string _sEntity = "\t    <entity>\n{0}\t    </entity>";
        private const string _sEntityData = "            <Quantity>{0}</Quantity>\n\t\t    <Class>{1}</Class>\n\t\t    <Group>{2}</Group>\n\t\t    <Part_number>{3}</Part_number>\n\t\t    <Description>{4}</Description>\n\t\t    <Finishes>{5}</Finishes>\n\t\t    <GUID>{6}</GUID>\n\t\t    <XData>{7}</XData>\n\t\t    <State>{8}</State>\n\t\t    <Qt.Factor>{9}</Qt.Factor>\n\t\t    <Library>{10}</Library>\n{11}";
        private const string _sComponents = "            <components count=\"{0}\">\n{1}            </components>";
        private const string _sComponent = "                <component>\n{0}                </component>";
        private const string _sComponentData = "                    <Quantity>{0}</Quantity>\n\t\t\t\t    <Class>{1}</Class>\n\t\t\t\t    <Group>{2}</Group>\n\t\t\t\t    <Part_number>{3}</Part_number>\n\t\t\t\t    <Description>{4}</Description>\n\t\t\t\t    <Finishes>{5}</Finishes>\n\t\t\t\t    <GUID>{6}</GUID>\n\t\t\t\t    <XData>{7}</XData>\n\t\t\t\t    <State>{8}</State>\n\t\t\t\t    <Qt.Factor>{9}</Qt.Factor>\n\t\t\t\t    <Library>{10}</Library>\n";

        private List<string> _lstColumns;
        /// <summary>
        /// _mapTypicals holds one entry per typical id or GUID key, and _mapGroupTypicals holds one
        /// entry per distinct content key; both compare keys case-insensitively, are filled by
        /// MontStructure and are kept on the instance.
        /// </summary>
        private Dictionary<string, ExportTypicalGXML> _mapTypicals;
        private Dictionary<string, ExportTypicalGXML> _mapGroupTypicals;

        #endregion

        #region Construtor

        public BRAVAFENScheduleExporterGroupedXML(OFCSchedule objSchedule)
        {
            // Indexed reads depend on this order: 0 Class, 1 Group, 2 Part number, 3 Description,
            // 4 Finishes, 5 GUID, 6 XData, 7 State, 8 Qt.Factor, 9 Library, 10 Typical; reordering
            // it changes what every lookup returns.
            _lstColumns = new List<string>() {"Class", "Group", "Part number", "Description", "Finishes", "GUID", "XData", "State", "Qt.Factor", "Library", "Typical"};
            _mapGroupTypicals = new Dictionary<string, ExportTypicalGXML>(StringComparer.InvariantCultureIgnoreCase);
            _mapTypicals = new Dictionary<string, ExportTypicalGXML>(StringComparer.InvariantCultureIgnoreCase);
            Schedule = objSchedule;
            // Grouping runs only here; this class does not regroup items added to the schedule
            // later.
            Schedule.GroupByParentGUID();
        }
        #endregion

        /// <summary>
        /// Returns the live list, so changes made through it alter every indexed lookup.
        /// </summary>
        public List<string> Columns
        {
            get { return _lstColumns; }
        }

        string GetTypicalPartialKey(OFCScheduleItem objItem)
        {
            // Joins the Typical column value and TypicalId with a hyphen, so "T1" and "42" give
            // "T1-42".
            return objItem.FieldsAndValues[_lstColumns[10]] + "-" + objItem.TypicalId;
        }

        private ExportItemGXML GetExporterItem(OFCScheduleItem objItem)
        {
            // Columns 0 to 8 are cast to string, so a value of another type throws
            // InvalidCastException; Library comes from LibraryNumber rather than the Library
            // column.
            ExportItemGXML item = new ExportItemGXML((string) objItem.FieldsAndValues[_lstColumns[0]], (string) objItem.FieldsAndValues[_lstColumns[1]],
                (string) objItem.FieldsAndValues[_lstColumns[2]], (string) objItem.FieldsAndValues[_lstColumns[3]], (string) objItem.FieldsAndValues[_lstColumns[4]],
                (string) objItem.FieldsAndValues[_lstColumns[5]], (string) objItem.FieldsAndValues[_lstColumns[6]], (string) objItem.FieldsAndValues[_lstColumns[7]],
                (string) objItem.FieldsAndValues[_lstColumns[8]], objItem.LibraryNumber);

            // Children are converted first and recursively, so each child's Key, which depends on
            // its own components, is complete when the parent stores it.
            foreach (var objChild in objItem.ChildItems)
            {
                item.AddComponent(GetExporterItem(objChild));
            }

            return item;
        }

        private string EscapeXML(string sOriginal)
        {
            // Null or empty text is returned as is, and string.Format later writes null as empty;
            // otherwise <, >, &, " and ' become entity references.
            if (string.IsNullOrEmpty(sOriginal))
            {
                return sOriginal;
            }
            return System.Security.SecurityElement.Escape(sOriginal);
        }

        /// <summary>
        /// Write the xml header
        /// </summary>
        /// <param name="data">The builder.</param>
        private void WriteHeader(ref StringBuilder data)
        {
            data.AppendLine(_sHeader);
        }

        private void WriteDate(ref StringBuilder data)
        {
            DateTime myDateTime = DateTime.Now;
            // Formatted with the current culture, so day and month names follow the user's locale;
            // HH is the 24-hour clock.
            string sqlFormattedDate = "ddd MMM d HH:mm:ss yyyy";
            string sCurrentDate = myDateTime.ToString(sqlFormattedDate);

            // _sInfo ends in \n and AppendLine adds another line end, leaving a blank line after
            // the comment.
            data.AppendLine(string.Format(_sInfo, sCurrentDate));
        }

        #region IEXPORTABLE(string) Implementation

        public virtual bool CanExport()
        {
            // This format has no required fields to check.
            return true;
        }

        public string Export(string sFullPath)
        {
            return this.Export(new CustomFormatter<OFCSchedule>(this.XMLFormat), sFullPath);
        }
 
        public string Filter
        {
            get { return "XML Files|*.xml"; }
        }

        public bool AutoSave
        {
            get { return false; }
        }
        #endregion

        /// <summary>
        /// Any failure while building the text is passed on to the caller.
        /// </summary>
        public string Export(CustomFormatter<OFCSchedule> exportFormatter, string sFullPath)
        {
            if (exportFormatter == null)
            {
                throw new ArgumentNullException("exportFormat");
            }

            try
            {
                StringBuilder exportData = new StringBuilder();
                WriteHeader(ref exportData);
                WriteDate(ref exportData);

                // The formatter runs before the count argument is read, so _mapGroupTypicals
                // already holds the merged typicals; sFullPath becomes the escaped drawing
                // attribute.
                string strings = exportFormatter(Schedule, sFullPath);
                exportData.AppendLine(string.Format(_sTypicals, EscapeXML(_sPlatform), EscapeXML(_sVersion), EscapeXML(sFullPath), _mapGroupTypicals.Count, strings));

                return exportData.ToString();
            }
            catch (Exception)
            {
                throw;
            }
        }

        void MontStructure(OFCSchedule objSchedule, string sFullPath)
        {
            // Only top-level Items are visited; child items reach the output through
            // GetExporterItem.
            foreach (OFCScheduleItem schItem in objSchedule.Items)
            {
                string sKey = schItem.TypicalId;
                // An item outside any typical but with children is keyed by its GUID column. An
                // item with neither keeps TypicalId as its key, so items with an empty id share
                // one entry, and a null id makes the dictionary lookup throw
                // ArgumentNullException.
                if (string.IsNullOrEmpty(sKey) && schItem.ChildItems.Count > 0)
                {
                    sKey = schItem.FieldsAndValues[_lstColumns[5]].ToString();
                }

                ExportTypicalGXML objTypical;
                if (_mapTypicals.ContainsKey(sKey))
                {
                    objTypical = _mapTypicals[sKey];
                }
                else
                {
                    //Se não é um tipico, cria um tipico pra cada item top level
                    if (string.IsNullOrEmpty(schItem.TypicalId) && schItem.ChildItems.Count > 0)
                    {
                        string name = schItem.FieldsAndValues[_lstColumns[2]].ToString();
                        string id = sKey;
                        string desc = schItem.FieldsAndValues[_lstColumns[3]].ToString();
                        objTypical = new ExportTypicalGXML(name, id, desc);
                    }
                    else //Se é tipico traz descrição como padrão
                    {
                        string sTypicalDescription = string.Empty;
                        // Items with a typical id, and childless items without one, take their
                        // name from the Typical column and their description from the service's
                        // out value.
                        OFCSchedulePELRIMEXServices.DoGetTypicalDescription(schItem.TypicalNumber, schItem.TypicalAuthor,
                            schItem.TypicalLibrary, out sTypicalDescription);

                        objTypical = new ExportTypicalGXML(schItem.FieldsAndValues[_lstColumns[10]].ToString(), schItem.TypicalId, sTypicalDescription);
                    }
                    // Registering the typical before AddItem lets later items with the same key
                    // join it.
                    _mapTypicals[sKey] = objTypical;

                }

                // Identical items within one typical are merged by Key into one item with a higher
                // Quantity.
                objTypical.AddItem(GetExporterItem(schItem));
            }

            // Second pass: typicals with equal content Key are merged, and the first one
            // enumerated stays, keeps its name and id, and gains one Quantity per repeat; typicals
            // "A" and "B" holding the same items give one entry from "A" with Quantity 2.
            foreach (ExportTypicalGXML objTypicalExport in _mapTypicals.Values)
            {
                if (_mapGroupTypicals.ContainsKey(objTypicalExport.Key))
                {
                    _mapGroupTypicals[objTypicalExport.Key].Quantity++;
                }
                else
                {
                    _mapGroupTypicals[objTypicalExport.Key] = objTypicalExport;
                }
            }
        }

        private string XMLFormat(OFCSchedule objSchedule, string sFullPath)
        {
            StringBuilder sbTypicals = new StringBuilder();

            MontStructure(objSchedule, sFullPath);

            // Typicals are written ordered by name with the default string comparer; items and
            // components follow their map's enumeration order.
            foreach (var objTypicalExport in _mapGroupTypicals.Values.OrderBy(objItem => objItem.Name))
            {
                StringBuilder sbItems = new StringBuilder();
                foreach (var objItemExport in objTypicalExport.Items.Values)
                {
                    StringBuilder sbComponents = new StringBuilder();
                    StringBuilder sbComponentsData = new StringBuilder();

                    // Only each item's direct components are written; deeper components affect
                    // keys but do not appear.
                    foreach (var objComponent in objItemExport.Components.Values)
                    {
                        sbComponentsData.AppendLine(string.Format(_sComponent, string.Format(_sComponentData, objComponent.Quantity,
                            EscapeXML(objComponent.Class), EscapeXML(objComponent.Group), EscapeXML(objComponent.PartNumber), EscapeXML(objComponent.Description),
                            EscapeXML(objComponent.Finishes), EscapeXML(objComponent.GUID), EscapeXML(objComponent.XData), EscapeXML(objComponent.State),
                            EscapeXML(objComponent.QtFactor), EscapeXML(objComponent.Library))));
                    }

                    // The components element is written even when its count is 0.
                    sbComponents.AppendLine(string.Format(_sComponents, objItemExport.ComponentCount, sbComponentsData));

                    sbItems.AppendLine(string.Format(_sEntity,
                        string.Format(_sEntityData, objItemExport.Quantity, EscapeXML(objItemExport.Class),
                            EscapeXML(objItemExport.Group), EscapeXML(objItemExport.PartNumber),
                            EscapeXML(objItemExport.Description), EscapeXML(objItemExport.Finishes), EscapeXML(objItemExport.GUID),
                            EscapeXML(objItemExport.XData), EscapeXML(objItemExport.State), EscapeXML(objItemExport.QtFactor), EscapeXML(objItemExport.Library), sbComponents)));
                }
                // entities is the number of distinct items in the typical, and qtt is how many
                // matching typicals were merged into it.
                sbTypicals.AppendLine(string.Format(_sTypical, EscapeXML(objTypicalExport.Name), EscapeXML(objTypicalExport.Id), objTypicalExport.Entities, objTypicalExport.Quantity, EscapeXML(objTypicalExport.Desc), sbItems));
            }

            return sbTypicals.ToString();
        }

        public string Export(CustomFormatter<OFCScheduleItem> exportFormatter, string sFullPath)
        {
            // Per-item formatting is not offered; callers must use the whole-schedule overload.
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Holds the distinct items of one typical; Quantity starts at 1 and counts merged duplicates
    /// of the whole typical.
    /// </summary>
    public class ExportTypicalGXML
    {
        private string _sName;
        private int _iQuantity;
        private string _sId;
        private string _sDesc;
        private Dictionary<string, ExportItemGXML> _mapItems;

        public ExportTypicalGXML(string sNome, string sId, string sDesc)
        {
            _sName = sNome;
            _iQuantity = 1;
            _sDesc = sDesc;
            _sId = sId;
            _mapItems = new Dictionary<string, ExportItemGXML>();
        }

        public void AddItem(ExportItemGXML objItem)
        {
            // When an item with this Key is already present, only the stored item's Quantity
            // rises; the new object is dropped, so its own Quantity is not added.
            if (_mapItems.ContainsKey(objItem.Key))
            {
                _mapItems[objItem.Key].Quantity++;
                return;
            }

            _mapItems[objItem.Key] = objItem;
        }

        public Dictionary<string, ExportItemGXML> Items
        {
            get { return _mapItems; }
            set { _mapItems = value; }
        }

        public string Name
        {
            get { return _sName; }
            set { _sName = value; }
        }

        public string Desc
        {
            get { return _sDesc; }
            set { _sDesc = value; }
        }

        public string Id
        {
            get { return _sId; }
            set { _sId = value; }
        }

        public int Quantity
        {
            get { return _iQuantity; }
            set { _iQuantity = value; }
        }

        public int Entities
        {
            get { return _mapItems.Count; }
        }

        public string Key
        {
            get
            {
                // Concatenates "-" and each item's Key in map order, so items "a" and "b" give
                // "-a-b"; an empty typical gives an empty string, so all empty typicals merge.
                string sKey = "";
                foreach (var objItem in _mapItems.Values)
                {
                    sKey += "-" + objItem.Key;
                }
                return sKey;
            }
        }

    }

    /// <summary>
    /// One exported entity or component; Quantity starts at 1 and rises as duplicates are merged.
    /// </summary>
    public class ExportItemGXML
    {
        private int _iQuantity;
        private string _sClass;
        private string _sGroup;
        private string _sPartNumber;
        private string _sDesc;
        private string _sFinishes;
        private string _sGUID;
        private string _sXData;
        private string _sState;
        private string _sQtFactor;
        private string _sLibrary;
        private Dictionary<string, ExportItemGXML> _mapComponents;

        public ExportItemGXML(string sClass, string sGroup, string sPartNumber, string sDesc, string sFinishes, string sGUID, string sXData, string sState,
                        string sQtFactor, string sLibrary)
        {
            _iQuantity = 1;
            _sClass = sClass;
            _sGroup = sGroup;
            _sPartNumber = sPartNumber;
            _sDesc = sDesc;
            _sFinishes = sFinishes;
            _sGUID = sGUID;
            _sXData = sXData;
            _sState = sState;
            _sQtFactor = sQtFactor;
            _sLibrary = sLibrary;
            // Components are keyed case-insensitively, unlike items in ExportTypicalGXML.
            _mapComponents = new Dictionary<string, ExportItemGXML>(StringComparer.InvariantCultureIgnoreCase);
        }

        public string GetComponentsKeys()
        {
            string sKey = "";
            foreach (var objItem in _mapComponents.Values)
            {
                // Each component adds "-", its Quantity, "-" and its Key, so changing a
                // component's count changes the parent's Key.
                sKey += "-" + objItem.Quantity + "-" + objItem.Key;
            }
            return sKey;
        }

        public void AddComponent(ExportItemGXML objComponent)
        {
            // A component with the same PartialKey as this item is not stored and only adds one to
            // this item's Quantity; otherwise it is merged by full Key, and a match raises the
            // stored component's Quantity.
            if (objComponent.PartialKey != this.PartialKey)
            {
                if (_mapComponents.ContainsKey(objComponent.Key))
                {
                    _mapComponents[objComponent.Key].Quantity++;
                } else  _mapComponents[objComponent.Key] = objComponent;
            } else   this.Quantity++;
             
        }

        public Dictionary<string, ExportItemGXML> Components
        {
            get { return _mapComponents; }
            set { _mapComponents = value; }
        }

        public int Quantity
        {
            get { return _iQuantity; }
            set { _iQuantity = value; }
        }

        public string Class
        {
            get { return _sClass; }
            set { _sClass = value; }
        }

        public string Group
        {
            get { return _sGroup; }
            set { _sGroup = value; }
        }

        public string PartNumber
        {
            get { return _sPartNumber; }
            set { _sPartNumber = value; }
        }

        public string Description
        {
            get { return _sDesc; }
            set { _sDesc = value; }
        }

        public string Finishes
        {
            get { return _sFinishes; }
            set { _sFinishes = value; }
        }

        public string GUID
        {
            get { return _sGUID; }
            set { _sGUID = value; }
        }

        public string XData
        {
            get { return _sXData; }
            set { _sXData = value; }
        }

        public string State
        {
            get { return _sState; }
            set { _sState = value; }
        }

        public string QtFactor
        {
            get { return _sQtFactor; }
            set { _sQtFactor = value; }
        }

        public string Library
        {
            get { return _sLibrary; }
            set { _sLibrary = value; }
        }

        public string PartialKey
        {
            // Library "L", part "P1", group "G" and finishes "F" give "L-P1-G-F"; class,
            // description, GUID and state are not part of the key, so items differing only in
            // those merge.
            get { return _sLibrary + "-" + _sPartNumber + "-" + _sGroup + "-" + _sFinishes; }
        }

        public string Key
        {
            // PartialKey "L-P1-G-F" with one component of Quantity 2 and Key "L-P2-G-F" gives
            // "L-P1-G-F-2-L-P2-G-F".
            get { return this.PartialKey + this.GetComponentsKeys(); }
        }

        public int ComponentCount
        {
            get
            {
                return _mapComponents.Count;
            }
        }
    }
}
