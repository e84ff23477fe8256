using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Text.RegularExpressions;
using System.Xml;
using PELRIMEX.Core.DAO.XmlDAO;

namespace PELRIMEX.Core.DAO.XmlDAO
{
	/// <summary>
	/// An XML implementation of the IXmlDB interface allowing the Library
	/// to split an armful of its child into separate files.
	/// By child it is meant the ones of the root node, these can be defined as a list
	/// The merge of these splitted files will be written back as the original list,
	/// so this can be used for managing large xml file small updates in faster and safer
	/// fashion.
	/// 
	/// Only the splitted children can be manipulated while the other children nodes
	/// will be read only from the original database. Modification of this kind of children
	/// is possible, but they must be known at initialization and not retrieved by the parser.
	/// </summary>
	public class SplittedSingleDepthXmlDB : AXmlDB
	{
		/// <summary>
		/// Keyed by file prefix, ignoring case, so "Ab" and "ab" share one split file and one
		/// in-memory database.
		/// </summary>
		private Dictionary<string, SingleDepthXmlDB> _mapXmlDBs = new Dictionary<string, SingleDepthXmlDB>(StringComparer.InvariantCultureIgnoreCase);
		private string _sFilesRoot = null;
		private string _sFileFormat = null;
		private int _iPrefixLength = 0;
		private string _sFileSearchPattern = null;
		private string _sPrefixFinderRegex = null;
		private string _sRootTag = null;
		private XmlTagType _objItemTagType = null;

		/// <summary>
		/// Only the split databases touched by SaveNode or RemoveNode since the last Commit or
		/// Abort; each appears once, so it is committed once.
		/// </summary>
		List<SingleDepthXmlDB> _lstChangedDbs = new List<SingleDepthXmlDB>();

		/// <summary>
		/// This constructor is usefull when the root node is composed by a list of repeating children
		///
		/// This solution needs the items to be uniquely defined here by identifiers,
		/// but doesn't need the presence of a root list, since the root of each file
		/// can be defined separately also right here.
		/// </summary>
		public SplittedSingleDepthXmlDB(string sFilesRoot, string sFileFormat, int iPrefixLength, string sRootTag, string sItemTag, string[] arrIdentifierAttributeTag)
		{
			this._sFilesRoot = sFilesRoot;
			this._iPrefixLength = iPrefixLength;
			this._sFileFormat = sFileFormat;
			// The file format must hold a single {0} placeholder. Filling it with "*" gives the
			// directory search pattern, so "items_{0}.xml" searches for "items_*.xml".
			this._sFileSearchPattern = string.Format(sFileFormat, "*");
			// The same format with a named regex group in place of the prefix, up to the prefix
			// length. With a length of 3, "items_{0}.xml" becomes "items_(?<prefix>.{0,3}).xml".
			// The rest of the format is used as a regex, so its dots match any character.
			this._sPrefixFinderRegex = string.Format(sFileFormat, "(?<prefix>.{0," + this._iPrefixLength + "})");
			this._sRootTag = sRootTag;
			this._objItemTagType = new XmlTagType(sItemTag, arrIdentifierAttributeTag);
		}

		/// <summary>
		/// This constructor is usefull when the root node is composed by a list of repeating children
		/// 
		/// This solution needs the items to be uniquely defined here by identifiers,
		/// but doesn't need the presence of a root list, since the root of each file
		/// can be defined separately also right here.
		/// </summary>
		public SplittedSingleDepthXmlDB(string sFilesRoot, string sFileFormat, int iPrefixLength, string sRootTag, string sItemTag, string sIdentifierAttributeTag)
		{
			this._sFilesRoot = sFilesRoot;
			this._iPrefixLength = iPrefixLength;
			this._sFileFormat = sFileFormat;
			this._sFileSearchPattern = string.Format(sFileFormat, "*");
			// The prefix length sets both how many key characters choose a file and how long a
			// prefix the loader accepts from a file name, so the two always agree.
			this._sPrefixFinderRegex = string.Format(sFileFormat, "(?<prefix>.{0," + this._iPrefixLength + "})");
			this._sRootTag = sRootTag;
			this._objItemTagType = new XmlTagType(sItemTag, sIdentifierAttributeTag);
		}

		private string GetPrefixIdentifier(string[] arrIdentifiers)
		{
			return GetPrefixIdentifier(GetIdentifier(arrIdentifiers));
		}

