/*
 * Groups the graphics found for one library at one location and supplies an author thumbnail for
 * display. The constructor resolves the library from the product or typical search result. Each
 * AddGraphics call appends entries to a shared list according to the filter flags, and ResultCount
 * and Graphics read that list. Reading ThumbSource starts a background download of the author's
 * logo. The completion handler then builds the image, falling back to a bundled default on error
 * or empty result, and raises a change notification so bindings read it again.
 */
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Entities.Search;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;

namespace PELRIMEX.Common.Interface.Models
{
    /// <summary>
    /// Collects the graphic entries for one library; the entries are filled in by repeated
    /// AddGraphics calls after construction.
    /// </summary>
    public class ModelOfflineSearchResult : AModelAncestor
    {
        #region Private Members

        private ViewModelLocation _objLocation;

        /// <summary>
        /// Stays null when the search result is neither a product nor a typical; Author
        /// dereferences this field, so Author and the thumbnail URI need it set.
        /// </summary>
        private ViewModelLibrary _objLibrary;

        /// <summary>
        /// Entries accumulate across AddGraphics calls and are not cleared here; the count feeds
        /// ResultCount.
        /// </summary>
        private List<ModelOfflineProductGraphic> _lstProductGraphics;

        private BitmapImage _objThumbSource;
        /// <summary>
        /// Becomes true only when the download completes, not when it starts.
        /// </summary>
        private Boolean _bThumbnailLoaded;

        #endregion

        #region Constructor

