using System.IO;
using System.Collections.Generic;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Requirements;
using PELRIMEX.Core.Utils;

namespace PELRIMEX.Core.DAO
{
	/// <summary>
	/// Contract for locations. Locations are looked up by number, by name, by path, or as the
	/// single main location.
	/// </summary>
	public interface ILocationDAO
	{
		/// <summary>
		/// Loads all the locations from the database.
		/// </summary>
		/// <param name="lstLocations">List of locations {Entity - Location}</param>
		void LoadLocations(ICollection<ILOCATION> lstLocations);
		
		/// <summary>
		/// Fetches the location with the number sNumber.
		/// </summary>
		/// <param name="sNumber">Location<see cref="string"/></param>
		/// <returns>The location with the given number</returns>
		ILOCATION GetLocationByNumber(string sNumber);

		/// <summary>
		/// Fetches the location with the PELRIMEX path sName.
		/// </summary>
		/// <param name="sName">Location<see cref="string"/></param>
		/// <returns>The location with the given name</returns>
		ILOCATION GetLocationByName(string sName);

		/// <summary>
		/// Fetches the location with the PELRIMEX path.
		/// </summary>
		/// <returns>The location with the given name.</returns>
		ILOCATION GetMainLocation();

		/// <summary>
		/// Fetches the location with the path.
		/// </summary>
		/// <param name="sPath">Path<see cref="string"/></param>
		/// <returns>The location with the given path</returns>
		ILOCATION GetLocationByPath(string sPath);

		/// <summary>
		/// Removes the location with the number sNumber from the database.
		/// </summary>
		/// <param name="sNumber">Number<see cref="string"/></param>
		void RemoveLocation(string sNumber);

		/// <summary>
		/// Creates and saves a location with the given information.
		/// If the location already exists, it's updated with the new data.
		/// </summary>
		/// <param name="sNumber">Number<see cref="string"/></param>
		/// <param name="sName">Name<see cref="string"/></param>
		/// <param name="sPath">Path<see cref="string"/></param>
		/// <param name="objAccess">Access<see cref="LocationAccess"/></param>
		/// <param name="bIsActive">IsActive</param>
		/// <returns>The saved location</returns>
		ILOCATION SaveLocation(string sNumber, string sName, string sPath, LocationAccess objAccess, bool bIsActive);

		/// <summary>
		/// Caching can be switched off, for example while locations are being changed, and switched
		/// back on afterwards.
		/// </summary>
		void DisableCaching();
		void EnableCaching();
	}
}