		private string GetPrefixIdentifier(string sIdentifier)
		{
			// Only letters, digits, dot, underscore and hyphen are kept, so the prefix can always
			// go into a file name. For example "A/B c" becomes "ABc". A key with none of these
			// characters gives an empty prefix, which every such key then shares.
			sIdentifier = Regex.Replace(sIdentifier, @"[^0-9a-zA-Z._-]+?", "");
			if (sIdentifier.Length >= _iPrefixLength)
			{
				// Trailing underscores are dropped after cutting, so with a length of 3 both
				// "ab_x" and "ab" map to the prefix "ab".
				return sIdentifier.Substring(0, _iPrefixLength).TrimEnd('_');
			}
			return sIdentifier.TrimEnd('_');
		}

		private string GetPath(string sPrefix)
		{
			return Path.Combine(_sFilesRoot, string.Format(_sFileFormat, sPrefix));
		}

		SingleDepthXmlDB GetDB(string[] arrIdentifiers)
		{
			// The joined identifier goes through the same prefix rule as a single identifier, so
			// both lookups find the same file.
			return GetDBFromPrefix(GetPrefixIdentifier(GetIdentifier(arrIdentifiers)));
		}

		SingleDepthXmlDB GetDB(string sIdentifier)
		{
			return GetDBFromPrefix(GetPrefixIdentifier(sIdentifier));
		}

		SingleDepthXmlDB GetDB(XmlNode objNode)
		{
			return GetDBFromPrefix(GetPrefixIdentifier(GetIdentifier(objNode, _objItemTagType.IdentifierAttributeTagArray)));
		}

		SingleDepthXmlDB GetDBFromPrefix(string sPrefix)
		{
			// Creates the split database on first use and does not touch the disk itself; the file
			// for a new prefix is only created when that database is committed.
			if (!_mapXmlDBs.ContainsKey(sPrefix))
			{
				SingleDepthXmlDB objDB = new SingleDepthXmlDB(GetPath(sPrefix), _sRootTag, _objItemTagType.TagName, _objItemTagType.IdentifierAttributeTagArray);
				_mapXmlDBs[sPrefix] = objDB;
				return objDB;
			}

			return _mapXmlDBs[sPrefix];
		}

		/// <summary>
		/// Update the passed node into the current XML database loaded in memory in the DOM structure, but does
		/// NOT persist it to the XML file in harddrive.
		/// </summary>
		/// <param name="objNode">The node with all its first level attributes pupulated that substitutes the current node matching the identifiers</param>
		public override void SaveNode(XmlNode objNode)
		{
			SingleDepthXmlDB objDB = GetDB(objNode);
			objDB.SaveNode(objNode);
			// Records the file for the next Commit or Abort; a file that is not recorded is never
			// written.
			if (!_lstChangedDbs.Contains(objDB)) { _lstChangedDbs.Add(objDB); }
		}

		/// <summary>
		/// Delete the specified node from the current XML database loaded in memory in the DOM structure, but does
		/// NOT persist it to the XML file in harddrive.
		/// </summary>
		/// <param name="arrIdentifiers">Array of identifiers to identify which node needs to be removed, referring to the field definition specified at construction</param>
		public override void RemoveNode(string[] arrIdentifiers)
		{
			SingleDepthXmlDB objDB = GetDB(arrIdentifiers);
			objDB.RemoveNode(arrIdentifiers);
			if (!_lstChangedDbs.Contains(objDB)) { _lstChangedDbs.Add(objDB); }
		}

		/// <summary>
		/// Delete the specified node from the current XML database loaded in memory in the DOM structure, but does
		/// NOT persist it to the XML file in harddrive.
		/// </summary>
		/// <param name="sIdentifier">Node identifier</param>
		public override void RemoveNode(string sIdentifier)
		{
			SingleDepthXmlDB objDB = GetDB(sIdentifier);
			objDB.RemoveNode(sIdentifier);
			if (!_lstChangedDbs.Contains(objDB)) { _lstChangedDbs.Add(objDB); }
		}

		/// <summary>
		/// Delete the specified node from the current XML database loaded in memory in the DOM structure, but does
		/// NOT persist it to the XML file in harddrive.
		/// </summary>
		/// <param name="objNode">The XML node to be removed, which can be retrived from GetNode()</param>
		public override void RemoveNode(XmlNode objNode)
		{
			RemoveNode(GetIdentifier(objNode, this._objItemTagType.IdentifierAttributeTagArray));
		}

