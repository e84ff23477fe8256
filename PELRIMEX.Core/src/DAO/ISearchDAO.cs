using System.Collections.Generic;
using PELRIMEX.Core.Entities.Search;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Requirements;
using PELRIMEX.Core.Utils;

namespace PELRIMEX.Core.DAO
{
	/// <summary>
	/// Contract for the per-library search index and full-text search. SearchTerm overloads cover
	/// all libraries, one author's libraries or a single library; some overloads also sort by
	/// ISearchCriteria.
	/// </summary>
	public interface ISearchDAO: IIDSLocationAwareDAO, PELRIMEX.Core.Requirements.R_RALMETEC2013_0006, PELRIMEX.Core.Requirements.R_RALMETEC2013_0009, PELRIMEX.Core.Requirements.R_RALMETEC2013_0012
	{
		/// <summary>
		/// Indicator of whether or not the index file for the given library has been built.
		/// </summary>
		/// <param name="objLibrary">Library to be evaluated</param>
		/// <returns>Whether or not the index file has been built <see cref="bool"/></returns>
		bool IsIndexBuilt(ILIBRARY objLibrary);

		/// <summary>
		/// Compares Database finished item modification date with the index one from the library.
		/// </summary>
		/// <param name="objLibrary">Library to be evaluated</param>
		/// <returns>-1 if item monification date is older than index one. 0 if the compared date is equal. 1 if item monification date is newer than index one.</returns>
		int CompareIndexDate(ILIBRARY objLibrary);

		/// <summary>
		/// Checks if the index file for the given library has up-to-date schema.
		/// </summary>
		/// <param name="objLibrary">Library to be loaded</param>
		void CheckIndex(ILIBRARY objLibrary);

		/// <summary>
		/// Clears the index for the given library
		/// </summary>
		/// <param name="objLibrary">Library to be cleared</param>
		void ClearIndex(ILIBRARY objLibrary);

		/// <summary>
		/// Clears the index for the given library, releases any open lock
		/// </summary>
		/// <param name="objLibrary">Library to be cleared</param>
		void ClearIndexAndLocks(ILIBRARY objLibrary);

		/// <summary>
		/// Clear all the locks of the library
		/// </summary>
		/// <param name="objLibrary">Library to be cleared</param>
		void ForceClearLocks(ILIBRARY objLibrary);

		/// <summary>
		/// Performs search using the specified term against all available library indexes and applies filters.
		/// </summary>
		/// <param name="sTerm">Term that will be used in search criteria <see cref="string"/></param>
		/// <param name="lstResults">List that will be populated with search results <see cref="ICollection{T}"/></param>
		/// <param name="objFilter">List of conditions to be applied to the results <see cref="IFilterStrategy"/></param>
		void SearchTerm(string sTerm, ICollection<ISearchResult> lstResults, IFilterStrategy objFilter);

		/// <summary>
		/// Performs search using the specified term against the given library index and applies filters.
		/// </summary>
		/// <param name="sTerm">Term that will be used in search criteria <see cref="string"/></param>
		/// <param name="objLibrary">Library containing the index file to search against <see cref="ILIBRARY"/></param>
		/// <param name="lstResults">List that will be populated with search results <see cref="ICollection{T}"/></param>
		/// <param name="objFilter">List of conditions to be applied to the results <see cref="IFilterStrategy"/></param>
		void SearchTerm(string sTerm, ILIBRARY objLibrary, ICollection<ISearchResult> lstResults, IFilterStrategy objFilter);

		/// <summary>
		/// Performs search using the specified term against indexes only for libraries from the given author and applies filters.
		/// </summary>
		/// <param name="sTerm">Term that will be used in search criteria <see cref="string"/></param>
		/// <param name="objAuthor">Author to be used for searching only his libraries <see cref="IAUTHOR"/></param>
		/// <param name="lstResults">List that will be populated with search results <see cref="ICollection{T}"/></param>
		/// <param name="objFilter">List of conditions to be applied to the results <see cref="IFilterStrategy"/></param>
		void SearchTerm(string sTerm, IAUTHOR objAuthor, ICollection<ISearchResult> lstResults, IFilterStrategy objFilter);

