using System.Collections.Generic;
using System.Linq;
using System.Text;
using PELRIMEX.Common.Interface.Classes;
using System;

namespace ZenleRix.ScheduleBOM.Model.Exporter
{
    /// <summary>
    /// Writes a pipe-separated listing: three header lines (version, active drawing folder, item
    /// count), then one line per non-hierarchical item.
    /// </summary>
    public class BRAVAFENScheduleExporterXCD : OFCScheduleExporterFile, IEXPORTABLE<OFCScheduleItem>
    {
        private const string _sVersion = "3";
        private List<string> _lstColumns;

        /// <summary>
        /// Constructs BRAVAFENScheduleExporterXCD with given prepared (filled-in) BRAVAFENSchedule
        /// </summary>
        /// <param name="objSchedule">filled-in BRAVAFENSchedule</param>
        public BRAVAFENScheduleExporterXCD(OFCSchedule objSchedule)
        {
            // These names are the keys read from each item's FieldsAndValues and also the output
            // column order, so renaming or reordering one changes the file layout.
            _lstColumns = new List<string>()
                          {
                              "Item Nº",
                              "Part number",
                              "GUID",
                              "Parent GUID",
                              "Finishes",
                              "Group",
                              "XData",
                              "Description",
                              "Qt.Factor"
                          };
            Schedule = objSchedule;
        }

        public List<string> Columns
        {
            get { return _lstColumns; }
        }

        /// <summary>
        /// As a side effect, the item field is inserted at position 0 and items are regrouped when
        /// the schedule does not already have it. Export succeeds only if every listed column
        /// exists in the source fields.
        /// </summary>
        public virtual bool CanExport()
        {
            OFCScheduleField oItemField = OFCScheduleField.CreateItemField();
            if(Schedule.Fields.Find(x=> x.Name.Equals(oItemField.Name)) == null)
            {
                Schedule.Fields.Insert(0, oItemField);
                Schedule.DoGroupItems();
            }

            var lstFields = Schedule.SourceFields.Where(field => _lstColumns.Contains(field.Name.ToString()));
            // Counting matches assumes source field names are unique; a duplicated name could make
            // the count reach the total while another column is missing.
            return (lstFields.ToList().Count == _lstColumns.Count);
        }

        /// <summary>
        /// Export data to XCD
        /// </summary>
        /// <param name="sFullPath">path to the file to export</param>
        public string Export(string sFullPath)
        {
            return Export(XCDFormat, sFullPath);
        }

        public string Filter
        {
            get { return "XCD Files|*.xcd"; }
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
            if (exportFormatter == null)
            {
                throw new ArgumentNullException("exportFormat");
            }
            StringBuilder data = new StringBuilder();
            // The header count includes child items, while the body loops over
            // NonHierarchicalItems, so the two numbers need not agree.
            WriteHeader(ref data, sFullPath, CountTotalItems());

            foreach (OFCScheduleItem item in Schedule.NonHierarchicalItems)
            {
                data.AppendLine(exportFormatter(item, sFullPath));
            }
            return data.ToString();
        }

        /// <summary>
        /// Count total of blocks and components
        /// </summary>
        private int CountTotalItems()
        {
            int iTotal = 0;

            foreach (OFCScheduleItem objItem in Schedule.Items)
            {
                iTotal += objItem.ChildItems.Count;
                // Each top-level item counts once for itself plus once per child: 3 items with 2,
                // 0 and 1 children give 6.
                iTotal++;
            }
            
            return iTotal;
        }

        /// <summary>
        /// Defines the format for record an item
        /// </summary>
        /// <param name="objItem">parent or child item to format</param>
        /// <param name="sFullPath"></param>
        /// <returns>Returns this item formatted</returns>
        private string XCDFormat(OFCScheduleItem objItem, String sFullPath)
        {
            string sData = string.Empty;

            foreach (string sColumn in Columns)
            {
                // A column missing from FieldsAndValues makes the indexer fail; CanExport is the
                // check meant to run first.
                sData = sData + objItem.FieldsAndValues[sColumn].ToString() + "|";
            }

            // Drops the trailing pipe left by the loop: "a|b|c|" becomes "a|b|c".
            return sData.Remove(sData.Length-1);
        }

        /// <summary>
        /// Creates the Header
        /// </summary>
        private void WriteHeader(ref StringBuilder data, string sFullPath, int iTotalItems)
        {
            data.AppendLine(_sVersion);
            data.AppendLine(BRAVAFENScheduleCADServices.GetDirActiveFile());
            data.AppendLine(iTotalItems.ToString());
         }
    }
}