		/// <summary>
		/// Delete the specified node from the current XML database loaded in memory in the DOM structure, but does
		/// NOT persist it to the XML file in harddrive.
		/// </summary>
		/// <param name="objTagType">The node tag that identifies the type of tag given the provided identifier</param>
		/// <param name="sIdentifier">Node identifier</param>
		public override void RemoveNode(XmlTagType objTagType, string sIdentifier)
		{
			//Here the tag must be unique in the file, because there can be no confirm on the tag inside the file
			RemoveNode(sIdentifier);
		}

		/// <summary>
		/// Delete the specified node from the current XML database loaded in memory in the DOM structure, but does
		/// NOT persist it to the XML file in harddrive.
		/// </summary>
		/// <param name="objTagType">The node tag that identifies the type of tag given the provided identifier</param>
		/// <param name="arrIdentifiers">Array of identifiers to identify which node needs to be removed, referring to the field definition specified at construction</param>
		public override void RemoveNode(XmlTagType objTagType, string[] arrIdentifiers)
		{
			//Here the tag must be unique in the file, because there can be no confirm on the tag inside the file
			RemoveNode(arrIdentifiers);
		}

		/// <summary>
		/// Returns the Xml Element with the name specified in tNodeName and a children with the name tBindingField
		/// having the innerText as specified in the parameter sIdentifier.
		/// It returns null when there is no result. 
		/// </summary>
		/// <returns></returns>
		public override XmlNode GetNode(string sIdentifier)
		{
			return GetNode(this._objItemTagType, sIdentifier);
		}

		/// <summary>
		/// Retrieves the node using the passed identifier
		/// </summary>
		/// <param name="arrIdentifiers">Array of identifiers to identify which node needs to be retrived, referring to the field definition specified at construction</param>
		/// <returns>The XmlNode at path childnode[GetIdentifier(identifiers)]</returns>
		public override XmlNode GetNode(string[] arrIdentifiers)
		{
			return GetNode(this._objItemTagType, arrIdentifiers);
		}

		/// <summary>
		/// Returns the Xml Element with the name specified tag type object and a children with the name GetIdentifier(tagtype)
		/// having the innerText as specified in the parameter sIdentifier.
		/// It returns null when there is no result. 
		/// </summary>
		/// <returns></returns>
		public override XmlNode GetNode(XmlTagType objTagType, string sIdentifier)
		{
			return GetNode(objTagType, sIdentifier, true);
		}

		/// <summary>
		/// Returns the Xml Element with the name specified tag type object and a children with the name GetIdentifier(tagtype)
		/// having the innerText as specified in the parameter sIdentifier.
		/// It returns null when there is no result. 
		/// </summary>
		/// <returns></returns>
		public override XmlNode GetNode(XmlTagType objTagType, string sIdentifier, bool bUseCache)
		{
			// The tag type and the cache flag are ignored; only the prefix of the identifier
			// chooses the file.
			SingleDepthXmlDB objDB = GetDB(sIdentifier);
			return objDB.GetNode(sIdentifier);
		}

		/// <summary>
		/// Retrieves the node using the passed identifier
		/// </summary>
		/// <param name="arrIdentifiers">Array of identifiers to identify which node needs to be retrived, referring to the field definition specified at construction</param>
		/// <returns>The XmlNode at path childnode[GetIdentifier(linktype, identifiers)]</returns>
		public override XmlNode GetNode(XmlTagType objTagType, string[] arrIdentifiers)
		{
			SingleDepthXmlDB objDB = GetDB(arrIdentifiers);
			return objDB.GetNode(arrIdentifiers);
		}

		/// <summary>
		/// Loads a parser to retrive the specific node at the file location given as identifier
		/// </summary>
		/// <param name="sIdentifier">Node identifier</param>
		/// <returns>The XmlNode at path childnode[GetIdentifier(identifiers)]</returns>
		public override XmlReader GetNodeReader(string sIdentifier)
		{
			return GetNodeReader(this._objItemTagType, sIdentifier);
		}

