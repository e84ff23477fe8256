/*
 * Turns a schedule into export text in four formats: a plain CSV with one row per group, a CSV
 * that merges identical parts into counted rows, a serialized project produced through a callback,
 * and a fixed-width text listing. Each exporter keeps what OFCSchedule.Copy returns for the
 * schedule it was built with, and Export(path) passes that schedule through the class's own
 * formatter. The results come back as strings, and only the project exporter uses the path, as the
 * project's file name. Export overloads that take item formatters throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PELRIMEX.Common.Interface.Classes;

namespace ZenleRix.ScheduleBOM.Model.Exporter
{
    public abstract class OFCScheduleExporterFile
    {
        #region Fields

        private OFCSchedule _objSchedule;

        #endregion

        #region Properties
        protected OFCSchedule Schedule
        {
            get { return _objSchedule; }
            set
            {
                _objSchedule = OFCSchedule.Copy(value);
            }
        }

        #endregion
    }

	public class OFCScheduleExporterCSV : OFCScheduleExporterFile, IEXPORTABLE<OFCScheduleItem>
	{
		public OFCScheduleExporterCSV(OFCSchedule objSchedule)
		{
			Schedule = objSchedule;
		}



		public bool CanExport()
		{
			return true;
		}

		public string Export(string sFullPath)
		{
			return Export(CSVFormat, sFullPath);
		}

		/// <summary>
		/// The header from the overridable ExportHeader is followed by a line break and then the
		/// formatter's rows; a null formatter throws ArgumentNullException.
		/// </summary>
		public string Export(CustomFormatter<OFCSchedule> exportFormatter, string sFullPath)
		{
			if (exportFormatter == null)
				throw new ArgumentNullException("exportFormat");

			var strBuilder = new StringBuilder();
			strBuilder.AppendLine(ExportHeader());
			strBuilder.Append(exportFormatter(Schedule, sFullPath));

			return strBuilder.ToString();
		}

		public string Filter { get { return "CSV Files|*.csv"; } }

	    public bool AutoSave
	    {
	        get { return false; }
	    }

	    /// <summary>
	    /// Each shown field name is quoted and followed by a comma, so the header ends with a
	    /// trailing comma. It is empty when the schedule has no fields.
	    /// </summary>
	    protected virtual string ExportHeader()
		{
			var exportHeader = new StringBuilder();

			var lstFields = Schedule.NonHierarchicalGroupFields;
			
			if (Schedule.Fields.Count > 0)
			{
				foreach (var field in lstFields)
					if (field.CanShow)
						exportHeader.Append("\"" + field.Name + "\",");
			}
			return exportHeader.ToString();
		}

		/// <summary>
		/// DoGroupItems runs first, then one row per group is written with one cell per shown
		/// field, in header order. Cells end with a comma and rows with \n. A string value loses
		/// all its quotes and outer spaces before it is quoted, so ' say "hi" ' becomes "say hi"; a
		/// missing field or a value that is not a string leaves the cell empty.
		/// </summary>
		protected virtual string CSVFormat(OFCSchedule objSchedule, string sFullPath)
		{
			objSchedule.DoGroupItems();
			var exportLine = new StringBuilder();
			var lstSubs = objSchedule.NonHierarchicalGroups;
			var lstFields = objSchedule.NonHierarchicalGroupFields;
		    foreach (var subGroup in lstSubs)
			{
				foreach (var field in lstFields)
				{
					if (field.CanShow)
					{
						var toAppend = string.Empty;
						if (subGroup.FieldsAndValues.ContainsKey(field.Name))
						{
							var value = subGroup.FieldsAndValues[field.Name] as string;
							if (value != null)
								toAppend = "\"" + value.Replace("\"", "").Trim() + "\"";
						}

                        exportLine.Append(toAppend + ","); 
					}
				}
				exportLine.Append("\n");
			}
			return exportLine.ToString();
		}

        public string Export(CustomFormatter<OFCScheduleItem> exportFormatter, string sFullPath)
        {
            throw new NotSupportedException();
        }
    }


	public class OFCScheduleExporterGroupedCSV : OFCScheduleExporterCSV
	{
		#region Fields
		/// <summary>
		/// Keys read from each item's FieldsAndValues; XData feeds the Tag column.
		/// </summary>
		protected const string PART_NUMBER_RALMETEC = "Part number";
		protected const string QT_FACTOR_RALMETEC = "Qt.Factor";
		protected const string PRODUCT_DESCRIPTION_RALMETEC = "Description";
		protected const string XDATA_RALMETEC = "XData";

	    /// <summary>
	    /// Grouped rows keyed by part number and catalog identifier. The map lives as long as the
	    /// exporter and is only added to, so totals cover every MountStructure call made on this
	    /// instance.
	    /// </summary>
	    private Dictionary<string, ExportGroupedItemCSV> _mapItems;

		#endregion

		#region Methods

		public OFCScheduleExporterGroupedCSV(OFCSchedule objSchedule) : base(objSchedule)
		{
			_mapItems = new Dictionary<string, ExportGroupedItemCSV>();
			
		}
		/// <summary>
		/// The key joins part number and catalog identifier with a dash. A key's first item stores
		/// a new row with Quantity 1, and each later one adds 1 to Quantity and its own factor to
		/// QtFactor. Example: three P1 items in catalog C with factors 0.5, 0.5 and 1 give one row
		/// keyed P1-C with Quantity 3 and QtFactor 2.
		/// </summary>
		protected void MountStructure(OFCSchedule objSchedule)
		{
			foreach (var item in objSchedule.NonHierarchicalItems)
			{
				// primary modifications: add catalog number
				var strLib = string.Empty;
                OFCSchedulePELRIMEXServices.DoGetCatalogIdentifier(item.AuthorNumber, item.LibraryNumber, out strLib);
                var associationPartNumber = ((string)item.FieldsAndValues[PART_NUMBER_RALMETEC] + "-" + strLib);
                if (_mapItems.ContainsKey(associationPartNumber))
                {
                    _mapItems[associationPartNumber].QtFactor += GetCSVItem(item).QtFactor;
                    _mapItems[associationPartNumber].Quantity += 1;
                }
                else
                {
                    _mapItems[associationPartNumber] = GetCSVItem(item);
                }
			}
		}

		/// <summary>
		/// Rows come from NonHierarchicalItems through MountStructure, so unlike the base formatter
		/// this one does not call DoGroupItems.
		/// </summary>
		protected override string CSVFormat(OFCSchedule objSchedule, string sFullPath)
		{
		    MountStructure(objSchedule);
			var exportLine = new StringBuilder();
			foreach (var exportItem in _mapItems.Values)
			{
				exportLine.AppendLine(exportItem.ToStringExport());
			}

			return exportLine.ToString();
		}
		
		
        /// <summary>
        /// Builds a one-item row. Manufacturer and catalog identifiers are looked up from the
        /// author and library numbers, and Qt.Factor is optional, so QtFactor stays 0 when it is
        /// absent.
        /// </summary>
        protected ExportGroupedItemCSV GetCSVItem(OFCScheduleItem objItem)
		{
			var sValue = new ExportGroupedItemCSV();
			// primary modifications: add manufacturer code
			var strMan = string.Empty;
			OFCSchedulePELRIMEXServices.DoGetManufacturerIdentifier(objItem.AuthorNumber, out strMan);
			// primary modifications: add catalog number
			var strLib = string.Empty;
			OFCSchedulePELRIMEXServices.DoGetCatalogIdentifier(objItem.AuthorNumber, objItem.LibraryNumber, out strLib);
	
			sValue.PartNumber = objItem.FieldsAndValues[PART_NUMBER_RALMETEC].ToString();
			sValue.Quantity = 1;
			// Quotes are replaced by spaces, as the grouped CSV has always written them;
			// ToStringExport would double any quote it is given.
			sValue.Description = objItem.FieldsAndValues[PRODUCT_DESCRIPTION_RALMETEC].ToString().Replace('"',' ').Trim();
			sValue.Tag = objItem.FieldsAndValues[XDATA_RALMETEC].ToString();
			sValue.ManufactureCode = strMan;
			// primary modifications: add catalog code
			sValue.CatalogCode = strLib;
			if(objItem.FieldsAndValues.ContainsKey(QT_FACTOR_RALMETEC))
			{
				// Invariant culture reads the factor with a dot as the decimal separator, so "2.5"
				// gives 2.5 on any machine.
				sValue.QtFactor = Double.Parse(objItem.FieldsAndValues[QT_FACTOR_RALMETEC].ToString(), System.Globalization.CultureInfo.InvariantCulture);
			}
			

			return sValue;
		}
		
		

		protected override string ExportHeader()
		{
		    return "Part Number, Description, Manufacturer Code, Catalog Code, Tag, Quantity, Qt.Factor";
		}
		#endregion
        
	}
	
	
	

	public class OFCScheduleExporterPELRIMEX : OFCScheduleExporterFile, IEXPORTABLE<OFCScheduleItem>
	{
		public OFCScheduleExporterPELRIMEX(OFCSchedule objSchedule)
		{
			Schedule = objSchedule;
		}

        public bool CanExport()
        {
            return true;
        }

        public string Export(string sFullPath)
        {
            return Export(PELRIMEXFormat, sFullPath);
        }

		public string Export(CustomFormatter<OFCSchedule> exportFormatter, string sFullPath)
		{
			if(exportFormatter == null)
				throw new ArgumentNullException("exportFormat");
			var result = new StringBuilder();
            result.Append(exportFormatter(Schedule, sFullPath));
			return result.ToString();
		}

        /// <summary>
        /// The OnCreatePELRIMEXProject callback builds the project from the schedule's entities.
        /// With no callback registered, or when the callback yields null, the export is an empty
        /// string. Otherwise the target path becomes the project's file name and the serialized
        /// bytes are decoded as UTF-8 text.
        /// </summary>
        protected virtual string PELRIMEXFormat(OFCSchedule objSchedule, string sFullPath)
        {
            var items = objSchedule.NonHierarchicalGroups;
            PELRIMEX.IO.File.Data.PELRIMEXProject pelrimexProject = null;

            if(BRAVAFENScheduleCADServices.OnCreatePELRIMEXProject != null)
                BRAVAFENScheduleCADServices.OnCreatePELRIMEXProject(objSchedule.Entities, out pelrimexProject);
            if(pelrimexProject == null)
                return "";

            pelrimexProject.Filename = sFullPath;

            string content = System.Text.Encoding.UTF8.GetString(PELRIMEX.IO.File.Parser.PELRIMEXParser.ToByteArray(pelrimexProject));
            return content;
        }

        public string Export(CustomFormatter<OFCScheduleItem> exportFormatter, string sFullPath)
        {
            throw new NotSupportedException();
        }

        public string Filter { get { return "PELRIMEX Files|*.pelrimex"; } }

        public bool AutoSave
        {
            get { return false; }
        }
    }
	
	
	public class OFCScheduleExporterTXT : OFCScheduleExporterFile, IEXPORTABLE<OFCScheduleItem>
	{
	    #region Fields
		/// <summary>
		/// Column labels padded to the widths TXTFormat uses: 6 for quantity, 20 for part number
		/// and 6 for catalog, followed by the description.
		/// </summary>
		private const string CONST_S_HEADER = "Qty   Part Number         Cat   Description                                        ";
		private const string CONST_S_DIVISOR = "======================================================================";
		private Dictionary<string, ExportItemTXT> _mapItemsQuantity;
		#endregion

		public OFCScheduleExporterTXT(OFCSchedule objSchedule)
		{
			Schedule = objSchedule;
			_mapItemsQuantity = new Dictionary<string, ExportItemTXT>();
		}


		#region Methods

		private ExportItemTXT GetTXTItem(OFCScheduleItem objItem)
		{

			var strLib = string.Empty;
			OFCSchedulePELRIMEXServices.DoGetCatalogIdentifier(objItem.AuthorNumber, objItem.LibraryNumber, out strLib);
		
            return new ExportItemTXT((string)objItem.FieldsAndValues["Description"], strLib, (string)objItem.FieldsAndValues["Part number"]);
		}

		public bool CanExport()
		{
			return true;
		}
		
		public string Export(string sFullPath)
		{
			return Export(TXTFormat, sFullPath);
		}
		
		public string Export(CustomFormatter<OFCSchedule> exportFormatter, string sFullPath)
		{
			if(exportFormatter == null)
				throw new ArgumentNullException("exportFormat");
			var result = new StringBuilder();
			result.AppendLine(CONST_S_HEADER);
			result.AppendLine(CONST_S_DIVISOR);
            result.AppendLine(exportFormatter(Schedule, sFullPath));
			return result.ToString();
		}

		/// <summary>
		/// Groups by part number and the raw LibraryNumber, whereas the grouped CSV keys on the
		/// catalog identifier; each repeat adds 1 to Quantity.
		/// </summary>
		private void MontStructure(OFCSchedule objSchedule)
		{
			foreach (OFCScheduleItem sItem in objSchedule.NonHierarchicalItems)
			{
				// primary modifications: add catalog number
				string sCompleteKey = (string)sItem.FieldsAndValues["Part number"] + "-" + sItem.LibraryNumber;
				if(_mapItemsQuantity.ContainsKey(sCompleteKey))
				{
					_mapItemsQuantity[sCompleteKey].Quantity += 1;
				} else
				{
					_mapItemsQuantity[sCompleteKey] = GetTXTItem(sItem);
				}
			}
		}

        /// <summary>
        /// Writes each part as a fixed-width row and wraps the description into 30-character
        /// chunks. Continuation lines start with 32 spaces, the combined width of the first three
        /// columns, so the chunks stay in the description column. Example: a 70-character
        /// description gives Ceiling(70/30) = 3 lines with chunks 0-29, 30-59 and 60-69, and
        /// iMaxChar shortens the last chunk to 10.
        /// </summary>
        string TXTFormat(OFCSchedule objSchedule, string sFullPath)
        {
            MontStructure(objSchedule);
            var exportLine = new StringBuilder();
            foreach (var sItem in _mapItemsQuantity.Values)
            {

                int iMaxChar = 30;

                double iTotalLines = Math.Ceiling(((double)sItem.Description.Length / (double)iMaxChar));
                var iQtdLines = Convert.ToInt32(iTotalLines);
                var iCharInit = 0;
                var iCharLeft = sItem.Description.Length - iCharInit;
                // Shortens the first chunk for descriptions under 30 characters; an empty
                // description gives one row with no description text.
                if (iMaxChar > iCharLeft)
                    iMaxChar = iCharLeft;

                // Alignment pads but never truncates, so a part number over 20 characters pushes
                // the later columns to the right.
                exportLine.AppendLine(
                          String.Format("{0,-6}", sItem.Quantity)
                        + String.Format("{0,-20}", sItem.PartNumber)
                        + String.Format("{0,-6}", sItem.Library)
                        + String.Format("{0,-30}", sItem.Description.Substring(iCharInit, iMaxChar)));

                for (int i = 1; i < iQtdLines; i++)
                {
                    iCharInit += 30;
                    iCharLeft = sItem.Description.Length - iCharInit;
                    if (iMaxChar > iCharLeft)
                        iMaxChar = iCharLeft;

                    exportLine.AppendLine(
                          String.Format("{0,32}", "")
                        + String.Format("{0,-30}", sItem.Description.Substring(iCharInit, iMaxChar)));
                }

            }
            return exportLine.ToString();
        }

		#endregion


        public string Filter { get { return "TXT Files|*.txt"; } }

        public bool AutoSave
        {
            get { return false; }
        }

        public string Export(CustomFormatter<OFCScheduleItem> exportFormatter, string sFullPath)
        {
            throw new NotSupportedException();
        }
    }

	/// <summary>
	/// One row of the text listing; Quantity starts at 1 and is the only value that changes after
	/// construction.
	/// </summary>
	public class ExportItemTXT
	{
		#region Fields

		private String _sPartNumber;
		private String _sLibrary;
		private String _sDescription;
		private int _iQuantity;

		#endregion
		public ExportItemTXT(string sDescription, string sLibrary, string sPartNumber)
		{
			_sDescription = sDescription;
			_sPartNumber = sPartNumber;
			_sLibrary = sLibrary;
			_iQuantity = 1;
		}
		#region Properties
		
		public String Description
		{
			get { return _sDescription; }
		}
		
		public String Library
		{
			get { return _sLibrary; }
		}
		
		public String PartNumber
		{
			get { return _sPartNumber; }
		}
		
		public int Quantity
		{
			get { return _iQuantity; }
			set { _iQuantity = value; }
		}
		#endregion
	}
	
	
}
