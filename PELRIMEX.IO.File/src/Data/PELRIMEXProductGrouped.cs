/*
 * Pairs one product with a count of matching products and passes through its part number,
 * description, library name and author name. The count starts at 1 unless given, and
 * IncrementCounter or ProductCount changes it.
 */
namespace PELRIMEX.IO.File.Data {
	public class PELRIMEXProductGrouped {
		private PELRIMEXProduct _objProduct;
		private int _iSameProductCount;

		public PELRIMEXProductGrouped(PELRIMEXProduct objProduct) {
			_objProduct = objProduct;
			_iSameProductCount = 1;
		}
		public PELRIMEXProductGrouped(PELRIMEXProduct objProduct, int iSameProductCount) {
			_objProduct = objProduct;
			_iSameProductCount = iSameProductCount;
		}

		public void IncrementCounter() {
			_iSameProductCount++;
		}

		public PELRIMEXProduct Product {
			get { return _objProduct; }
		}
		public string PartNumber {
			get { return _objProduct.ProductPartNumber; }
		}
		public string Description {
			get { return _objProduct.Description; }
		}
		/// <summary>
		/// Library and Author are looked up from the product's current ids on every read, so they
		/// follow later id changes.
		/// </summary>
		public string Library {
			get { return _objProduct.Library.Name; }
		}
		public string Author {
			get { return _objProduct.Author.Name; }
		}
		public int ProductCount {
			get { return _iSameProductCount; }
			set { _iSameProductCount = value; }
		}
	}
}