		/// <summary>
		/// Loads a parser to retrive the specific node at the file location given as identifier
		/// </summary>
		/// <param name="arrIdentifiers">Array of identifiers to identify which node needs to be retrived, referring to the field definition specified at construction</param>
		/// <returns>The XmlNode at path childnode[GetIdentifier(identifiers)]</returns>
		public override XmlReader GetNodeReader(string[] arrIdentifiers)
		{
			return GetNodeReader(this._objItemTagType, arrIdentifiers);
		}

		/// <summary>
		/// Loads a parser to retrive the specific node at the file location given as identifier
		/// </summary>
		/// <param name="sIdentifier">Node identifier</param>
		/// <returns>The XmlNode at path childnode[GetIdentifier(identifiers)]</returns>
		public override XmlReader GetNodeReader(XmlTagType objTagType, string sIdentifier)
		{
			SingleDepthXmlDB objDB = GetDB(sIdentifier);
			return objDB.GetNodeReader(sIdentifier);
		}

		/// <summary>
		/// Loads a parser to retrive the specific node at the file location given as identifier
		/// </summary>
		/// <param name="arrIdentifiers">Array of identifiers to identify which node needs to be retrived, referring to the field definition specified at construction</param>
		/// <returns>The XmlNode at path childnode[GetIdentifier(identifiers)]</returns>
		public override XmlReader GetNodeReader(XmlTagType objTagType, string[] arrIdentifiers)
		{
			SingleDepthXmlDB objDB = GetDB(arrIdentifiers);
			return objDB.GetNodeReader(arrIdentifiers);
		}

		/// <summary>
		/// Retrieves the xml elements having the specified attribute in their search parameters
		/// </summary>
		/// <param name="arrAttributes">etc. "Name", or "Number"</param>
		/// <param name="arrSearchValues">etc Regex("a[32]"), Regex("[0-9]*")</param>
		/// <returns></returns>
		public override List<XmlNode> GetAllNodes(string[] arrAttributes, Regex[] arrSearchValues)
		{
			// Registers every split file on disk before the search, so records in files not yet
			// opened are included too. Results come grouped file by file, in the dictionary's
			// order.
			LoadAllDBs();
			List<XmlNode> lstList = new List<XmlNode>();
			ICollection<SingleDepthXmlDB> objDBs = this._mapXmlDBs.Values;
			foreach (IXmlDB objDB in objDBs)
			{
				lstList.AddRange(objDB.GetAllNodes(arrAttributes, arrSearchValues));
			}

			return lstList;
		}

		/// <summary>
		/// Retrieves the xml elements having the specified attribute in their search parameters
		/// </summary>
		///<param name="iStartPosition">Number from which to start reading the list</param>
		///<param name="iEndPosition">Number to which stopping reading the list</param>
		/// <param name="iTotalAlreadyRead">Number that keep track of how many item have already been read in order to avoid outofbound indexing</param>
		/// <returns></returns>
		public override List<XmlNode> GetAllNodes(int iStartPosition, int iEndPosition, ref int iTotalAlreadyRead)
		{
			LoadAllDBs();
			List<XmlNode> lstList = new List<XmlNode>();
			ICollection<SingleDepthXmlDB> objDBs = this._mapXmlDBs.Values;
			foreach (IXmlDB objDB in objDBs)
			{
				// The running read counter is passed by reference through every file in turn, so
				// the start and end positions apply across all files as one sequence.
				lstList.AddRange(objDB.GetAllNodes(iStartPosition, iEndPosition, ref iTotalAlreadyRead));
			}

			return lstList;
		}

		/// <summary>
		/// Retrieves all the xml elements stored in the db at the level specified by the List Node Name (ie: if
		/// there is a node list like:
		/// <root>
		///		<list>
		///			<item />
		///			<item />
		///			<item />
		///		</list>
		///	</root>
		///	
		///	the list of item will be returned.
		/// </summary>
		/// <returns></returns>
		public override List<XmlNode> GetAllNodes()
		{
			return GetAllNodes(true);
		}

		/// <summary>
		/// Retrieves all the xml elements stored in the db at the level specified by the List Node Name (ie: if
		/// there is a node list like:
		/// <root>
		///		<list>
		///			<item />
		///			<item />
		///			<item />
		///		</list>
		///	</root>
		///	
		///	the list of item will be returned.
		/// </summary>
		/// <returns></returns>
		public override List<XmlNode> GetAllNodes(bool bUseCache)
		{
			LoadAllDBs();
			List<XmlNode> lstList = new List<XmlNode>();
			ICollection<SingleDepthXmlDB> objDBs = this._mapXmlDBs.Values;
			foreach (IXmlDB objDB in objDBs)
			{
				lstList.AddRange(objDB.GetAllNodes(bUseCache));
			}

			return lstList;
		}

