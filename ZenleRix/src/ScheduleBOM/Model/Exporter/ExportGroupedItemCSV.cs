/*
 * Holds one grouped row for the CSV exporter, a part with its text columns, a count and a summed
 * quantity factor, and formats it as a single CSV line.
 */
using System;
using System.Text;

namespace ZenleRix.ScheduleBOM.Model.Exporter
{
    public class ExportGroupedItemCSV
    {
    	#region Atributos
    	private String _sPartNumber;
    	private String _sDescription;
    	private String _sTag;
    	private String _sManufactureCode;
    	private String _sCatalogCode;
    	/// <summary>
    	/// Both start at zero. The grouping exporter sets Quantity to 1 for a part's first item and
    	/// adds one per repeat, and QtFactor sums the items' factors.
    	/// </summary>
    	private int _iQuantity;
        private Double _dQtFactor;
        private String _sUnit;
    	#endregion
    	
  		#region Propriedades
  		
  		public int Quantity {
    		get { return _iQuantity; }
    		set { _iQuantity = value; }
		}
  		
		
		/// <summary>
		/// Text fields start null, and each getter replaces null with String.Empty on first read,
		/// so ToStringExport and CsvField can call string methods on them without null checks.
		/// </summary>
		public String PartNumber {
    		get { 
    				if(_sPartNumber == null)
    				{
    					_sPartNumber = String.Empty;
    				}
    		
    			  return _sPartNumber; 
    		}
    		set { _sPartNumber = value; }
		}
		public String Description {
    		get { 
                    if(_sDescription == null)
    				{
                        _sDescription = String.Empty;
    				}
                            
    			  return _sDescription;
    		
    		
    		}
    		set { _sDescription = value; }
		}
		public String Tag {
    		get { 
    			  if(_sTag == null)
    				{
                        _sTag = String.Empty;
    				}
    			  return _sTag; 
    		}
    		set { _sTag = value; }
		}
		
		public String ManufactureCode {
    		get { 
                    if(_sManufactureCode == null)
    				{
                        _sManufactureCode  = String.Empty;
    				}
    			  return _sManufactureCode; 
    		}
    		set { _sManufactureCode = value; }
		}
		
		public String CatalogCode {
    		get { 
                    if(_sCatalogCode == null)
    				{
                        _sCatalogCode = String.Empty;
    				}
    			  return _sCatalogCode; 
    		}
    		set { _sCatalogCode = value; }
		}

	    public Double QtFactor {
    	    get { return _dQtFactor; }
    	    set { _dQtFactor = value; }
    	}

        public String Unit
        {
            get
            {
                if (_sUnit == null)
                {
                    _sUnit = String.Empty;
                }
                return _sUnit;
            }
            set { _sUnit = value; }
        }

    	#endregion
        
        
        /// <summary>
        /// Column order is Part Number, Description, Manufacturer Code, Catalog Code, Tag,
        /// Quantity, Qt.Factor, matching the grouped exporter header. Description is always quoted;
        /// the other text fields are quoted only when they contain a comma, quote or line break.
        /// QtFactor uses invariant culture so the decimal separator stays "." and does not clash
        /// with the commas, for example 2.5 rather than 2,5.
        /// </summary>
        public string ToStringExport()
        {
        	StringBuilder objStringBuilder = new StringBuilder();
        	// Quantity is an int, so concatenation writes it without group separators whatever the
        	// culture.
        	objStringBuilder.Append(CsvField(PartNumber) + ",\"" + Description.Replace("\"", "\"\"") + "\"," + CsvField(ManufactureCode) + "," + CsvField(CatalogCode) + "," + CsvField(Tag) + "," + Quantity + "," + QtFactor.ToString(System.Globalization.CultureInfo.InvariantCulture));
        	return objStringBuilder.ToString();
        }

        /// <summary>
        /// Quotes a field only when it holds a comma, quote, carriage return or line feed, and
        /// doubles inner quotes as CSV requires: a"b becomes "a""b", while plain text such as AB12
        /// is returned unchanged.
        /// </summary>
        private static string CsvField(string value)
        {
            if (value.IndexOfAny(new char[] { ',', '"', '\r', '\n' }) >= 0)
            {
                return "\"" + value.Replace("\"", "\"\"") + "\"";
            }
            return value;
        }
    }
    
 
       
    
}
