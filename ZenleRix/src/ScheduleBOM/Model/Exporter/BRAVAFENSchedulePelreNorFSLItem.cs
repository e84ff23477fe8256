/*
 * Holds one item record for the FSL export and renders it as KEY=value lines. Numeric fields are
 * stored as int and set from strings, and string fields default to empty when null. Each getter
 * passes its value with a per-field limit to the static helpers of BRAVAFENScheduleExporterFSL.
 * ToStringExport writes the formatted values in a fixed order, ending with an END line.
 */
using System.Text;
using PELRIMEX.Common.Interface.Classes;

namespace ZenleRix.ScheduleBOM.Model.Exporter
{
    public class BRAVAFENSchedulePelreNorFSLItem
    {
        /// <summary>
        /// Limits handed to FormatInteger and FormatString by the getters below.
        /// </summary>
        private const int MAX_QUANTITY = 99999;
        private const int MAX_LENGTH_PRODUCTNUMBER = 20;
        private const int MAX_LENGTH_QUALIFIER = 2;
        private const int MAX_LENGTH_PRODUCTDESCRIPTION = 60;
        private const int MAX_LENGTH_TAG = 14;
        private const int MAX_LENGTH_KEYNOTE = 60;
        private const int MAX_LENGTH_CATALOGIDENTIFIER = 3;
        private const int MAX_ITEMSEQUENCENUMBER = 999;

        /// <summary>
        /// Line prefixes written by ToStringExport; the ISN prefix also builds the closing END
        /// line.
        /// </summary>
        private const string FSLSIF_SIMBOL_QUANTITY = "QT=";
        private const string FSLSIF_SIMBOL_PRODUCTNUMBER = "PN=";
        private const string FSLSIF_SIMBOL_QUALIFIER = "PQ=";
        private const string FSLSIF_SIMBOL_PRODUCTDESCRIPTION = "PD=";
        private const string FSLSIF_SIMBOL_TAG = "TG=";
        private const string FSLSIF_SIMBOL_CATALOGIDENTIFIER = "CT=";
        private const string FSLSIF_SIMBOL_ITEMSEQUENCENUMBER = "ISN=";
        private const string FSLSIF_SIMBOL_END = "END=";

        // CAPSIF FIELDS
        #region CapsifFields

        private int _iQuantity;
        /// <summary>
        /// int.TryParse stores 12 for "12", while empty, non-numeric or out-of-range text stores 0
        /// instead of throwing.
        /// </summary>
        public string Quantity
        {
            get { return BRAVAFENScheduleExporterFSL.FormatInteger(_iQuantity, MAX_QUANTITY); }
            set { int.TryParse(value, out _iQuantity); }
        }

        private string _sProductNumber;
        public string ProductNumber
        {
            get
            {
                // Null is turned into an empty string and kept in the field, so FormatString
                // always receives a string; the other string properties repeat this pattern.
                if (_sProductNumber == null)
                {
                    _sProductNumber = string.Empty;
                }
                return BRAVAFENScheduleExporterFSL.FormatString(_sProductNumber, MAX_LENGTH_PRODUCTNUMBER);
            }
            set { _sProductNumber = value; }
        }

        private string _sQualifier;
        public string Qualifier
        {
            get
            {
                if (_sQualifier == null)
                {
                    _sQualifier = string.Empty;
                }
                return BRAVAFENScheduleExporterFSL.FormatString(_sQualifier, MAX_LENGTH_QUALIFIER);
            }
            set { _sQualifier = value; }
        }

        private string _sProductDescription;
        public string ProductDescription
        {
            get
            {
                if (_sProductDescription == null)
                {
                    _sProductDescription = string.Empty;
                }
                return BRAVAFENScheduleExporterFSL.FormatString(_sProductDescription, MAX_LENGTH_PRODUCTDESCRIPTION);
            }
            set { _sProductDescription = value; }
        }

        private string _sTag;
        public string Tag
        {
            get
            {
                if (_sTag == null)
                {
                    _sTag = string.Empty;
                }
                return BRAVAFENScheduleExporterFSL.FormatString(_sTag, MAX_LENGTH_TAG);
            }
            set { _sTag = value; }
        }

        private string _sCatalogIdentifier;
        public string CatalogIdentifier
        {
            get
            {
                if (_sCatalogIdentifier == null)
                {
                    _sCatalogIdentifier = string.Empty;
                }
                return BRAVAFENScheduleExporterFSL.FormatString(_sCatalogIdentifier, MAX_LENGTH_CATALOGIDENTIFIER);
            }
            set { _sCatalogIdentifier = value; }
        }

        private int _iItemSequenceNumber;
        /// <summary>
        /// Parsed the same way as Quantity, with limit 999 passed when read.
        /// </summary>
        public string ItemSequenceNumber
        {
            get { return BRAVAFENScheduleExporterFSL.FormatInteger(_iItemSequenceNumber, MAX_ITEMSEQUENCENUMBER); }
            set { int.TryParse(value, out _iItemSequenceNumber); }
        }

        #endregion


        /// <summary>
        /// Builds a string with all values for export.
        /// </summary>
        /// <returns>String that represents an CAPSIF.</returns>
        public string ToStringExport()
        {
            // Output order is ISN, PN, QT, TG, PQ, PD, CT, END, each on its own line.
            StringBuilder data = new StringBuilder();
            data.AppendLine(FSLSIF_SIMBOL_ITEMSEQUENCENUMBER + ItemSequenceNumber);
            data.AppendLine(FSLSIF_SIMBOL_PRODUCTNUMBER + ProductNumber);
            data.AppendLine(FSLSIF_SIMBOL_QUANTITY + Quantity);
            data.AppendLine(FSLSIF_SIMBOL_TAG + Tag);
            data.AppendLine(FSLSIF_SIMBOL_QUALIFIER + Qualifier);
            data.AppendLine(FSLSIF_SIMBOL_PRODUCTDESCRIPTION + ProductDescription);
            data.AppendLine(FSLSIF_SIMBOL_CATALOGIDENTIFIER + CatalogIdentifier);
            // Substring drops the last character of "ISN=", so the line reads "END=ISN".
            data.AppendLine(FSLSIF_SIMBOL_END + FSLSIF_SIMBOL_ITEMSEQUENCENUMBER.Substring(0, FSLSIF_SIMBOL_ITEMSEQUENCENUMBER.Length-1));

            return data.ToString();
        }
    }
}