		/// <summary>
		/// Returns the actual number of children of the root node
		/// </summary>
		/// <returns>The actual number of children of the root node</returns>
		public override int GetFirstLevelChildrenCount()
		{
			LoadAllDBs();
			int iCount = 0;

			ICollection<SingleDepthXmlDB> objDBs = this._mapXmlDBs.Values;
			foreach (IXmlDB objDB in objDBs)
			{
				iCount += objDB.GetFirstLevelChildrenCount();
			}

			return iCount;
		}

		/// <summary>
		/// Executes the passed function on each node in the database in the order they are read from the parser
		/// </summary>
		public override void ExecuteOnAllNodes(XmlNodeExecutionHandler evToExecute)
		{
			LoadAllDBs();
			ICollection<SingleDepthXmlDB> objDBs = this._mapXmlDBs.Values;
			foreach (IXmlDB objDB in objDBs)
			{
				objDB.ExecuteOnAllNodes(evToExecute);
			}
		}

		/// <summary>
		/// Executes the passed function on each node in the database in the order they are read from the parser
		/// </summary>
		public override void ExecuteOnAllNodes(XmlReaderExecutionHandler evToExecute)
		{
			LoadAllDBs();
			ICollection<SingleDepthXmlDB> objDBs = this._mapXmlDBs.Values;
			foreach (IXmlDB objDB in objDBs)
			{
				objDB.ExecuteOnAllNodes(evToExecute);
			}
		}

		/// <summary>
		/// Filters the nodes according to the their attributes properties and the specified values
		/// </summary>
		/// <param name="arrAttributes">The nodes' attributes to search for content</param>
		/// <param name="arrSearchValues">The content of the attributes respectively.
		/// Regex must be in Singleline mode, but the right to modify or add options is left to the function implementation</param>
		/// <param name="evToExecute"></param>
		public override void ExecuteOnAllNodes(string[] arrAttributes, Regex[] arrSearchValues, XmlNodeExecutionHandler evToExecute)
		{
			LoadAllDBs();
			ICollection<SingleDepthXmlDB> objDBs = this._mapXmlDBs.Values;
			foreach (IXmlDB objDB in objDBs)
			{
				objDB.ExecuteOnAllNodes(arrAttributes, arrSearchValues, evToExecute);
			}
		}

		/// <summary>
		/// Filters the nodes according to the their attributes properties and the specified values
		/// </summary>
		/// <param name="arrAttributes">The nodes' attributes to search for content</param>
		/// <param name="arrSearchValues">The content of the attributes respectively.
		/// Regex must be in Singleline mode, but the right to modify or add options is left to the function implementation</param>
		/// <param name="evToExecute"></param>
		public override void ExecuteOnAllNodes(string[] arrAttributes, Regex[] arrSearchValues, XmlReaderExecutionHandler evToExecute)
		{
			LoadAllDBs();
			ICollection<SingleDepthXmlDB> objDBs = this._mapXmlDBs.Values;
			foreach (IXmlDB objDB in objDBs)
			{
				objDB.ExecuteOnAllNodes(arrAttributes, arrSearchValues, evToExecute);
			}
		}

		private static char[] _arrInvalid = Path.GetInvalidPathChars();
		private void LoadAllDBs()
		{
			
			// A missing root directory leaves only the databases already in memory.
			if (!Directory.Exists(_sFilesRoot))
			{
				return;
			}

			Regex objPrefixFinder = new Regex(_sPrefixFinderRegex, RegexOptions.IgnoreCase);
			string[] arrFilesToLoad = Directory.GetFiles(_sFilesRoot, _sFileSearchPattern);
			foreach (string sFileToLoad in arrFilesToLoad)
			{
				// The regex is matched against the full path, so the root directory has to keep it
				// from matching early.
				MatchCollection arrMatches = objPrefixFinder.Matches(sFileToLoad);
				// The first match's first group is the prefix. Files whose names do not fit the
				// format are skipped.
				if (arrMatches.Count > 0 && arrMatches[0].Groups.Count > 1)
				{
					GetDBFromPrefix(arrMatches[0].Groups[1].ToString());
				}
			}
		}

