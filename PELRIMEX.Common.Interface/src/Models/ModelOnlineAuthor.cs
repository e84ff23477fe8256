/*
 * Wraps one online author for display and keeps a lazily loaded, name-sorted list of that author's
 * libraries. Every constructor stores number, name and a new thumbnail model; only the two
 * service-author overloads also carry library counts, and the others leave them at zero.
 * LoadLibraries fetches the libraries once through ServiceWeb, wraps each in ModelOnlineLibrary
 * and subscribes to its change notifications. The author turns those notifications into
 * notifications for its own aggregate properties such as LibrariesInstalled. Refresh detaches
 * those subscriptions and drops the list, so the next LoadLibraries call fetches again; the
 * finalizer calls Refresh as well.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using PELRIMEX.Common.Interface.PELRIMEXSearchLibraryService;
using PELRIMEX.Common.Interface.Properties;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Common.Interface.Models
{
    public class ModelOnlineAuthor : AModelAncestor, IModelThumbnailAncestor
    {
        #region Constructors
        /// <summary>
        /// Two service proxies each define a ContentCommunityAuthor type, so each gets an overload
        /// that copies the same four values.
        /// </summary>
        public ModelOnlineAuthor( ContentCommunityAuthor objOnlineAuthor )
        {
            Initialize( objOnlineAuthor.Number, objOnlineAuthor.Name, objOnlineAuthor.LibraryCount, objOnlineAuthor.PrivateLibraryCount );
        }

        public ModelOnlineAuthor( PELRIMEXLibraryService.ContentCommunityAuthor objOnlineAuthor )
        {
            Initialize( objOnlineAuthor.Number, objOnlineAuthor.Name, objOnlineAuthor.LibraryCount, objOnlineAuthor.PrivateLibraryCount );
        }

        /// <summary>
        /// The author and string overloads have no counts, so LibraryCount and PrivateLibraryCount
        /// stay 0 and HasPrivateLibraries is false.
        /// </summary>
        public ModelOnlineAuthor( IAUTHOR objAuthor )
        {
            Initialize( objAuthor.Number, objAuthor.Name );
        }

        public ModelOnlineAuthor( string sNumber, string sName )
        {
            Initialize( sNumber, sName );
        }

        /// <summary>
        /// Exceptions from Refresh are swallowed here because an exception escaping a finalizer
        /// terminates the process.
        /// </summary>
        ~ModelOnlineAuthor()
        {
            try
            {
                Refresh();
            }
            catch
            {
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Chains to the two-argument overload so every constructor path gets a fresh thumbnail
        /// model, then adds the counts.
        /// </summary>
        private void Initialize( string sNumber, string sName, int iLibraryCount, int iPrivateLibraryCount )
        {
            Initialize( sNumber, sName );
            _iLibraryCount = iLibraryCount;
            _iPrivateLibraryCount = iPrivateLibraryCount;
        }

        private void Initialize( string sNumber, string sName )
        {
            _sName = sName;
            _sNumber = sNumber;
            _objOnlineThumbnail = new ModelOnlineAuthorThumbnail();
        }

        /// <summary>
        /// Rebuilt on each read of ThumbnailUrl from the registered cloud server address, with a
        /// fallback address passed as the second argument, plus the author number. With Number
        /// "A17" the result ends in "ContentCommunityPublic/A17/logo_thumb.gif". The format puts no
        /// separator before ContentCommunityPublic, so the server address must end with a slash.
        /// </summary>
        private string GetAuthorImageURI()
        {
            return string.Format( "{0}ContentCommunityPublic/{1}/logo_thumb.gif", ServiceRegistryCommon.GetServerAddress(ServiceRegistryCommon.CONST_S_CLOUD_SERVER_REG_KEY, "http://cloud.contentcommunity.example/"), Number );
        }

        /// <summary>
        /// Each loaded library holds a reference to this author's handler, so it is unsubscribed
        /// before the list is dropped. Does nothing when no list is loaded.
        /// </summary>
        public void Refresh()
        {
            if ( _lstLibraries == null )
            {
                return;
            }

            foreach ( ModelOnlineLibrary objModelLibrary in _lstLibraries )
            {
                objModelLibrary.PropertyChanged -= objModelLibrary_PropertyChanged;
            }

            _lstLibraries = null;
        }

        /// <summary>
        /// Runs at most once per loaded list, because a non-null list returns immediately. When the
        /// service returns null, the list stays null and a later call tries again. The list is
        /// created, sorted by library name and filled only inside the delegate given to
        /// ServiceMain.Invoke.
        /// </summary>
        public void LoadLibraries()
        {
            if ( _lstLibraries != null )
            {
                return;
            }

            PELRIMEXLibraryService.ContentCommunityLibrary[] arrLibraries = ServiceWeb.GetLibraries( Number );

            if ( arrLibraries == null )
            {
                return;
            }

            ServiceMain.Invoke( new VoidDelegate( delegate()
            {
                _lstLibraries = new List<ModelOnlineLibrary>();
                ModelOnlineLibrary objModelLibrary;

                foreach ( PELRIMEXLibraryService.ContentCommunityLibrary objOnlineLibrary in from arrItem in arrLibraries orderby arrItem.Name select arrItem )
                {
                    // The library constructor already starts a background status check; its
                    // results reach this author only through the handler subscribed on the next
                    // line.
                    objModelLibrary = new ModelOnlineLibrary( this, objOnlineLibrary );
                    objModelLibrary.PropertyChanged += objModelLibrary_PropertyChanged;
                    _lstLibraries.Add( objModelLibrary );
                }
            } ) );
        }

        /// <summary>
        /// Translates one library's change into notifications for the author-level views that
        /// depend on it, matching property names while ignoring case. A library moving to Installed
        /// changes both the installed list and whether any library is still installing, so both
        /// names are raised. A Default status raises nothing.
        /// </summary>
        private void objModelLibrary_PropertyChanged( object sender, PropertyChangedEventArgs e )
        {
            if ( e.PropertyName.Equals( "CurrentLibraryStatus", System.StringComparison.InvariantCultureIgnoreCase ) )
            {
                ModelOnlineLibrary objLibrary = sender as ModelOnlineLibrary;

                switch ( objLibrary.CurrentLibraryStatus )
                {
                    case LibraryStatus.AvailableToInstall:
                        FirePropertyChanged( "LibrariesAvailableToInstall" );
                        break;

                    case LibraryStatus.AvailableToUpdate:
                        FirePropertyChanged( "LibrariesAvailableToUpdate" );
                        break;

                    case LibraryStatus.Installed:
                        FirePropertyChanged( "LibrariesInstalled" );
                        FirePropertyChanged( "HasLibrariesInstalling" );
                        break;

                    case LibraryStatus.Installing:
                        FirePropertyChanged( "HasLibrariesInstalling" );
                        break;
                }
            }

            if ( e.PropertyName.Equals( "JustInstalled", System.StringComparison.InvariantCultureIgnoreCase ) )
            {
                FirePropertyChanged( "JustInstalledLibraries" );
            }
        }
        #endregion

        #region Properties
        public string Name
        {
            get
            {
                return _sName;
            }
        }

        public string Number
        {
            get
            {
                return _sNumber;
            }
        }

        public int LibraryCount
        {
            get
            {
                return _iLibraryCount;
            }
        }

        public int PrivateLibraryCount
        {
            get
            {
                return _iPrivateLibraryCount;
            }
        }

        /// <summary>
        /// True only for a positive count: 0 gives false and 3 gives true.
        /// </summary>
        public bool HasPrivateLibraries
        {
            get
            {
                return _iPrivateLibraryCount > 0;
            }
        }

        public string ThumbnailUrl
        {
            get
            {
                return GetAuthorImageURI();
            }
        }

        public AModelOnlineThumbnail Thumbnail
        {
            get
            {
                return _objOnlineThumbnail;
            }
        }

        /// <summary>
        /// Null until LoadLibraries has filled the list, and null again after Refresh.
        /// </summary>
        public IEnumerable<ModelOnlineLibrary> Libraries
        {
            get
            {
                return _lstLibraries;
            }
        }

        /// <summary>
        /// Deferred LINQ query over the current list, evaluated each time it is enumerated. It
        /// therefore reflects library statuses at enumeration time, not at the time the property
        /// was read.
        /// </summary>
        public IEnumerable<ModelOnlineLibrary> LibrariesAvailableToInstall
        {
            get
            {
                return from objLibrary in _lstLibraries where objLibrary.CurrentLibraryStatus == LibraryStatus.AvailableToInstall select objLibrary;
            }
        }

        public IEnumerable<ModelOnlineLibrary> LibrariesAvailableToUpdate
        {
            get
            {
                return from objLibrary in _lstLibraries where objLibrary.CurrentLibraryStatus == LibraryStatus.AvailableToUpdate select objLibrary;
            }
        }

        public IEnumerable<ModelOnlineLibrary> LibrariesInstalled
        {
            get
            {
                return from objLibrary in _lstLibraries where objLibrary.CurrentLibraryStatus == LibraryStatus.Installed select objLibrary;
            }
        }

        public IEnumerable<ModelOnlineLibrary> JustInstalledLibraries
        {
            get
            {
                return from objLibrary in _lstLibraries where objLibrary.JustInstalled select objLibrary;
            }
        }

        /// <summary>
        /// Reports false when no list is loaded.
        /// </summary>
        public bool HasLibrariesInstalling
        {
            get
            {
                if ( _lstLibraries == null )
                {
                    return false;
                }

                return _lstLibraries.Any( objLibrary => objLibrary.CurrentLibraryStatus == LibraryStatus.Installing );
            }
        }
        #endregion

        #region Attributes
        private static Dictionary<string, System.Windows.Media.Imaging.BitmapImage> _mapAuthorThumbnail = new Dictionary<string, System.Windows.Media.Imaging.BitmapImage>( System.StringComparer.InvariantCultureIgnoreCase );
        private string _sName;
        private string _sNumber;
        private int _iLibraryCount;
        private int _iPrivateLibraryCount;
        /// <summary>
        /// Libraries whose PropertyChanged this author is subscribed to; Refresh unsubscribes them
        /// before clearing.
        /// </summary>
        private List<ModelOnlineLibrary> _lstLibraries;
        private AModelOnlineThumbnail _objOnlineThumbnail;
        #endregion
    }
}
