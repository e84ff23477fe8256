/*
 * Stores favorite groups for one root folder. A single XML index lists the groups and their
 * product and project favorites, and each project favorite can also have a project file and a
 * preview image, both named from its stripped object number. Every public call is routed through a
 * strategy object. The first strategy runs Initialize, which opens the index, builds the in-memory
 * group cache and installs a strategy that forwards straight to the back-end methods. Writes
 * change and commit an index node and then patch the cache, while group lookups are answered from
 * the cache. The syncer's work handler, when run, polls the index modification date and reloads
 * everything when that date moves forward.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;
using System.ComponentModel;
using System.Threading;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Core.DAO.XmlDAO
{
	internal class XmlDAOFavorites : IFavoriteDAO
	{
		/// <summary>
		/// {0} receives the object number with invalid file-name characters stripped, so a project
		/// favorite's project file and its preview sit side by side in the root folder.
		/// </summary>
		private const string CONST_S_FAVORITE_PROJECT_FILENAME_FORMAT = "{0}.fav.pelrimex";
		private const string CONST_S_FAVORITE_PREVIEW_FILENAME_FORMAT = "{0}.fav.img";
		/// <summary>
		/// Name of the XML index, used in the root folder and in the folders that export and import
		/// read or write.
		/// </summary>
		private const string CONST_S_FAVORITE_INDEX_DOCUMENT = "index.fav.xml";
		private const string CONST_S_FAVORITE_TAG = "favorite";
		/// <summary>
		/// Element name used for each used-library child written under a project favorite node.
		/// </summary>
		private const string CONST_S_FAVORITE_PROJECT_LINE_TAG = "library";
		private const string CONST_S_FAVORITE_GROUP_TAG = "group";
		private const string CONST_S_FAVORITE_GROUPS_TAG = "groups";
		private const string CONST_S_ATTRIBUTE_OBJECT_NUMBER = "object";
		private const string CONST_S_ATTRIBUTE_AUTHOR_NUMBER = "authornb";
		private const string CONST_S_ATTRIBUTE_NUMBER = "number";
		private const string CONST_S_ATTRIBUTE_NAME = "name";
		/// <summary>
		/// Written as 1 or 0; on read, only the value 1 counts as locked.
		/// </summary>
		private const string CONST_S_ATTRIBUTE_LOCKED = "lock";
		private const string CONST_S_ATTRIBUTE_VERSION_DATE = "version";
		private const string CONST_S_ATTRIBUTE_VERSION_NUMBER = "vernb";
		/// <summary>
		/// A favorite reads as a product only when this attribute equals the product value; any
		/// other value, or none, reads as a project.
		/// </summary>
		private const string CONST_S_ATTRIBUTE_TYPE = "tp";
		private const string CONST_S_PRODUCT_TYPE = "pd";
		private const string CONST_S_PROJECT_TYPE = "pj";

		/// <summary>
		/// Raised with null event args from the syncer's completion handler, after Initialize has
		/// rebuilt the index and cache because the file changed on disk.
		/// </summary>
		public event EventHandler OnFavoritesChangedOutsideSystem;

		/// <summary>
		/// Milliseconds passed to Thread.Sleep between modification-date checks; the constructor
		/// always overwrites this default.
		/// </summary>
		private int _iSyncerCheckPeriod = -1;
		/// <summary>
		/// Replaced on each SaveNode and RemoveNode and set to null after a detected change, so a
		/// cancellation reaches only the instance held at that moment.
		/// </summary>
		private BackgroundWorker _objSyncer;
		private string _sRootPath;
		/// <summary>
		/// Opened on the index file by Initialize and stays null until the first call passes
		/// through the strategy.
		/// </summary>
		private SingleMultiLevelXmlDB _objDB;
		private XmlTagType _objGroupTag;
		private XmlTagType _objFavoriteTag;
		/// <summary>
		/// Starts as NonInitializedStrategy and is swapped for InitializedStrategy at the end of
		/// Initialize, so the index is opened lazily on the first public call.
		/// </summary>
		private ICacheStrategy _objStrategy;
		/// <summary>
		/// Group objects with their favorites. InitializeGroups rebuilds this list and each save or
		/// removal patches it; the lists that LoadGroups fills hold these same objects.
		/// </summary>
		private List<PELRIMEXFavoriteGroup> _lstCachedGroups = new List<PELRIMEXFavoriteGroup>();

		/// <summary>
		/// Static, so all instances share one lock around opening the index, reading nodes and
		/// writing nodes. Monitor locks are re-entrant, so a nested Initialize on the same thread
		/// does not block.
		/// </summary>
		private static readonly object _objXmlFileLock = new object();

		/// <summary>
		/// Only prepares the tag descriptions and creates the root folder if it is missing; the
		/// index is not read until the first call goes through the strategy.
		/// </summary>
		public XmlDAOFavorites(string sRootPath, int iSyncerCheckPeriod)
		{
			_objStrategy = new NonInitializedStrategy(this);

			this._iSyncerCheckPeriod = iSyncerCheckPeriod;

			this._objGroupTag = new XmlTagType(CONST_S_FAVORITE_GROUP_TAG, CONST_S_ATTRIBUTE_NUMBER);
			this._objFavoriteTag = new XmlTagType(CONST_S_FAVORITE_TAG, CONST_S_ATTRIBUTE_NUMBER);

			this._sRootPath = sRootPath;

			if (Directory.Exists(this._sRootPath) == false)
			{
				Directory.CreateDirectory(this._sRootPath);
			}
		}

		/// <summary>
		/// Asks the current syncer to stop when the object is finalized; CancelSyncer swallows any
		/// exception.
		/// </summary>
		~XmlDAOFavorites()
		{
			this.CancelSyncer();
		}

		/// <summary>
		/// Must run before any back-end method. It opens the index, fills the group cache, wires a
		/// fresh syncer and switches the strategy. It runs again after an import and after an
		/// outside change is detected, replacing the DB and the cache each time.
		/// </summary>
		private void Initialize()
		{
			lock (_objXmlFileLock)
			{
				this._objDB = new SingleMultiLevelXmlDB(Path.Combine(this._sRootPath, CONST_S_FAVORITE_INDEX_DOCUMENT), CONST_S_FAVORITE_GROUPS_TAG, this._objGroupTag, this._objFavoriteTag);

				this.InitializeGroups();
				this.InitializeSyncer();

				this._objStrategy = new InitializedStrategy(this);
			}
		}

		public void InitializeGroups()
		{
			this.InitializeGroups(true);
		}

		/// <summary>
		/// Clears the cache before refilling it from all group nodes, so group objects that callers
		/// already hold are no longer part of the cache.
		/// </summary>
		public void InitializeGroups(bool bUseCache)
		{
			this._lstCachedGroups.Clear();

			IList<XmlNode> lstGroupNodes = this._objDB.GetAllNodes(bUseCache);

			foreach (XmlNode objNode in lstGroupNodes)
			{
				this._lstCachedGroups.Add(this.GetGroup(objNode));
			}
		}

		/// <summary>
		/// Creates a new worker whose work and completion events go to this instance; the worker is
		/// not started here.
		/// </summary>
		private void InitializeSyncer()
		{
			//Initialize syncer:
			this._objSyncer = new BackgroundWorker();
			this._objSyncer.WorkerSupportsCancellation = true;
			this._objSyncer.DoWork += new DoWorkEventHandler(this._objSyncer_DoWork);
			this._objSyncer.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this._objSyncer_RunWorkerCompleted);
		}

		/// <summary>
		/// Only signals cancellation. DoWork notices it after its current sleep ends, and any
		/// exception raised here is ignored.
		/// </summary>
		private void CancelSyncer()
		{
			try
			{
				if (this._objSyncer != null)
				{
					this._objSyncer.CancelAsync();
				}
			}
			catch
			{
			}
		}
							
		/// <summary>
		/// A failed run is dropped without reloading. A non-null Result means DoWork saw a newer
		/// index date, so the worker is released, Initialize reloads the index and cache, and
		/// listeners are notified. DoWork returns on cancellation without setting e.Cancel, so
		/// Result stays null and nothing happens.
		/// </summary>
		private void _objSyncer_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (e.Error != null)
			{
				return;
			}

			if (e.Result != null)
			{
				this._objSyncer = null;

				this.Initialize();

				if (this.OnFavoritesChangedOutsideSystem != null)
				{
					this.OnFavoritesChangedOutsideSystem(this, null);
				}
			}
		}

		/// <summary>
		/// Expects the worker argument to be the last known modification date of the index. Each
		/// pass sleeps, checks for cancellation and then compares dates; only a strictly newer date
		/// ends the loop, with that date as the result. Errors while reading the date are swallowed
		/// and polling goes on. For example, with a period of 5000 the index is checked about every
		/// five seconds.
		/// </summary>
		private void _objSyncer_DoWork(object sender, DoWorkEventArgs e)
		{
			DateTime objOldModificationDate = (DateTime)e.Argument;

			BackgroundWorker objWorker = (BackgroundWorker)sender;

			while (true)
			{
				Thread.Sleep(_iSyncerCheckPeriod);

				if (objWorker.CancellationPending)
				{
					return;
				}

				try
				{
					DateTime objCurrentModificationDate = _objDB.GetDatabaseLastModificationDate();

					if (_objDB != null && objCurrentModificationDate > objOldModificationDate)
					{
						e.Result = objCurrentModificationDate;
						break;
					}
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Position of the cached group whose number matches case-insensitively, or -1 if there is
		/// none.
		/// </summary>
		private int IndexOf(PELRIMEXFavoriteGroup objGroup)
		{
			return this._lstCachedGroups.FindIndex(
				(PELRIMEXFavoriteGroup objChildGroup) =>
				{
					return objChildGroup.Number.Equals(objGroup.Number, StringComparison.InvariantCultureIgnoreCase);
				});
		}

		/// <summary>
		/// Searches only the given group's Favorites list and matches favorite numbers
		/// case-insensitively; returns -1 if there is no match.
		/// </summary>
		private int IndexOf(IIDSFavorite objFavorite, PELRIMEXFavoriteGroup objGroup)
		{
			return objGroup.Favorites.FindIndex(
				(IIDSFavorite objChildFavorite) =>
				{
					return objChildFavorite.Number.Equals(objFavorite.Number, StringComparison.InvariantCultureIgnoreCase);
				});
		}

		/// <summary>
		/// Reads under the shared lock. Callers treat a null result as "no node of this tag with
		/// this identifier".
		/// </summary>
		private XmlNode GetNode(XmlTagType objTag, string sIdentifier)
		{
			XmlNode objNode;

			lock (_objXmlFileLock)
			{
				objNode = this._objDB.GetNode(objTag, sIdentifier);
			}

			return objNode;
		}

		/// <summary>
		/// Every write cancels the current syncer, then saves and commits under the lock, then
		/// wires a new worker that is not started.
		/// </summary>
		private void SaveNode(XmlNode objNode)
		{
			//Deactivate syncer:
			this.CancelSyncer();

			//Data Modification:
			lock (_objXmlFileLock)
			{
				this._objDB.SaveNode(objNode);
				this._objDB.Commit();
			}

			//Reactivate syncer:
			this.InitializeSyncer();
		}

		/// <summary>
		/// Removes and commits only when the node exists, so removing an unknown number leaves the
		/// index unchanged; the syncer is still cancelled and replaced.
		/// </summary>
		private void RemoveNode(XmlTagType objTag, string sIdentifier)
		{
			//Deactivate syncer:
			this.CancelSyncer();

			//Data Modification:
			lock (_objXmlFileLock)
			{
				if (this._objDB.GetNode(objTag, sIdentifier) != null)
				{
					this._objDB.RemoveNode(objTag, sIdentifier);
					this._objDB.Commit();
				}
			}

			//Reactivate syncer:
			this.InitializeSyncer();
		}

		/// <summary>
		/// Builds a group from its node and fills in defaults for missing attributes: an empty
		/// name, unlocked, version "1.0.0" and the current time as the version date. A child
		/// favorite that fails to parse is skipped, so one bad child does not lose the whole group.
		/// </summary>
		private PELRIMEXFavoriteGroup GetGroup(XmlNode objNode)
		{
			string sGroupNumber = AXmlDB.GetStringAttribute(objNode, CONST_S_ATTRIBUTE_NUMBER);
			string sGroupName = AXmlDB.GetOptionalStringAttribute(objNode, CONST_S_ATTRIBUTE_NAME, String.Empty);
			int iIsLocked = AXmlDB.GetOptionalIntegerAttribute(objNode, CONST_S_ATTRIBUTE_LOCKED, 0); //No restriction if no attribute
			DateTime objVersionDate = AXmlDB.GetOptionalDateTimeAttribute(objNode, CONST_S_ATTRIBUTE_VERSION_DATE, DateTime.Now);
			string sVersion = AXmlDB.GetOptionalStringAttribute(objNode, CONST_S_ATTRIBUTE_VERSION_NUMBER, "1.0.0");

			PELRIMEXFavoriteGroup objGroup = new PELRIMEXFavoriteGroup(sGroupNumber, sGroupName, iIsLocked == 1);
			objGroup.Version = sVersion;
			objGroup.VersionDate = objVersionDate;

			XmlNodeList objChildrenNodeList = objNode.ChildNodes;

			foreach (XmlNode objChildNode in objChildrenNodeList)
			{
				try
				{
					objGroup.Favorites.Add(this.GetFavorite(objGroup, objChildNode));
				}
				catch
				{
				}
			}

			return objGroup;
		}

		/// <summary>
		/// The number and object attributes are required. A type of "pd" gives a product favorite.
		/// Any other or missing type gives a project favorite, whose library numbers come from the
		/// number attribute of each child element.
		/// </summary>
		private IIDSFavorite GetFavorite(PELRIMEXFavoriteGroup objGroup, XmlNode objFavoriteNode)
		{
			string sFavoriteNumber = AXmlDB.GetStringAttribute(objFavoriteNode, CONST_S_ATTRIBUTE_NUMBER);
			string sObjectNumber = AXmlDB.GetStringAttribute(objFavoriteNode, CONST_S_ATTRIBUTE_OBJECT_NUMBER);
			string sFavoriteType = AXmlDB.GetOptionalStringAttribute(objFavoriteNode, CONST_S_ATTRIBUTE_TYPE, String.Empty);

			//Manage product
			if (CONST_S_PRODUCT_TYPE.Equals(sFavoriteType))
			{
				return new PELRIMEXProductFavorite(objGroup, sFavoriteNumber, sObjectNumber);
			}

			//Manage project
			string sFavoriteName = AXmlDB.GetOptionalStringAttribute(objFavoriteNode, CONST_S_ATTRIBUTE_NAME, String.Empty);

			List<string> objUsedLibraryNumberList = new List<string>();

			foreach (XmlNode objLibraryNode in objFavoriteNode.ChildNodes)
			{
				//Add library number to list
				objUsedLibraryNumberList.Add(AXmlDB.GetStringAttribute(objLibraryNode, CONST_S_ATTRIBUTE_NUMBER));
			}

			return new PELRIMEXProjectFavorite(objGroup, sFavoriteNumber, sFavoriteName, sObjectNumber, objUsedLibraryNumberList);
		}

		/// <summary>
		/// Replaces the project file for this object number: any old file is deleted first, then
		/// the project writes itself to the same path.
		/// </summary>
		private void SaveProject(PELRIMEXProjectFavorite objFavorite, IDSIProject objProject)
		{
			string sProjectFilePath = Path.Combine(this._sRootPath, this.GetProjectFilename(objFavorite.ObjectNumber));

			//Delete current project file if exist
			if (File.Exists(sProjectFilePath))
			{
				File.Delete(sProjectFilePath);
			}

			objProject.WriteTo(sProjectFilePath);
		}

		/// <summary>
		/// Does nothing when no project file exists.
		/// </summary>
		private void RemoveProject(PELRIMEXProjectFavorite objFavorite)
		{
			string sProjectFilePath = Path.Combine(this._sRootPath, this.GetProjectFilename(objFavorite.ObjectNumber));

			//Delete current project file if exist
			if (File.Exists(sProjectFilePath))
			{
				File.Delete(sProjectFilePath);
			}
		}

		/// <summary>
		/// Characters not allowed in file names are stripped, so two object numbers that differ
		/// only in such characters share one project file, for example "a/b" and "ab" both give
		/// "ab.fav.pelrimex".
		/// </summary>
		private string GetProjectFilename(string sProjectNumber)
		{
			char[] arrInvalidFileNameChars = Path.GetInvalidFileNameChars();

			foreach (char cInvalidFileNameChar in arrInvalidFileNameChars)
			{
				sProjectNumber = sProjectNumber.Replace(cInvalidFileNameChar.ToString(), String.Empty);
			}

			return String.Format(CONST_S_FAVORITE_PROJECT_FILENAME_FORMAT, sProjectNumber);
		}

		/// <summary>
		/// A null image still deletes the old preview, which leaves the favorite without one.
		/// </summary>
		private void SavePreviewImage(PELRIMEXProjectFavorite objFavorite, byte[] arrImageBytes)
		{
			string sPreviewImageFilePath = Path.Combine(this._sRootPath, this.GetPreviewImageFilename(objFavorite.ObjectNumber));

			//Delete current preview file if exist
			if (File.Exists(sPreviewImageFilePath))
			{
				File.Delete(sPreviewImageFilePath);
			}

			if (arrImageBytes != null)
			{
				File.WriteAllBytes(sPreviewImageFilePath, arrImageBytes);
			}
		}

		private void RemovePreviewImage(PELRIMEXProjectFavorite objFavorite)
		{
			string sPreviewImageFilePath = Path.Combine(this._sRootPath, this.GetPreviewImageFilename(objFavorite.ObjectNumber));

			//Delete current preview file if exist
			if (File.Exists(sPreviewImageFilePath))
			{
				File.Delete(sPreviewImageFilePath);
			}
		}

		/// <summary>
		/// Strips the same characters as GetProjectFilename, so a project file and its preview
		/// always share the same stripped object number.
		/// </summary>
		private string GetPreviewImageFilename(string sProjectNumber)
		{
			char[] arrInvalidFileNameChars = Path.GetInvalidFileNameChars();

			foreach (char cInvalidFileNameChar in arrInvalidFileNameChars)
			{
				sProjectNumber = sProjectNumber.Replace(cInvalidFileNameChar.ToString(), String.Empty);
			}

			return String.Format(CONST_S_FAVORITE_PREVIEW_FILENAME_FORMAT, sProjectNumber);
		}
				
		/// <summary>
		/// Each public member forwards to the current strategy, which runs Initialize on first use.
		/// </summary>
		public PELRIMEXFavoriteGroup GetGroup(string sGroupNumber)
		{
			return this._objStrategy.GetGroup(sGroupNumber);
		}

		public void LoadGroups(IList<PELRIMEXFavoriteGroup> lstGroups)
		{
			this.LoadGroups(lstGroups, true);
		}

		/// <summary>
		/// Passing false makes the back end reload the cache from the index before it fills the
		/// list.
		/// </summary>
		public void LoadGroups(IList<PELRIMEXFavoriteGroup> lstGroups, bool bUseCache)
		{
			this._objStrategy.LoadGroups(lstGroups, bUseCache);
		}

		public bool IsObjectLinkedToAnyGroup(string sFavoriteObjectNumber)
		{
			return this._objStrategy.IsObjectLinkedToAnyGroup(sFavoriteObjectNumber);
		}

		public bool IsObjectLinkedToGroup(string sFavoriteObjectNumber, string sGroupNumber)
		{
			return this._objStrategy.IsObjectLinkedToGroup(sFavoriteObjectNumber, sGroupNumber);
		}

		public void SaveGroup(PELRIMEXFavoriteGroup objGroup)
		{
			this._objStrategy.SaveGroup(objGroup);
		}

		public void ReadGroupsFromDisk(string sSourceFileRootPath)
		{
			this._objStrategy.ReadGroupsFromDisk(sSourceFileRootPath);
		}

		public void SaveFavorite(PELRIMEXProductFavorite objFavorite)
		{
			this._objStrategy.SaveFavorite(objFavorite);
		}

		public void SaveFavorite(PELRIMEXProjectFavorite objFavorite)
		{
			this._objStrategy.SaveFavorite(objFavorite);
		}

		/// <summary>
		/// Saves the node with fresh library children, then writes the project file and the
		/// preview.
		/// </summary>
		public void SaveFavorite(PELRIMEXProjectFavorite objFavorite, IDSIProject objProject, byte[] arrImageBytes)
		{
			this._objStrategy.SaveFavorite(objFavorite, objProject, arrImageBytes);
		}

		/// <summary>
		/// Updates the node attributes and the preview only; existing library children and the
		/// project file are left as they are.
		/// </summary>
		public void SaveFavorite(PELRIMEXProjectFavorite objFavorite, byte[] arrImageBytes)
		{
			this._objStrategy.SaveFavorite(objFavorite, arrImageBytes);
		}

		public void Remove(IIDSFavorite objFavorite)
		{
			this._objStrategy.Remove(objFavorite);
		}

		public void Remove(PELRIMEXFavoriteGroup objGroup)
		{
			this._objStrategy.Remove(objGroup);
		}

		public void LoadProject(PELRIMEXProjectFavorite objFavorite, IDSIProject objProject)
		{
			this._objStrategy.LoadProject(objFavorite, objProject);
		}

		public byte[] GetPreviewImage(PELRIMEXProjectFavorite objFavorite)
		{
			return this._objStrategy.GetPreviewImage(objFavorite);
		}

		/// <summary>
		/// Exports one group, with its favorites and files, into another folder.
		/// </summary>
		public void SaveGroupToDisk(PELRIMEXFavoriteGroup objGroup, string sTargetRootPath)
		{
			this._objStrategy.SaveGroupToDisk(objGroup, sTargetRootPath);
		}
	
		//<back-end method>
		private void DoLoadGroups(IList<PELRIMEXFavoriteGroup> lstGroups)
		{
			// Uses the cache without reloading it.
			this.DoLoadGroups(lstGroups, true);
		}

		//<back-end method>
		private void DoLoadGroups(IList<PELRIMEXFavoriteGroup> lstGroups, bool bUseCache)
		{
			//Check if cache must be refreshed
			lstGroups.Clear();

			// The caller's list is cleared and refilled with the cached group objects themselves,
			// not copies; passing false first reloads the cache from the index.
			if (bUseCache == false)
			{
				this.InitializeGroups(bUseCache);
			}

			foreach (PELRIMEXFavoriteGroup objGroup in this._lstCachedGroups)
			{
				lstGroups.Add(objGroup);
			}
		}

		//<back-end method>
		private PELRIMEXFavoriteGroup DoGetGroup(string sGroupNumber)
		{
			// Linear search of the cache. The first case-insensitive match wins, and null is
			// returned when no group matches.
			foreach (PELRIMEXFavoriteGroup objGroup in this._lstCachedGroups)
			{
				if (objGroup.Number.Equals(sGroupNumber, StringComparison.InvariantCultureIgnoreCase))
				{
					return objGroup;
				}
			}

			return null;
		}

		//<back-end method>
		private bool DoIsObjectLinkedToAnyGroup(string sFavoriteObjectNumber)
		{
			// Returns true as soon as any cached group holds a favorite whose object number
			// matches case-insensitively; the same object can be linked from several groups.
			foreach (PELRIMEXFavoriteGroup objGroup in this._lstCachedGroups)
			{
				if (objGroup.Favorites.Count(
					(IIDSFavorite objChildFavorite) =>
					{
						return objChildFavorite.ObjectNumber.Equals(sFavoriteObjectNumber, StringComparison.InvariantCultureIgnoreCase);
					}) > 0)
				{
					return true;
				}
			}

			return false;
		}

		//<back-end method>
		private bool DoIsObjectLinkedToGroup(string sFavoriteObjectNumber, string sGroupNumber)
		{
			// Goes through the public GetGroup, so the lookup follows the current strategy; an
			// unknown group number gives false.
			PELRIMEXFavoriteGroup objGroup = this.GetGroup(sGroupNumber);

			if (objGroup != null &&
				objGroup.Favorites.Count(
					(IIDSFavorite objChildFavorite) =>
					{
						return objChildFavorite.ObjectNumber.Equals(sFavoriteObjectNumber, StringComparison.InvariantCultureIgnoreCase);
					}) > 0)
			{
				return true;
			}

			return false;
		}

		//<back-end method>
		private void DoSaveGroup(PELRIMEXFavoriteGroup objGroup)
		{
			// The index is written before the cache, so if the save throws, the cache keeps its
			// old entry.
			XmlNode objNode = this.DoGenerateGroupNode(objGroup);
			this.SaveNode(objNode);

			//Update cache
			this.DoUpdateGroupCache(objGroup);
		}

		//<back-end method>
		private void DoUpdateGroupCache(PELRIMEXFavoriteGroup objGroup)
		{
			// Replaces the cached group that has the same number, or appends the group if there is
			// none. For example, saving group "G1" while "g1" is cached replaces that entry.
			int iGroupIndex = this.IndexOf(objGroup);

			if (iGroupIndex > -1)
			{
				this._lstCachedGroups[iGroupIndex] = objGroup;
			}
			else
			{
				this._lstCachedGroups.Add(objGroup);
			}
		}

		//<back-end method>
		private XmlNode DoGenerateGroupNode(PELRIMEXFavoriteGroup objGroup)
		{
			// An existing node keeps its number attribute and its favorite children, and its other
			// four attributes are overwritten. A missing node is built from scratch.
			XmlNode objNode = this.GetNode(this._objGroupTag, objGroup.Number);

			if (objNode == null)
			{
				objNode = this.DoCreateNewGroupNode(objGroup);
			}
			else
			{
				AXmlDB.SetStringAttribute(objNode, CONST_S_ATTRIBUTE_NAME, objGroup.Name);
				AXmlDB.SetIntegerAttribute(objNode, CONST_S_ATTRIBUTE_LOCKED, objGroup.Locked ? 1 : 0);
				AXmlDB.SetDateTimeAttribute(objNode, CONST_S_ATTRIBUTE_VERSION_DATE, objGroup.VersionDate);
				AXmlDB.SetStringAttribute(objNode, CONST_S_ATTRIBUTE_VERSION_NUMBER, objGroup.Version);
			}

			return objNode;
		}

		//<back-end method>
		private XmlNode DoCreateNewGroupNode(PELRIMEXFavoriteGroup objGroup)
		{
			// Creates a group element with all five attributes and no favorite children.
			XmlNode objGroupNode = AXmlDB.CreateNewEmptyElement(_objGroupTag.TagName);

			AXmlDB.SetStringAttribute(objGroupNode, CONST_S_ATTRIBUTE_NUMBER, objGroup.Number);
			AXmlDB.SetStringAttribute(objGroupNode, CONST_S_ATTRIBUTE_NAME, objGroup.Name);
			AXmlDB.SetIntegerAttribute(objGroupNode, CONST_S_ATTRIBUTE_LOCKED, objGroup.Locked ? 1 : 0);
			AXmlDB.SetDateTimeAttribute(objGroupNode, CONST_S_ATTRIBUTE_VERSION_DATE, objGroup.VersionDate);
			AXmlDB.SetStringAttribute(objGroupNode, CONST_S_ATTRIBUTE_VERSION_NUMBER, objGroup.Version);

			return objGroupNode;
		}

		//<back-end method>
		private void DoSaveProjectFavorite(PELRIMEXProjectFavorite objFavorite, IDSIProject objProject, byte[] arrImageBytes)
		{
			// Order of steps: the node with its library children is saved, the cache is patched,
			// and then the project file and preview are written. If a file write throws, the index
			// and cache already hold the new favorite.
			XmlNode objNode = this.DoGenerateFavoriteNode(objFavorite);
			// Library children are replaced on the favorite node before it is saved, so the node
			// holds one library element per used library of the saved project.
			while (objNode.HasChildNodes)
			{
				objNode.RemoveChild(objNode.FirstChild);
			}

			this.DoLoadProjectFavoriteChildren(objProject, objNode);

			this.SaveNode(objNode);

			//Update cache
			this.DoUpdateFavoriteCache(objFavorite);

			//Save project as standalone file
			this.SaveProject(objFavorite, objProject);

			//Save project preview
			this.SavePreviewImage(objFavorite, arrImageBytes);
		}

		//<back-end method>
		private void DoLoadProjectFavoriteChildren(IDSIProject objProject, XmlNode objNode)
		{
			// Writes one library element per used library, with the author number, library number
			// and version; GetFavorite reads back only the number.
			PELRIMEX.Core.Entities.ILIBRARY[] arrUsedLibraryList = objProject.GetUsedLibraries();

			XmlNode objChildNode;

			foreach (PELRIMEX.Core.Entities.ILIBRARY objUsedLibrary in arrUsedLibraryList)
			{
				objChildNode = AXmlDB.CreateNewEmptyElement(CONST_S_FAVORITE_PROJECT_LINE_TAG,objNode);

				AXmlDB.SetStringAttribute(objChildNode, CONST_S_ATTRIBUTE_AUTHOR_NUMBER, objUsedLibrary.Author.Number);
				AXmlDB.SetStringAttribute(objChildNode, CONST_S_ATTRIBUTE_NUMBER, objUsedLibrary.Number);
				AXmlDB.SetStringAttribute(objChildNode, CONST_S_ATTRIBUTE_VERSION_NUMBER, objUsedLibrary.Version);

				objNode.AppendChild(objChildNode);
			}
		}

		//<back-end method>
		private void DoSaveProjectFavorite(PELRIMEXProjectFavorite objFavorite, byte[] arrImageBytes)
		{
			// The project overload without a project object: the node keeps its existing children
			// and only the preview file is rewritten.
			XmlNode objNode = this.DoGenerateFavoriteNode(objFavorite);
			this.SaveNode(objNode);

			//Update cache
			this.DoUpdateFavoriteCache(objFavorite);

			//Save project preview
			this.SavePreviewImage(objFavorite, arrImageBytes);
		}

		//<back-end method>
		private void DoSaveFavorite(IIDSFavorite objFavorite)
		{
			// Used for products, for project favorites saved without files, and for imported
			// favorites; this path touches no project or preview files.
			XmlNode objNode = this.DoGenerateFavoriteNode(objFavorite);
			this.SaveNode(objNode);

			//Update cache
			this.DoUpdateFavoriteCache(objFavorite);
		}

		//<back-end method>
		private void DoUpdateFavoriteCache(IIDSFavorite objFavorite)
		{
			// Patches the favorite's own group object, which is the cached group when the favorite
			// came from the cache. A favorite with the same number is replaced; otherwise the
			// favorite is appended.
			int iFavoriteIndex = this.IndexOf(objFavorite, objFavorite.Group);

			if (iFavoriteIndex > -1)
			{
				objFavorite.Group.Favorites[iFavoriteIndex] = objFavorite;
			}
			else
			{
				objFavorite.Group.Favorites.Add(objFavorite);
			}
		}

		//<back-end method>
		private XmlNode DoGenerateFavoriteNode(IIDSFavorite objFavorite)
		{
			// Favorites are looked up by number alone, whatever their group. A new node is created
			// as a child of the node found for the favorite's group number.
			XmlNode objNode = this.GetNode(this._objFavoriteTag, objFavorite.Number);

			if (objNode == null)
			{
				objNode = this.DoCreateNewFavoriteNode(objFavorite, this.GetNode(this._objGroupTag, objFavorite.Group.Number));
			}
			else
			{
				this.DoSetFavoriteAttributes(objFavorite, objNode);
			}

			return objNode;
		}

		//<back-end method>
		private XmlNode DoCreateNewFavoriteNode(IIDSFavorite objFavorite, XmlNode objGroupNode)
		{
			// Sets the number only here; later updates through DoSetFavoriteAttributes never
			// change it.
			XmlNode objFavoriteNode = AXmlDB.CreateNewEmptyElement(this._objFavoriteTag.TagName, objGroupNode);

			AXmlDB.SetStringAttribute(objFavoriteNode, CONST_S_ATTRIBUTE_NUMBER, objFavorite.Number);
			this.DoSetFavoriteAttributes(objFavorite, objFavoriteNode);

			return objFavoriteNode;
		}

		//<back-end method>
		private void DoSetFavoriteAttributes(IIDSFavorite objFavorite, XmlNode objNode)
		{
			// Project favorites get a name and the project type; any other favorite gets the
			// product type and no name attribute.
			AXmlDB.SetStringAttribute(objNode, CONST_S_ATTRIBUTE_OBJECT_NUMBER, objFavorite.ObjectNumber);

			if (objFavorite is PELRIMEXProjectFavorite)
			{
				AXmlDB.SetStringAttribute(objNode, CONST_S_ATTRIBUTE_NAME, objFavorite.Name);
				AXmlDB.SetStringAttribute(objNode, CONST_S_ATTRIBUTE_TYPE, CONST_S_PROJECT_TYPE);
			}
			else
			{
				AXmlDB.SetStringAttribute(objNode, CONST_S_ATTRIBUTE_TYPE, CONST_S_PRODUCT_TYPE);
			}
		}

		//<back-end method>
		private void DoRemove(IIDSFavorite objFavorite)
		{
			// Removes the favorite's index node first; the cache entry and any files are handled
			// afterwards.
			this.RemoveNode(this._objFavoriteTag, objFavorite.Number);

			// The cache entry is removed right after the index node, matching favorites by
			// number without regard to case.
			int iFavoriteIndex = this.IndexOf(objFavorite, objFavorite.Group);

			if (iFavoriteIndex > -1)
			{
				objFavorite.Group.Favorites.RemoveAt(iFavoriteIndex);
			}

			// Runs after the node and cache entry are removed, so files go away only if the cache
			// shows no other favorite with this object number in any group.
			if (objFavorite is PELRIMEXProjectFavorite && this.IsObjectLinkedToAnyGroup(objFavorite.ObjectNumber) == false)
			{
				//No more groups reference this project favorite
				//Delete project file
				this.RemoveProject((PELRIMEXProjectFavorite)objFavorite);

				//Delete preview file
				this.RemovePreviewImage((PELRIMEXProjectFavorite)objFavorite);
			}
		}

		//<back-end method>
		private void DoRemove(PELRIMEXFavoriteGroup objGroup)
		{
			// Removes only the group node and its cache entry; the project and preview files of
			// the group's favorites stay in the root folder.
			this.RemoveNode(this._objGroupTag, objGroup.Number);

			int iGroupIndex = this.IndexOf(objGroup);

			if (iGroupIndex > -1)
			{
				this._lstCachedGroups.RemoveAt(iGroupIndex);
			}
		}

		//<back-end method>
		private void DoLoadProject(PELRIMEXProjectFavorite objFavorite, IDSIProject objProject)
		{
			// When no project file exists, objProject is left untouched and no error is raised.
			string sProjectFilePath = Path.Combine(this._sRootPath, this.GetProjectFilename(objFavorite.ObjectNumber));

			if (File.Exists(sProjectFilePath) == false)
			{
				return;
			}

			objProject.ReadFrom(sProjectFilePath);
		}

		//<back-end method>
		private byte[] DoGetPreviewImage(PELRIMEXProjectFavorite objFavorite)
		{
			// Returns null when no preview file exists. Otherwise the file is read into a buffer
			// sized from the stream length, and the stream is closed even if reading fails.
			string sPreviewImageFilePath = Path.Combine(this._sRootPath, this.GetPreviewImageFilename(objFavorite.ObjectNumber));

			if (File.Exists(sPreviewImageFilePath) == false)
			{
				return null;
			}

			Stream objStream = new FileStream(sPreviewImageFilePath, FileMode.Open);

			try
			{
				byte[] arrImageBytes = new byte[objStream.Length];
				objStream.Read(arrImageBytes, 0, arrImageBytes.Length);

				return arrImageBytes;
			}
			finally
			{
				objStream.Close();
			}
		}

		//<back-end method>
		private void DoSaveGroupToDisk(PELRIMEXFavoriteGroup objGroup, string sTargetFileRootPath)
		{
			//Create index:
			string sXmlOutputFilePath = Path.Combine(sTargetFileRootPath, CONST_S_FAVORITE_INDEX_DOCUMENT);

			//Remove previous output file
			if (File.Exists(sXmlOutputFilePath))
			{
				// Any index already in the target folder is deleted first, so the export starts
				// from an empty index.
				File.Delete(sXmlOutputFilePath);
			}

			// Builds an index in the target folder that holds just this group, with favorite nodes
			// taken from the live index, and copies the files of project favorites next to it. The
			// index is committed twice: first with the bare group, then with its favorites.
			IXmlDB objOutputXmlDB = new SingleMultiLevelXmlDB(sXmlOutputFilePath, CONST_S_FAVORITE_GROUPS_TAG, _objGroupTag, _objFavoriteTag);
			XmlNode objOutputGroupNode = this.DoCreateNewGroupNode(objGroup);

			objOutputXmlDB.SaveNode(objOutputGroupNode);
			objOutputXmlDB.Commit(); //Save index

			string sPreviewImageFilePath;
			string sProjectFilePath;

			string sOutputPreviewImageFilePath;
			string sOutputProjectFilePath;

			//Save favorites:
			foreach (IIDSFavorite objFavorite in objGroup.Favorites)
			{
				// A copy of the favorite node is taken from the open index and detached from its
				// parent before being moved under the exported group node.
				XmlNode objFavoriteNode = this.DoGenerateFavoriteNode(objFavorite).CloneNode(true);

				if (objFavoriteNode.ParentNode != null)
				{
					objFavoriteNode.ParentNode.RemoveChild(objFavoriteNode);
				}

				objOutputGroupNode.AppendChild(objFavoriteNode);

				// Product favorites have no files, and TryCopy skips any source file that does not
				// exist.
				if (objFavorite is PELRIMEXProjectFavorite) //Avoid product
				{
					//Copy files
					sPreviewImageFilePath = Path.Combine(this._sRootPath, this.GetPreviewImageFilename(objFavorite.ObjectNumber));
					sProjectFilePath = Path.Combine(this._sRootPath, this.GetProjectFilename(objFavorite.ObjectNumber));

					sOutputPreviewImageFilePath = Path.Combine(sTargetFileRootPath, this.GetPreviewImageFilename(objFavorite.ObjectNumber));
					sOutputProjectFilePath = Path.Combine(sTargetFileRootPath, this.GetProjectFilename(objFavorite.ObjectNumber));

					//Copy and overwrite
					this.TryCopy(sPreviewImageFilePath, sOutputPreviewImageFilePath);
					this.TryCopy(sProjectFilePath, sOutputProjectFilePath);
				}

				objOutputXmlDB.SaveNode(objFavoriteNode);
			}

			objOutputXmlDB.Commit(); //Save favorites
		}

		//<back-end method>
		private void DoReadGroupsFromDisk(string sSourceFileRootPath)
		{
			// Imports every group from another folder's index. A local group with the same number
			// is removed, the source group node is saved in its place, each favorite is saved
			// again, and project files are copied over the local ones. Initialize then rebuilds
			// the DB and the cache from the merged index.
			string sXmlInputFilePath = Path.Combine(sSourceFileRootPath, CONST_S_FAVORITE_INDEX_DOCUMENT);

			//Index
			IXmlDB objInputXmlDB = new SingleMultiLevelXmlDB(sXmlInputFilePath, CONST_S_FAVORITE_GROUPS_TAG, _objGroupTag, _objFavoriteTag);
			IList<XmlNode> lstGroupNodes = objInputXmlDB.GetAllNodes();

			PELRIMEXFavoriteGroup objInputGroup;

			XmlNode objCurrentGroupNode;
			IList<IIDSFavorite> lstFavorites;

			string sPreviewImageFilePath;
			string sProjectFilePath;

			string sOutputPreviewImageFilePath;
			string sOutputProjectFilePath;

			for (int iIndex = 0; iIndex < lstGroupNodes.Count; iIndex++)
			{
				objInputGroup = this.GetGroup(lstGroupNodes[iIndex]);

				objCurrentGroupNode = this.GetNode(this._objGroupTag, objInputGroup.Number);

				if (objCurrentGroupNode != null)
				{
					this.RemoveNode(this._objGroupTag, objInputGroup.Number);
				}

				// Detaches the source node from its source tree before it is saved into the local
				// index.
				if (lstGroupNodes[iIndex].ParentNode != null)
				{
					lstGroupNodes[iIndex].ParentNode.RemoveChild(lstGroupNodes[iIndex]);
				}

				this.SaveNode(lstGroupNodes[iIndex]);

				lstFavorites = objInputGroup.Favorites;

				for (int iIndex2 = 0; iIndex2 < lstFavorites.Count; iIndex2++)
				{
					// Each favorite is saved through the normal save path, which updates or
					// creates its node by number and patches the imported group object rather than
					// the cache.
					IIDSFavorite objFavorite = lstFavorites[iIndex2];

					//Save favorite:
					this.DoSaveFavorite(objFavorite);

					if (objFavorite is PELRIMEXProjectFavorite) //Avoid product
					{
						//Copy files 
						sPreviewImageFilePath = Path.Combine(sSourceFileRootPath, this.GetPreviewImageFilename(objFavorite.ObjectNumber));
						sProjectFilePath = Path.Combine(sSourceFileRootPath, this.GetProjectFilename(objFavorite.ObjectNumber));

						sOutputPreviewImageFilePath = Path.Combine(this._sRootPath, this.GetPreviewImageFilename(objFavorite.ObjectNumber));
						sOutputProjectFilePath = Path.Combine(this._sRootPath, this.GetProjectFilename(objFavorite.ObjectNumber));

						//Copy and overwrite
						this.TryCopy(sPreviewImageFilePath, sOutputPreviewImageFilePath);
						this.TryCopy(sProjectFilePath, sOutputProjectFilePath);
					}
				}
			}

			//Re-initialize
			this.Initialize();
		}
		
		//<back-end method>
		private void TryCopy(string sImageFilePath, string sTargetImageFilePath)
		{
			// Copies with overwrite only when the source exists, so a missing preview or project
			// file is skipped without an error.
			if (File.Exists(sImageFilePath))
			{
				File.Copy(sImageFilePath, sTargetImageFilePath, true);
			}
		}

		//<ICacheStrategy>
		private interface ICacheStrategy
		{
			/// <summary>
			/// Mirrors the public API, so each call can be routed through either strategy.
			/// </summary>
			PELRIMEXFavoriteGroup GetGroup(string sGroupNumber);
			void LoadGroups(IList<PELRIMEXFavoriteGroup> lstGroups);
			void LoadGroups(IList<PELRIMEXFavoriteGroup> lstGroups, bool bUseCache);
			bool IsObjectLinkedToAnyGroup(string sFavoriteObjectNumber);
			bool IsObjectLinkedToGroup(string sFavoriteObjectNumber, string sGroupNumber);
			void SaveGroup(PELRIMEXFavoriteGroup objGroup);
			void SaveGroupToDisk(PELRIMEXFavoriteGroup objGroup, string sTargetRootPath);
			void ReadGroupsFromDisk(string sSourceFileRootPath);
			void SaveFavorite(PELRIMEXProductFavorite objFavorite);
			void SaveFavorite(PELRIMEXProjectFavorite objFavorite);
			void SaveFavorite(PELRIMEXProjectFavorite objFavorite, IDSIProject objProject, byte[] arrImageBytes);
			void SaveFavorite(PELRIMEXProjectFavorite objFavorite, byte[] arrImageBytes);
			void Remove(IIDSFavorite objFavorite);
			void Remove(PELRIMEXFavoriteGroup objGroup);
			void LoadProject(PELRIMEXProjectFavorite objFavorite, IDSIProject objProject);
			byte[] GetPreviewImage(PELRIMEXProjectFavorite objFavorite);
		}

		//<NonInitializedStrategy>
		private class NonInitializedStrategy : ICacheStrategy
		{
			/// <summary>
			/// First-use strategy: each method runs Initialize, which installs InitializedStrategy
			/// on the owner, and then calls the matching back-end method, so the owner's later
			/// calls go to the other strategy.
			/// </summary>
			private XmlDAOFavorites _objOwner;

			public NonInitializedStrategy(XmlDAOFavorites objOwner)
			{
				this._objOwner = objOwner;
			}

			public PELRIMEXFavoriteGroup GetGroup(string sGroupNumber)
			{
				this._objOwner.Initialize();
				return this._objOwner.DoGetGroup(sGroupNumber);
			}

			public void LoadGroups(IList<PELRIMEXFavoriteGroup> lstGroups)
			{
				this._objOwner.Initialize();
				this._objOwner.DoLoadGroups(lstGroups);
			}

			public void LoadGroups(IList<PELRIMEXFavoriteGroup> lstGroups, bool bUseCache)
			{
				this._objOwner.Initialize();
				this._objOwner.DoLoadGroups(lstGroups, bUseCache);
			}

			public bool IsObjectLinkedToAnyGroup(string sFavoriteObjectNumber)
			{
				this._objOwner.Initialize();
				return this._objOwner.DoIsObjectLinkedToAnyGroup(sFavoriteObjectNumber);
			}

			public bool IsObjectLinkedToGroup(string sFavoriteObjectNumber, string sGroupNumber)
			{
				this._objOwner.Initialize();
				return this._objOwner.DoIsObjectLinkedToGroup(sFavoriteObjectNumber, sGroupNumber);
			}

			public void SaveGroup(PELRIMEXFavoriteGroup objGroup)
			{
				this._objOwner.Initialize();
				this._objOwner.DoSaveGroup(objGroup);
			}

			public void SaveGroupToDisk(PELRIMEXFavoriteGroup objGroup, string sTargetRootPath)
			{
				this._objOwner.Initialize();
				this._objOwner.DoSaveGroupToDisk(objGroup, sTargetRootPath);
			}

			public void ReadGroupsFromDisk(string sSourceFileRootPath)
			{
				this._objOwner.Initialize();
				this._objOwner.DoReadGroupsFromDisk(sSourceFileRootPath);
			}

			public void SaveFavorite(PELRIMEXProductFavorite objFavorite)
			{
				this._objOwner.Initialize();
				this._objOwner.DoSaveFavorite(objFavorite);
			}

			public void SaveFavorite(PELRIMEXProjectFavorite objFavorite)
			{
				this._objOwner.Initialize();
				this._objOwner.DoSaveFavorite(objFavorite);
			}

			public void SaveFavorite(PELRIMEXProjectFavorite objFavorite, IDSIProject objProject, byte[] arrImageBytes)
			{
				this._objOwner.Initialize();
				this._objOwner.DoSaveProjectFavorite(objFavorite, objProject, arrImageBytes);
			}

			public void SaveFavorite(PELRIMEXProjectFavorite objFavorite, byte[] arrImageBytes)
			{
				this._objOwner.Initialize();
				this._objOwner.DoSaveProjectFavorite(objFavorite, arrImageBytes);
			}

			public void Remove(IIDSFavorite objFavorite)
			{
				this._objOwner.Initialize();
				this._objOwner.DoRemove(objFavorite);
			}

			public void Remove(PELRIMEXFavoriteGroup objGroup)
			{
				this._objOwner.Initialize();
				this._objOwner.DoRemove(objGroup);
			}

			public void LoadProject(PELRIMEXProjectFavorite objFavorite, IDSIProject objProject)
			{
				this._objOwner.Initialize();
				this._objOwner.DoLoadProject(objFavorite, objProject);
			}

			public byte[] GetPreviewImage(PELRIMEXProjectFavorite objFavorite)
			{
				this._objOwner.Initialize();
				return this._objOwner.DoGetPreviewImage(objFavorite);
			}
		}

		//<InitializedStrategy>
		private class InitializedStrategy : ICacheStrategy
		{
			/// <summary>
			/// Forwards straight to the back-end methods, because the owner's DB and cache are
			/// already loaded.
			/// </summary>
			private XmlDAOFavorites _objOwner;

			public InitializedStrategy(XmlDAOFavorites objOwner)
			{
				this._objOwner = objOwner;
			}

			public PELRIMEXFavoriteGroup GetGroup(string sGroupNumber)
			{
				return this._objOwner.DoGetGroup(sGroupNumber);
			}

			public void LoadGroups(IList<PELRIMEXFavoriteGroup> lstGroups)
			{
				// Delegates to the two-argument overload with the cache in use.
				this.LoadGroups(lstGroups, true);
			}

			public void LoadGroups(IList<PELRIMEXFavoriteGroup> lstGroups, bool bUseCache)
			{
				this._objOwner.DoLoadGroups(lstGroups, bUseCache);
			}

			public bool IsObjectLinkedToAnyGroup(string sFavoriteObjectNumber)
			{
				return this._objOwner.DoIsObjectLinkedToAnyGroup(sFavoriteObjectNumber);
			}

			public bool IsObjectLinkedToGroup(string sFavoriteObjectNumber, string sGroupNumber)
			{
				return this._objOwner.DoIsObjectLinkedToGroup(sFavoriteObjectNumber, sGroupNumber);
			}

			public void SaveGroup(PELRIMEXFavoriteGroup objGroup)
			{
				this._objOwner.DoSaveGroup(objGroup);
			}

			public void SaveGroupToDisk(PELRIMEXFavoriteGroup objGroup, string sTargetRootPath)
			{
				this._objOwner.DoSaveGroupToDisk(objGroup, sTargetRootPath);
			}

			public void ReadGroupsFromDisk(string sSourceFileRootPath)
			{
				this._objOwner.DoReadGroupsFromDisk(sSourceFileRootPath);
			}

			public void SaveFavorite(PELRIMEXProductFavorite objFavorite)
			{
				this._objOwner.DoSaveFavorite(objFavorite);
			}

			public void SaveFavorite(PELRIMEXProjectFavorite objFavorite)
			{
				this._objOwner.DoSaveFavorite(objFavorite);
			}

			public void SaveFavorite(PELRIMEXProjectFavorite objFavorite, IDSIProject objProject, byte[] arrImageBytes)
			{
				this._objOwner.DoSaveProjectFavorite(objFavorite, objProject, arrImageBytes);
			}

			public void SaveFavorite(PELRIMEXProjectFavorite objFavorite, byte[] arrImageBytes)
			{
				this._objOwner.DoSaveProjectFavorite(objFavorite, arrImageBytes);
			}

			public void Remove(IIDSFavorite objFavorite)
			{
				this._objOwner.DoRemove(objFavorite);
			}

			public void Remove(PELRIMEXFavoriteGroup objGroup)
			{
				this._objOwner.DoRemove(objGroup);
			}

			public void LoadProject(PELRIMEXProjectFavorite objFavorite, IDSIProject objProject)
			{
				this._objOwner.DoLoadProject(objFavorite, objProject);
			}

			public byte[] GetPreviewImage(PELRIMEXProjectFavorite objFavorite)
			{
				return this._objOwner.DoGetPreviewImage(objFavorite);
			}
		}
	}
}
