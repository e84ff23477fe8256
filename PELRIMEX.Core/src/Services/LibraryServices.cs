/*
 * Resolves, loads, removes and downloads libraries for one location by passing calls to a library
 * DAO and a search DAO given at construction. It also keeps a process-wide, case-insensitive cache
 * from author and library numbers to library objects. The static FindLibraryName reads that cache
 * and, on a miss, scans available active locations through ServiceManager to fill it;
 * RemoveLibrary evicts the matching entry. Several instance methods accept any IAUTHOR but need
 * IEDITABLE_AUTHOR, so they reload the author by number from the DAO when the passed object is not
 * editable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.DAO;

namespace PELRIMEX.Core.Services
{
	public class LibraryServices
	{
		/// <summary>
		/// Shared by every instance and every location and keyed as author number, underscore,
		/// library number, compared without case: author "A1" and library "L7" give "A1_L7", the
		/// same key as "a1_l7". Entries are added only by FindLibraryName and removed only by
		/// RemoveLibrary.
		/// </summary>
		private static Dictionary<string, ILIBRARY> _mapLibraryByNumber = new Dictionary<string, ILIBRARY>(StringComparer.InvariantCultureIgnoreCase);
		private static object _objLocker = new object();

		/// <summary>
		/// Reads the library name from cache, or trying to realod from locations, enable and disabled. Used inside Textures, Preview and References
		/// </summary>
		/// <param name="sAuthorNumber">Current author</param>
		/// <param name="sLibraryNumber">Library to use</param>
		/// <returns>returns the name of library or null if nto found</returns>
		public static string FindLibraryName(string sAuthorNumber, string sLibraryNumber)
		{
			string sKey = String.Format("{0}_{1}", sAuthorNumber, sLibraryNumber);
			// This read happens inside the same lock as the writes.
			lock ( _objLocker )
			{
				if ( _mapLibraryByNumber.ContainsKey(sKey) )
				{
					return _mapLibraryByNumber[sKey].Name;
				}
			}
			// On a miss the lock is released before scanning, so location loading and DAO calls
			// run unlocked, and two callers missing together may both scan and write the same key,
			// the last write winning.
			IList<ILOCATION> lstAllLocations = new List<ILOCATION>();
			ServiceManager.Current.LocationServices.LoadLocations(lstAllLocations);
			foreach (ILOCATION objLocation in lstAllLocations)
			{
				//Only for locations active and enable
				if ( objLocation.IsAvailable && objLocation.IsActive )
				{
					LocationManager objLocationManager = null;
					try
					{
						// A location whose manager cannot be obtained is skipped, since the
						// exception is swallowed and the manager stays null.
						objLocationManager = ServiceManager.Current.GetManager(objLocation);
					}
					catch { }
					if ( objLocationManager != null )
					{
						// The author must exist in a location before its library is looked up; the
						// first location yielding both is cached and its name returned.
						IAUTHOR objAuthor = objLocationManager.AuthorServices.GetAuthor(sAuthorNumber);
						if ( objAuthor != null )
						{
							ILIBRARY objLibrary = objLocationManager.LibraryServices.GetLibrary(sLibraryNumber, objAuthor);
							if ( objLibrary != null )
							{
								lock ( _objLocker )
								{
									_mapLibraryByNumber[sKey] = objLibrary;
								}
								return objLibrary.Name;
							}
						}
					}
				}
			}
			// Misses are not cached, so each later call for the same key scans the locations
			// again.
			return null;
		}
	
		#region Members
		/// <summary>
		/// Dependencies for the one location this instance serves; the static FindLibraryName does
		/// not use them.
		/// </summary>
		private ILOCATION _objLocation = null;
		private ILibraryDAO _objLibraryDAO = null;
		private ISearchDAO _objSearchDAO = null;
		#endregion

		#region Constructors
		internal LibraryServices(ILOCATION objLocation
								, ILibraryDAO objLibraryDAO
								, ISearchDAO objSearchDAO)
		{
			this._objLocation = objLocation;
			this._objLibraryDAO = objLibraryDAO;
			this._objSearchDAO = objSearchDAO;
		}
		#endregion

		#region Public
		public void LoadLibraries(IList<ILIBRARY> lstLibraries, IAUTHOR objAuthor)
		{
			GenericDualList<IEDITABLE_LIBRARY, ILIBRARY> lstLocalLibraries = new GenericDualList<IEDITABLE_LIBRARY, ILIBRARY>(lstLibraries);
			// The direct cast throws InvalidCastException for a non-editable IAUTHOR and the catch
			// reloads the author by number; a null author casts without throwing, and an
			// InvalidCastException raised inside the DAO call also takes this path.
			try
			{
				this._objLibraryDAO.LoadLibraries(lstLocalLibraries, (IEDITABLE_AUTHOR)objAuthor);
			}
			catch(InvalidCastException)
			{
				//The AUTHOR need to be reloaded with the IEDITABLE interface, that has more info
				this._objLibraryDAO.LoadLibraries(lstLocalLibraries, this._objLibraryDAO.GetAuthor(objAuthor.Number));
			}
		}

		/// <summary>
		/// Search all AUTHORs and return the ILIBRARY with sLibraryNumber requested. If not found return null
		/// </summary>
		public ILIBRARY SearchLibrary(string sLibraryNumber)
		{
			return this._objLibraryDAO.GetLibrary(sLibraryNumber);
		}

		public ILIBRARY GetLibrary(string sLibraryNumber, IAUTHOR objAuthor)
		{
			// This tests the type instead of catching a cast failure; a null objAuthor fails the
			// test and then throws NullReferenceException on Number, and if the DAO finds no
			// author the as-cast passes null on.
			if(objAuthor is IEDITABLE_AUTHOR == false)
			{
				objAuthor = this._objLibraryDAO.GetAuthor(objAuthor.Number);
			}
			return this._objLibraryDAO.GetLibrary(sLibraryNumber, objAuthor as IEDITABLE_AUTHOR);
		}

		public ILIBRARY GetLibraryByCatalogCode(string sCatalogCode, IAUTHOR objAuthor)
		{
			List<IEDITABLE_LIBRARY> lstElements = new List<IEDITABLE_LIBRARY>();
			try
			{
				this._objLibraryDAO.LoadLibraries(lstElements, (IEDITABLE_AUTHOR)objAuthor);
			}
			catch(InvalidCastException)
			{
				//The AUTHOR need to be reloaded with the IEDITABLE interface, that has more info
				this._objLibraryDAO.LoadLibraries(lstElements, this._objLibraryDAO.GetAuthor(objAuthor.Number));
			}
			// Every library of the author is loaded first, then the first whose catalog code
			// matches without case is returned, or null if none does.
			return lstElements.FirstOrDefault(delegate(IEDITABLE_LIBRARY objItem) { return sCatalogCode.Equals(objItem.CatalogCode, StringComparison.InvariantCultureIgnoreCase); });
		}

		public void RemoveLibrary(ILIBRARY objLibrary)
		{
			// DAO removal, index clearing and cache eviction run in this order; if either DAO call
			// throws, the cached entry stays.
			this._objLibraryDAO.RemoveLibrary(objLibrary);
			this._objSearchDAO.ClearIndex(objLibrary);
			string sKey = String.Format("{0}_{1}", objLibrary.Author.Number, objLibrary.Number);
			lock ( _objLocker )
			{
				if (_mapLibraryByNumber.ContainsKey(sKey))
				{
					_mapLibraryByNumber.Remove(sKey);
				}
			}
		}

			#region Download
		/// <summary>
		/// A read-only location throws before anything is downloaded. After a successful metadata
		/// download the author and library are reloaded; if either is missing the failure is logged
		/// and false is returned even though metadata arrived. Only when both load is the search
		/// index checked and the DAO's library cache reset; the static name cache is not touched.
		/// </summary>
		public bool DownloadLibrary(string sAuthorNumber, string sLibraryNumber, ILibraryDownloader objLibraryDownloader)
		{
			//Check possibility to download without authentication
			if (this._objLocation.Access == LocationAccess.Read)
			{
				throw new UnauthorizedAccessException("Can't download to a read only Location");
			}
			//Get the current Location root library path
			string sLibraryPath = ServiceManager.GetCurrentLocationLibraryCommonPath(this._objLocation, sAuthorNumber, sLibraryNumber);
			//Download
			bool bResult = objLibraryDownloader.DownloadLibraryMetadata(this._objLocation, sAuthorNumber, sLibraryNumber, sLibraryPath);
			if(bResult == true)
			{
				IEDITABLE_AUTHOR objAuthor = this._objLibraryDAO.GetAuthor(sAuthorNumber);
				if(objAuthor == null)
				{
					ServiceLoggerAncestor.TryLogMessage(String.Format("*** UNEXPECTED ERROR after downloading the library number [{0}], author [{1}]. The download library metadata has returned TRUE, but the system was not able to load the IAUTHOR object (_objLibraryDAO.GetAuthor() returned NULL). Please check your internet connection and whether you have access to download via FTP ***", sLibraryNumber, sAuthorNumber));
					return false;
				}
				IEDITABLE_LIBRARY objLibrary = this._objLibraryDAO.GetLibrary(sLibraryNumber, objAuthor);
				if(objLibrary == null)
				{
					ServiceLoggerAncestor.TryLogMessage(String.Format("*** UNEXPECTED ERROR after downloading the library number [{0}], author [{1}]. The download library metadata has returned TRUE, but the system was not able to load the ILIBRARY object (_objLibraryDAO.GetLibrary() returned NULL). Please check your internet connection and whether you have access to download via FTP ***", sLibraryNumber, sAuthorNumber));
					return false;
				}
				this._objSearchDAO.CheckIndex(objLibrary);
				this._objLibraryDAO.ResetLibraryCache(sAuthorNumber, sLibraryNumber);
			}
			return bResult;
		}
		#endregion

		#region Extra
		public void ResetCache()
		{
			this._objLibraryDAO.ResetCache();
		}

		public ILibraryCompareResult CompareLibrary(ILIBRARY objLibrary, string sNewLibraryRootPath)
		{
			return this._objLibraryDAO.CompareLibrary(objLibrary, sNewLibraryRootPath);
		}
		#endregion

		#region Extended Properties
		/// <summary>
		/// These methods pass their arguments straight to the library DAO, adding no checks or
		/// caching.
		/// </summary>
		public void LoadLibraryResources(IList<IEDITABLE_LIBRARY_RESOURCE> lstLibraryResources, ILIBRARY objLibrary)
		{
			this._objLibraryDAO.LoadAllLibraryResources(lstLibraryResources, objLibrary);
		}

		public void LoadLibraryResourceProducts(IList<IEDITABLE_LIBRARY_RESOURCE_PRODUCT> lstLibryResourceProducts, IEDITABLE_LIBRARY_RESOURCE objLibraryResource)
		{
			this._objLibraryDAO.LoadLibraryResourceProducts(lstLibryResourceProducts, objLibraryResource);
		}

		public void LoadLibraryResourceFinishOptions(IList<IEDITABLE_LIBRARY_RESOURCE_FINISH_OPTION> lstLibryResourceFinishOptions, IEDITABLE_LIBRARY_RESOURCE objLibraryResource)
		{
			this._objLibraryDAO.LoadLibraryResourceFinishOptions(lstLibryResourceFinishOptions, objLibraryResource);
		}

		public void LoadLibraryResourceTypicals(IList<IEDITABLE_LIBRARY_RESOURCE_TYPICAL> lstLibryResourceTypicals, IEDITABLE_LIBRARY_RESOURCE objLibraryResource)
		{
			this._objLibraryDAO.LoadLibraryResourceTypicals(lstLibryResourceTypicals, objLibraryResource);
		}

		public void LoadLibraryExtendedProperties(ILIBRARY objLibrary, string sCategoryIdentifier)
		{
			this._objLibraryDAO.LoadExtendedProperties(objLibrary, sCategoryIdentifier);
		}

		public void LoadLibraryExtendedProperties(ILIBRARY objLibrary, Category objCategory)
		{
			this._objLibraryDAO.LoadExtendedProperties(objLibrary, objCategory);
		}

		public void LoadProductExtendedProperties(IPRODUCT objProduct)
		{
			this._objLibraryDAO.LoadExtendedProperties(objProduct);
		}
		#endregion
		#endregion
	}
}
