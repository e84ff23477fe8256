/*
 * Fills thumbnail images for items shown in an observable list, doing the work on background
 * threads. Callers pass a collection to AddToQueueAndObserve, or single items to AddToCurrent.
 * Each item is linked to a ModelThumbnail shared by its ItemNumber, and that thumbnail is queued
 * for a BackgroundWorker to process. For each thumbnail the worker tries four sources in turn: a
 * cached file on disk, the in-memory default cache, a thumbnail read or generated from the item's
 * local graphic, and finally a download. The download is attempted only while the connectivity
 * listener reports the network online. The IsElectrical and IsHydraulic flags change cache keys
 * and file paths, and they are read both when items are queued and while the worker runs.
 */
using PELRIMEX.Common.Interface.Models.Metro;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Services;
using PELRIMEX.Core.Utils;
using PELRIMEX.Core.Utils.IOLongPaths;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace PELRIMEX.Common.Interface.Models
{
	public class ModelThumbnailManager
	{
		#region Service
		/// <summary>
		/// Serializes the queue-and-start work of AddToQueueAndObserve and AddToCurrent, including
		/// calls that arrive from collection-changed events; the worker dequeues without taking
		/// this lock.
		/// </summary>
		private readonly object _objUpdateThumbLocker = new object();

		/// <summary>
		/// Filled by DoQueueItem and drained by objWorker_DoWork; the same thumbnail is enqueued
		/// again each time its item is queued.
		/// </summary>
		private ConcurrentQueue<ModelThumbnail> _queueThumbnailsToBeUpdated = new ConcurrentQueue<ModelThumbnail>();

		/// <summary>
		/// Holds one thumbnail per ItemNumber for the manager's lifetime, so items with equal
		/// numbers share one object and an image found once is reused; nothing here removes
		/// entries.
		/// </summary>
		private Dictionary<ItemNumber, ModelThumbnail> _mapThumbnails = new Dictionary<ItemNumber, ModelThumbnail>();

		/// <summary>
		/// The single collection being watched; AddToQueueAndObserve replaces it.
		/// </summary>
		private ObservableCollection<IMetroItem> _lstCurrentItems;

		/// <summary>
		/// Final step when no local image is found: GetOnlineThumbnail while online, an empty
		/// delegate while offline, swapped by the connectivity handlers.
		/// </summary>
		private Action<ModelThumbnail> _evCurrentOnlineStrategy;

		/// <summary>
		/// Created once when the type is first used, so the constructor's connectivity check and
		/// event subscriptions happen only once.
		/// </summary>
		private static ModelThumbnailManager _objModelThumbnailManager = new ModelThumbnailManager();

		public static ModelThumbnailManager Current => _objModelThumbnailManager;

		/// <summary>
		/// When true, cache keys get SymbolType appended, cached file paths use the electrical main
		/// graphic, and queued thumbnails are switched to that graphic.
		/// </summary>
		private bool _bIsElectrical;

		public bool IsElectrical
		{
			get
			{
				return _bIsElectrical;
			}
			set
			{
				_bIsElectrical = value;
			}
		}

		/// <summary>
		/// When set and IsElectrical is false, GetCachedFilePath prefers a generic product image.
		/// </summary>
		private bool _bIsHydraulic;

		public bool IsHydraulic
		{
			get
			{
				return _bIsHydraulic;
			}
			set
			{
				_bIsHydraulic = value;
			}
		}
		#endregion
		#region Constructor & Destructor
		/// <summary>
		/// Picks the starting strategy from the current connectivity state, then follows later
		/// changes through the listener's events.
		/// </summary>
		private ModelThumbnailManager()
		{
			if (InternetConnectivityListener.ConnectionOnline)
			{
				_evCurrentOnlineStrategy = GetOnlineThumbnail;
			}
			else
			{
				// The empty delegate lets the worker call the strategy without a null check.
				_evCurrentOnlineStrategy += delegate
				{
				};
			}
			InternetConnectivityListener.NetworkOnline += InternetConnectivityListener_NetworkOnline;
			InternetConnectivityListener.NetworkOffline += InternetConnectivityListener_NetworkOffline;
			_bIsElectrical = false;
		}

		~ModelThumbnailManager()
		{
			try
			{
				InternetConnectivityListener.NetworkOnline -= InternetConnectivityListener_NetworkOnline;
				InternetConnectivityListener.NetworkOffline -= InternetConnectivityListener_NetworkOffline;
			}
			catch
			{
			}
			_queueThumbnailsToBeUpdated.Clear();
			ClearCurrentItems();
		}

		private void ClearCurrentItems()
		{
			if (_lstCurrentItems != null)
			{
				_lstCurrentItems.CollectionChanged -= lstCurrentItems_CollectionChanged;
				_lstCurrentItems = null;
			}
		}
		#endregion
		#region Public function
		/// <summary>
		/// After populate the queue the thumbnails will be filled automaticaly
		/// </summary>
		/// <param name="lstObservableItems">Itens to be updated</param>
		public void AddToQueueAndObserve(ObservableCollection<IMetroItem> lstObservableItems)
		{
			// An empty collection returns before anything changes, so the previously watched list
			// and its queued work stay in place.
			if (lstObservableItems.Count == 0)
			{
				return;
			}
			lock (_objUpdateThumbLocker)
			{
				// Pending work for the previous list is dropped and its handler detached before
				// the new list is taken on.
				_queueThumbnailsToBeUpdated.Clear();
				ClearCurrentItems();
				//observar mudanças na coleção
				_lstCurrentItems = lstObservableItems;
				_lstCurrentItems.CollectionChanged += lstCurrentItems_CollectionChanged;
				// Loops over a ToList snapshot, so a change to the collection during the loop
				// cannot break the enumeration.
				foreach (IMetroItem objItem in lstObservableItems.ToList())
				{
					DoQueueItem(objItem);
				}
				// Every call starts a new worker, so several workers may drain the shared queue;
				// TryDequeue hands each queued entry to only one of them.
				Start();
			}
		}

		public void AddToCurrent(IMetroItem objItem)
		{
			AddToCurrent(new IMetroItem[] { objItem });
		}

		/// <summary>
		/// Accepts a non-generic ICollection so that NewItems from a collection-changed event can
		/// be passed straight in; every element is cast to IMetroItem.
		/// </summary>
		public void AddToCurrent(ICollection lstItems)
		{
			if (lstItems.Count == 0)
			{
				return;
			}
			lock (_objUpdateThumbLocker)
			{
				foreach (IMetroItem objItem in lstItems)
				{
					DoQueueItem(objItem);
				}
				Start();
			}
		}

		/// <summary>
		/// DoWork runs on a thread-pool thread; the completion handler unhooks both handlers from
		/// the finished worker.
		/// </summary>
		private void Start()
		{
			BackgroundWorker objWorker = new BackgroundWorker();
			objWorker.DoWork += objWorker_DoWork;
			objWorker.RunWorkerCompleted += objWorker_RunWorkerCompleted;
			objWorker.RunWorkerAsync();
		}
		#endregion
		#region Core
		/// <summary>
		/// For example, the first item with number N creates and stores a thumbnail, and a later
		/// item with N gets the same object, which is queued again.
		/// </summary>
		private void DoQueueItem(IMetroItem objItem)
		{
			ItemNumber objNumber = new ItemNumber(objItem);
			ModelThumbnail objThumbnail = null;
			if (_mapThumbnails.ContainsKey(objNumber))
				objThumbnail = _mapThumbnails[objNumber];
			else
			{
				objThumbnail = new ModelThumbnail(objNumber);
				_mapThumbnails[objNumber] = objThumbnail;
			}
			objThumbnail.IsElectrical = this._bIsElectrical;
			objThumbnail.IsHydraulic = this._bIsHydraulic;

			// In electrical mode, a thumbnail whose SymbolType differs from the registry's main
			// graphic loses its image and takes the new type. This stops GetLocalThumbnail and
			// GetOnlineThumbnail from returning early with an image of the old symbol.
			if (objThumbnail.IsElectrical)
			{
				string mainDiagram = ServiceRegistryCommon.GetElectricalMainGraphic();
				if (objThumbnail.SymbolType.CompareTo(mainDiagram) != 0)
				{
					objThumbnail.ImageData = null;
					objThumbnail.SymbolType = mainDiagram;
				}
			}
			//setup thumbnail for current item
			if (!objItem.IsThumbnailFilled())
			{
				// An item that already has a filled thumbnail keeps it, but the shared thumbnail
				// is still queued.
				objItem.Thumbnail = objThumbnail;
			}

			//queue to be updated
			_queueThumbnailsToBeUpdated.Enqueue(objThumbnail);
		}
		
		/// <summary>
		/// Runs until the queue is empty. An InvalidOperationException skips its thumbnail
		/// silently; any other exception is logged with the part, library and author numbers, and
		/// the loop goes on to the next thumbnail.
		/// </summary>
		private void objWorker_DoWork(object sender, DoWorkEventArgs e)
		{	

			ModelThumbnail objThumbnail = null;
			while (_queueThumbnailsToBeUpdated.TryDequeue(out objThumbnail))
			{
				try
				{
					if (HasCachedFileThumbnail(objThumbnail))
					{
						objThumbnail.ImageData = GetCachedFileThumbnail(objThumbnail);
						// The cache key is the item number, with SymbolType appended in electrical
						// mode; for example, "A1" with type "X" gives "A1X".
						string strSymbol = objThumbnail.Number.Number;
						if (_bIsElectrical)
						{
							strSymbol += objThumbnail.SymbolType;
						}
						// A disk hit also refreshes the in-memory cache, so later lookups by key
						// find it without reading the file.
						ServiceCache.UpdateDefaultThumbnail(objThumbnail.Number.AuthorNumber, objThumbnail.Number.LibraryNumber, strSymbol, objThumbnail.ImageData);
					}
					else if (!GetLocalThumbnail(objThumbnail))
					{
						_evCurrentOnlineStrategy(objThumbnail);
					}
				}
				catch (InvalidOperationException)
				{
				}
				catch (Exception ex)
				{
					ServiceLoggerAncestor.TryLogMessage(string.Format("ERROR trying to get an online thumbnail for the part number [{0}] (library [{1}], author [{2}]). See details below.", objThumbnail.Number.Number, objThumbnail.Number.LibraryNumber, objThumbnail.Number.AuthorNumber));
					ServiceLoggerAncestor.TryLogError(ex);
				}
			}
		}

		private void objWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// Unhooks this manager's handlers so the finished worker no longer refers to it.
			BackgroundWorker objWorker = sender as BackgroundWorker;
			objWorker.DoWork -= objWorker_DoWork;
			objWorker.RunWorkerCompleted -= objWorker_RunWorkerCompleted;
		}

		#region Internet strategy online/offline
		private void InternetConnectivityListener_NetworkOffline()
		{
			_evCurrentOnlineStrategy = delegate
			{
			};
		}

		private void InternetConnectivityListener_NetworkOnline()
		{
			_evCurrentOnlineStrategy = GetOnlineThumbnail;
		}
		#endregion

		private void lstCurrentItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Remove and Move are ignored, and a Reset carries no NewItems, so in practice only
			// Add and Replace queue their new items.
			if (e.Action != NotifyCollectionChangedAction.Remove && e.Action != NotifyCollectionChangedAction.Move && e.NewItems != null)
			{
				AddToCurrent(e.NewItems);
			}
		}

		/// <summary>
		/// Returns true without any lookup when an image is already set, then tries the in-memory
		/// cache, and otherwise reads or generates the image from the local product or typical
		/// graphic.
		/// </summary>
		private bool GetLocalThumbnail(ModelThumbnail objThumbnail)
		{
            if (objThumbnail.ImageData != null)
            {
                return true;
            }
			string strSymbol = objThumbnail.Number.Number;
			if (_bIsElectrical)
			{
				strSymbol += objThumbnail.SymbolType;
			}
			if (ServiceCache.HasDefaultThumbnail(objThumbnail.Number.AuthorNumber, objThumbnail.Number.LibraryNumber, strSymbol))
			{
				objThumbnail.ImageData = ServiceCache.GetDefaultThumbnail(objThumbnail.Number.AuthorNumber, objThumbnail.Number.LibraryNumber, strSymbol);
				return true;
			}
			if (objThumbnail.Number.IsProduct)
			{
				return DoUpdateProductThumbnailLocal(objThumbnail);
			}
			else
			{
				return DoUpdateTypicalThumbnailLocal(objThumbnail);
			}
		}

		/// <summary>
		/// Uses the first graphic present in the order RFA, RVT, DWG3D, DWG2D, SKP3D, SKP2D, and
		/// returns false when the product or all of these are absent.
		/// </summary>
		private bool DoUpdateProductThumbnailLocal(ModelThumbnail objThumbnail)
		{
			string strSymbol = objThumbnail.Number.Number;
			if (_bIsElectrical)
			{
				strSymbol += objThumbnail.SymbolType;
			}
			ModelProduct objProduct = ServiceCache.SearchProduct(objThumbnail.Number.LibraryNumber, objThumbnail.Number.Number);
			if (objProduct == null)
			{
				return false;
			}
			//búsqueda do arquivo

			IPRODUCT iproduto = objProduct.Product;
			IGRAPHIC_ANCESTOR objGraphic = null;

			if (iproduto.RFA != null)
			{
				objGraphic = iproduto.RFA;
			}
			else if (iproduto.RVT != null)
			{
				objGraphic = iproduto.RVT;
			}
			else if (iproduto.DWG3D != null)
			{
				objGraphic = iproduto.DWG3D;
			}
			else if (iproduto.DWG2D != null)
			{
				objGraphic = iproduto.DWG2D;
			}
			else if (iproduto.SKP3D != null)
			{
				objGraphic = iproduto.SKP3D;
			}
			else if (iproduto.SKP2D != null)
			{
				objGraphic = iproduto.SKP2D;
			}
			else
			{
				return false;
			}

			// The stored thumb is used when it is up to date; otherwise a new one is generated
			// from the source file. Any image found is written to the in-memory cache and to the
			// cached file.
			objThumbnail.ImageData = DoGetGraphicThumbnailLocal(objProduct.Location.Manager.ProductServices, objGraphic);
			if (objThumbnail.ImageData == null)
			{
				objThumbnail.ImageData = DoGenerateGraphicThumbnailLocal(objProduct.Location.Manager.ProductServices, objGraphic);
			}
			if (objThumbnail.ImageData != null)
			{
				ServiceCache.UpdateDefaultThumbnail(objThumbnail.Number.AuthorNumber, objThumbnail.Number.LibraryNumber, strSymbol, objThumbnail.ImageData);
				SaveCachedFileThumbnail(objThumbnail);
				return true;
			}
			return false;
		}

		private bool DoUpdateTypicalThumbnailLocal(ModelThumbnail objThumbnail)
		{
			// Non-product numbers are handled as typicals; the method returns false when the
			// typical or its main graphic is missing.
			ModelLibraryTypical objTypical = (objThumbnail.Number.Item as TypicalMetroItem).Typical;
			if (objTypical == null)
			{
				return false;
			}
			var objGraphic = objTypical.Graphics.GetMainGraphic();
			if(objGraphic == null)
				return false;
			return DoUpdateTypicalThumbnailLocal(objThumbnail, objTypical, objGraphic);
		}

		private bool DoUpdateTypicalThumbnailLocal(ModelThumbnail objThumbnail, ModelLibraryTypical objTypical, ITYPICAL_GRAPHIC objGraphic)
		{
			objThumbnail.ImageData = DoGetGraphicThumbnailLocal(objTypical.Manager.ProductServices, objGraphic);
			if (objThumbnail.ImageData == null)
			{
				objThumbnail.ImageData = DoGenerateGraphicThumbnailLocal(objTypical.Manager.ProductServices, objGraphic);
			}
			if (objThumbnail.ImageData != null)
			{
				string strSymbol = objThumbnail.Number.Number;
				if (_bIsElectrical)
				{
					strSymbol += objThumbnail.SymbolType;
				}
				ServiceCache.UpdateDefaultThumbnail(objThumbnail.Number.AuthorNumber, objThumbnail.Number.LibraryNumber, strSymbol, objThumbnail.ImageData);
				SaveCachedFileThumbnail(objThumbnail);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns null when the stored thumb is out of date, which makes the caller generate a new
		/// one.
		/// </summary>
		private byte[] DoGetGraphicThumbnailLocal(PELRIMEX.Core.Services.ProductServices objProductServices, IGRAPHIC_ANCESTOR objGraphic)
		{
			if (objProductServices.IsGraphicThumbUpToDate(objGraphic) == false)
			{
				return null;
			}

			string strThumbPath = objProductServices.GetGraphicThumbFullPath(objGraphic);

			return File.ReadAllBytes(strThumbPath);
		}

		private byte[] DoGenerateGraphicThumbnailLocal(PELRIMEX.Core.Services.ProductServices objProductServices, IGRAPHIC_ANCESTOR objGraphic)
		{
			// Builds the source path from the graphic library's folder and the graphic's file
			// name, and returns null when that file does not exist.
			string strGraphicsPath = ServiceManager.GetCurrentLocationLibraryGraphicsPath(objGraphic.Library);
			string objFileOrigin = ZlpPathHelper.Combine(strGraphicsPath, objGraphic.Filename);

			if (!ZlpIOHelper.FileExists(objFileOrigin))
				return null;

			return ThumbnailCreator.GetThumbnail(objFileOrigin);
		}

		/// <summary>
		/// Returns without a request when an image is already present or a typical has no graphic
		/// file name. Otherwise it builds a file-based URL for typicals or an item-based URL for
		/// products. The thumbnail travels as the user-state token and comes back in
		/// objClient_DownloadDataCompleted.
		/// </summary>
		private void GetOnlineThumbnail(ModelThumbnail objThumbnail)
		{
            if (objThumbnail.ImageData != null)
            {
                return;
            }
			string strMetroWebUrl = null;
			if (!objThumbnail.Number.IsProduct)
			{
				string strFilename = GetFilenameFromTypical(objThumbnail.Number);
				if (String.IsNullOrEmpty(strFilename))
				{
					return;
				}
				strMetroWebUrl = ServiceWeb.GetMetroFileThumbnailUrl(strFilename, objThumbnail.Number.AuthorNumber, objThumbnail.Number.LibraryNumber);
			}
			else
			{
				strMetroWebUrl = ServiceWeb.GetMetroItemThumbnailUrl(objThumbnail.Number.Number, objThumbnail.Number.AuthorNumber, objThumbnail.Number.LibraryNumber);
			}
			using (System.Net.WebClient objClient = new System.Net.WebClient())
			{
				objClient.DownloadDataCompleted += objClient_DownloadDataCompleted;
				objClient.DownloadDataAsync(new Uri(strMetroWebUrl), objThumbnail);
			}
		}

		/// <summary>
		/// A cancelled download, a failed one (reading e.Result throws and is logged), an empty
		/// result or a missing thumbnail all return without change. A success is stored the same
		/// way as a local image.
		/// </summary>
		private void objClient_DownloadDataCompleted(object sender, System.Net.DownloadDataCompletedEventArgs e)
		{
			System.Net.WebClient objClient = sender as System.Net.WebClient;
			objClient.DownloadDataCompleted -= objClient_DownloadDataCompleted;
			if (e.Cancelled)
			{
				return;
			}
			byte[] objImageData = null;
			try
			{
				objImageData = e.Result;
			}
			catch (Exception ex)
			{
				ServiceLogger.LogMessage("***ERRO tentando baixar um thumbnail (ModelThumbnailManager, WebClient.DownloadDataAsync). Veja detalhes abaixo");
				ServiceLogger.LogError(ex);
				return;
			}
			if (objImageData == null)
			{
				return;
			}

			ModelThumbnail objThumbnail = e.UserState as ModelThumbnail;
			if (objThumbnail == null)
			{
				return;
			}
			string strSymbol = objThumbnail.Number.Number;
			if (_bIsElectrical)
			{
				strSymbol += objThumbnail.SymbolType;
			}
			objThumbnail.ImageData = objImageData;
			ServiceCache.UpdateDefaultThumbnail(objThumbnail.Number.AuthorNumber, objThumbnail.Number.LibraryNumber, strSymbol, objThumbnail.ImageData);
			SaveCachedFileThumbnail(objThumbnail);
		}

		/// <summary>
		/// Returns null when the item is not a TypicalMetroItem, has no main graphic, or the
		/// graphic has no file name.
		/// </summary>
		private string GetFilenameFromTypical(ItemNumber objItem)
		{
			TypicalMetroItem objItemTypical = objItem.Item as TypicalMetroItem;
			if (objItemTypical == null)
			{
				return null;
			}
			ModelLibraryTypical objTypical = objItemTypical.Typical;
			var objGraphic = objTypical.Graphics.GetMainGraphic();
			if(objGraphic == null)
				return null;

			if (objGraphic.Filename != null)
			{
				return objGraphic.Filename;
			}

			return null;
		}

		private void SaveCachedFileThumbnail(ModelThumbnail objThumbnail)
		{
			FileInfo info = new FileInfo(GetCachedFilePath(objThumbnail));
			// Creates the folder first so the write also works for a thumbnail directory that does
			// not exist yet.
			info.Directory.Create();
			File.WriteAllBytes(info.FullName, objThumbnail.ImageData);
		}

		private bool HasCachedFileThumbnail(ModelThumbnail objThumbnail)
		{
			return ZlpIOHelper.FileExists(GetCachedFilePath(objThumbnail));
		}

		private byte[] GetCachedFileThumbnail(ModelThumbnail objThumbnail)
		{
			return File.ReadAllBytes(GetCachedFilePath(objThumbnail));
		}

		/// <summary>
		/// In electrical mode the file name is "PN_" plus the main graphic plus "_" plus the
		/// number, for example "PN_M_A1". In hydraulic mode the path of the first product image
		/// with a non-empty generic path is used, falling back to "PN_" plus the number; in every
		/// other case the path is "PN_" plus the number.
		/// </summary>
		private string GetCachedFilePath(ModelThumbnail objThumbnail)
		{
			string strThumbPath = String.Empty;
			if (_bIsElectrical)
			{
				string strMainDiagram = ServiceRegistryCommon.GetElectricalMainGraphic();
				strThumbPath = ProductServices.GetGraphicThumbFullPath("PN_" + strMainDiagram + "_" + objThumbnail.Number.Number, objThumbnail.Number.AuthorNumber, objThumbnail.Number.LibraryNumber);
			}
			else if (_bIsHydraulic)
			{
				ModelProduct currentProduct = ServiceCache.SearchProduct(objThumbnail.Number.AuthorNumber, objThumbnail.Number.LibraryNumber, objThumbnail.Number.Number);
				bool bHasGeneric = false;
				if (currentProduct != null)
				{
					foreach (var s in currentProduct.Product.Images)
					{
						strThumbPath = ProductServices.GetGenericImageFullPath(currentProduct.Library, s);
						//search the first available file 
						if (!String.IsNullOrEmpty(strThumbPath))
						{
							bHasGeneric = true;
							break;
						}
					}
				}
				if (!bHasGeneric)
				{
					strThumbPath = ProductServices.GetGraphicThumbFullPath("PN_" + objThumbnail.Number.Number, objThumbnail.Number.AuthorNumber, objThumbnail.Number.LibraryNumber);
				}
			}
			else
				strThumbPath = ProductServices.GetGraphicThumbFullPath("PN_" + objThumbnail.Number.Number, objThumbnail.Number.AuthorNumber, objThumbnail.Number.LibraryNumber);
			return strThumbPath;
		}
		#endregion
	}
}
