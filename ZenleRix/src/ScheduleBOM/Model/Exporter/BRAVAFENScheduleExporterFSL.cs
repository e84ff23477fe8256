/*
 * Produces FSL text for a schedule. Export(string) hands FSLFormat to the formatter overload,
 * which regroups the schedule by part number and then writes a fixed header, one formatted entry
 * per grouped row and a closing line. FSLFormat copies the row's values for five recognised field
 * names onto an FSL item and lets that item render itself. The header takes its currency, language
 * and unit codes from the six settings properties, each cut to two characters. Export changes the
 * shared Schedule by adding an item field and replacing its grouping, and those changes remain
 * after the call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using Autodesk.AutoCAD.ApplicationServices;
using PELRIMEX.Common.Interface.Classes;

namespace ZenleRix.ScheduleBOM.Model.Exporter
{
    public class BRAVAFENScheduleExporterFSL : OFCScheduleExporterFile,
        PELRIMEX.Common.Interface.Classes.IEXPORTABLE<OFCScheduleItem>
    {
        #region Variables
        /// <summary>
        /// Caps how many of the grouped fields FSLFormat inspects per row; it does not limit the
        /// value of a sequence number.
        /// </summary>
        private const int MAX_ITEMSEQUENCENUMBER = 999;
        private const int MAX_LENGTH_UNITS_MEASURE = 2;
        private const int MAX_LENGTH_UNITS_WEIGHT = 2;
        private const int MAX_LENGTH_LANGUAGE = 2;
        private const int MAX_LENGTH_UNITS_VOLUME = 2;
        private const int MAX_LENGTH_UNITS_AREA = 2;
        private const int MAX_LENGTH_CURRENCY = 2;
        /// <summary>
        /// MODULE_NAME and SOFTWARE_RELEASE fill the OS= and OSR= header lines.
        /// </summary>
        private const string MODULE_NAME = "pelrenor SifExport Module";
        private const string VERSION = "2.0";
        private const string SOFTWARE_RELEASE = "XT.1B";
        /// <summary>
        /// Field names that FSLFormat matches exactly and case-sensitively to decide which FSL item
        /// property gets a value; a field with any other name is ignored.
        /// </summary>
        protected const string ITEM_SEQ_NUMBER = "Item Nº";
        protected const string PART_NUMBER_RALMETEC = "Part number";
        protected const string PRODUCT_DESCRIPTION_RALMETEC = "Description";
        protected const string QUANTITY_RALMETEC = "Quant.";
        protected const string FINISH_RALMETEC = "Finishes";
        /// <summary>
        /// These back the settings properties, and WriteHeader reads all six on every export, so
        /// set them before calling Export.
        /// </summary>
        private BRAVAFENScheduleExporterCurrency _eCurrency;
        private BRAVAFENScheduleExporterUnitsArea _eUnitsArea;
        private BRAVAFENScheduleExporterUnitsVolume _eUnitsVolume;
        private BRAVAFENScheduleExporterLanguage _eLanguage;
        private BRAVAFENScheduleExporterUnitsMeasure _eUnitsMeasure;
        private BRAVAFENScheduleExporterUnitsWeight _eUnitsWeight;
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets or sets the currenct representation.
        /// </summary>
        public BRAVAFENScheduleExporterCurrency Currency
        {
            get
            {
                return _eCurrency;
            }
            set
            {
                _eCurrency = value;
            }
        }

        /// <summary>
        /// Gets or sets the units area.
        /// </summary>
        public BRAVAFENScheduleExporterUnitsArea UnitsArea
        {
            get
            {
                return _eUnitsArea;
            }
            set
            {
                _eUnitsArea = value;
            }
        }

        /// <summary>
        /// Gets or sets the units volume.
        /// </summary>
        public BRAVAFENScheduleExporterUnitsVolume UnitsVolume
        {
            get
            {
                return _eUnitsVolume;
            }
            set
            {
                _eUnitsVolume = value;
            }
        }

        /// <summary>
        /// Gets or sets the language.
        /// </summary>
        public BRAVAFENScheduleExporterLanguage Language
        {
            get
            {
                return _eLanguage;
            }
            set
            {
                _eLanguage = value;
            }
        }

        /// <summary>
        /// Gets or sets the units measure.
        /// </summary>
        public BRAVAFENScheduleExporterUnitsMeasure UnitsMeasure
        {
            get
            {
                return _eUnitsMeasure;
            }
            set
            {
                _eUnitsMeasure = value;
            }
        }

        /// <summary>
        /// Gets or sets the units weight.
        /// </summary>
        public BRAVAFENScheduleExporterUnitsWeight UnitsWeight
        {
            get
            {
                return _eUnitsWeight;
            }
            set
            {
                _eUnitsWeight = value;
            }
        }
        #endregion

        /// <summary>
        /// Only stores the schedule; grouping is done on each export, not here.
        /// </summary>
        public BRAVAFENScheduleExporterFSL(OFCSchedule objSchedule)
        {
            Schedule = objSchedule;
        }

        #region IEXPORTABLE(string) Implementation

        public string Export(string sFullPath)
        {
            return this.Export(new CustomFormatter<OFCScheduleItem>(this.FSLFormat), sFullPath);
        }

        /// <summary>
        /// Uses the description|pattern form of file dialog filters.
        /// </summary>
        public string Filter
        {
            get { return "FSL Files|*.fsl"; }
        }

        public bool AutoSave
        {
            get { return false; }
        }
        #endregion

        #region IEXPORTABLE(CustomFormatter<OFCScheduleItem>) Implementation

        public string Export(CustomFormatter<OFCScheduleItem> exportFormatter, string sFullPath)
        {
            // Throws before the schedule is touched, so a null formatter leaves Fields and
            // grouping unchanged.
            if (exportFormatter == null)
            {
                throw new ArgumentNullException("exportFormat");
            }

            StringBuilder exportData = new StringBuilder();

            OFCScheduleField oItemField = OFCScheduleField.CreateItemField();

            // The item field is inserted at index 0 only when no field has the same name, so
            // repeated exports do not add duplicates.
            if (Schedule.Fields.Find(x => x.Name.Equals(oItemField.Name)) == null)
            {
                Schedule.Fields.Insert(0, oItemField);
            }

            OFCScheduleField oPartNumberField = new OFCScheduleField();
            oPartNumberField.Name = PART_NUMBER_RALMETEC;
            oPartNumberField.GroupBy = true;

            // Replaces any earlier grouping with the single part-number field; DoGroupItems must
            // run after this assignment so NonHierarchicalGroups reflects it before the loop reads
            // it.
            Schedule.GroupFields = new List<OFCScheduleField>() { oPartNumberField };
            Schedule.DoGroupItems();

            // Order matters: the header comes first, then one formatter result per group row
            // appended with nothing between them, then the footer.
            WriteHeader(ref exportData);

            foreach (OFCScheduleItem item in Schedule.NonHierarchicalGroups)
            {
                exportData.Append(exportFormatter(item, sFullPath));
            }

            WriteFooter(ref exportData);

            return exportData.ToString();
        }
        #endregion

        private string FSLFormat(OFCScheduleItem objItem, string sFullPath)
        {
            BRAVAFENSchedulePelreNorFSLItem fslItem = new BRAVAFENSchedulePelreNorFSLItem();
            // Example: with 7 grouped fields iLen is 7; only a field list longer than 999 would be
            // cut short.
            int iLen = Math.Min(Schedule.NonHierarchicalGroupFields.Count, MAX_ITEMSEQUENCENUMBER);

            // If two fields carry the same recognised name, the later one overwrites the value set
            // by the earlier.
            for (int i = 0; i < iLen; i++)
            {
                OFCScheduleField oField = Schedule.NonHierarchicalGroupFields[i];

                if (ITEM_SEQ_NUMBER.Equals(oField.Name))
                {
                    fslItem.ItemSequenceNumber = objItem.FieldsAndValues[oField.Name].ToString();
                }
                else if (PART_NUMBER_RALMETEC.Equals(oField.Name))
                {
                    string sCatalogIdentifier = string.Empty;
                    // Only the part-number field triggers a catalog lookup, from the row's author
                    // and library numbers; the identifier is whatever the service writes to the
                    // out parameter.
                    OFCSchedulePELRIMEXServices.DoGetCatalogIdentifier(objItem.AuthorNumber, objItem.LibraryNumber, out sCatalogIdentifier);

                    fslItem.ProductNumber = objItem.FieldsAndValues[oField.Name].ToString();
                    fslItem.CatalogIdentifier = sCatalogIdentifier;
                }
                else if (QUANTITY_RALMETEC.Equals(oField.Name))
                {
                    fslItem.Quantity = objItem.FieldsAndValues[oField.Name].ToString();
                }
                else if (PRODUCT_DESCRIPTION_RALMETEC.Equals(oField.Name))
                {
                    fslItem.ProductDescription = objItem.FieldsAndValues[oField.Name].ToString();
                }
                else if (FINISH_RALMETEC.Equals(oField.Name))
                {
                    // The Finishes value is stored as the FSL item's Qualifier.
                    fslItem.Qualifier = objItem.FieldsAndValues[oField.Name].ToString();
                }
            }

            return fslItem.ToStringExport();
        }

        public virtual bool CanExport()
        {
            bool bResult = true;

            // Returns false when any current group row lacks a Part number entry; an empty group
            // list gives true. It reads the groups as they stand, and Export then rebuilds them by
            // part number.
            if (Schedule.NonHierarchicalGroups.FindAll(x => { return !x.FieldsAndValues.ContainsKey(PART_NUMBER_RALMETEC); }).ToList().Count > 0)
            {
                bResult = false;
            }
            return bResult;
        }

        private void WriteHeader(ref StringBuilder data)
        {
            // Writes fixed key=value lines, with RCV= and SND= left empty; each settings text is
            // truncated, so a value whose text is "ABC" becomes "AB".
            data.AppendLine("SIF=FSLSIF");
            data.AppendLine("SFR=2.0");
            data.AppendLine("RCV=");
            data.AppendLine("SND=");
            data.AppendLine("DTM=CR");
            // Date and time come from two separate clock reads, Today and then Now.
            data.AppendLine("DTG=" + CreationDateId);
            data.AppendLine("TMM=" + CreationTimeId);
            data.AppendLine("END=DTM");
            data.AppendLine("OS=" + MODULE_NAME);
            data.AppendLine("OSR=" + SOFTWARE_RELEASE);
            data.AppendLine("CU=" + FormatString(Currency.ToString(), MAX_LENGTH_CURRENCY));
            data.AppendLine("LA=" + FormatString(Language.ToString(), MAX_LENGTH_LANGUAGE));
            data.AppendLine("UM=" + FormatString(UnitsMeasure.ToString(), MAX_LENGTH_UNITS_MEASURE));
            data.AppendLine("UW=" + FormatString(UnitsWeight.ToString(), MAX_LENGTH_UNITS_WEIGHT));
            data.AppendLine("UV=" + FormatString(UnitsVolume.ToString(), MAX_LENGTH_UNITS_VOLUME));
            data.AppendLine("UA=" + FormatString(UnitsArea.ToString(), MAX_LENGTH_UNITS_AREA));
        }

        private string CreationDateId
        {
            get
            {
                // yyMMdd gives a two-digit year, month and day with no separators.
                return string.Format("{0:yyMMdd}", DateTime.Today);
            }
        }

        private string CreationTimeId
        {
            get
            {
                // hh is the 12-hour clock with no AM/PM marker, so 02:30 and 14:30 both give
                // "0230".
                return string.Format("{0:hhmm}", DateTime.Now);
            }
        }

        private void WriteFooter(ref StringBuilder data)
        {
            data.AppendLine("END=SIF");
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
            // A value with no fractional digits has no separator, so 7 gives "7" and "0" and is
            // returned as "7.0".
            string sDec = iSeparator < 0 ? "0" : sFull.Substring(iSeparator + 1);

            // Both cuts truncate and never round: 123.456 with iIntCount 2 and iDecCount 2 becomes
            // "12" and "45", giving "12.45"; a minus sign counts toward iIntCount.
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
            int iFormated = iValue;

            // Clamps into 0..iMax: 1200 with iMax 999 gives "999", and -3 gives "0".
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
            // string.Copy throws ArgumentNullException for null; otherwise the text is cut to at
            // most iMaxLenght characters, so "ABCD" with 2 gives "AB".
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
