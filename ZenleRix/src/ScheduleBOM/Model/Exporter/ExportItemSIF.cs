/*
 * Holds one item record for the SIF export and renders it as KEY=value lines. String fields
 * default to empty when null, and on each read they are passed with a per-field length limit to
 * BRAVAFENScheduleExporterSIF.FormatString. Quantity is a plain int. ToStringExport writes product
 * number, description, manufacturer code, catalog code, tag and quantity, in that order.
 */
using System;
using PELRIMEX.Common.Interface.Classes;
using Autodesk.AutoCAD.DatabaseServices;
using System.Text;

namespace ZenleRix.ScheduleBOM.Model.Exporter
{
    public class ExportItemSIF
    {
        /// <summary>
        /// Limits and line prefixes for the record; ToStringExport writes only the PN, PD, MC, CC,
        /// TG and QT prefixes.
        /// </summary>
        protected const int    MAX_QUANTITY                   = 9999;
        protected const int    MAX_LENGTH_PRODUCTNUMBER       = 20;
        protected const int    MAX_LENGTH_PRODUCTDESCRIPTION  = 6000;
        protected const int    MAX_LENGTH_TAG                 = 8;
        protected const int    MAX_LENGTH_3DIMAGENAME         = 8;
        protected const int    MAX_LENGTH_MANUFACTURERCODE    = 20;
        protected const int    MAX_LENGTH_CATALOGCODE         = 6;
        protected const int    MAX_LENGTH_GENERIC_CODE        = 20;
        protected const int    MAX_LENGTH_INTEGER_LIST_PRICE  = 6;
        protected const int    MAX_LENGTH_DECIMAL_LIST_PRICE  = 2;
        protected const int    MAX_LENGTH_INTEGER_BUY_PRICE   = 6;
        protected const int    MAX_LENGTH_DECIMAL_BUY_PRICE   = 2;
        protected const int    MAX_LENGTH_INTEGER_SELL_PRICE  = 6;
        protected const int    MAX_LENGTH_DECIMAL_SELL_PRICE  = 2;

        protected const int    MAX_VALUE_PURCHASE_PERCENTAGE  = 9;
        protected const int    PURCHASE_PERCENTAGE_COUNT      = 4;

        protected const string CAPSIF_SIMBOL_QUANTITY         = "QT=";
        protected const string CAPSIF_SIMBOL_PRODUCTNUMBER    = "PN=";
        protected const string CAPSIF_SIMBOL_PRODUCTDESCRIPTION= "PD=";
        protected const string CAPSIF_SIMBOL_TAG              = "TG=";
        protected const string CAPSIF_SIMBOL_3DIMAGENAME      = "3D=";
        protected const string CAPSIF_SIMBOL_CATALOGCODE      = "CC=";
        protected const string CAPSIF_SIMBOL_MANUFACTURERCODE = "MC=";
        protected const string CAPSIF_SIMBOL_GENERIC_CODE     = "GC=";
        protected const string CAPSIF_SIMBOL_LIST_PRICE       = "PL=";
        protected const string CAPSIF_SIMBOL_BUY_PRICE        = "BP=";
        protected const string CAPSIF_SIMBOL_SELL_PRICE       = "SP=";
        protected const string CAPSIF_SIMBOL_PURCHASE_PERCENTAGE = "P%=";
        protected const string CAPSIF_SIMBOL_PERCENTAGE_SEPARATOR = "|";

        // CAPSIF FIELDS
        #region CapsifFields

        private int _iQuantity; 
        /// <summary>
        /// Unlike the string fields, it is read back exactly as stored, and ToStringExport prints
        /// it with the int's default text.
        /// </summary>
        public   int Quantity
        {
            get{ return _iQuantity; } 
            set{ _iQuantity = value; }
        }        
        
        private string _sProductNumber;
        public string ProductNumber
        {
	        get 
            {
                // Null becomes an empty string and stays stored that way before formatting; the
                // other string properties follow the same pattern.
                if(_sProductNumber == null)
                {
                    _sProductNumber = String.Empty;
                }
                return BRAVAFENScheduleExporterSIF.FormatString(_sProductNumber,MAX_LENGTH_PRODUCTNUMBER); 
            }
	        set { _sProductNumber = value; }
        }

        private string _sProductDescription;
        public string ProductDescription
        {
	        get 
            {
                if(_sProductDescription == null)
                {
                    _sProductDescription = String.Empty;
                }
                // Description is passed limit 6000, the widest of the fields written here.
                return BRAVAFENScheduleExporterSIF.FormatString(_sProductDescription,MAX_LENGTH_PRODUCTDESCRIPTION); 
            }
	        set { _sProductDescription = value; }
        }

        private string _sTag;
        public string Tag
        {
	        get 
            {
                if(_sTag == null)
                {
                    _sTag = String.Empty;
                }
                // Tag is passed limit 8.
                return BRAVAFENScheduleExporterSIF.FormatString(_sTag,MAX_LENGTH_TAG); 
            }
	        set { _sTag = value; }
        }

        private string _sManufactureCode;
        public string ManufactureCode
        {
	        get 
            {
                if(_sManufactureCode == null)
                {
                    _sManufactureCode = String.Empty;
                }
                return BRAVAFENScheduleExporterSIF.FormatString(_sManufactureCode,MAX_LENGTH_MANUFACTURERCODE); 
            }
	        set { _sManufactureCode = value; }
        }

        private string _sCatalogCode;
        public string CatalogCode
        {
	        get 
            {
                if(_sCatalogCode == null)
                {
                    _sCatalogCode = String.Empty;
                }
                // Catalog code is passed limit 6.
                return BRAVAFENScheduleExporterSIF.FormatString(_sCatalogCode,MAX_LENGTH_CATALOGCODE); 
            }
	        set { _sCatalogCode = value; }
        }
        
        #endregion

      /// <summary>
        /// Builds a string with all values for export.
        /// </summary>
        /// <returns>String that represents an CAPSIF.</returns>
        public string ToStringExport()
        {
            // AppendLine ends each line with Environment.NewLine; a Quantity of 3, for example,
            // gives the line "QT=3".
            StringBuilder data = new StringBuilder();
            data.AppendLine(CAPSIF_SIMBOL_PRODUCTNUMBER + ProductNumber);
            data.AppendLine(CAPSIF_SIMBOL_PRODUCTDESCRIPTION + ProductDescription);
            data.AppendLine(CAPSIF_SIMBOL_MANUFACTURERCODE + ManufactureCode);
            data.AppendLine(CAPSIF_SIMBOL_CATALOGCODE + CatalogCode);
            data.AppendLine(CAPSIF_SIMBOL_TAG + Tag);            
            data.AppendLine(CAPSIF_SIMBOL_QUANTITY + Quantity);            

            return data.ToString();
        }
    }   
}
