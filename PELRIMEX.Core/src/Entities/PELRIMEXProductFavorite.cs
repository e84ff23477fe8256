/*
 * Favorite that points at a product through an owner number made of its location, author, library
 * and part numbers joined with "|_|". One constructor builds that key from a product. The other
 * parses a stored key and looks each part up through ServiceManager to get the product back. Name
 * is the product's part number.
 */
using System;
using PELRIMEX.Core.Services;

namespace PELRIMEX.Core.Entities
{
	public class PELRIMEXProductFavorite : AIDSFavorite
	{
		private string _sNumber;
		private string _sOwnerNumber;
		private IPRODUCT _objProduct;

		public static string GetProductOwnerNumber (IPRODUCT objProduct)
		{
			// Example: location L1, author A2, library LB and part P-9 give "L1|_|A2|_|LB|_|P-9".
			return string.Format ("{0}|_|{1}|_|{2}|_|{3}", 
			                      objProduct.Library.Location.Number,
			                      objProduct.Library.Author.Number,
			                      objProduct.Library.Number,
			                      objProduct.PartNumber);
		}
		
		public PELRIMEXProductFavorite (PELRIMEXFavoriteGroup objGroup, IPRODUCT objProduct) : base (objGroup)
		{
			_sOwnerNumber = GetProductOwnerNumber (objProduct);
			// The favorite's Number prefixes the group number, so group G7 and the key above give
			// "G7L1|_|A2|_|LB|_|P-9", and the same product has a different Number in each group.
			_sNumber = objGroup.Number + _sOwnerNumber;
			_objProduct = objProduct;
		}

		public PELRIMEXProductFavorite (PELRIMEXFavoriteGroup objGroup, string sNumber, string sOwnerNumber) : base (objGroup)
		{
			// The key needs at least four parts; with fewer, the indexing below throws
			// IndexOutOfRangeException.
			string[] lstNumbers = sOwnerNumber.Split (new string[] {"|_|"}, StringSplitOptions.None);
			string sLocationNumber = lstNumbers [0];
			string sAuthorNumber = lstNumbers [1];
			string sLibraryNumber = lstNumbers [2];
			string sProductNumber = lstNumbers [3];

			ILOCATION objLocation = ServiceManager.Current.LocationServices.GetLocation (sLocationNumber);
			LocationManager objLocationManager = ServiceManager.Current.GetManager (objLocation);
			IAUTHOR objAuthor = objLocationManager.AuthorServices.GetAuthor (sAuthorNumber);
			// A missing author, library or product throws.
			if (objAuthor != null) {
				ILIBRARY objLibrary = objLocationManager.LibraryServices.GetLibrary (sLibraryNumber, objAuthor);
				if (objLibrary != null) {
					_objProduct = objLocationManager.ProductServices.GetProduct (sProductNumber, objLibrary);
					if (_objProduct == null) {
						throw new Exception (string.Format ("PELRIMEXProductFavorite: Invalid product number: {0}. Library: {1}", sProductNumber, sLibraryNumber));
					}
				} else {
					throw new Exception (string.Format("PELRIMEXProductFavorite: Invalid library number: {0}. Author: {1} ({2})", sLibraryNumber, objAuthor.Name, objAuthor.Number));
				}
			} else {
				throw new Exception (string.Format ("PELRIMEXProductFavorite: Invalid author number: {0}", sAuthorNumber));
			}
			
			_sOwnerNumber = sOwnerNumber;
			// The stored number is kept as given rather than rebuilt from the group.
			_sNumber = sNumber;
		}
		
		#region implemented abstract members of AIDSFavorite

		public override IIDSFavorite Copy(PELRIMEXFavoriteGroup objNewGroup)
		{
			// Goes through the product constructor, so the copy's Number is rebuilt from the new
			// group's number.
			return new PELRIMEXProductFavorite(objNewGroup, _objProduct);
		}
		
		public override string Number {
			get {
				return _sNumber;
			}
		}
		
		public override string ObjectNumber {
			get {
				return _sOwnerNumber;
			}
		}

		#endregion
		
		public override string Name {
			get {
				return _objProduct.PartNumber;
			}
		}
		
		public IPRODUCT Product {
			get {
				return _objProduct;
			}
		}
	}
}