        public ModelOfflineSearchResult(ViewModelLocation objLocation, ISearchResult objItem)
        {
            // Assigned first because the library lookup below goes through the location.
            _objLocation = objLocation;

            //determine the value of the _library variable depending on the subclass type of objITem
            if (objItem is IProductSearchResult)
            {
                _objLibrary = _objLocation.Location.GetLibraryViewModel((objItem as IProductSearchResult).Product.Library);
            }
            else if (objItem is ITypicalSearchResult)
            {
                _objLibrary = _objLocation.Location.GetLibraryViewModel((objItem as ITypicalSearchResult).Typical.Library);
            }
            else
            {
                _objLibrary = null;
            }

            // Starts empty, so ResultCount reads "0 items found" until a graphic is added.
            _lstProductGraphics = new List<ModelOfflineProductGraphic>();

            // False so that the first ThumbSource read starts the download.
            _bThumbnailLoaded = false;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds the matching graphics of a found item to the result
        /// </summary>
        /// <param name="objItemFound"></param>
        public void AddGraphics(ISearchResult objItemFound, SearchGraphicFilter enumGraphicFilter)
        {
            // A result that is neither a product nor a typical adds nothing.
            if (objItemFound is IProductSearchResult)
            {
                IProductSearchResult objProduct = objItemFound as IProductSearchResult;

                // With no filter, at most one entry is added per call, from the first non-null
                // graphic in the order RFA, 3D DWG, 2D DWG, RVT; each match returns at once.
                if (enumGraphicFilter == SearchGraphicFilter.None)
                {
                    if (objProduct.RFAGraphic != null)
                    {
                        _lstProductGraphics.Add(new ModelOfflineProductGraphic(this, objProduct, objProduct.RFAGraphic));
                        return;
                    }

                    if (objProduct.DWG3DGraphic != null)
                    {
                        _lstProductGraphics.Add(new ModelOfflineProductGraphic(this, objProduct, objProduct.DWG3DGraphic));
                        return;
                    }

                    if (objProduct.DWG2DGraphic != null)
                    {
                        _lstProductGraphics.Add(new ModelOfflineProductGraphic(this, objProduct, objProduct.DWG2DGraphic));
                        return;
                    }

                    if (objProduct.RVTGraphic != null)
                    {
                        _lstProductGraphics.Add(new ModelOfflineProductGraphic(this, objProduct, objProduct.RVTGraphic));
                        return;
                    }

                    // Every graphic is null, so the entry carries the product alone.
                    _lstProductGraphics.Add(new ModelOfflineProductGraphic(this, objProduct));

                    return;
                }
                else
                {
                    // With filter flags set, each flag is tested on its own, so one call can add
                    // several entries; for example, RFA|RVT with both graphics present adds two.
                    if ((enumGraphicFilter & SearchGraphicFilter.RFA) == SearchGraphicFilter.RFA)
                    {
                        if (objProduct.RFAGraphic != null)
                        {
                            _lstProductGraphics.Add(new ModelOfflineProductGraphic(this, objProduct, objProduct.RFAGraphic));
                        }
                    }

                    if ((enumGraphicFilter & SearchGraphicFilter.RVT) == SearchGraphicFilter.RVT)
                    {
                        if (objProduct.RVTGraphic != null)
                        {
                            _lstProductGraphics.Add(new ModelOfflineProductGraphic(this, objProduct, objProduct.RVTGraphic));
                        }
                    }

                    // The flag test needs every bit of DWG2D3D to be set; when either DWG graphic
                    // exists, one entry carries both, possibly with a null for the other.
                    if ((enumGraphicFilter & SearchGraphicFilter.DWG2D3D) == SearchGraphicFilter.DWG2D3D)
                    {
                        if (objProduct.DWG2DGraphic != null || objProduct.DWG3DGraphic != null)
                        {
                            _lstProductGraphics.Add(new ModelOfflineProductGraphic(this, objProduct, objProduct.DWG2DGraphic, objProduct.DWG3DGraphic));
                        }
                        else
                        {
                            if ((enumGraphicFilter & SearchGraphicFilter.DWG2D) == SearchGraphicFilter.DWG2D)
                            {
                                if (objProduct.DWG2DGraphic != null)
                                {
                                    _lstProductGraphics.Add(new ModelOfflineProductGraphic(this, objProduct, objProduct.DWG2DGraphic));
                                }
                            }

                            if ((enumGraphicFilter & SearchGraphicFilter.DWG3D) == SearchGraphicFilter.DWG3D)
                            {
                                if (objProduct.DWG3DGraphic != null)
                                {
                                    _lstProductGraphics.Add(new ModelOfflineProductGraphic(this, objProduct, objProduct.DWG3DGraphic));
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without the full DWG2D3D bits, the 2D and 3D graphics each get a
                        // separate entry.
                        if ((enumGraphicFilter & SearchGraphicFilter.DWG2D) == SearchGraphicFilter.DWG2D)
                        {
                            if (objProduct.DWG2DGraphic != null)
                            {
                                _lstProductGraphics.Add(new ModelOfflineProductGraphic(this, objProduct, objProduct.DWG2DGraphic));
                            }
                        }

                        if ((enumGraphicFilter & SearchGraphicFilter.DWG3D) == SearchGraphicFilter.DWG3D)
                        {
                            if (objProduct.DWG3DGraphic != null)
                            {
                                _lstProductGraphics.Add(new ModelOfflineProductGraphic(this, objProduct, objProduct.DWG3DGraphic));
                            }
                        }
                    }

                    // The Product flag adds its own combined DWG entry, so a filter that also has
                    // DWG2D3D can add the same 2D/3D pair twice.
                    if ((enumGraphicFilter & SearchGraphicFilter.Product) == SearchGraphicFilter.Product)
                    {
                        if (objProduct.DWG2DGraphic != null || objProduct.DWG3DGraphic != null)
                        {
                            _lstProductGraphics.Add(new ModelOfflineProductGraphic(this, objProduct, objProduct.DWG2DGraphic, objProduct.DWG3DGraphic));
                        }
                    }
                }
            }
            else if (objItemFound is ITypicalSearchResult)
            {
                ITypicalSearchResult objTypical = objItemFound as ITypicalSearchResult;

                // A typical gets exactly one entry when no filter is set.
                if (enumGraphicFilter == SearchGraphicFilter.None)
                {
                    _lstProductGraphics.Add(new ModelOfflineProductGraphic(this, objTypical));

                    return;
                }
                else
                {
                    // Under a filter, a typical is added only when the Typical flag is present.
                    if ((enumGraphicFilter & SearchGraphicFilter.Typical) == SearchGraphicFilter.Typical)
                    {
                        _lstProductGraphics.Add(new ModelOfflineProductGraphic(this, objTypical));
                    }
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Starts the Author thumbnail loading process in the background
        /// </summary>
        private void LoadThumbnailAsync()
        {
            // DoWork runs on a pool thread; RunWorkerCompleted is raised on the synchronization
            // context captured when RunWorkerAsync is called, which is the UI thread when the
            // start comes from a binding read.
            BackgroundWorker objThumbLoader = new BackgroundWorker();
            objThumbLoader.DoWork += new DoWorkEventHandler(objThumbLoader_DoWork);
            objThumbLoader.RunWorkerCompleted += new RunWorkerCompletedEventHandler(objThumbLoader_RunWorkerCompleted);
            // The base address comes from the registry key, with a built-in default when none is
            // found, followed by the author number; this requires Author to be non-null.
            objThumbLoader.RunWorkerAsync(new Uri(string.Format("{0}ContentCommunityPublic/{1}/logo_thumb.gif", ServiceRegistryCommon.GetServerAddress(ServiceRegistryCommon.CONST_S_CLOUD_SERVER_REG_KEY, "http://cloud.catalog.example/"), Author.Number), UriKind.Absolute));
        }

        /// <summary>
        /// Processes the thumbnail download request
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void objThumbLoader_DoWork(object sender, DoWorkEventArgs e)
        {
            // The stream becomes e.Result for the completion handler; an exception thrown here
            // arrives there as e.Error.
            e.Result = ServiceWeb.GetMemoryStreamFromURI(e.Argument as Uri);
        }

        /// <summary>
        /// Load the downloaded thumbnail in to the image control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void objThumbLoader_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Set before the image is built so that the ThumbSource read triggered by the
            // notification returns the cached image and starts no new download.
            _bThumbnailLoaded = true;

            _objThumbSource = new BitmapImage();

            // A failed download is logged and replaced with the default resource image.
            if (e.Error != null)
            {
                ServiceLogger.LogMessage(string.Format("***ERROR loading thumbnail for author {0} ({1}). See details below", Author.Name, Author.Number));
                ServiceLogger.LogError(e.Error);

                _objThumbSource.BeginInit();
                _objThumbSource.UriSource = new Uri("/PELRIMEX.Common.Interface;component/Resources/imgAuthorDefault.png", UriKind.Relative);
                _objThumbSource.EndInit();
            }
            else if (e.Result == null)
            {
                _objThumbSource.BeginInit();
                _objThumbSource.UriSource = new Uri("/PELRIMEX.Common.Interface;component/Resources/imgAuthorDefault.png", UriKind.Relative);
                _objThumbSource.EndInit();
            }
            else
            {
                // The OnLoad cache option makes EndInit read the whole stream, so disposing it at
                // the end of the using block leaves the image intact.
                using (WrappingStream objStream = e.Result as WrappingStream)
                {
                    _objThumbSource.BeginInit();
                    _objThumbSource.CacheOption = BitmapCacheOption.OnLoad;
                    // Rewound because the download may leave the position at the end, which would
                    // decode nothing.
                    objStream.Seek(0, SeekOrigin.Begin);
                    _objThumbSource.StreamSource = objStream;
                    _objThumbSource.EndInit();
                }
            }

            // Tells bindings to read ThumbSource again, which now returns the finished image.
            FirePropertyChanged("ThumbSource");
        }

        #endregion

        #region Public Properties

        public ViewModelLocation Location
        {
            get
            {
                return _objLocation;
            }
        }

        public ViewModelAuthor Author
        {
            get
            {
                // Returns null when the library's parent is not a ViewModelAuthor.
                return _objLibrary.Parent as ViewModelAuthor;
            }
        }

        public ViewModelLibrary Library
        {
            get
            {
                return _objLibrary;
            }
        }

        public String ResultCount
        {
            get
            {
                // Only a count of exactly one uses the singular; 0 gives "0 items found".
                if (_lstProductGraphics.Count == 1)
                {
                    return string.Format("1 item found");
                }
                else
                {
                    return string.Format("{0} items found", _lstProductGraphics.Count);
                }
            }
        }

        public List<ModelOfflineProductGraphic> Graphics
        {
            get
            {
                // Returns the live list, so callers see later additions and can change it.
                return _lstProductGraphics;
            }
        }

        /// <summary>
        /// The thumbnail image of the author
        /// </summary>
        public BitmapImage ThumbSource
        {
            get
            {
                // On the first read the image field is still null, so null is returned until the
                // completion handler fires the change notification.
                if (!_bThumbnailLoaded)
                {
                    LoadThumbnailAsync();
                }

                return _objThumbSource;
            }
        }

        #endregion
    }
}
