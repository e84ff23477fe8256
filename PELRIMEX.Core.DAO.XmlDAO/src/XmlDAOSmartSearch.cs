using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Entities.Search;
using PELRIMEX.Core.Entities.Search.Fields;
using PELRIMEX.Core.Requirements;
using PELRIMEX.Core.Services;
using PELRIMEX.Core.Utils.IOLongPaths;
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace PELRIMEX.Core.DAO.XmlDAO
{
	/// <summary>
	/// SmartSearch DAO for XML. It uses a collection of SingleDepthXmlDBs, one per SmartSearch,
	///  all loaded from disk when the DAO is created.
	/// It persists and manages removal in a single operation.
	/// </summary>
	/// <remarks>Uses the local application data directory</remarks>
	public class XmlDAOSmartSearch : AXMLLocationAwareDAO, ISmartSearchDAO, R_RALMETEC2013_0017, R_RALMETEC2013_0018, R_RALMETEC2013_0019, R_RALMETEC2013_0020, R_RALMETEC2013_0021, R_RALMETEC2013_0022
	{
		#region logic
		
		/// <summary>
		/// The first placeholder is the user data folder, which already ends in a backslash, and
		/// the second is the location number, so each location gets its own SmartSearch folder.
		/// </summary>
		static readonly string CONST_S_SMART_SEARCH_FOLDER = Path.Combine("{0}{1}", "SmartSearch") + Path.DirectorySeparatorChar;
		/// <summary>
		/// The placeholder is the LocalApplicationData path, which has no trailing backslash, so
		/// this format adds the separator itself.
		/// </summary>
		static readonly string CONST_S_USER_DATA_FOLDER = Path.Combine("{0}", "pelrenor", "pelrimex", "userdata") + Path.DirectorySeparatorChar;

		const string CONST_S_TYPE_COLUMN = "type";
		const string CONST_S_NAME_COLUMN = "name";
		const string CONST_S_TERM_COLUMN = "term";
		const string CONST_S_FIELD_COLUMN = "field";
		const string CONST_S_AUTHOR_COLUMN = "author"; //only for libraries
		const string CONST_S_CRITERIA_COLUMN = "criteria";

		const string CONST_S_SMART_SEARCH_ROOT_TAG = "smartsearch";
		const string CONST_S_SMART_SEARCH_ITEM_TAG = "search";
		const string CONST_S_SMART_SEARCH_CHILD_TAG = "condition";
		
		/// <summary>
		/// Root directory path where information is kept
		/// </summary>
		string _sRootPath;

		SmartSearchesXmlDBManager _objSmartSearchManagerDB;

		/// <summary>
		/// XmlDAO constructor
		/// </summary>
		/// <param name="objLocation">The object location (can't be null)</param>
		public XmlDAOSmartSearch(ILOCATION objLocation)
			: base(objLocation)
		{
			// The location number is lowercased, so locations whose numbers differ only in case
			// share one folder.
			_sRootPath = string.Format(CONST_S_SMART_SEARCH_FOLDER, GetUserFolder(), _objLocation.Number.ToLower());

			// A failure to create the folder is rethrown with the path in the message, and the
			// original exception is kept as the inner exception.
			try
			{
				ZlpIOHelper.CreateDirectory(_sRootPath);
			}
			catch (Exception e)
			{
				throw new Exception(string.Format("ERROR in XmlDAOSmartSearch trying to create directory [{0}]. See inner exception for details.", _sRootPath), e);
			}

			// The manager loads every file already in the folder, so it has to be created after
			// the folder exists.
			_objSmartSearchManagerDB = new SmartSearchesXmlDBManager(_sRootPath);
		}
		/// <summary>
		/// Tries to add new condition to document
		/// </summary>
		/// <param name="objDB">DB</param>
		/// <param name="objNode">Parent XML Child Node</param>
		/// <param name="objTerm">Object</param>
		/// <param name="sField">Field name</param>
		/// <param name="sCriteria">Name of criteria</param>
		private void AddCondition(SingleDepthXmlDB objDB, XmlNode objNode, object objTerm, string sField, string sCriteria)
		{
			// The term is stored as a string: a library or author is stored by its Number, and any
			// other object by ToString().
			string sTermString = GetStringTermFromObject(objTerm);
			
			XmlNode objChildNode = AXmlDB.CreateNewEmptyElement(CONST_S_SMART_SEARCH_CHILD_TAG);

			AXmlDB.AppendStringAttribute(objChildNode, CONST_S_TERM_COLUMN, sTermString);
			AXmlDB.AppendStringAttribute(objChildNode, CONST_S_FIELD_COLUMN, sField);
			AXmlDB.AppendStringAttribute(objChildNode, CONST_S_CRITERIA_COLUMN, sCriteria);

			//special case for libraries
			if (sField.Equals("Library", StringComparison.InvariantCultureIgnoreCase))
			{
				// If the field is named Library but the term is not an ILIBRARY, the "as" cast
				// gives null and this line throws.
				AXmlDB.AppendStringAttribute(objChildNode, CONST_S_AUTHOR_COLUMN, (objTerm as ILIBRARY).Author.Number);
			}

			objNode.AppendChild(objChildNode);
		}

		/// <summary>
		/// Generates string with the user folder
		/// </summary>
		/// <returns>String with %LocalAppData%</returns>
		private string GetUserFolder()
		{
			return string.Format(CONST_S_USER_DATA_FOLDER, Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
		}

		/// <summary>
		/// Gets a field by name
		/// </summary>
		/// <param name="sName">The name</param>
		/// <returns></returns>
		private ISearchField GetFieldByName(string sName)
		{
			// The match is exact and case sensitive, unlike the criteria lookup. An unknown name
			// gives null, and the caller then fails when it looks up criteria on that null field.
			switch (sName)
			{
				case "All Fields":
					return SearchServices.AllFieldsField;
				case "All Tags":
					return SearchServices.AllTagsField;
				case "Author":
					return SearchServices.AuthorField;
				case "Library":
					return SearchServices.LibraryField;
				case "Author Tags":
					return SearchServices.AuthorTagsField;
				case "User Tags":
					return SearchServices.UserTagsField;
				case "Item Description":
					return SearchServices.ItemDescriptionField;
				case "Item Name/ID":
					return SearchServices.ItemIdField;
			}
			return null;
		}

		/// <summary>
		/// Gets a criteria instance by name
		/// </summary>
		/// <param name="objField">Creator field</param>
		/// <param name="sName">Name of the criteria</param>
		/// <returns></returns>
		private ISearchCriteria GetCriteriaByName(ISearchField objField, string sName)
		{
			// The match ignores case, and the first criteria with a matching name is returned.
			// Null means no criteria of this field's type has that name.
			foreach (var crit in objField.CriteriaType.AvaliableCriterias)
			{
				if (crit.Name.Equals(sName, StringComparison.InvariantCultureIgnoreCase))
				{
					return crit;
				}
			}
			return null;
		}

		/// <summary>
		/// Type of search
		/// </summary>
		/// <param name="objSmartSearch">Smart serach</param>
		/// <returns>"All" or "Any"</returns>
		private string GetTypeByClass(ISmartSearch objSmartSearch)
		{
			// The check compares the runtime class name only. Any search class with a different
			// name is saved as "Any".
			if (objSmartSearch.Search.GetType().Name.Equals("AllConditionsSearch"))
			{
				return "All";
			}
			return "Any";
		}
		/// <summary>
		/// The result is written to the term attribute, and GetObjectFromString must be able to
		/// turn it back into a term when loading.
		/// </summary>
		private string GetStringTermFromObject(object objTerm)
		{
			if (objTerm is string)
			{
				return objTerm as string;
			}
			
			if (objTerm is ILIBRARY)
			{
				return (objTerm as ILIBRARY).Number;
			}

			if (objTerm is IAUTHOR)
			{
				return (objTerm as IAUTHOR).Number;
			}

			return objTerm.ToString();
		}
		/// <summary>
		/// Only author terms are turned back into objects, looked up by number for this location.
		/// Every other field keeps the raw string.
		/// </summary>
		private object GetObjectFromString(ISearchField objField, string sTerm)
		{
			if (objField is AuthorField)
			{
				return (objField as AuthorField).GetAuthorObject(sTerm, _objLocation);
			}
			return sTerm;
		}
		/// <summary>
		/// Rebuilds the library from its number and its author. The author is resolved first
		/// through the author field.
		/// </summary>
		private object GetObjectFromString(ISearchField objField, string sTerm, string sAuthor)
		{
			return (objField as LibraryField).GetLibraryObject(sTerm, _objLocation, GetObjectFromString(SearchServices.AuthorField, sAuthor) as IEDITABLE_AUTHOR);
		}

		#endregion
		#region ISmartSearchDAO
		/// <see cref="ISmartSearchDAO.Post(ISmartSearch)"/>
		public void Post(ISmartSearch objSmartSearch)
		{
			//if already exists delete
			if (_objSmartSearchManagerDB.Contains(objSmartSearch.Number))
			{
				// An existing search with the same number is removed first, because
				// AddSmartSearchXmlDB uses Dictionary.Add and would throw on a duplicate key.
				Remove(objSmartSearch);
			}

			_objSmartSearchManagerDB.AddSmartSearchXmlDB(objSmartSearch.Number);
			var objDB = _objSmartSearchManagerDB.GetItemDB(objSmartSearch.Number);
			
			// Each file holds a single search element, with one condition child per search
			// condition.
			XmlNode objNew = AXmlDB.CreateNewEmptyElement(CONST_S_SMART_SEARCH_ITEM_TAG);
			AXmlDB.AppendStringAttribute(objNew, CONST_S_NAME_COLUMN, objSmartSearch.Name);
			AXmlDB.AppendStringAttribute(objNew, CONST_S_TYPE_COLUMN, GetTypeByClass(objSmartSearch));

			foreach (var cond in objSmartSearch.Search.Conditions)
			{
				AddCondition(objDB, objNew, cond.OriginalTerm, cond.Field.Name, cond.Criteria.Name);
			}

			// The node is only saved in memory; it reaches the file when Commit runs.
			objDB.SaveNode(objNew);
			objDB.Commit();
		}

		/// <see cref="ISmartSearchDAO.Remove(ISmartSearch)"/>
		public void Remove(ISmartSearch objSavedSearch)
		{
			if (_objSmartSearchManagerDB.Contains(objSavedSearch.Number))
			{
				_objSmartSearchManagerDB.RemoveSmartSearchXmlDB(objSavedSearch.Number);
			}
		}

		/// <see cref="ISmartSearchDAO.LoadAll(IList{ISmartSearch})"/>
		public void LoadAll(IList<ISmartSearch> lstSmartSearches)
		{
			// This returns the manager's live dictionary, so a Post or Remove while this loop runs
			// would break the enumeration.
			var mapSmartSearches = _objSmartSearchManagerDB.AllSmartSearchesDB();
			foreach (var key in mapSmartSearches.Keys)
			{
				foreach (XmlNode node in mapSmartSearches[key].GetAllNodes())
				{
					List<SearchCondition> lstConds = new List<SearchCondition>();

					string sName = AXmlDB.GetStringAttribute(node, CONST_S_NAME_COLUMN);
					string sType = AXmlDB.GetStringAttribute(node, CONST_S_TYPE_COLUMN);

					foreach (XmlNode objChildNode in node.ChildNodes)
					{
						// Children that are not condition elements are skipped. The tag match
						// ignores case.
						if (objChildNode.LocalName.Equals(CONST_S_SMART_SEARCH_CHILD_TAG, StringComparison.InvariantCultureIgnoreCase))
						{
							ISearchField objField = GetFieldByName(AXmlDB.GetStringAttribute(objChildNode, CONST_S_FIELD_COLUMN));
							ISearchCriteria objCriteria = GetCriteriaByName(objField, AXmlDB.GetStringAttribute(objChildNode, CONST_S_CRITERIA_COLUMN));
							
							object objTerm;
							// Library terms need the stored author to be rebuilt, so they take the
							// three-argument overload.
							if (objField is LibraryField)
							{
								objTerm = GetObjectFromString(objField, AXmlDB.GetStringAttribute(objChildNode, CONST_S_TERM_COLUMN),
																		AXmlDB.GetStringAttribute(objChildNode, CONST_S_AUTHOR_COLUMN));
							}
							else
							{
								objTerm = GetObjectFromString(objField, AXmlDB.GetStringAttribute(objChildNode, CONST_S_TERM_COLUMN));
							}

							lstConds.Add(
								SearchServices.CreateNewCondition(
									objTerm,
									objField,
									objCriteria
								)
							);
						}
					}
					//create object
					SearchServices objSearchServices = ServiceManager.Current.GetManager(_objLocation).SearchServices;

					ISearch objSearch;
					// Both "All" and "Any" are rebuilt as an all-conditions search. Any other type
					// gives a null search, but the smart search is still added.
					if (sType.Equals("All") || sType.Equals("Any"))
					{
						objSearch = objSearchServices.SearchAllConditions(lstConds, SearchGraphicFilter.Any);
					}
					else
					{
						objSearch = null;
					}

					// The smart search number comes from the file name key, not from the XML
					// content.
					lstSmartSearches.Add(
						ServiceManager.Current.EntitiesFactory.SmartSearchFactory.CreateSmartSearch(key, sName, objSearch, _objLocation)
					);
				}
			}
		}

		public override void DisableCaching()
		{
		}
		public override void EnableCaching()
		{
		}
		#endregion
		#region XML DB Management

		/// <summary>
		/// A SmartSearch based manager, for SmartSearchs xml management flow.
		/// </summary>
		protected class SmartSearchesXmlDBManager
		{
			/// <summary>
			/// The internal lock used when removing dbs from the internal group.
			/// </summary>
			private readonly object _objManagerLocker = new object();

			/// <summary>
			/// This filename format requires one parameter: the smart search number.
			/// </summary>
			private const string CONST_S_SMART_SEARCH_NAME_FORMAT = "search_{0}.xml";

			/// <summary>
			/// A dictionary searchable by SmartSearch Number.
			/// It is a SingleDepthXmlDB Cache.
			/// </summary>
			/// <remarks>Considering that almost all features will eventually require all smart searches, we can cache files.</remarks>
			private Dictionary<string, SingleDepthXmlDB> _mapSmartSearchesXmlDB;

			/// <summary>
			/// Root directory, used to resolve already saved DBs.
			/// </summary>
			private string _sRootDirectory;

			/// <summary>
			/// Create a new SmartSearch db manager, and load all xmls in the root folder.
			/// </summary>
			/// <param name="sRootLineFolder"></param>
			internal SmartSearchesXmlDBManager(string sRootLineFolder)
			{
				VerifyDirectoryExists(sRootLineFolder);
				_sRootDirectory = sRootLineFolder;
				_mapSmartSearchesXmlDB = new Dictionary<string, SingleDepthXmlDB>();

				var arXmls = Directory.GetFiles(_sRootDirectory);
				foreach (var sPath in arXmls)
				{
					// The key comes from the file name, so every file in this folder must be named
					// search_<number>.xml. A different file name breaks parsing, and two files
					// that give the same key make Add throw.
					_mapSmartSearchesXmlDB.Add(GetNumberFromFilePath(sPath), new SingleDepthXmlDB(sPath, CONST_S_SMART_SEARCH_ROOT_TAG, CONST_S_SMART_SEARCH_ITEM_TAG, CONST_S_NAME_COLUMN));
				}
			}

			/// <summary>
			/// Query the filesystem for the smart search full path.
			/// </summary>
			/// <param name="sNumber">SmartSearch number</param>
			/// <returns>The database full path, or the virtual path if the db doesn't exists</returns>
			private string GetSmartSearchFilePath(string sNumber)
			{
				return Path.Combine(_sRootDirectory, GetSmartSearchFileName(sNumber));
			}

			/// <summary>
			/// Extract SmartSearch number from a full db path.
			/// </summary>
			/// <param name="sPath">Full SmartSearch db path.</param>
			/// <returns>The SmartSearch number.</returns>
			private string GetNumberFromFilePath(string sPath)
			{
				// Seven is the length of "search_". For example, "search_42.xml" gives "42".
				return Path.GetFileNameWithoutExtension(sPath).Substring(7);
			}

			/// <summary>
			/// Smart Search file name builder
			/// </summary>
			/// <param name="sNumber">Number</param>
			/// <returns>File name including extension</returns>
			private string GetSmartSearchFileName(string sNumber)
			{
				return string.Format(CONST_S_SMART_SEARCH_NAME_FORMAT, sNumber);
			}

			/// <summary>
			/// Verify that the smart search db's physically exists, creating if required.
			/// </summary>
			/// <param name="sNumber">Smart Search number</param>
			private void VerifyFileExists(string sNumber)
			{
				if (!File.Exists(GetSmartSearchFilePath(sNumber)))
				{
					// File.Create returns an open FileStream, and this code never closes it.
					File.Create(GetSmartSearchFilePath(sNumber));
				}
			}

			/// <summary>
			/// Verify that the directory physically exists, creating it if required.
			/// </summary>
			/// <param name="sPath">Path</param>
			public static void VerifyDirectoryExists(string sPath)
			{
				if (!Directory.Exists(sPath))
				{
					Directory.CreateDirectory(sPath);
				}
			}

			/// <summary>
			/// Return the last modification date of all smart search dbs.
			/// </summary>
			/// <returns>Last smart search db modification date.</returns>
			public DateTime GetOptionsLastModificationDate()
			{
				DateTime objMaxDate = new DateTime();
				DateTime objCurrentDate;
				foreach (SingleDepthXmlDB objOptionXmlDB in _mapSmartSearchesXmlDB.Values)
				{
					objCurrentDate = objOptionXmlDB.GetDatabaseLastModificationDate();

					// The date is read again here instead of using objCurrentDate. If no databases
					// are loaded, the result is DateTime.MinValue.
					if (objOptionXmlDB.GetDatabaseLastModificationDate() > objMaxDate)
					{
						objMaxDate = objCurrentDate;
					}
				}
				return objMaxDate;
			}

			/// <summary>
			/// Returns the db of a smart search.
			/// </summary>
			/// <param name="sNumber">Smart search number</param>
			/// <returns>The db, or null if it is not loaded.</returns>
			public SingleDepthXmlDB GetItemDB(string sNumber)
			{
				if (_mapSmartSearchesXmlDB.ContainsKey(sNumber))
					return _mapSmartSearchesXmlDB[sNumber];
				return null;
			}
			
			/// <summary>
			///		Returns all smart search DBs loaded in memory, in a dictionary
			///  object.
			/// </summary>
			/// <returns>The smart search DBs in a dictionary.</returns>
			/// <remarks>Dictionary object has the smart search number as the key and the XmlDB itself.</remarks>
			public Dictionary<string, SingleDepthXmlDB> AllSmartSearchesDB()
			{
				return _mapSmartSearchesXmlDB;
			}

			/// <summary>
			/// Create a new smart search SingleDepthXmlDB.
			/// </summary>
			/// <param name="sNumber">New smart search number.</param>
			public void AddSmartSearchXmlDB(string sNumber)
			{
				// This throws if the number is already loaded. Callers check Contains first.
				_mapSmartSearchesXmlDB.Add(sNumber, new SingleDepthXmlDB(GetSmartSearchFilePath(sNumber), CONST_S_SMART_SEARCH_ROOT_TAG, CONST_S_SMART_SEARCH_ITEM_TAG, CONST_S_NAME_COLUMN));
			}

			/// <summary>
			/// Checks whether a smart search db is loaded.
			/// </summary>
			/// <param name="sNumber">Smart search number</param>
			public bool Contains(string sNumber)
			{
				return _mapSmartSearchesXmlDB.ContainsKey(sNumber);
			}

			/// <summary>
			/// Remove a smart search db from memory and from file system.
			/// </summary>
			/// <param name="sNumber"></param>
			public void RemoveSmartSearchXmlDB(string sNumber)
			{
				lock (_objManagerLocker)
				{
					//always verify that it is in internal dictionary,
					// it could be added in another flow
					if (_mapSmartSearchesXmlDB.ContainsKey(sNumber))
					{
						// Reset runs before the entry is dropped from the dictionary, so the
						// database is cleared while it is still reachable.
						_mapSmartSearchesXmlDB[sNumber].Reset();
						_mapSmartSearchesXmlDB.Remove(sNumber);
					}
				}
			}
		}

		#endregion
	}
}