		/// <summary>
		/// Performs search using the specified term against all available library indexes, applies filters and sorts the results using provided criteria.
		/// </summary>
		/// <param name="sTerm">Term that will be used in search criteria <see cref="string"/></param>
		/// <param name="lstResults">List that will be populated with search results <see cref="ICollection{T}"/></param>
		/// <param name="objCriteria">Search criteria <see cref="ISearchCriteria"/></param>
		/// <param name="objFilterStrategy">List of conditions to be applied to the results <see cref="IFilterStrategy"/></param>
		void SearchTerm(string sTerm, IList<ISearchResult> lstResults, ISearchCriteria objCriteria, IFilterStrategy objFilterStrategy);

		/// <summary>
		/// Performs search using the specified term against indexes only for libraries from the given author, applies filters and sorts the results using provided criteria.
		/// </summary>
		/// <param name="sTerm">Term that will be used in search criteria <see cref="string"/></param>
		/// <param name="objAuthor">Author to be used for searching only his libraries <see cref="IAUTHOR"/></param>
		/// <param name="lstResults">List that will be populated with search results <see cref="ICollection{T}"/></param>
		/// <param name="objCriteria">Search criteria <see cref="ISearchCriteria"/></param>
		/// <param name="objFilter">List of conditions to be applied to the results <see cref="IFilterStrategy"/></param>
		void SearchTerm(string sTerm, IAUTHOR objAuthor, ICollection<ISearchResult> lstResults, ISearchCriteria objCriteria, IFilterStrategy objFilter);

		/// <summary>
		/// Performs search using the specified term against library index and applies filters, applies filters and sorts the results using provided criteria.
		/// </summary>
		/// <param name="sTerm">Term that will be used in search criteria <see cref="string"/></param>
		/// <param name="objLibrary">Library containing the index file to search against <see cref="ILIBRARY"/></param>
		/// <param name="lstResults">List that will be populated with search results <see cref="ICollection{T}"/></param>
		/// <param name="objCriteria">Search criteria <see cref="ISearchCriteria"/></param>
		/// <param name="objFilter">List of conditions to be applied to the results <see cref="IFilterStrategy"/></param>
		void SearchTerm(string sTerm, ILIBRARY objLibrary, ICollection<ISearchResult> lstResults, ISearchCriteria objCriteria, IFilterStrategy objFilter);

		/// <summary>
		/// Performs search using the term against all available libraries indexes for items associated with at least one tag.
		/// </summary>
		/// <param name="sTerm">Term that will be used in search criteria <see cref="string"/></param>
		/// <param name="lstResults">List that will be populated with search results <see cref="IList{T}"/></param>
		/// <param name="objCriteria">Search criteria <see cref="ISearchCriteria"/></param>
		/// <param name="objFilterStrategy">List of conditions to be applied to the results <see cref="IFilterStrategy"/></param>
		void SearchTermInTags(string sTerm, IList<ISearchResult> lstResults, ISearchCriteria objCriteria, IFilterStrategy objFilterStrategy);

		/// <summary>
		/// Performs search using the term against a library index for items associated with at least one tag.
		/// </summary>
		/// <param name="sTerm">Term that will be used in search criteria <see cref="string"/></param>
		/// <param name="objLibrary">Library to be searched <see cref="ILIBRARY"/></param>
		/// <param name="lstResults">List that will be populated with search results <see cref="IList{T}"/></param>
		/// <param name="objCriteria">Search criteria <see cref="ISearchCriteria"/></param>
		/// <param name="objFilterStrategy">List of conditions to be applied to the results <see cref="IFilterStrategy"/></param>
		void SearchTermInTags(string sTerm, ILIBRARY objLibrary, IList<ISearchResult> lstResults, ISearchCriteria objCriteria, IFilterStrategy objFilterStrategy);

