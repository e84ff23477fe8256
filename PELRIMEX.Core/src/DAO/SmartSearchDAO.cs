using System.Collections.Generic;
using PELRIMEX.Core.Entities.Search;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Requirements;
using PELRIMEX.Core.Utils;

namespace PELRIMEX.Core.DAO
{
	#region Interfaces
	/// <summary>
	/// Contract for saved smart searches: save or update, remove, and load all.
	/// </summary>
	public interface ISmartSearchDAO : R_RALMETEC2013_0017, R_RALMETEC2013_0018, R_RALMETEC2013_0019, R_RALMETEC2013_0020, R_RALMETEC2013_0021, R_RALMETEC2013_0022
	{
		/// <summary>
		/// Updates a search on the register.
		/// </summary>
		/// <param name="objSmartSearch">The Smart Search object to be update.</param>
		void Post(ISmartSearch objSmartSearch);

		/// <summary>
		/// Removes the Smart Search from the register.
		/// </summary>
		/// <param name="objSavedSearch">Smart Search to remove</param>
		void Remove(ISmartSearch objSavedSearch);

		/// <summary>
		/// Loads all the smart searches.
		/// </summary>
		/// <param name="lstSmartSearches">List of Smart Search {Entity - SmartSearch}</param>
		void LoadAll(IList<ISmartSearch> lstSmartSearches);
	}

	// author loader interface
	public interface ISmartSearchAuthorLoader
	{
		/// <summary>
		/// Resolves an author from its number within the given location. It returns object, so
		/// callers must cast the result.
		/// </summary>
		object GetByNumber(string sNumber, ILOCATION objLocation);
	}

	// library loader interface
	public interface ISmartSearchLibraryLoader
	{
		/// <summary>
		/// Resolves a library from its number within the given location and author.
		/// </summary>
		object GetByNumber(string sNumber, ILOCATION objLocation, IEDITABLE_AUTHOR objAuthor);
	}
	#endregion
}
