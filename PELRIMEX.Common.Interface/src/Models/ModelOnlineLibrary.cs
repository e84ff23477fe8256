/*
 * Represents one online library that can be checked against the local cache and installed into the
 * main cache location, reporting status, progress and text through change notifications.
 * Construction copies the service values and starts a background check that compares versions with
 * the cached copy. Install validates permission and the target location, then either starts a
 * background download or mirrors another instance already installing the same library number. A
 * static dictionary shared by all instances records which instance is downloading, and a
 * per-instance semaphore lets WaitForInstall block until the install or mirrored install ends.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;

using PELRIMEX.Common.Interface.Properties;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Common.Interface.Models
{
    public class ModelOnlineLibrary : AModelAncestor, IModelThumbnailAncestor
    {
        #region Constructors
        public ModelOnlineLibrary( ModelOnlineAuthor objOnlineAuthor, PELRIMEXSearchLibraryService.ContentCommunityLibrary objOnlineLibrary )
        {
            _objOnlineAuthor = objOnlineAuthor;
            _sName = objOnlineLibrary.Name;
            _sNumber = objOnlineLibrary.Number;
            _bIsPrivate = objOnlineLibrary.IsPrivate;
            _sDescription = objOnlineLibrary.Description;
            _sVersion = objOnlineLibrary.Version;
            _iBytes = objOnlineLibrary.MetadataLength;
            InitializeAttributes();
        }

        public ModelOnlineLibrary( ModelOnlineAuthor objOnlineAuthor, PELRIMEXLibraryService.ContentCommunityLibrary objOnlineLibrary )
        {
            _objOnlineAuthor = objOnlineAuthor;
            _sName = objOnlineLibrary.Name;
            _sNumber = objOnlineLibrary.Number;
            _bIsPrivate = objOnlineLibrary.IsPrivate;
            _sDescription = objOnlineLibrary.Description;
            _sVersion = objOnlineLibrary.Version;
            _iBytes = objOnlineLibrary.MetadataLength;
            InitializeAttributes();
        }

        /// <summary>
        /// Built from number and name alone: treated as private, with an empty version and zero
        /// size. The status check then compares an empty version with any cached copy.
        /// </summary>
        public ModelOnlineLibrary( ModelOnlineAuthor objOnlineAuthor, string sNumber, string sName )
        {
            _objOnlineAuthor = objOnlineAuthor;
            _sName = sName;
            _sNumber = sNumber;
            _bIsPrivate = true;
            _sDescription = string.Empty;
            _sVersion = string.Empty;
            _iBytes = 0;
            InitializeAttributes();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Every constructor ends here, so each instance starts a status check as soon as it
        /// exists. The handler delegate is stored once, so the same instance is used to subscribe
        /// to and unsubscribe from a mirrored library.
        /// </summary>
        private void InitializeAttributes()
        {
            _objOnlineThumbnail = new ModelOnlineLibraryThumbnail();
            _objAlreadyInstalling = null;
            _evtAlreadyInstallingPropertyChanged = objAlreadyInstalling_PropertyChanged;
            _iLibraryInstallProgress = 0;
            _sCurrentStatus = string.Empty;
            _bJustInstalled = false;
            CheckLibraryStatus();
        }

        /// <summary>
        /// With author number "A17" and library number "L5", the URL ends in
        /// "ContentCommunityPublic/A17/L5/L5.jpg"; the library number serves as both folder and
        /// file name.
        /// </summary>
        private string GetLibraryImageURI()
        {
            return string.Format( "{0}ContentCommunityPublic/{1}/{2}/{2}.jpg", ServiceRegistryCommon.GetServerAddress(ServiceRegistryCommon.CONST_S_CLOUD_SERVER_REG_KEY, "http://cloud.contentcommunity.example/"), _objOnlineAuthor.Number, Number );
        }

        /// <summary>
        /// Status is reset to Default synchronously, so listeners see a change before the
        /// background lookup decides the real status.
        /// </summary>
        private void CheckLibraryStatus()
        {
            CurrentLibraryStatus = LibraryStatus.Default;
            BackgroundWorker objCheckStatusWorker = new BackgroundWorker();
            objCheckStatusWorker.DoWork += objCheckStatusWorker_DoWork;
            objCheckStatusWorker.RunWorkerCompleted += objCheckStatusWorker_RunWorkerCompleted;
            objCheckStatusWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on a worker thread, so the status setters here raise PropertyChanged from that
        /// thread. No cached copy means AvailableToInstall. A cached copy whose version matches
        /// while ignoring case, such as "2.1B" and "2.1b", means Installed. Any other version means
        /// AvailableToUpdate.
        /// </summary>
        private void objCheckStatusWorker_DoWork( object sender, DoWorkEventArgs e )
        {
            ILIBRARY objLibrary = ServiceCache.SearchLibraryInMainLocation( Number );

            if ( objLibrary == null )
            {
                CurrentLibraryStatus = LibraryStatus.AvailableToInstall;
                return;
            }

            if ( Version.Equals( objLibrary.Version, System.StringComparison.InvariantCultureIgnoreCase ) )
            {
                CurrentLibraryStatus = LibraryStatus.Installed;
                return;
            }

            CurrentLibraryStatus = LibraryStatus.AvailableToUpdate;
        }

        /// <summary>
        /// Detaches both handlers so the finished worker keeps no reference to this instance. A
        /// failed lookup is logged and treated as not installed, which leaves the library offered
        /// for installation.
        /// </summary>
        private void objCheckStatusWorker_RunWorkerCompleted( object sender, RunWorkerCompletedEventArgs e )
        {
            BackgroundWorker objCheckStatusWorker = sender as BackgroundWorker;
            objCheckStatusWorker.DoWork -= objCheckStatusWorker_DoWork;
            objCheckStatusWorker.RunWorkerCompleted -= objCheckStatusWorker_RunWorkerCompleted;

            if ( e.Error != null )
            {
                ServiceLogger.LogMessage( string.Format( "***Error trying to check wether the library {0} ({1}) is installed or not. See details below.", Name, Number ) );
                ServiceLogger.LogError( e.Error );
                CurrentLibraryStatus = LibraryStatus.AvailableToInstall;
            }
        }

        /// <summary>
        /// The single place that stores the status and raises CurrentLibraryStatus.
        /// ModelOnlineAuthor and ModelOnlineLibrarySearchResult both react to this notification.
        /// </summary>
        private void SetCurrentLibraryStatus( LibraryStatus enumValue )
        {
            _enumCurrentLibraryStatus = enumValue;
            FirePropertyChanged( "CurrentLibraryStatus" );
        }

        /// <summary>
        /// The checks run in a fixed order: install permission from the global settings, then
        /// availability of the main cache location, then whether it is writable. Each failure shows
        /// a message and returns before any install state is touched.
        /// </summary>
        public void Install()
        {
            if ( !CheckPermissionToInstall() )
            {
                System.Windows.MessageBox.Show( Resources.ModelOnlineLibrary_NotPermittedToInstallLibrary, Resources.ModelOnlineLibrary_NotPermittedToInstallLibraryTitle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk );
                return;
            }

            ModelLocation objLocationInCache = ServiceCache.MainLocation;

            if ( objLocationInCache.IsAvailable == false )
            {
                System.Windows.MessageBox.Show( string.Format( Resources.ModelOnlineLibrary_LocationUnavailableMessageFormat, objLocationInCache.Name ), Resources.ModelOnlineLibrary_LocationUnavailableTitle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk );
                return;
            }

            if ( objLocationInCache.IsReadOnly == true )
            {
                System.Windows.MessageBox.Show( string.Format( Resources.ModelOnlineLibrary_LocationReadOnlyMessageFormat, objLocationInCache.Name ), Resources.ModelOnlineLibrary_LocationReadOnlyTitle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk );
                return;
            }

            // Created before the shared-install lookup so WaitForInstall also blocks while this
            // instance only mirrors another install. It is released and cleared when the install
            // completes, or when the mirrored one reaches Installed or falls back to AvailableToInstall.
            _objInstallRunning = new Semaphore( 0, 1 );
            // The lookup is by library number across all instances, ignoring case, so two models
            // of the same library share one download. For example, one model may come from a
            // search and another from an author list.
            _objAlreadyInstalling = GetLibraryAlreadyInstalling( Number );

            if ( _objAlreadyInstalling != null )
            {
                // When the entry is this very instance, Install was called again during its own
                // download, and returning here starts no second download.
                if ( !ReferenceEquals( this, _objAlreadyInstalling ) )
                {
                    // This handler is removed and the semaphore released once the mirrored install
                    // reaches Installed or falls back to AvailableToInstall.
                    _objAlreadyInstalling.PropertyChanged += _evtAlreadyInstallingPropertyChanged;
                }

                return;
            }

            // Registered before the worker starts, so an Install call on another instance with the
            // same number finds this one. Progress and the Installing status are set before
            // RunWorkerAsync so listeners see the new state first. The cache location travels to
            // the worker as its argument.
            AddLibraryToInstallList( this );
            BackgroundWorker objDownloadLibraryWorker = new BackgroundWorker();
            objDownloadLibraryWorker.DoWork += objDownloadLibraryWorker_DoWork;
            objDownloadLibraryWorker.RunWorkerCompleted += objDownloadLibraryWorker_RunWorkerCompleted;
            LibraryInstallProgress = 0;
            CurrentLibraryStatus = LibraryStatus.Installing;
            objDownloadLibraryWorker.RunWorkerAsync( objLocationInCache );
        }

        /// <summary>
        /// Polls every 100 ms and pumps pending UI events between waits, so install notifications
        /// keep flowing while the caller blocks. The loop ends when a completion path sets
        /// _objInstallRunning to null; if no install has set the field, it returns at once.
        /// </summary>
        public void WaitForInstall()
        {
            while ( _objInstallRunning != null )
            {
                _objInstallRunning.WaitOne( 100 );
                ControlHelper.DoEvents();
            }
        }

        private bool CheckPermissionToInstall()
        {
            IGlobalSettings objGlobalSettings = ServiceCorporate.LoadGlobalSettings();
            return objGlobalSettings.HasPermissionInstallLibrary;
        }

        /// <summary>
        /// The downloader's bool result passes through e.Result to the completed handler, while
        /// progress arrives through the subscribed callback.
        /// </summary>
        private void objDownloadLibraryWorker_DoWork( object sender, DoWorkEventArgs e )
        {
            ModelLocation objLocationInCache = e.Argument as ModelLocation;
            LibraryDownloaderMachine objLibraryDownloaderMachine = new LibraryDownloaderMachine();
            objLibraryDownloaderMachine.OnProgressChanged += objDownloaderMachine_OnProgressChanged;
            e.Result = objLibraryDownloaderMachine.DownloadLibrary( objLocationInCache, this );
        }

        /// <summary>
        /// The total percentage drives LibraryInstallProgress in every phase. The partial
        /// percentage of the current phase is formatted into the status text. Phases other than
        /// Downloading and Decompressing leave the text unchanged.
        /// </summary>
        private void objDownloaderMachine_OnProgressChanged( LibraryDownloader.Phase objStatus, int iPctTotal, int iPctPartial )
        {
            LibraryInstallProgress = iPctTotal;

            switch ( objStatus )
            {
                case LibraryDownloader.Phase.Downloading:
                    CurrentStatus = string.Format( Resources.ModelOnlineLibrary_Status_DownloadingFormat, iPctPartial );
                    break;

                case LibraryDownloader.Phase.Decompressing:
                    CurrentStatus = string.Format( Resources.ModelOnlineLibrary_Status_DecompressingFormat, iPctPartial );
                    break;
            }
        }

        /// <summary>
        /// Handles three outcomes. An exception is logged, shown to the user and resets status to
        /// AvailableToInstall. A true result marks the library Installed at 100 percent and sets
        /// JustInstalled. A false result resets status, progress and text. The final status is set
        /// before the semaphore is released and the entry removed, so mirroring instances receive
        /// it while still subscribed, and later Install calls for this number start a fresh
        /// download.
        /// </summary>
        private void objDownloadLibraryWorker_RunWorkerCompleted( object sender, RunWorkerCompletedEventArgs e )
        {
            BackgroundWorker objModelOnlineDownloadLibraryWorker = sender as BackgroundWorker;
            objModelOnlineDownloadLibraryWorker.DoWork -= objDownloadLibraryWorker_DoWork;
            objModelOnlineDownloadLibraryWorker.RunWorkerCompleted -= objDownloadLibraryWorker_RunWorkerCompleted;

            if ( e.Error != null )
            {
                ServiceLogger.LogMessage( string.Format( "***ERROR trying to install the library {0} ({1}), Author {2} ({3}). See details below.", Name, Number, _objOnlineAuthor.Name, _objOnlineAuthor.Number ) );
                ServiceLogger.LogError( e.Error );
                System.Windows.MessageBox.Show( string.Format( Resources.ModelOnlineLibrary_InstallFailed, Name, Author.Name, e.Error.Message ), Resources.ModelOnlineLibrary_InstallFailed_Title, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning );
                CurrentLibraryStatus = LibraryStatus.AvailableToInstall;
            }
            else if ( (bool)e.Result == true )
            {
                CurrentLibraryStatus = LibraryStatus.Installed;
                LibraryInstallProgress = 100;
                CurrentStatus = Resources.ModelOnlineLibrary_Status_Installed;
                JustInstalled = true;
            }
            else
            {
                CurrentLibraryStatus = LibraryStatus.AvailableToInstall;
                LibraryInstallProgress = 0;
                CurrentStatus = string.Empty;
            }

            _objInstallRunning.Release();
            _objInstallRunning = null;
            RemoveLibraryFromInstallingList( Number );
        }

        /// <summary>
        /// Shared by every instance; maps a library number, compared while ignoring case, to the
        /// instance whose download is running.
        /// </summary>
        private static Dictionary<string, ModelOnlineLibrary> _lstInstallingLibraries = new Dictionary<string, ModelOnlineLibrary>( System.StringComparer.InvariantCultureIgnoreCase );

        private static ModelOnlineLibrary GetLibraryAlreadyInstalling( string sLibraryNumber )
        {
            if ( _lstInstallingLibraries.ContainsKey( sLibraryNumber ) )
            {
                return _lstInstallingLibraries[ sLibraryNumber ];
            }

            return null;
        }

        /// <summary>
        /// An existing entry for the same number is kept rather than replaced.
        /// </summary>
        private static void AddLibraryToInstallList( ModelOnlineLibrary objModelOnlineLibrary )
        {
            lock ( _lstInstallingLibraries )
            {
                if ( !_lstInstallingLibraries.ContainsKey( objModelOnlineLibrary.Number ) )
                {
                    _lstInstallingLibraries.Add( objModelOnlineLibrary.Number, objModelOnlineLibrary );
                }
            }
        }

        private static void RemoveLibraryFromInstallingList( string sLibraryNumber )
        {
            lock ( _lstInstallingLibraries )
            {
                if ( _lstInstallingLibraries.ContainsKey( sLibraryNumber ) )
                {
                    _lstInstallingLibraries.Remove( sLibraryNumber );
                }
            }
        }

        /// <summary>
        /// Runs on any property change of the mirrored instance and copies its status, progress and
        /// text. When that instance reports Installed, this one unsubscribes, sets JustInstalled
        /// and ends its wait. When it falls back to AvailableToInstall, this one unsubscribes,
        /// clears progress and text, and ends its wait. Any other status keeps the subscription.
        /// </summary>
        private void objAlreadyInstalling_PropertyChanged( object sender, PropertyChangedEventArgs e )
        {
            CurrentLibraryStatus = _objAlreadyInstalling.CurrentLibraryStatus;
            LibraryInstallProgress = _objAlreadyInstalling.LibraryInstallProgress;
            CurrentStatus = _objAlreadyInstalling.CurrentStatus;

            if ( _objAlreadyInstalling.CurrentLibraryStatus == LibraryStatus.Installed )
            {
                _objAlreadyInstalling.PropertyChanged -= _evtAlreadyInstallingPropertyChanged;
                _objAlreadyInstalling = null;
                JustInstalled = true;
                _objInstallRunning.Release();
                _objInstallRunning = null;
            }
            else if ( _objAlreadyInstalling.CurrentLibraryStatus == LibraryStatus.AvailableToInstall )
            {
                _objAlreadyInstalling.PropertyChanged -= _evtAlreadyInstallingPropertyChanged;
                _objAlreadyInstalling = null;
                LibraryInstallProgress = 0;
                CurrentStatus = string.Empty;
                _objInstallRunning.Release();
                _objInstallRunning = null;
            }
        }

        public void Remove( ModelLocation objModelLocation )
        {
        }
        #endregion

        #region Properties
        public ModelOnlineAuthor Author
        {
            get
            {
                return _objOnlineAuthor;
            }
        }

        public string Number
        {
            get
            {
                return _sNumber;
            }
        }

        public string Name
        {
            get
            {
                return _sName;
            }
        }

        public string Description
        {
            get
            {
                return _sDescription;
            }
        }

        public bool IsPrivate
        {
            get
            {
                return _bIsPrivate;
            }
        }

        /// <summary>
        /// The setter goes through SetCurrentLibraryStatus, which raises the notification even when
        /// the value is unchanged.
        /// </summary>
        public LibraryStatus CurrentLibraryStatus
        {
            get
            {
                return _enumCurrentLibraryStatus;
            }
            set
            {
                SetCurrentLibraryStatus( value );
            }
        }

        public string CurrentStatus
        {
            get
            {
                return _sCurrentStatus;
            }
            set
            {
                _sCurrentStatus = value;
                FirePropertyChanged( "CurrentStatus" );
            }
        }

        public string ThumbnailUrl
        {
            get
            {
                return GetLibraryImageURI();
            }
        }

        public AModelOnlineThumbnail Thumbnail
        {
            get
            {
                return _objOnlineThumbnail;
            }
        }

        public string AuthorThumbnailUrl
        {
            get
            {
                return _objOnlineAuthor.ThumbnailUrl;
            }
        }

        public string Version
        {
            get
            {
                return _sVersion;
            }
        }

        /// <summary>
        /// Formatted metadata length; it is zero for instances built from number and name.
        /// </summary>
        public string Size
        {
            get
            {
                return BytesFormatter.FormatBytes( _iBytes );
            }
        }

        public int LibraryInstallProgress
        {
            get
            {
                return _iLibraryInstallProgress;
            }
            set
            {
                _iLibraryInstallProgress = value;
                FirePropertyChanged( "LibraryInstallProgress" );
            }
        }

        /// <summary>
        /// Only setting true raises a notification; setting false changes the value silently.
        /// </summary>
        public bool JustInstalled
        {
            get
            {
                return _bJustInstalled;
            }
            set
            {
                _bJustInstalled = value;

                if ( value == true )
                {
                    FirePropertyChanged( "JustInstalled" );
                }
            }
        }
        #endregion

        #region Attributes
        private static Dictionary<string, System.Windows.Media.Imaging.BitmapImage> _mapLibraryThumbnail = new Dictionary<string, System.Windows.Media.Imaging.BitmapImage>( System.StringComparer.InvariantCultureIgnoreCase );
        private ModelOnlineAuthor _objOnlineAuthor;
        private string _sName;
        private string _sNumber;
        private bool _bIsPrivate;
        private string _sDescription;
        private string _sVersion;
        private long _iBytes;
        private LibraryStatus _enumCurrentLibraryStatus;
        private int _iLibraryInstallProgress;
        private string _sCurrentStatus;
        private bool _bJustInstalled;
        /// <summary>
        /// The other instance with the same number whose download this one mirrors; null when not
        /// mirroring.
        /// </summary>
        private ModelOnlineLibrary _objAlreadyInstalling;
        private PropertyChangedEventHandler _evtAlreadyInstallingPropertyChanged;
        /// <summary>
        /// Non-null while an install or mirrored install is running; WaitForInstall polls it.
        /// </summary>
        private Semaphore _objInstallRunning;
        private AModelOnlineThumbnail _objOnlineThumbnail;
        #endregion
    }
}