		public string[] GetAllDBFiles()
		{
			if (!Directory.Exists(_sFilesRoot))
			{
				return new string[0];
			}

			List<string> lstFiles = new List<string>();

			Regex objPrefixFinder = new Regex(_sPrefixFinderRegex, RegexOptions.IgnoreCase);

			string[] arrFilesToLoad = Directory.GetFiles(_sFilesRoot, _sFileSearchPattern);
			foreach (string sFileToLoad in arrFilesToLoad)
			{
				MatchCollection arrMatches = objPrefixFinder.Matches(sFileToLoad);
				if (arrMatches.Count > 0 && arrMatches[0].Groups.Count > 1)
				{
					lstFiles.Add(sFileToLoad);
				}
			}

			return lstFiles.ToArray();
		}

		/// <summary>
		/// This method returns the date of the most recently modified xml file of the database
		/// </summary>
		/// <returns></returns>
		public override DateTime GetDatabaseLastModificationDate()
		{
			// Returns DateTime.MinValue when no file matches the pattern. This method does not
			// check that the directory exists.
			DateTime dtMax = DateTime.MinValue;
			DateTime dtCurrent;
			string[] arrFiles = Directory.GetFiles(_sFilesRoot, _sFileSearchPattern);
			foreach (string sFile in arrFiles)
			{
				dtCurrent = File.GetLastWriteTime(sFile);
				if (dtCurrent > dtMax) { dtMax = dtCurrent; }
			}

			return dtMax;
		}

		/// <summary>
		/// Checks the presence of at least a copy of the database in the specified directory
		/// </summary>
		/// <returns></returns>
		public override bool IsDatabaseCreated()
		{
			return Directory.Exists(_sFilesRoot) && Directory.GetFiles(_sFilesRoot, _sFileSearchPattern).Length > 0;
		}

		/// <summary>
		/// This returns the number of changes that must be committed
		/// </summary>
		/// <returns></returns>
		public override int GetTotalChangesCount()
		{
			// Counts pending changes in every database in memory, not only those recorded for
			// commit.
			int iCount = 0;

			ICollection<SingleDepthXmlDB> objDBs = this._mapXmlDBs.Values;
			foreach (IXmlDB objDB in objDBs)
			{
				iCount += objDB.GetTotalChangesCount();
			}

			return iCount;
		}

		/// <summary>
		/// This always calls the reset method of the managed XmlDBs, which resets any local changes
		/// </summary>
		public override void Reset()
		{
			// Loads every file first, so the reset reaches files that have not yet been accessed.
			LoadAllDBs();
			ICollection<SingleDepthXmlDB> objDBs = this._mapXmlDBs.Values;
			foreach (IXmlDB objDB in objDBs)
			{
				objDB.Reset();
			}
		}

		/// <summary>
		/// This always calls the commit method of the managed XmlDBs, which saves the db in the original xml file
		/// </summary>
		public override void Commit(bool bBackupFirst)
		{
			// Iterates over a copy of the list, so commits can run while the list is being read.
			// The list is cleared only after all commits finish, so if one commit throws, the
			// whole list is kept for the next attempt.
			foreach (SingleDepthXmlDB objDB in _lstChangedDbs.ToList())
			{
				objDB.Commit(bBackupFirst);
			}

			_lstChangedDbs.Clear();
		}

		/// <summary>
		/// Calls the abort method on all the loaded dbs and recreates the in memory object of original xml files
		/// </summary>
		public override void Abort()
		{
			// Only databases recorded as changed are aborted; other databases in memory keep their
			// state.
			foreach (SingleDepthXmlDB objDB in _lstChangedDbs.ToList())
			{
				objDB.Abort();
			}

			_lstChangedDbs.Clear();
		}

		/// <summary>
		/// This method returns null
		/// </summary>
		/// <returns></returns>
		public override XmlNode GetNodeRoot()
		{
			return null;
		}

		/// <summary>
		/// This method returns the root XML path where files are stored
		/// </summary>
		/// <returns></returns>
		public override string GetXmlPath()
		{
			return this._sFilesRoot;
		}

		public string FilesRoot
		{
			get
			{
				return _sFilesRoot;
			}
		}

	}
}
