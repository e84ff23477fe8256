using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.IO;
using Autodesk.AutoCAD.ApplicationServices;
using PELRIMEX.Common.Interface.Classes;
using ZenleRix.ScheduleBOM.Model;

namespace ZenleRix.ScheduleBOM.Model.Exporter
{
    /// <summary>
    /// Writes the SIF format: a filename and title header, then one record per distinct part number
    /// and catalog identifier pair.
    /// </summary>
    public class BRAVAFENScheduleExporterSIF : OFCScheduleExporterFile, 
                                          PELRIMEX.Common.Interface.Classes.IEXPORTABLE<OFCScheduleItem>
    {
        #region Variables

        protected const int MAX_LENGTH_FILENAME = 63;
        protected const int MAX_LENGTH_TITLE = 55;
        protected const string CAPSIF_SIMBOL_FILENAME = "SF=";
        protected const string CAPSIF_SIMBOL_TITLE = "ST=";
        protected const string ITEM_SEQ_NUMBER = "Item Nº";
        protected const string PART_NUMBER_RALMETEC = "Part number";
        protected const string PRODUCT_DESCRIPTION_RALMETEC = "Description";
        protected const string QUANTITY_RALMETEC = "Quant.";
        protected const string FINISH_RALMETEC = "Finishes";
        protected const string XDATA_RALMETEC = "XData";
              
        /// <summary>
        /// Entries of one export; the map is cleared at the start of each export.
        /// </summary>
        private Dictionary<string, ExportItemSIF> _mapItems;

        #endregion

        public BRAVAFENScheduleExporterSIF(OFCSchedule objSchedule)
        {
            Schedule = objSchedule;
            _mapItems = new Dictionary<string, ExportItemSIF>();
        }

        public virtual bool CanExport()
        {
            bool bResult = true;

            if (Schedule.NonHierarchicalGroups.FindAll(x => { return !x.FieldsAndValues.ContainsKey(PART_NUMBER_RALMETEC); }).ToList().Count > 0)
            {
                bResult = false;
            }
            return bResult;
        }

        #region IEXPORTABLE(string) Implementation

        public string Filter
        {
            get { return "SIF Files|*.sif"; }
        }

        public bool AutoSave
        {
            get { return false; }
        }

        #endregion 

        public string Export(string sFullPath)
        {
            return this.Export(new CustomFormatter<OFCSchedule>(this.SIFFormat), sFullPath);
        }

        #region IEXPORTABLE(CustomFormatter<OFCSchedule>) Implementation
        public string Export(CustomFormatter<OFCSchedule> exportFormatter, string sFullPath)
        {
            if (exportFormatter == null)
            {
                throw new ArgumentNullException("exportFormat");
            }

            StringBuilder exportData = new StringBuilder();
    
            // Works on a copy, so changing GroupFields does not alter the caller's schedule. The
            // Schedule property is replaced with that copy.
            Schedule = OFCSchedule.Copy(Schedule);

            OFCScheduleField oPartNumberField = new OFCScheduleField();
            oPartNumberField.Name = PART_NUMBER_RALMETEC;

            Schedule.GroupFields = new List<OFCScheduleField>() { oPartNumberField };

            WriteHeader(ref exportData,sFullPath);
                       
            exportData.AppendLine(exportFormatter(Schedule, sFullPath));

            return exportData.ToString();
        }
        #endregion

        void MontStructure(OFCSchedule objSchedule)
        {
            _mapItems.Clear();
            foreach (OFCScheduleItem schItem in objSchedule.NonHierarchicalItems)
            {
                string sCatalogIdentifier = string.Empty;
                OFCSchedulePELRIMEXServices.DoGetCatalogIdentifier(schItem.AuthorNumber, schItem.LibraryNumber, out sCatalogIdentifier);

                // A part number supplied by two catalogs yields two records. Matching is
                // case-sensitive.
                string sKey = (string)schItem.FieldsAndValues[PART_NUMBER_RALMETEC] + "-" + sCatalogIdentifier;
                if (_mapItems.ContainsKey(sKey))
                {
                    _mapItems[sKey].Quantity++;
                }
                else
                {
                    // Description and tag come from the first item seen for the key; later
                    // duplicates only raise the quantity.
                    _mapItems[sKey] = GetSIFItem(schItem);
                }                
            }
        }

        private string SIFFormat(OFCSchedule objSchedule, string sFullPath)
        {
            MontStructure(objSchedule);

            StringBuilder sbItems = new StringBuilder();

            foreach (var objItem in _mapItems.Values)
            {
                sbItems.Append(objItem.ToStringExport());
            }

            return sbItems.ToString();
        }

        private ExportItemSIF GetSIFItem(OFCScheduleItem objItem)
        {
            //Cria um sif item
            ExportItemSIF item = new ExportItemSIF();

            //Cria o code produto e catalogo
            string sManufacturerIdentifier = string.Empty;
            OFCSchedulePELRIMEXServices.DoGetManufacturerIdentifier(objItem.AuthorNumber, out sManufacturerIdentifier);

            string sCatalogIdentifier = string.Empty;
            OFCSchedulePELRIMEXServices.DoGetCatalogIdentifier(objItem.AuthorNumber, objItem.LibraryNumber, out sCatalogIdentifier);

            item.ProductNumber = objItem.FieldsAndValues[PART_NUMBER_RALMETEC].ToString();
            item.Quantity = 1;
            item.ProductDescription = objItem.FieldsAndValues[PRODUCT_DESCRIPTION_RALMETEC].ToString();
            item.Tag = objItem.FieldsAndValues[XDATA_RALMETEC].ToString();
            item.ManufactureCode = sManufacturerIdentifier;
            item.CatalogCode = sCatalogIdentifier;

            return item;
        }

        public string Export(CustomFormatter<OFCScheduleItem> exportFormatter, string sFullPath)
        {
            throw new NotSupportedException();
        }

        private void WriteHeader(ref StringBuilder data, string sFullPath)
        {
            string sFileName = Path.GetFileName(sFullPath);

            // Names longer than 63 characters are cut to 62, while a name of exactly 63 is kept.
            if (sFileName.Length > MAX_LENGTH_FILENAME)
            {
                sFileName = sFileName.Substring(0, 62);
            }
            
            data.AppendLine(CAPSIF_SIMBOL_FILENAME + sFileName);
            data.AppendLine(CAPSIF_SIMBOL_TITLE);
        }

        #region Public Methods
        /// <summary>
        /// Format a double value according to the max size in bytes of it integer and decimal parts
        /// </summary>
        /// <param name="dValue">The value.</param>
        /// <param name="iIntCount">The integer part max capacity.</param>
        /// <param name="iDecCount">The decimal part max capacity.</param>
        /// <returns>
        /// Double value, according to the max size in bytes of it integer and decimal parts. if exceeded, then the result value is truncated.
        /// </returns>
        public static string FormatDouble(double dValue, int iIntCount, int iDecCount)
        {
            // Both parts are cut from the invariant fixed-point text, so 3.25 gives "3" and "25",
            // -0.25 gives "-0" and "25", and 0.000015 gives "0" and "000015".
            string sFull = dValue.ToString("0.###############", System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
            int iSeparator = sFull.IndexOf('.');
            string sInt = iSeparator < 0 ? sFull : sFull.Substring(0, iSeparator);
            string sDec = iSeparator < 0 ? "0" : sFull.Substring(iSeparator + 1);

            if (sInt.Length > iIntCount)
            {
                sInt = sInt.Substring(0, iIntCount);
            }

            if (sDec.Length > iDecCount)
            {
                sDec = sDec.Substring(0, iDecCount);
            }

            return sInt + "." + sDec;
        }

        /// <summary>
        /// Format a integer value according to it max capacity in bytes
        /// </summary>
        /// <param name="iValue">The value.</param>
        /// <param name="iMax">The integer part max capacity.</param>
        /// <returns>
        /// Integer value, according to the max capacity in bytes. if exceeded, then the maximum value is returned.
        /// </returns>
        public static string FormatInteger(int iValue, int iMax)
        {
            // Clamps the value to the range 0 to iMax.
            int iFormated = iValue;

            if (iFormated > iMax)
            {
                iFormated = iMax;
            }
            else if (iFormated < 0)
            {
                iFormated = 0;
            }

            return iFormated.ToString();
        }

        /// <summary>
        /// Format a string value according to it max capacity in bytes
        /// </summary>
        /// <param name="sValue">The value.</param>
        /// <param name="iMaxLenght">Lenght</param>
        public static string FormatString(string sValue, int iMaxLenght)
        {
            // A null value throws here.
            string sDescriptionFormated = string.Copy(sValue);

            if (sDescriptionFormated.Length > iMaxLenght)
            {
                sDescriptionFormated = sDescriptionFormated.Substring(0, iMaxLenght);
            }

            return sDescriptionFormated;
        }
        #endregion
    }
}
