using System;
using System.Collections;
using System.Collections.Generic;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Requirements;
using PELRIMEX.Core.Utils;

namespace PELRIMEX.Core.DAO
{
	/// <summary>
	/// Data-access contract for authors, their libraries and library contents. Most loaders fill a
	/// list the caller passes in rather than returning a new one, so the caller owns the collection
	/// and decides whether to clear it first.
	/// </summary>
	public interface ILibraryDAO : PELRIMEX.Core.DAO.IIDSLocationAwareDAO, PELRIMEX.Core.Requirements.R_RALMETEC2013_0010, PELRIMEX.Core.Requirements.R_RALMETEC2013_0011,
		PELRIMEX.Core.Requirements.R_RALMETEC2013_0035, PELRIMEX.Core.Requirements.R_RALMETEC2013_0038
	{
		/// <summary>
		/// Fills the caller's list with authors; the list is passed in rather than returned.
		/// </summary>
		void LoadAuthors(IList<IEDITABLE_AUTHOR> lstAuthors);
		/// <summary>
		/// Looks up one author by its number.
		/// </summary>
		IEDITABLE_AUTHOR GetAuthor(string sAuthorNumber);
		/// <summary>
		/// Fills the caller's list with the libraries that belong to the given author.
		/// </summary>
		void LoadLibraries(IList<IEDITABLE_LIBRARY> lstLibraries, IEDITABLE_AUTHOR objAuthor);
		IEDITABLE_LIBRARY GetLibrary(string sLibraryNumber);
		/// <summary>
		/// Overload that resolves the library within the given author rather than by number alone.
		/// </summary>
		IEDITABLE_LIBRARY GetLibrary(string sLibraryNumber, IEDITABLE_AUTHOR objAuthor);

		/// <summary>
		/// Removes the given author from the database.
		/// </summary>
		/// <param name="objAuthor">Author to remove</param>
		void RemoveAuthor(IAUTHOR objAuthor);

		/// <summary>
		/// Removes the given library from the database.
		/// </summary>
		/// <param name="objLibrary">Library to remove</param>
		void RemoveLibrary(ILIBRARY objLibrary);
		/// <summary>
		/// Takes author and library numbers rather than entities, so a cached library can be reset
		/// without loading it first.
		/// </summary>
		void ResetLibraryCache(string sAuthorNumber, string sLibraryNumber);

		/// <summary>
		/// Loads all the root product groups of the given library.
		/// 
		/// Root product groups are product groups without parents.
		/// </summary>
		/// <param name="lstClassifications">List of product groups {Entity - Product Group}</param>
		/// <param name="objLibrary">Library</param>
		void LoadClassifications(IList<IEDITABLE_PRODUCT_CLASSIFICATION> lstClassifications, ILIBRARY objLibrary);

		/// <summary>
		/// Loads all the child product groups of the given parent product group in the given library.
		/// </summary>
		/// <param name="lstClassifications">List of product groups {Entity - ProductGroup}</param>
		/// <param name="objLibrary">Library</param>
		/// <param name="objParent">Parent product group</param>
		void LoadClassifications(IList<IEDITABLE_PRODUCT_CLASSIFICATION> lstClassifications, ILIBRARY objLibrary, IEDITABLE_PRODUCT_CLASSIFICATION objParent);

		/// <summary>
		/// Loads all the product groups that contain the product with the part number sChildProductNumber.
		/// </summary>
		/// <param name="lstClassifications">List of product groups {Entity - ProductGroup}</param>
		/// <param name="objLibrary">Library</param>
		/// <param name="sChildProductNumber">Part number of the product</param>
		void LoadClassificationsByProduct(IList<IEDITABLE_PRODUCT_CLASSIFICATION> lstClassifications, ILIBRARY objLibrary, string sChildProductNumber);
		/// <summary>
		/// Counterpart of LoadClassificationsByProduct, matching product groups that contain the
		/// typical with the given number.
		/// </summary>
		void LoadClassificationsByTypical(IList<IEDITABLE_PRODUCT_CLASSIFICATION> lstClassifications, ILIBRARY objLibrary, string sTypicalNumber);
		/// <summary>
		/// The number is resolved within the given library, so the same number may name different
		/// product groups in different libraries.
		/// </summary>
		IEDITABLE_PRODUCT_CLASSIFICATION GetClassification(string sClassificationNumber, ILIBRARY objLibrary);

		/// <summary>
		/// Part numbers are looked up within the given library only.
		/// </summary>
		IEDITABLE_PRODUCT GetProduct(string sPartNumber, ILIBRARY objLibrary);

		/// <summary>
		/// Loads all the products from the database.
		/// </summary>
		/// <param name="lstProducts">List of products {Entity - Product}</param>
		void LoadAllProducts(IList<IEDITABLE_PRODUCT> lstProducts, ILIBRARY objLibrary);

		/// <summary>
		/// Overload that narrows the load to a date range given by the two DateTime bounds.
		/// </summary>
		void LoadAllProducts(IList<IEDITABLE_PRODUCT> lstProducts, ILIBRARY objLibrary, DateTime dtStartFilter, DateTime dtEndFilter);

		/// <summary>
		/// Loads all the families from the database.
		/// </summary>
		/// <param name="lstFamilies">List of families {Entity - Family}</param>
		/// <param name="objLibrary"></param>
		void LoadAllFamilies(IList<IEDITABLE_PRODUCT_FAMILY> lstFamilies, ILIBRARY objLibrary);
		/// <summary>
		/// Families are looked up by GUID string here, while products and libraries use numbers.
		/// </summary>
		IEDITABLE_PRODUCT_FAMILY GetFamilyByGUID(ILIBRARY objLibrary, string sFamilyGUID);

		/// <summary>
		/// Single-product form of the batch overload below; that overload returns a dictionary
		/// keyed by part number.
		/// </summary>
		IEDITABLE_PRODUCT_FAMILY GetFamilyByProdPartNumber(ILIBRARY objLibrary, string sProdPartNumber);

		/// <summary>
		/// Returns Product Part Number with its Family which is hosted.
		/// </summary>
		/// <param name="objLibrary"></param>
		/// <param name="lstProducts"></param>
		Dictionary<string, IEDITABLE_PRODUCT_FAMILY> GetFamilyByProdPartNumber(ILIBRARY objLibrary, List<IEDITABLE_PRODUCT> lstProducts);

		/// <summary>
		/// Updates information relevant to graphics for all products in the library. 
		/// Returns the number of products whose information was updated.
		/// </summary>
		int UpdateProductGraphicsInfo(ILIBRARY objLibrary);

		/// <summary>
		/// Query store for library graphic files that are not used by any of the products.
		/// </summary>
		/// <param name="objLibrary"></param>
		/// <returns></returns>
		string[] GetUnusedGraphicFiles(ILIBRARY objLibrary);

		/// <summary>
		/// Loads the associated tags for the given product
		/// </summary>
		/// <param name="lstTags"></param>
		/// <param name="objLibrary"></param>
		/// <param name="objProduct"></param>
		void LoadProductTags(IList<IEDITABLE_PRODUCT_TAG> lstTags, ILIBRARY objLibrary, IPRODUCT objProduct);
		/// <summary>
		/// Fills the caller's list with every tag in the library, not only the tags of one product.
		/// </summary>
		void LoadAllTags(IList<IEDITABLE_PRODUCT_TAG> lstTags, ILIBRARY objLibrary);
		/// <summary>
		/// Fills the caller's list with the library's tags that match sTagName.
		/// </summary>
		void SearchTags(IList<IEDITABLE_PRODUCT_TAG> lstTags, ILIBRARY objLibrary, string sTagName);
		/// <summary>
		/// Compares the library with another library found under the given root path and reports
		/// the result.
		/// </summary>
		ILibraryCompareResult CompareLibrary(ILIBRARY objLibrary, string sComparedLibraryRootPath);
		/// <summary>
		/// Clears all cached data; ResetLibraryCache clears a single library.
		/// </summary>
		void ResetCache();
		/// <summary>
		/// The three loaders below expand one resource into its products, finish options and
		/// typicals.
		/// </summary>
		void LoadAllLibraryResources(IList<IEDITABLE_LIBRARY_RESOURCE> lstLibraryResources, ILIBRARY objLibrary);
		void LoadLibraryResourceProducts(IList<IEDITABLE_LIBRARY_RESOURCE_PRODUCT> lstLibraryResourceProducts, IEDITABLE_LIBRARY_RESOURCE objLibraryResource);
		void LoadLibraryResourceFinishOptions(IList<IEDITABLE_LIBRARY_RESOURCE_FINISH_OPTION> lstLibraryResourceFinishOptions, IEDITABLE_LIBRARY_RESOURCE objLibraryResource);
		void LoadLibraryResourceTypicals(IList<IEDITABLE_LIBRARY_RESOURCE_TYPICAL> lstLibraryResourceTypicals, IEDITABLE_LIBRARY_RESOURCE objLibraryResource);
		/// <summary>
		/// Overloads load extended properties for an author or a library, chosen by category object
		/// or category identifier string, or for a single product.
		/// </summary>
		void LoadExtendedProperties(IAUTHOR objAuthor, Category objCategory);
		void LoadExtendedProperties(IAUTHOR objAuthor, string sCategoryIdentifier);
		void LoadExtendedProperties(ILIBRARY objLibrary, Category objCategory);
		void LoadExtendedProperties(ILIBRARY objLibrary, string sCategoryIdentifier);
		void LoadExtendedProperties(IPRODUCT objProduct);
	}
}
