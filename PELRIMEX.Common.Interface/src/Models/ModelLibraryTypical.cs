/*
 * Wraps a library typical as a bindable model for the user interface, built from either an
 * ILibraryTypicalInfo or an IEDITABLE_TYPICAL source. Most property getters call
 * FirstTimeInitializeAttributes. On first use it resolves the location manager and copies number,
 * name, description, thumbnail, project, extended properties and five graphic categories into
 * fields and two nested managers. CheckAndDownloadGraphics collects graphics whose files are
 * absent on disk and hands them to a ProductGraphicDownloader. It turns the downloader's events
 * into phase, percent and status properties raised through INotifyPropertyChanged. Product lists,
 * ids and categories are derived from the cached project.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media.Imaging;

using PELRIMEX.Common.Interface.Classes;
using PELRIMEX.Common.Interface.DataSources;
using PELRIMEX.Common.Interface.Models.Metro;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Entities.Typicals.LibraryTypicals;
using PELRIMEX.Core.Requirements;
using PELRIMEX.Core.Services;
using PELRIMEX.Core.Utils.IOLongPaths;
using PELRIMEX.IO.File.Data;
using R0002 = PELRIMEX.Requirements.R0002;
using R0009 = PELRIMEX.Requirements.R0009;
using R0013 = PELRIMEX.Requirements.R0013;
using R0014 = PELRIMEX.Requirements.R0014;
using R0027 = PELRIMEX.Requirements.R0027;

namespace PELRIMEX.Common.Interface.Models
{
    public partial class ModelLibraryTypical : IEDITABLE_TYPICAL,
                                               ILIBRARY_TYPICAL,
                                               R_RALMETEC2013_0002,
                                               R_RALMETEC2013_0003,
                                               R_RALMETEC2013_0004,
                                               R_RALMETEC2013_0005,
                                               R_RALMETEC2013_0010,
                                               R_RALMETEC2013_0011,
                                               R_RALMETEC2013_0015,
                                               R_RALMETEC2013_0016,
                                               R_RALMETEC2013_0027,
                                               R_RALMETEC2013_0028,
                                               R0002,
                                               R0027,
                                               R0009,
                                               R_RALMETEC2013_0029,
                                               R_RALMETEC2013_0030,
                                               R0013,
                                               R0014,
                                               INotifyPropertyChanged
    {
        /// <summary>
        /// Returned by TypicalType for every instance and not read anywhere else in this class.
        /// </summary>
        private const string CONST_S_MODEL_TYPICAL_TYPE = "Library Typical";
        /// <summary>
        /// Status text set at the start of each download run, before any downloader event fires.
        /// </summary>
        private const string CONST_S_STARTING = "Starting download...";
        /// <summary>
        /// Format string for per-file download progress, where {0} gets the percentage; for example
        /// 42 gives "Graphic: 42% downloaded".
        /// </summary>
        private const string CONST_S_GRAPHICDOWNLOAD_STATUS = "Graphic: {0}% downloaded";
        /// <summary>
        /// Format string for per-file decompression progress; for example 75 gives "Graphic: 75%
        /// decompressed".
        /// </summary>
        private const string CONST_S_GRAPHICDECOMPRESS_STATUS = "Graphic: {0}% decompressed";
        /// <summary>
        /// Final status text, set only by the handler for the whole list being completed.
        /// </summary>
        private const string CONST_S_DONE = "Done";

        /// <summary>
        /// Resolved from the library's location during lazy initialisation. Its ProductServices
        /// feed the graphic downloader, so a download relies on initialisation having run first;
        /// GetRequiredGraphics reads Graphics, which ensures that.
        /// </summary>
        private LocationManager                                   _objLocationManager;
        /// <summary>
        /// Only one of this field and the next is set, depending on which constructor was used; the
        /// other stays null.
        /// </summary>
        private ILibraryTypicalInfo                               _objLibraryTypicalInfo;
        private IEDITABLE_TYPICAL                                 _objEditableTypicalInfo;

        /// <summary>
        /// Backing fields filled by lazy initialisation; reading them directly before it has run
        /// gives null.
        /// </summary>
        private string                                            _sNumber;
        private string                                            _sName;
        private string                                            _sDescription;
        private IThumbnail                                        _objThumbnail;
        /// <summary>
        /// Preview built from the thumbnail; it is rebuilt by the Thumbnail setter and filled on
        /// demand by PreviewImage.
        /// </summary>
        private BitmapImage                                       _objPreviewImage;
        private ILIBRARY                                          _objLibrary;
        private PELRIMEXProject                                        _objProject;
        /// <summary>
        /// Product collections built on the first read of Items, ItemsGroup and ModelItems, then
        /// reused.
        /// </summary>
        private ObservableCollection<PELRIMEXProduct>                  _lstProducts;
        private ObservableCollection<PELRIMEXProductGrouped>           _lstProductsGroup;
        private ObservableCollection<ModelProduct>                _lstModelProducts;
        /// <summary>
        /// Created on the first read of LastModificationUTC and then reused.
        /// </summary>
        private ZlpFileInfo                                       _objProjectFileInfo;
        private ModelLibraryTypicalExtendedPropertiesManager      _objExtendedProperties;
        /// <summary>
        /// A non-null value marks lazy initialisation as done. It is assigned before the source is
        /// copied, so a re-entrant property read during the copy sees it set and returns early.
        /// </summary>
        private ModelLibraryTypicalGraphics                       _objGraphics;

        /// <summary>
        /// Download progress state exposed read-only through the GraphicDownload* properties;
        /// written by DoCheckAndDownloadGraphics and by the downloader event handlers.
        /// </summary>
        private ProductDownloader.Phase                           _enumGraphicDownloadPhase;
        private int                                               _iGraphicDownloadPercent;
        private string                                            _sGraphicDownloadStatus;
        /// <summary>
        /// Guards a whole download run in DoCheckAndDownloadGraphics; it is readonly, so every call
        /// locks the same object.
        /// </summary>
        private readonly object                                   _objDownloadLocker = new object();



        /// <summary>
        /// Keeps only the references; no source data is read until a lazy property is first
        /// accessed.
        /// </summary>
        public ModelLibraryTypical(ILibraryTypicalInfo objInfo, ILIBRARY objLibrary)
        {
            _objLibrary          = objLibrary;
            _objLibraryTypicalInfo = objInfo;
        }

        /// <summary>
        /// Same as the other constructor but with an editable typical as the source; the library is
        /// still needed for its location.
        /// </summary>
        public ModelLibraryTypical(IEDITABLE_TYPICAL objTypical, ILIBRARY objLibrary)
        {
            _objLibrary = objLibrary;
            _objEditableTypicalInfo = objTypical;
        }



        /// <summary>
        /// Lazily fills every attribute on first use; the created graphics manager marks the work
        /// as done, so attributes are read only once whatever the typical's number is.
        /// </summary>
        private void FirstTimeInitializeAttributes()
        {
            // _objGraphics is created only in this method, so its presence means the copy has
            // already started or finished.
            if (_objGraphics != null)
                return;
            // The location manager is resolved here rather than in the constructors, so Manager
            // stays null until some lazy property has been read.
            _objLocationManager = ServiceManager.Current.GetManager(_objLibrary.Location);

            // Both managers must exist before the overloads run, because those overloads write
            // into them.
            _objExtendedProperties = new ModelLibraryTypicalExtendedPropertiesManager(this);
            _objGraphics = new ModelLibraryTypicalGraphics(this);

            // The library-info source wins when both are set; only one of them is ever assigned by
            // the constructors.
            if (_objLibraryTypicalInfo != null)
                FirstTimeInitializeAttributes(_objLibraryTypicalInfo);
            else
                FirstTimeInitializeAttributes(_objEditableTypicalInfo);
        }

        /// <summary>
        /// Extended properties and graphics are read through objInfo.Project rather than from
        /// objInfo itself, so that project is dereferenced on every loop.
        /// </summary>
        private void FirstTimeInitializeAttributes(ILibraryTypicalInfo objInfo)
        {
            // Scalar attributes are copied once; later changes on the source are not seen by this
            // model.
            _sNumber      = objInfo.Number;
            _sName        = objInfo.Name;
            _sDescription = objInfo.Description;
            _objThumbnail = objInfo.Thumbnail;
            // The project is kept only if it is a PELRIMEXProject; any other IProject leaves the
            // field null, while the loops below still read objInfo.Project directly.
            _objProject   = objInfo.Project as PELRIMEXProject;

            // Each name is copied through the indexer, so the manager's case-insensitive keys
            // merge names that differ only in case.
            foreach (string sExtendedProperty in objInfo.Project.ExtendedProperties.ExtendedPropertyNames)
                _objExtendedProperties[sExtendedProperty] = objInfo.Project.ExtendedProperties[sExtendedProperty];

            // Each category follows the same pattern: list its titles, fetch the graphic for each
            // title and register it under that title in the graphics model.
            foreach (string sDWG2DTitles in objInfo.Project.Graphics.GetDWG2DTitles())
            {
                ITYPICAL_GRAPHIC objDWG2D = objInfo.Project.Graphics.GetDWG2D(sDWG2DTitles);
                _objGraphics.AddDWG2D(sDWG2DTitles, objDWG2D);
            }

            foreach (string sDWG3DTitles in objInfo.Project.Graphics.GetDWG3DTitles())
            {
                ITYPICAL_GRAPHIC objDWG3D = objInfo.Project.Graphics.GetDWG3D(sDWG3DTitles);
                _objGraphics.AddDWG3D(sDWG3DTitles, objDWG3D);
            }

            foreach (string sRFATitles in objInfo.Project.Graphics.GetRFATitles())
            {
                ITYPICAL_GRAPHIC objRFA = objInfo.Project.Graphics.GetRFA(sRFATitles);
                _objGraphics.AddRFA(sRFATitles, objRFA);
            }

            foreach (string sSKP2DTitles in objInfo.Project.Graphics.GetSKP2DTitles())
            {
                ITYPICAL_GRAPHIC objSKP2D = objInfo.Project.Graphics.GetSKP2D(sSKP2DTitles);
                _objGraphics.AddSKP2D(sSKP2DTitles, objSKP2D);
            }

            foreach (string sSKP3DTitles in objInfo.Project.Graphics.GetSKP3DTitles())
            {
                ITYPICAL_GRAPHIC objSKP3D = objInfo.Project.Graphics.GetSKP3D(sSKP3DTitles);
                _objGraphics.AddSKP3D(sSKP3DTitles, objSKP3D);
            }
        }

        /// <summary>
        /// Same copy as the info overload, except that properties and graphics come straight from
        /// the editable typical instead of from its project.
        /// </summary>
        private void FirstTimeInitializeAttributes(IEDITABLE_TYPICAL objTypical)
        {
            _sNumber = objTypical.Number;
            _sName = objTypical.Name;
            _sDescription = objTypical.Description;
            _objThumbnail = objTypical.Thumbnail;
            // As in the other overload, a project that is not a PELRIMEXProject leaves the field
            // null.
            _objProject = (objTypical.Project as PELRIMEXProject);

            foreach (string sExtendedProperty in objTypical.ExtendedProperties.ExtendedPropertyNames)
                _objExtendedProperties[sExtendedProperty] = objTypical.ExtendedProperties[sExtendedProperty];

            foreach (string sDWG2DTitles in objTypical.Graphics.GetDWG2DTitles())
            {
                ITYPICAL_GRAPHIC objDWG2D = objTypical.Graphics.GetDWG2D(sDWG2DTitles);
                _objGraphics.AddDWG2D(sDWG2DTitles, objDWG2D);
            }

            foreach (string sDWG3DTitles in objTypical.Graphics.GetDWG3DTitles())
            {
                ITYPICAL_GRAPHIC objDWG3D = objTypical.Graphics.GetDWG3D(sDWG3DTitles);
                _objGraphics.AddDWG3D(sDWG3DTitles, objDWG3D);
            }

            foreach (string sRFATitles in objTypical.Graphics.GetRFATitles())
            {
                ITYPICAL_GRAPHIC objRFA = objTypical.Graphics.GetRFA(sRFATitles);
                _objGraphics.AddRFA(sRFATitles, objRFA);
            }

            foreach (string sSKP2DTitles in objTypical.Graphics.GetSKP2DTitles())
            {
                ITYPICAL_GRAPHIC objSKP2D = objTypical.Graphics.GetSKP2D(sSKP2DTitles);
                _objGraphics.AddSKP2D(sSKP2DTitles, objSKP2D);
            }

            foreach (string sSKP3DTitles in objTypical.Graphics.GetSKP3DTitles())
            {
                ITYPICAL_GRAPHIC objSKP3D = objTypical.Graphics.GetSKP3D(sSKP3DTitles);
                _objGraphics.AddSKP3D(sSKP3DTitles, objSKP3D);
            }
        }

        /// <summary>
        /// Returns the field without triggering lazy initialisation, so it is null until some lazy
        /// property has been read.
        /// </summary>
        public  PELRIMEXProject GetPELRIMEXProject()
        {
            return _objProject;
        }



        /// <summary>
        /// True means every required graphic was already present, or at least one file was
        /// downloaded.
        /// </summary>
        public bool CheckAndDownloadGraphics()
        {
            return DoCheckAndDownloadGraphics();
        }

        /// <summary>
        /// Creates the item on the calling thread and then logs its insertion on a background
        /// worker; the caller does not wait for the result.
        /// </summary>
        public void TryLoggingContentUseAsync(string sSourceIdentifier)
        {
            // Built before queuing so the background work and the error handler refer to the same
            // item.
            var objItem = MetroItemFactory.CreateItem(this);

            Action actWorkForThread     = () => { MetroDataManager.Current.LogItemInsert(objItem, sSourceIdentifier); };
            // Nothing to do on completion, since the logging has no result to hand back.
            Action actWorkForComplete   = () => { };
            // Logs the item and the exception; the handler does not rethrow.
            Action<Exception> actWorkForOnError = excError =>
            {
                ServiceLogger.LogMessage("Error while logging insert of item: " + objItem);
                ServiceLogger.LogError(excError);
            };

            ThreadUtils.QueueAndInBackground(actWorkForThread, actWorkForComplete, actWorkForOnError);
        }



        /// <summary>
        /// Raises PropertyChanged once for every public property found by reflection, including
        /// ones whose getters run lazy initialisation when a binding reads them again.
        /// </summary>
        public void FireAllPropertiesChanged()
        {
            foreach (var objProperty in GetType().GetProperties())
                FirePropertyChanged(objProperty.Name);
        }



        /// <summary>
        /// Returns true when nothing is missing, otherwise true only if the downloader reports at
        /// least one downloaded file, so a partial download still counts as success.
        /// </summary>
        private bool DoCheckAndDownloadGraphics()
        {
            // Reading Graphics here runs lazy initialisation, which also resolves the
            // _objLocationManager used below.
            List<IGRAPHIC_ANCESTOR> arrGraphicsToDownload = GetRequiredGraphics();
            // Nothing is missing, so the method returns before taking the lock or resetting
            // progress, and no events fire.
            if (arrGraphicsToDownload.Count == 0)
                return true;

            // The lock serialises downloads on this instance; because DoEvents pumps messages
            // inside it, a re-entrant call on the same UI thread is not blocked by the lock.
            lock (_objDownloadLocker)
            {
                // Update state of GUI
                _enumGraphicDownloadPhase = ProductDownloader.Phase.Starting;
                _iGraphicDownloadPercent = 0;
                _sGraphicDownloadStatus = CONST_S_STARTING;

                // All three reset values are announced so bound controls show Starting at 0%
                // before any downloader event arrives.
                FirePropertyChanged("GraphicDownloadPhase");
                FirePropertyChanged("GraphicDownloadPercent");
                FirePropertyChanged("GraphicDownloadStatus");
                // Pumps the message loop so the reset progress state is drawn before the blocking
                // download starts.
                ControlHelper.DoEvents();

                // Setup the downloader, connect its display to the progress bar and run it
                ProductGraphicDownloader objGraphicDownloader = new ProductGraphicDownloader(_objLocationManager.ProductServices);

                // Handlers are attached inside the try so the finally detaches them even if
                // DownloadAll throws; the downloader then keeps no reference back to this model.
                try
                {
                    objGraphicDownloader.AllListDownloadProgressUpdate += objGraphicDownloader_AllListDownloadProgressUpdate;
                    objGraphicDownloader.InnerDownloadProgressUpdate += objGraphicDownloader_InnerDownloadProgressUpdate;
                    objGraphicDownloader.InnerDecompressProgressUpdate += objGraphicDownloader_InnerDecompressProgressUpdate;
                    objGraphicDownloader.AllListDownloadCompleted += objGraphicDownloader_AllListDownloadCompleted;

                    // A null or empty result counts as failure; for example, with 3 missing
                    // graphics and 1 downloaded, the method returns true.
                    List<String> arrDownloadedGraphics = objGraphicDownloader.DownloadAll(arrGraphicsToDownload);

                    return (arrDownloadedGraphics != null && arrDownloadedGraphics.Count > 0);
                }
                finally
                {
                    objGraphicDownloader.AllListDownloadProgressUpdate -= objGraphicDownloader_AllListDownloadProgressUpdate;
                    objGraphicDownloader.InnerDownloadProgressUpdate -= objGraphicDownloader_InnerDownloadProgressUpdate;
                    objGraphicDownloader.InnerDecompressProgressUpdate -= objGraphicDownloader_InnerDecompressProgressUpdate;
                    objGraphicDownloader.AllListDownloadCompleted -= objGraphicDownloader_AllListDownloadCompleted;
                }
            }

        }


        /// <summary>
        /// Only graphics whose full filename does not exist on disk are collected; every category
        /// is checked, so an empty list means nothing needs downloading.
        /// </summary>
        private List<IGRAPHIC_ANCESTOR> GetRequiredGraphics()
        {
            // Filled in category order DWG2D, DWG3D, RFA, SKP2D, SKP3D, which is also the order
            // handed to the downloader.
            List<IGRAPHIC_ANCESTOR> arrGraphics = new List<IGRAPHIC_ANCESTOR>();

            foreach (string sDWG2DTitle in Graphics.GetDWG2DTitles())
            {
                string sDWG2DFullFilename = Graphics.GetDWG2DFullFilename(sDWG2DTitle);

                // A title counts as missing only when its full filename is absent, and then the
                // graphic object, not the path, is queued.
                if (!ZlpIOHelper.FileExists(sDWG2DFullFilename))
                    arrGraphics.Add(Graphics.GetDWG2D(sDWG2DTitle));
            }

            foreach (string sDWG3DTitle in Graphics.GetDWG3DTitles())
            {
                string sDWG3DFullFilename = Graphics.GetDWG3DFullFilename(sDWG3DTitle);

                if (!ZlpIOHelper.FileExists(sDWG3DFullFilename))
                    arrGraphics.Add(Graphics.GetDWG3D(sDWG3DTitle));
            }

            foreach (string sRFATitle in Graphics.GetRFATitles())
            {
                string sRFAFullFilename = Graphics.GetRFAFullFilename(sRFATitle);

                if (!ZlpIOHelper.FileExists(sRFAFullFilename))
                    arrGraphics.Add(Graphics.GetRFA(sRFATitle));
            }

            foreach (string sSKP2DTitle in Graphics.GetSKP2DTitles())
            {
                string sSKP2DFullFilename = Graphics.GetSKP2DFullFilename(sSKP2DTitle);

                if (!ZlpIOHelper.FileExists(sSKP2DFullFilename))
                    arrGraphics.Add(Graphics.GetSKP2D(sSKP2DTitle));
            }

            foreach (string sSKP3DTitle in Graphics.GetSKP3DTitles())
            {
                string sSKP3DFullFilename = Graphics.GetSKP3DFullFilename(sSKP3DTitle);

                if (!ZlpIOHelper.FileExists(sSKP3DFullFilename))
                    arrGraphics.Add(Graphics.GetSKP3D(sSKP3DTitle));
            }

            // May be empty, which the caller treats as success without downloading.
            return arrGraphics;
        }


        /// <summary>
        /// Overall progress across the whole list; per-file progress only changes the status text,
        /// not the percentage.
        /// </summary>
        void objGraphicDownloader_AllListDownloadProgressUpdate(ProductGraphicDownloader objItem, int iPctRead)
        {
            // Stores the overall percentage exactly as reported, with no clamping.
            _iGraphicDownloadPercent = iPctRead;
            FirePropertyChanged("GraphicDownloadPercent");
            // Pumps pending messages so the new percentage can be drawn before control returns to
            // the downloader.
            ControlHelper.DoEvents();
        }

        /// <summary>
        /// Sets the phase to Downloading on each call, so after one file's decompression the next
        /// file's download shows the right phase again.
        /// </summary>
        void objGraphicDownloader_InnerDownloadProgressUpdate(IGRAPHIC_ANCESTOR objItem, int iPctRead)
        {
            _sGraphicDownloadStatus   = String.Format(CONST_S_GRAPHICDOWNLOAD_STATUS, iPctRead);
            _enumGraphicDownloadPhase = ProductDownloader.Phase.Downloading;

            FirePropertyChanged("GraphicDownloadStatus");
            FirePropertyChanged("GraphicDownloadPhase");
            ControlHelper.DoEvents();
        }

        /// <summary>
        /// Mirrors the download handler with phase Decompressing and the decompress format string.
        /// </summary>
        void objGraphicDownloader_InnerDecompressProgressUpdate(IGRAPHIC_ANCESTOR objItem, int iPctRead)
        {
            _sGraphicDownloadStatus   = String.Format(CONST_S_GRAPHICDECOMPRESS_STATUS, iPctRead);
            _enumGraphicDownloadPhase = ProductDownloader.Phase.Decompressing;

            FirePropertyChanged("GraphicDownloadStatus");
            FirePropertyChanged("GraphicDownloadPhase");
            ControlHelper.DoEvents();
        }

        /// <summary>
        /// Forces the final state to 100% and Done whatever the last reported progress was, and
        /// refreshes the thumbnail bindings in case downloaded files change them.
        /// </summary>
        void objGraphicDownloader_AllListDownloadCompleted(ProductGraphicDownloader objDownloadParam, List<string> lstFullFilenames)
        {
            _iGraphicDownloadPercent  = 100;
            _sGraphicDownloadStatus   = CONST_S_DONE;
            _enumGraphicDownloadPhase = ProductDownloader.Phase.Done;

            FirePropertyChanged("GraphicDownloadPercent");
            FirePropertyChanged("GraphicDownloadStatus");
            FirePropertyChanged("GraphicDownloadPhase");

            FirePropertyChanged("HasThumbnail");
            FirePropertyChanged("Thumbnail");

            ControlHelper.DoEvents();
        }
    }

    public partial class ModelLibraryTypical
    {
        /// <summary>
        /// Reading triggers lazy initialisation. The setter compares case-sensitively, so changing
        /// "abc" to "ABC" is stored and announced.
        /// </summary>
        public string Name
        {
            get
            {
                FirstTimeInitializeAttributes();
                return _sName;
            }
            set
            {
                // Lazy loading runs first so a later read does not overwrite the new name.
                FirstTimeInitializeAttributes();
                if (String.Equals(_sName, value, StringComparison.InvariantCulture))
                    return;
                _sName = value;
                FirePropertyChanged("Name");
            }
        }

        /// <summary>
        /// Read-only and lazily loaded; it also serves as Identifier.
        /// </summary>
        public string Number
        {
            get
            {
                FirstTimeInitializeAttributes();
                return _sNumber;
            }
        }

        public string Description
        {
            get
            {
                FirstTimeInitializeAttributes();
                return _sDescription;
            }
            set
            {
                // Compared ignoring case, so a change in capitalisation alone is not stored or
                // announced, unlike Name. Lazy loading runs first, as for Name.
                FirstTimeInitializeAttributes();
                if (String.Equals(_sDescription, value, StringComparison.InvariantCultureIgnoreCase))
                    return;
                _sDescription = value;
                FirePropertyChanged("Description");
            }
        }

        /// <summary>
        /// Returns the thumbnail copied from the source until the setter replaces it.
        /// </summary>
        public IThumbnail Thumbnail
        {
            get
            {
                FirstTimeInitializeAttributes();
                return _objThumbnail;
            }
            set
            {
                // Any thumbnail that is not a ModelTypicalThumbnail is stored as null.
                FirstTimeInitializeAttributes();
                _objThumbnail = value as ModelTypicalThumbnail;
                // Lazy initialisation has already run above, so the preview is rebuilt from the
                // stored value.
                _objPreviewImage = ServiceTypical.GetThumbnail(Thumbnail);
                // Both properties are raised because the preview is derived from the thumbnail.
                FirePropertyChanged("Thumbnail");
                FirePropertyChanged("PreviewImage");
            }
        }

        /// <summary>
        /// Unlike most getters it runs no initialisation itself; reading Thumbnail does that.
        /// </summary>
        public BitmapImage PreviewImage
        {
            get
            {
                // A null result is not cached, so the thumbnail service is asked again on each
                // read until it returns an image.
                if (_objPreviewImage == null)
                    _objPreviewImage = ServiceTypical.GetThumbnail(Thumbnail);
                return _objPreviewImage;
            }
        }

        /// <summary>
        /// Exposes the cached PELRIMEXProject as IProject; null when the source project was some
        /// other IProject type.
        /// </summary>
        public IProject Project
        {
            get
            {
                FirstTimeInitializeAttributes();
                return _objProject;
            }
            set
            {
                FirstTimeInitializeAttributes();
                // A value that is not a PELRIMEXProject stores null, and the change is announced
                // either way.
                _objProject = value as PELRIMEXProject;
                FirePropertyChanged("Project");
            }
        }

        /// <summary>
        /// Set by the constructor and never changed; readable without initialisation.
        /// </summary>
        public ILIBRARY Library
        {
            get { return _objLibrary; }
        }

        /// <summary>
        /// Public editable view of the same manager instance returned by the explicit
        /// ILIBRARY_TYPICAL implementation below.
        /// </summary>
        public IEDITABLE_LIBRARY_TYPICAL_EXTENDED_PROPERTIES_MANAGER ExtendedProperties
        {
            get
            {
                FirstTimeInitializeAttributes();
                return _objExtendedProperties;
            }
        }

        /// <summary>
        /// Explicit interface implementation returning the same instance, typed as the read-only
        /// manager interface.
        /// </summary>
        ILIBRARY_TYPICAL_EXTENDED_PROPERTIES_MANAGER ILIBRARY_TYPICAL.ExtendedProperties
        {
            get
            {
                FirstTimeInitializeAttributes();
                return _objExtendedProperties;
            }
        }

        /// <summary>
        /// Public editable view of the graphics model, the same instance as the explicit
        /// ILIBRARY_TYPICAL.Graphics below.
        /// </summary>
        public IEDITABLE_LIBRARY_TYPICAL_GRAPHICS Graphics
        {
            get
            {
                FirstTimeInitializeAttributes();
                return _objGraphics;
            }
        }

        /// <summary>
        /// Explicit interface implementation returning the same graphics instance, typed as the
        /// read-only interface.
        /// </summary>
        ILIBRARY_TYPICAL_GRAPHICS ILIBRARY_TYPICAL.Graphics
        {
            get
            {
                FirstTimeInitializeAttributes();
                return _objGraphics;
            }
        }

        /// <summary>
        /// Delegates to Number, so reading Identifier triggers lazy initialisation.
        /// </summary>
        public string Identifier
        {
            get { return Number; }
        }

        /// <summary>
        /// A constant from LibraryTypicalServices, the same for every instance and distinct from
        /// TypicalType.
        /// </summary>
        public string EntityType
        {
            get { return LibraryTypicalServices.CONST_S_LIBRARY_ITEM_TYPE; }
        }

        /// <summary>
        /// Null until lazy initialisation has run, because this getter does not trigger it.
        /// </summary>
        public LocationManager Manager
        {
            get { return _objLocationManager; }
        }

        public DateTime LastModificationUTC
        {
            get
            {
                // The file info is created once and cached; a later change of project or filename
                // is not reflected. With no project filename an empty path is used.
                if (_objProjectFileInfo == null)
                {
                    string sFilename = String.Empty;
                    // Reading Project runs initialisation before _objProject is used.
                    if (Project != null && _objProject.Filename != null)
                        sFilename = _objProject.Filename;
                    _objProjectFileInfo = new ZlpFileInfo(sFilename);
                }
                // The file's local last-write time is converted to UTC.
                return _objProjectFileInfo.LastWriteTime.ToUniversalTime();
            }
        }

        public ObservableCollection<PELRIMEXProduct> Items
        {
            get
            {
                // Built only once; initialisation runs just before, so _objProject is filled when
                // GetProducts is called.
                if (_lstProducts == null)
                {
                    FirstTimeInitializeAttributes();
                    // Product lists are snapshots taken on first access; later changes to the
                    // project are not picked up.
                    _lstProducts = new ObservableCollection<PELRIMEXProduct>(_objProject.GetProducts().ToList());
                }
                return _lstProducts;
            }
        }

        public ObservableCollection<ModelProduct> ModelItems
        {
            get
            {
                // Wraps each product through the cache service, giving one model per product in
                // the same order as Items; built once.
                if (_lstModelProducts == null)
                {
                    _lstModelProducts = new ObservableCollection<ModelProduct>();
                    foreach (PELRIMEXProduct objProduct in Items)
                        _lstModelProducts.Add(ServiceCache.GetProduct(objProduct));
                }
                return _lstModelProducts;
            }
        }

        public ObservableCollection<PELRIMEXProductGrouped> ItemsGroup
        {
            get
            {
                if (_lstProductsGroup == null)
                {
                    // Grouped products come from the project's own grouping and are snapshotted
                    // like Items.
                    FirstTimeInitializeAttributes();
                    _lstProductsGroup = new ObservableCollection<PELRIMEXProductGrouped>
                        (_objProject.GetProductsGrouped().ToList());
                }
                return _lstProductsGroup;
            }
        }

        /// <summary>
        /// Joins product ids with ", ", e.g. ids 4 and 7 give "4, 7"; trimming only
        /// happens when something was appended, so no products gives an empty string.
        /// </summary>
        public string ItemsId
        {
            get
            {
                string sRet = string.Empty;
                foreach (PELRIMEXProduct objProduct in Items)
                    sRet += objProduct.Id + ", ";
                if (sRet.Length > 2)
                    sRet = sRet.Substring(0, sRet.Length - 2);
                return sRet;
            }
        }

        /// <summary>
        /// The same constant string for every instance.
        /// </summary>
        public string TypicalType
        {
            get { return CONST_S_MODEL_TYPICAL_TYPE; }
        }

        /// <summary>
        /// The three GraphicDownload* getters only read fields; they change when the download code
        /// or its handlers raise PropertyChanged.
        /// </summary>
        public ProductDownloader.Phase GraphicDownloadPhase
        {
            get
            {
                return _enumGraphicDownloadPhase;
            }
        }

        public int GraphicDownloadPercent
        {
            get
            {
                return _iGraphicDownloadPercent;
            }
        }

        public string GraphicDownloadStatus
        {
            get
            {
                return _sGraphicDownloadStatus;
            }
        }
        /// <summary>
        /// Each read builds a new list from Items; for example, products with category identifiers
        /// A, B, A give [A, B].
        /// </summary>
        public List<string> AllCategories
        {
            get
            {
                List<string> arrCategories = new List<string>();
                foreach (PELRIMEXProduct objproduct in Items)
                {
                    // Categories are deduplicated by identifier in order of first appearance; a
                    // product with a null category would throw here.
                    if (!arrCategories.Contains(objproduct.Category.Identifier))
                        arrCategories.Add(objproduct.Category.Identifier);
                }
                return arrCategories;
            }
        }
        /// <summary>
        /// Rebuilt on each read and returns Category objects rather than their identifiers.
        /// </summary>
        public List<Category> Categories
        {
            get
            {
                List<Category> arrCategories = new List<Category>();
                foreach (PELRIMEXProduct objProduct in Items)
                {
                    // Deduplication here relies on Category equality, which may be by reference
                    // rather than by identifier as in AllCategories.
                    if (!arrCategories.Contains(objProduct.Category))
                        arrCategories.Add(objProduct.Category);
                }
                return arrCategories;
            }
        }
    }


    public partial class ModelLibraryTypical
    {
        /// <summary>
        /// Raised by FirePropertyChanged on the caller's thread; handlers run synchronously before
        /// the setter or handler continues.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected void FirePropertyChanged(string sPropertyName)
        {
            // Checks for subscribers so raising an event with no listeners does nothing.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(sPropertyName));
        }
    }

    public partial class ModelLibraryTypical
    {
        /// <summary>
        /// Holds extended property values keyed case-insensitively, so names differing only in case
        /// share one entry and the last value written wins.
        /// </summary>
        protected class ModelLibraryTypicalExtendedPropertiesManager : IEDITABLE_LIBRARY_TYPICAL_EXTENDED_PROPERTIES_MANAGER,
                                                                       ILIBRARY_TYPICAL_EXTENDED_PROPERTIES_MANAGER
        {
            /// <summary>
            /// Owner passed at construction; the manager only stores it and hands it out through
            /// Typical.
            /// </summary>
            private IEDITABLE_TYPICAL                  _objLibraryTypical;
            private Dictionary<string, object>         _mapExtendedPropertyValues;

            /// <summary>
            /// Created empty; values arrive only through the indexer, during the owner's lazy
            /// initialisation or later edits.
            /// </summary>
            internal ModelLibraryTypicalExtendedPropertiesManager(IEDITABLE_TYPICAL objTypical)
            {
                _objLibraryTypical = objTypical;
                _mapExtendedPropertyValues = new Dictionary<String, object>(StringComparer.InvariantCultureIgnoreCase);
            }

            /// <summary>
            /// Matching ignores case; for example, Contains("COLOR") is true after writing "Color".
            /// </summary>
            public bool Contains(string sExtendedProperty)
            {
                return _mapExtendedPropertyValues.ContainsKey(sExtendedProperty);
            }

            /// <summary>
            /// Adds or overwrites, so writing an existing name replaces its value without error.
            /// </summary>
            private void AddValue(string sExtendedProperty, object objValue)
            {
                _mapExtendedPropertyValues[sExtendedProperty] = objValue;
            }

            /// <summary>
            /// A missing key and a stored null both read back as null; use Contains to tell them
            /// apart.
            /// </summary>
            private object GetValue(String sExtendedProperty)
            {
                if (_mapExtendedPropertyValues.ContainsKey(sExtendedProperty))
                    return _mapExtendedPropertyValues[sExtendedProperty];
                return null;
            }

            /// <summary>
            /// Removing a name that is not present does nothing.
            /// </summary>
            public void Remove(string sExtendedProperty)
            {
                if (_mapExtendedPropertyValues.ContainsKey(sExtendedProperty))
                    _mapExtendedPropertyValues.Remove(sExtendedProperty);
            }

            public IEDITABLE_TYPICAL Typical
            {
                get { return _objLibraryTypical; }
            }

            /// <summary>
            /// Reads return null for unknown names; writes always add or replace.
            /// </summary>
            public object this[string sExtendedProperty]
            {
                get { return GetValue(sExtendedProperty); }
                set { AddValue(sExtendedProperty, value); }
            }

            public List<string> ExtendedPropertyNames
            {
                // Returns a copy of the keys, so callers can add or remove properties while
                // iterating over it.
                get { return _mapExtendedPropertyValues.Keys.ToList(); }
            }
        }
    }
}
