using System;
using System.Linq;
using System.Collections.Generic;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Entities.Search;
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Core.DAO
{
	/// <summary>
	/// Contract for user tags on library items, and for searches over tagged items.
	/// </summary>
	public interface IUserTagDAO : R_RALMETEC2013_0002, R_RALMETEC2013_0003, R_RALMETEC2013_0004, R_RALMETEC2013_0005, R_RALMETEC2013_0006, R_RALMETEC2013_0009, R_RALMETEC2013_0013, R_RALMETEC2013_0014, R_RALMETEC2013_0007
	{
		/// <summary>
		/// Determines if a library item is tagged with a tag.
		/// </summary>
		/// <param name="objItem">Library Item <see cref="ILIBRARY_ITEM"/></param>
		/// <param name="sTag">Tag name <see cref="string"/></param>
		/// <returns>True if library item is tagged with the tag, false otherwise <see cref="bool"/></returns>
		bool IsAssociated(ILIBRARY_ITEM objItem, string sTag);

		/// <summary>
		/// Tags a library item with a tag.
		/// </summary>
		/// <param name="objItem">Library item <see cref="ILIBRARY_ITEM"/></param>
		/// <param name="sTag">Tag name <see cref="string"/></param>
		void Associate(ILIBRARY_ITEM objItem, string sTag);

		/// <summary>
		/// Removes the tag from a library item.
		/// </summary>
		/// <param name="objItem">Library item <see cref="ILIBRARY_ITEM"/></param>
		/// <param name="sTag">Tag name <see cref="string"/></param>
		void Dissociate(ILIBRARY_ITEM objItem, string sTag);

		/// <summary>
		/// Fetches the list of tags with which a library item is tagged.
		/// </summary>
		/// <param name="lstTags">List of tags that will be populated <see cref="IList{T}"/></param>
		/// <param name="objItem">Library item <see cref="ILIBRARY_ITEM"/></param>
		void LoadUserTags(IList<string> lstTags, ILIBRARY_ITEM objItem);

		/// <summary>
		/// Performs a search using the term against all library items that have been tagged.
		/// </summary>
		/// <param name="sTerm">Term that will be used in search criteria <see cref="string"/></param>
		/// <param name="lstResults">List that will be populated with search results <see cref="IList{T}"/></param>
		/// <param name="objCriteria">Search criteria <see cref="ISearchCriteria"/></param>
		/// <param name="objGraphicFilter">List of filters to be applied to the results <see cref="IFilterStrategy"/></param>
		/// <param name="objLibraryItemLoader">Object that will be used in loading the entities <see cref="IUserTagLibraryItemLoader"/></param>
		void SearchTerm(string sTerm, IList<ISearchResult> lstResults, ISearchCriteria objCriteria, IFilterStrategy objGraphicFilter, IUserTagLibraryItemLoader objLibraryItemLoader);

		/// <summary>
		/// Performs a search using the term against all library items from the given library that have been tagged.
		/// </summary>
		/// <param name="sTerm">Term that will be used in search criteria <see cref="string"/></param>
		/// <param name="objLibrary">Library to be searched <see cref="ILIBRARY"/></param>
		/// <param name="lstResults">List that will be populated with search results <see cref="IList{T}"/></param>
		/// <param name="objCriteria">Search criteria <see cref="ISearchCriteria"/></param>
		/// <param name="objFilter">List of filters to be applied to the results <see cref="IFilterStrategy"/></param>
		/// <param name="objLoader">Object that will be used in loading the entities <see cref="IUserTagLibraryItemLoader"/></param>
		void SearchTerm(string sTerm, ILIBRARY objLibrary, IList<ISearchResult> lstResults, ISearchCriteria objCriteria, IFilterStrategy objFilter, IUserTagLibraryItemLoader objLoader);

		/// <summary>
		/// Performs a search using the term against all library items from the given author's libraries that have been tagged.
		/// </summary>
		/// <param name="sTerm">Term that will be used in search criteria <see cref="string"/></param>
		/// <param name="objAuthor">Author to be used for searching only his libraries <see cref="IAUTHOR"/></param>
		/// <param name="lstResults">List that will be populated with search results <see cref="IList{T}"/></param>
		/// <param name="objCriteria">Search criteria <see cref="ISearchCriteria"/></param>
		/// <param name="objFilter">List of filters to be applied to the results <see cref="IFilterStrategy"/></param>
		/// <param name="objLoader">Object that will be used in loading the entities <see cref="IUserTagLibraryItemLoader"/></param>
		void SearchTerm(string sTerm, IAUTHOR objAuthor, IList<ISearchResult> lstResults, ISearchCriteria objCriteria, IFilterStrategy objFilter, IUserTagLibraryItemLoader objLoader);

		/// <summary>
		/// Returns the number of matches found in item's user tags
		/// </summary>
		/// <param name="sTerm">Term that will be used in search criteria <see cref="string"/></param>
		/// <param name="objItem">Library Item <see cref="ILIBRARY_ITEM"/></param>
		/// <param name="objCriteria">Search criteria <see cref="ISearchCriteria"/></param>
		int MatchTags(string sTerm, ILIBRARY_ITEM objItem, ISearchCriteria objCriteria);
	}
	
	// Loader used for resolving library items from strings
	public interface IUserTagLibraryItemLoader
	{
		/// <summary>
		/// Items are resolved from the author number, library number and item number together.
		/// </summary>
		IEDITABLE_PRODUCT GetProduct(string sAuthorNumber, string sLibraryNumber, string sPartNumber);
		IEDITABLE_TYPICAL GetTypical(string sAuthorNumber, string sLibraryNumber, string sNumber);
	}
}
