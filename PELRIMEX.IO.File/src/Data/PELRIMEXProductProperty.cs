namespace PELRIMEX.IO.File.Data {
	/// <summary>
	/// A named string value attached to a product. The name is fixed at construction and becomes
	/// the lookup key when the property is added.
	/// </summary>
	public class PELRIMEXProductProperty {
		private PELRIMEXProduct _objProduct;
		private string _sName;
		private string _sValue;

		public static PELRIMEXProductProperty Clone(PELRIMEXProductProperty objProperty) {
			if (objProperty == null) {
				return null;
			}
			// The copy keeps the source's owning product until AddProperty on a new product
			// re-owns it.
			return new PELRIMEXProductProperty(objProperty.Name) {
				_objProduct = objProperty._objProduct,
				_sName = objProperty._sName,
				_sValue = objProperty._sValue
			};
		}

		/// <summary>
		/// Get or set the product associated with this property.
		/// </summary>
		public PELRIMEXProduct Product {
			get { return _objProduct; }
			set { _objProduct = value; }
		}
		/// <summary>
		/// Get the property name.
		/// </summary>
		public string Name {
			get { return _sName; }
		}
		/// <summary>
		/// Get or set the property value.
		/// </summary>
		public string Value {
			get { return _sValue; }
			set { _sValue = value; }
		}
		public PELRIMEXProductProperty(string sName) {
			_sName = sName;
		}
	}
}