		/// <summary>
		/// Perform a search in all available libraries indexes for library items with identifiers equal to term.
		/// </summary>
		/// <param name="sTerm">Term that will be used in search criteria <see cref="string"/></param>
		/// <param name="lstResults">List that will be populated with search results <see cref="IList{T}"/></param>
		/// <param name="objCriteria">Search criteria <see cref="ISearchCriteria"/></param>
		/// <param name="objFilterStrategy">List of conditions to be applied to the results <see cref="IFilterStrategy"/></param>
		void SearchIdentifiers(string sTerm, IList<ISearchResult> lstResults, ISearchCriteria objCriteria, IFilterStrategy objFilterStrategy);

		/// <summary>
		/// Perform a search in the library index for library items with identifiers equal to term.
		/// </summary>
		/// <param name="sTerm">Term that will be used in search criteria <see cref="string"/></param>
		/// <param name="objLibrary">Library to be searched <see cref="ILIBRARY"/></param>
		/// <param name="lstResults">List that will be populated with search results <see cref="IList{T}"/></param>
		/// <param name="objCriteria">Search criteria <see cref="ISearchCriteria"/></param>
		/// <param name="objFilterStrategy">List of conditions to be applied to the results <see cref="IFilterStrategy"/></param>
		void SearchIdentifiers(string sTerm, ILIBRARY objLibrary, IList<ISearchResult> lstResults, ISearchCriteria objCriteria, IFilterStrategy objFilterStrategy);

		/// <summary>
		/// Perform a search in all available libraries indexes for library items with details that contain term.
		/// </summary>
		/// <param name="sTerm">Term that will be used in search criteria <see cref="string"/></param>
		/// <param name="lstSearchResult">List that will be populated with search results <see cref="IList&lt;ISearchResult&gt;"/></param>
		/// <param name="objCriteria">Search criteria <see cref="ISearchCriteria"/></param>
		/// <param name="objFilterStrategy">List of conditions to be applied to the results <see cref="IFilterStrategy"/></param>
		void SearchDescription(string sTerm, IList<ISearchResult> lstSearchResult, ISearchCriteria objCriteria, IFilterStrategy objFilterStrategy);

		/// <summary>
		/// Perform a search in the library index for library items with details that contain term.
		/// </summary>
		/// <param name="sTerm">Term that will be used in search criteria <see cref="string"/></param>
		/// <param name="objLibrary">Library to be searched <see cref="ILIBRARY"/></param>
		/// <param name="lstSearchResult">List that will be populated with search results <see cref="IList&lt;ISearchResult&gt;"/></param>
		/// <param name="objCriteria">Search criteria <see cref="ISearchCriteria"/></param>
		/// <param name="objFilterStrategy">List of conditions to be applied to the results <see cref="IFilterStrategy"/></param>
		void SearchDescription(string sTerm, ILIBRARY objLibrary, IList<ISearchResult> lstSearchResult, ISearchCriteria objCriteria, IFilterStrategy objFilterStrategy);

		/// <summary>
		/// Gets the full path for the index file of a given library
		/// </summary>
		/// <param name="sAuthorNumber">The author number that owns the library specified</param>
		/// <param name="sLibraryNumber">The number for the library to be searched</param>
		/// <returns>Full path to index file</returns>
		string GetLocationIndexFile(string sAuthorNumber, string sLibraryNumber);

		/// <summary>
		/// Returns the number of matches found in item's brief and description
		/// </summary>
		/// <param name="sTerm">Term that will be used in search criteria <see cref="string"/></param>
		/// <param name="objItem">Library Item <see cref="ILIBRARY_ITEM"/></param>
		/// <param name="objCriteria">Search criteria <see cref="ISearchCriteria"/></param>
		int MatchDetails(string sTerm, ILIBRARY_ITEM objItem, ISearchCriteria objCriteria);

		/// <summary>
		/// Returns the number of matches found in the item's tags; MatchDetails counts matches in
		/// its brief and description.
		/// </summary>
		int MatchTags(string sTerm, ILIBRARY_ITEM objItem, ISearchCriteria objCriteria);
	}
}
