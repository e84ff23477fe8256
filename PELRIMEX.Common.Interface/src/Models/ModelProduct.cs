/*
 * Wraps either a product (IPRODUCT) or a library typical as one view model, reaching the manager
 * services through its ModelLocation. Each constructor records the item and its classification,
 * then InitializeAttributes copies the library, part number, description and which graphic formats
 * exist, and starts a background favorite lookup. Graphic wrappers are built lazily on first
 * access and all share one PropertyChanged handler, so a thumbnail change in any of them clears
 * and recomputes the thumbnail cached here. Tags load lazily on first read, merging author product
 * tags with user tags. Static helpers compute the tags common to several items, and conversion
 * methods build an exported PELRIMEXProduct and a thumbnail URL.
 */
namespace PELRIMEX.Common.Interface.Models
{
    using PELRIMEX.Common.Interface.DataSources;
    using PELRIMEX.Common.Interface.Services;
    using PELRIMEX.Core.Entities;
    using PELRIMEX.Core.Services;
    using PELRIMEX.IO.File.Data;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Text;

    public class ModelProduct : AModelAncestor
    {
        /// <summary>
        /// Format string built once when the type initializes, from the address returned by
        /// ServiceRegistryCommon.GetServerAddress; GetThumbnailURL fills {0}, {1} and {2} with the
        /// part number, author number and library number.
        /// </summary>
        private static readonly string CONST_S_URL_THUMBNAIL = ServiceRegistryCommon.GetServerAddress(ServiceRegistryCommon.CONST_S_CLOUD_SERVER_REG_KEY, "http://content.example/") + "ContentCommunity.WCF/Handlers/MetroItem.ashx?serv=pelrenorsite2013&sk=&nb={0}&author={1}&library={2}";

        #region Private members

        private ModelLocation _objLocation;

        /// <summary>
        /// Set only by InitializeAttributes (or Clone); Author and Library read through it, so it
        /// stays null when the instance is neither a product nor a typical.
        /// </summary>
        private ILIBRARY _objLibrary;
        private IPRODUCT_CLASSIFICATION _objModelClassification;

        /// <summary>
        /// Exactly one of _objProduct and _objTypical is expected to be set; IsProduct and
        /// IsTypical test them, and most members branch on those two flags.
        /// </summary>
        private IPRODUCT _objProduct;
        private ModelLibraryTypical _objTypical;

        private string _sPartNumber;
        private string _sDescription;
        /// <summary>
        /// Never null for a product: InitializeAttributes falls back to the product itself when it
        /// has no mirror.
        /// </summary>
        private IPRODUCT _objMirrorProduct;
        private IOPTION_RULE _objOptionRule;

        /// <summary>
        /// Availability flags, fixed in InitializeAttributes from whether the product exposes each
        /// graphic; always false for a typical. The graphic getters consult them before building a
        /// wrapper.
        /// </summary>
        private bool _bHasGraphicRFA;
        private bool _bHasGraphicRVT;
        private bool _bHasGraphicDWG2D;
        private bool _bHasGraphicDWG3D;
        private bool _bHasGraphicSKP2D;
        private bool _bHasGraphicSKP3D;

        /// <summary>
        /// Lazily built wrappers, null until the matching Get... method first runs; each one gets
        /// _evGraphicPropertyChanged attached when it is created.
        /// </summary>
        private ModelProductNoGraphic _objEmptyGraphic;
        private ModelProductGraphicRFA _objGraphicRFA;
        private ModelProductGraphicRVT _objGraphicRVT;
        private ModelProductGraphicDWG _objGraphicDWG2D;
        private ModelProductGraphicDWG _objGraphicDWG3D;
        private ModelProductGraphicDWG2D3D _objGraphicDWG2D3D;
        private ModelProductGraphicSKP _objGraphicSKP2D;
        private ModelProductGraphicSKP _objGraphicSKP3D;
        private ModelProductGraphicSKP2D3D _objGraphicSKP2D3D;
        private ModelProductGraphicTypical _objGraphicTypical;

        /// <summary>
        /// Both stay null until CheckModelTags first runs; the read-only wrapper is a live view
        /// over _lstModelTags, so tags added or removed here show up in anything bound to
        /// ReadOnlyModelTags.
        /// </summary>
        private ObservableCollection<IModelItemTag> _lstModelTags;
        private ReadOnlyObservableCollection<IModelItemTag> _lstReadOnlyModelTags;

        protected bool _bIsFavorite;

        /// <summary>
        /// Kept in a field so the same handler instance is attached to every graphic wrapper and
        /// later detached in the finalizer.
        /// </summary>
        private PropertyChangedEventHandler _evGraphicPropertyChanged;

        /// <summary>
        /// Cached thumbnail bytes; null or empty means not yet resolved, which makes CheckThumbnail
        /// search the graphics again.
        /// </summary>
        private byte[] _arrThumbnail;
        private List<string> _lstImages;

        #endregion

        #region Constructor

        /// <summary>
        /// Takes the location from the product's own library, wrapping it in a new ModelLocation;
        /// the classification is the product's first one, or null when it has none.
        /// </summary>
        public ModelProduct(IPRODUCT objProduct)
        {
            _objLocation = new ModelLocation(objProduct.Library.Location);
            _objProduct = objProduct;
            _objModelClassification = objProduct.Classifications.Count > 0 ? objProduct.Classifications[0] : null;
            _objTypical = null;
            _lstImages = new List<string>();

            InitializeAttributes();
        }

        public ModelProduct(ModelLocation objLocation, IPRODUCT objProduct)
        {
            _objLocation = objLocation;
            _objProduct = objProduct;
            _objModelClassification = objProduct.Classifications.Count > 0 ? objProduct.Classifications[0] : null;
            _objTypical = null;
            _lstImages = new List<string>();

            InitializeAttributes();
        }

        public ModelProduct(ModelLocation objLocation, IPRODUCT_CLASSIFICATION objProductClassification, IPRODUCT objProduct)
        {
            _objLocation = objLocation;
            _objProduct = objProduct;
            _objModelClassification = objProductClassification;
            _objTypical = null;
            _lstImages = new List<string>();

            InitializeAttributes();
        }

        /// <summary>
        /// The typical is kept only if it is a ModelLibraryTypical; otherwise the cast yields null,
        /// the instance is neither product nor typical, and InitializeAttributes sets no library,
        /// part number or flags.
        /// </summary>
        public ModelProduct(ModelLocation objLocation, IPRODUCT_CLASSIFICATION objProductClassification, ILIBRARY_TYPICAL objTypical)
        {
            _objLocation = objLocation;
            _objProduct = null;
            _objModelClassification = objProductClassification;
            _objTypical = objTypical as ModelLibraryTypical;
            _lstImages = new List<string>();

            InitializeAttributes();
        }

        #endregion

        /// <summary>
        /// Detaches the shared handler from every wrapper created so far; each wrapper was built
        /// with a reference to this instance.
        /// </summary>
        ~ModelProduct()
        {
            try
            {
                if (this._objEmptyGraphic != null)
                {
                    this._objEmptyGraphic.PropertyChanged -= this._evGraphicPropertyChanged;
                }
                if (this._objGraphicRFA != null)
                {
                    this._objGraphicRFA.PropertyChanged -= this._evGraphicPropertyChanged;
                }
                if (this._objGraphicRVT != null)
                {
                    this._objGraphicRVT.PropertyChanged -= this._evGraphicPropertyChanged;
                }
                if (this._objGraphicDWG2D != null)
                {
                    this._objGraphicDWG2D.PropertyChanged -= this._evGraphicPropertyChanged;
                }
                if (this._objGraphicDWG3D != null)
                {
                    this._objGraphicDWG3D.PropertyChanged -= this._evGraphicPropertyChanged;
                }
                if (this._objGraphicDWG2D3D != null)
                {
                    this._objGraphicDWG2D3D.PropertyChanged -= this._evGraphicPropertyChanged;
                }
                if (this._objGraphicSKP2D != null)
                {
                    this._objGraphicSKP2D.PropertyChanged -= this._evGraphicPropertyChanged;
                }
                if (this._objGraphicSKP3D != null)
                {
                    this._objGraphicSKP3D.PropertyChanged -= this._evGraphicPropertyChanged;
                }
                if (this._objGraphicSKP2D3D != null)
                {
                    this._objGraphicSKP2D3D.PropertyChanged -= this._evGraphicPropertyChanged;
                }
                if (this._objGraphicTypical != null)
                {
                    this._objGraphicTypical.PropertyChanged -= this._evGraphicPropertyChanged;
                }
            }
            catch
            {
            }
        }

        #region Properties

        public ModelLocation Location
        {
            get { return _objLocation; }
        }

        /// <summary>
        /// Reads through _objLibrary, so it throws a NullReferenceException when no library was
        /// set.
        /// </summary>
        public IAUTHOR Author
        {
            get { return _objLibrary.Author; }
        }

        public ILIBRARY Library
        {
            get { return _objLibrary; }
        }

        public bool IsProduct
        {
            get { return _objProduct != null; }
        }

        public bool IsTypical
        {
            get { return (_objTypical != null); }
        }

        public IPRODUCT Product
        {
            get { return _objProduct; }
        }

        public ModelLibraryTypical Typical
        {
            get { return _objTypical; }
        }

        public IPRODUCT_CLASSIFICATION ModelClassification
        {
            get { return _objModelClassification; }
        }

        /// <summary>
        /// Walks from the item's classification up through Parent, so the leaf comes first: a
        /// classification "Chairs" whose parent is "Seating" gives "Chairs Seating". Returns an
        /// empty string when there is no classification.
        /// </summary>
        public string FlattenedClassificationFormatted
        {
            get
            {
                StringBuilder sbFlattenedClassification = new StringBuilder();

                for (IPRODUCT_CLASSIFICATION objCurrentClassification = _objModelClassification; objCurrentClassification != null; objCurrentClassification = objCurrentClassification.Parent)
                {
                    sbFlattenedClassification.Append(objCurrentClassification.Name + " ");
                }

                return sbFlattenedClassification.ToString().TrimEnd();
            }
        }

        /// <summary>
        /// Reading this forces the first tag load, and it lists author tags before user tags, in
        /// the order LoadTags adds them.
        /// </summary>
        public string FlattenedTagsFormatted
        {
            get
            {
                CheckModelTags();

                StringBuilder sbFlattenedTagsFormatted = new StringBuilder();
                foreach (IModelItemTag objModelTag in _lstModelTags)
                {
                    sbFlattenedTagsFormatted.Append(objModelTag.Name + " ");
                }

                return sbFlattenedTagsFormatted.ToString().TrimEnd();
            }
        }

        public string PartNumber
        {
            get { return _sPartNumber; }
        }

        public string Description
        {
            get { return _sDescription; }
        }

        public IPRODUCT MirrorProduct
        {
            get { return _objMirrorProduct; }
        }

        public IOPTION_RULE Rule
        {
            get { return _objOptionRule; }
        }

        public ModelProductNoGraphic EmptyGraphic
        {
            get { return GetEmptyGraphic(); }
        }

        public bool HasGraphicRFA
        {
            get { return _bHasGraphicRFA; }
        }
        public ModelProductGraphicRFA GraphicRFA
        {
            get { return GetGraphicRFA(); }
        }

        public bool HasGraphicRVT
        {
            get { return _bHasGraphicRVT; }
        }
        public ModelProductGraphicRVT GraphicRVT
        {
            get { return GetGraphicRVT(); }
        }

        public bool HasGraphicDWG2D
        {
            get { return _bHasGraphicDWG2D; }
        }
        public ModelProductGraphicDWG GraphicDWG2D
        {
            get { return GetGraphicDWG2D(); }
        }

        public bool HasGraphicDWG3D
        {
            get { return _bHasGraphicDWG3D; }
        }
        public ModelProductGraphicDWG GraphicDWG3D
        {
            get { return GetGraphicDWG3D(); }
        }

        public ModelProductGraphicDWG2D3D GraphicDWG2D3D
        {
            get { return GetGraphicDWG2D3D(); }
        }

        public bool HasGraphicSKP2D
        {
            get { return _bHasGraphicSKP2D; }
        }
        public ModelProductGraphicSKP GraphicSKP2D
        {
            get { return GetGraphicSKP2D(); }
        }

        public bool HasGraphicSKP3D
        {
            get { return _bHasGraphicSKP3D; }
        }
        public ModelProductGraphicSKP GraphicSKP3D
        {
            get { return GetGraphicSKP3D(); }
        }

        public ModelProductGraphicSKP2D3D GraphicSKP2D3D
        {
            get { return GetGraphicSKP2D3D(); }
        }

        public ModelProductGraphicTypical GraphicTypical
        {
            get { return GetGraphicTypical(); }
        }

        /// <summary>
        /// Before the background lookup from the constructor finishes, the getter returns the
        /// field's current value, which starts as false for a new instance; the setter does nothing
        /// when the value is unchanged.
        /// </summary>
        public bool IsFavorite
        {
            get { return _bIsFavorite; }
            set
            {
                if (_bIsFavorite == value)
                {
                    return;
                }
                SetIsFavorite(value);
            }
        }

        /// <summary>
        /// The item handed to the tag and favorite services; a typical wins if both were somehow
        /// set, and null comes back (as Product) when neither is.
        /// </summary>
        public ILIBRARY_ITEM LibraryItem
        {
            get
            {
                if (IsTypical)
                {
                    return Typical;
                }
                else
                {
                    return Product;
                }

            }
        }

        #region Tag

        public ReadOnlyObservableCollection<IModelItemTag> ReadOnlyModelTags
        {
            get
            {
                CheckModelTags();
                return _lstReadOnlyModelTags;
            }
        }

        /// <summary>
        /// The duplicate check ignores case and covers author tags as well as user tags, so a name
        /// already present under either kind is not saved again. Reading ReadOnlyModelTags first
        /// makes sure the list is loaded before the new tag is appended.
        /// </summary>
        public void AddNewTag(string sNewTag)
        {
            IModelItemTag objTag = this.ReadOnlyModelTags.FirstOrDefault(objItem => objItem.Name.Equals(sNewTag, StringComparison.InvariantCultureIgnoreCase));
            if (objTag == null)
            {
                Location.Manager.UserTagsServices.ApplyUserTag(GetLibraryItem(this), sNewTag);
                objTag = new ModelUserTag(sNewTag);

                _lstModelTags.Add(objTag);
            }
        }

        /// <summary>
        /// Only names stored as user tags for this item can be removed: the service's list is
        /// checked with List.Contains, which compares case-sensitively, while the local entry is
        /// then found ignoring case.
        /// </summary>
        public void RemoveTag(string sTag)
        {
            List<string> lstTags;
            IModelItemTag objItem;

            lstTags = new List<string>();

            Location.Manager.UserTagsServices.LoadUserTags(lstTags, GetLibraryItem(this));
            if (lstTags.Contains(sTag))
            {
                Location.Manager.UserTagsServices.RemoveUserTag(GetLibraryItem(this), sTag);
                objItem = this.ReadOnlyModelTags.FirstOrDefault(objItem1 => objItem1.Name.Equals(sTag, StringComparison.InvariantCultureIgnoreCase));
                if (objItem != null)
                {
                    _lstModelTags.Remove(objItem);
                }
            }
        }

        /// <summary>
        /// Idempotent lazy initializer; once the wrapper exists later calls return at once, so tags
        /// are read from the services only once per instance.
        /// </summary>
        private void CheckModelTags()
        {
            if (_lstReadOnlyModelTags != null)
            {
                return;
            }

            _lstModelTags = new ObservableCollection<IModelItemTag>();
            _lstReadOnlyModelTags = new ReadOnlyObservableCollection<IModelItemTag>(_lstModelTags);

            LoadTags(this, _lstModelTags);
        }

        /// <summary>
        /// Fills lstModelTags for one item: a product's author tags first, then its user tags whose
        /// names don't match an author tag ignoring case. A typical gets only user tags. Errors are
        /// logged and swallowed, so the list may be left partly filled.
        /// </summary>
        public static void LoadTags(ModelProduct objProduct, IList<IModelItemTag> lstModelTags)
        {
            try
            {
                if (objProduct == null)
                {
                    return;
                }

                ILIBRARY_ITEM objLibraryItem = null;
                if (objProduct.IsTypical)
                {
                    objLibraryItem = objProduct.Typical;
                }
                else if (objProduct.IsProduct)
                {
                    objLibraryItem = objProduct.Product;
                }
                else
                {
                    return;
                }

                List<IPRODUCT_TAG> lstProductTags = new List<IPRODUCT_TAG>();

                if (objProduct.IsProduct)
                {
                    objProduct.Location.Manager.ProductServices.LoadProductTags(lstProductTags, objLibraryItem as IPRODUCT);
                    lstProductTags.ForEach(objItem => lstModelTags.Add(new ModelAuthorTag(objItem.Name)));
                }

                List<string> lstTags = new List<string>();

                objProduct.Location.Manager.UserTagsServices.LoadUserTags(lstTags, objLibraryItem);
                foreach (string sTag in lstTags)
                {
                    // A user tag that repeats an author tag name, e.g. "Oak" against "oak", is
                    // skipped so the name appears once.
                    if (lstProductTags.FirstOrDefault(objTag => objTag.Name.Equals(sTag, StringComparison.InvariantCultureIgnoreCase)) == null)
                    {
                        lstModelTags.Add(new ModelUserTag(sTag));
                    }
                }
            }
            catch (Exception objException)
            {
                ServiceLogger.LogMessage(string.Format("*** ERROR trying to load tags for the product {0}. See details below", objProduct.PartNumber));
                ServiceLogger.LogError(objException);
            }
        }

        /// <summary>
        /// Adds to lstModelTags only the tag names shared by every item in lstModelProducts. With
        /// at least one product, the first product's author and user tags are the candidates,
        /// filtered against each typical's user tags and each other product's author and user tags.
        /// With no products, the user tag service computes the common set over all the items.
        /// Nothing is added for an empty list.
        /// </summary>
        public static void LoadCommonTags(IList<ModelProduct> lstModelProducts, IList<IModelItemTag> lstModelTags)
        {
            if (lstModelProducts.Count == 0)
            {
                return;
            }

            List<IPRODUCT> lstProducts = new List<IPRODUCT>();
            List<ILIBRARY_TYPICAL> lstTypicals = new List<ILIBRARY_TYPICAL>();
            List<ILIBRARY_ITEM> lstLibraryItems = new List<ILIBRARY_ITEM>();

            foreach (ModelProduct objProduct in lstModelProducts)
            {
                if (objProduct.IsTypical)
                {
                    lstTypicals.Add(objProduct.Typical);
                    lstLibraryItems.Add(objProduct.Typical);
                }
                else if (objProduct.IsProduct)
                {
                    lstProducts.Add(objProduct.Product);
                    lstLibraryItems.Add(objProduct.Product);
                }
            }

            // All items are assumed to share the first item's manager, so its services are used
            // for the whole list.
            ProductServices objProductServices = lstModelProducts[0].Location.Manager.ProductServices;
            UserTagsServices objUserTagsServices = lstModelProducts[0].Location.Manager.UserTagsServices;
            List<string> lstSelectedTags = new List<string>();

            List<string> lstLoadedTags = new List<string>();
            List<IPRODUCT_TAG> lstProductTags = new List<IPRODUCT_TAG>();
            List<IPRODUCT_TAG> lstInverseProductTags = new List<IPRODUCT_TAG>();

            if (lstProducts.Count > 0)
            {
                objProductServices.LoadProductTags(lstProductTags, lstProducts[0]);
                foreach (IPRODUCT_TAG objProductTag in lstProductTags)
                {
                    lstSelectedTags.Add(objProductTag.Name);
                }

                objUserTagsServices.LoadUserTags(lstSelectedTags, lstProducts[0]);

                if (lstTypicals.Count > 0)
                {
                    // On a mismatch the candidate is removed, i is stepped back and the inner loop
                    // stops, so the next candidate slides into the same index. With [A, B, C] and
                    // a typical lacking B: at i = 1 B is removed, giving [A, C], i becomes 0, then
                    // ++i checks C at index 1.
                    for (int i = 0; i < lstSelectedTags.Count; ++i)
                    {
                        foreach (ILIBRARY_TYPICAL objTypical in lstTypicals)
                        {
                            // A typical is checked only against its user tags, reloaded from the
                            // service for every candidate.
                            lstLoadedTags = new List<string>();
                            objUserTagsServices.LoadUserTags(lstLoadedTags, objTypical);
                            if (!lstLoadedTags.Contains(lstSelectedTags[i]))
                            {
                                lstSelectedTags.Remove(lstSelectedTags[i]);
                                i--;
                                break;
                            }
                        }
                    }
                }

                if (lstSelectedTags.Count > 0 && lstProducts.Count > 1)
                {
                    for (int i = 0; i < lstSelectedTags.Count; ++i)
                    {
                        // Starts at 1 because the first product supplied the candidates; each
                        // other product contributes both its author tags and its user tags to the
                        // comparison set.
                        for (int j = 1; j < lstProducts.Count; ++j)
                        {
                            lstLoadedTags = new List<string>();
                            lstInverseProductTags = new List<IPRODUCT_TAG>();
                            objProductServices.LoadProductTags(lstInverseProductTags, lstProducts[j]);
                            foreach (IPRODUCT_TAG objProductTag in lstInverseProductTags)
                            {
                                lstLoadedTags.Add(objProductTag.Name);
                            }
                            objUserTagsServices.LoadUserTags(lstLoadedTags, lstProducts[j]);
                            if (!lstLoadedTags.Contains(lstSelectedTags[i]))
                            {
                                lstSelectedTags.Remove(lstSelectedTags[i]);
                                i--;
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                // Only reached when the list holds no products, so lstLibraryItems contains only
                // typicals here.
                objUserTagsServices.LoadCommonUserTags(lstSelectedTags, lstLibraryItems);
            }

            foreach (string sTag in lstSelectedTags)
            {
                lstModelTags.Add(new ModelUserTag(sTag));
            }
        }

        /// <summary>
        /// Same choice as the LibraryItem property, returning null when the instance is neither a
        /// product nor a typical.
        /// </summary>
        private static ILIBRARY_ITEM GetLibraryItem(ModelProduct objProduct)
        {
            if (objProduct.IsTypical)
            {
                return objProduct.Typical;
            }
            else if (objProduct.IsProduct)
            {
                return objProduct.Product;
            }
            else
            {
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Returns only the cached bytes without resolving them; HasThumbnail, RefreshThumbnail for
        /// a typical, UpdateThumbnail and a graphic's Thumbnail change are what fill the cache.
        /// </summary>
        public byte[] Thumbnail
        {
            get { return _arrThumbnail; }
        }

        /// <summary>
        /// Resolves the cache first through CheckThumbnail, so reading this can create graphic
        /// wrappers as a side effect.
        /// </summary>
        public bool HasThumbnail
        {
            get
            {
                CheckThumbnail();

                return (_arrThumbnail != null && _arrThumbnail.Length > 0);
            }
        }

        /// <summary>
        /// Picks the file name by priority RFA, RVT, DWG, SKP; for DWG and SKP the 3D file is
        /// preferred over the 2D one. For a typical, or a product with none of these graphics, the
        /// name passed on stays empty.
        /// </summary>
        public string ThumbnailPath
        {
            get
            {
                string sData = string.Empty;

                if (HasGraphicRFA)
                {
                    sData = GraphicRFA.FilenameDisplay;
                }
                else if (HasGraphicRVT)
                {
                    sData = GraphicRVT.FilenameDisplay;
                }
                else if (HasGraphicDWG3D || HasGraphicDWG2D)
                {
                    if (GraphicDWG2D3D.Has3D)
                    {
                        sData = GraphicDWG2D3D.Graphic3D.Filename;
                    }
                    else
                    {
                        sData = GraphicDWG2D3D.Graphic2D.Filename;
                    }
                }
                else if (HasGraphicSKP3D || HasGraphicSKP2D)
                {
                    if (GraphicSKP2D3D.Has3D)
                    {
                        sData = GraphicSKP2D3D.Graphic3D.Filename;
                    }
                    else
                    {
                        sData = GraphicSKP2D3D.Graphic2D.Filename;
                    }
                }

                return ProductServices.GetGraphicThumbFullPath(sData, this.Author.Number, this.Library.Number);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Builds the copy through the single-product constructor, which runs InitializeAttributes
        /// for objProduct, then overwrites the fields with this instance's values. Part number,
        /// description, flags and thumbnail therefore come from the source, not from objProduct.
        /// </summary>
        public ModelProduct Clone(IPRODUCT objProduct)
        {
            ModelProduct objModelProduct = new ModelProduct(objProduct);

            objModelProduct._objLocation = _objLocation;

            objModelProduct._objLibrary = _objLibrary;
            objModelProduct._objModelClassification = _objModelClassification;

            objModelProduct._objProduct = objProduct;
            objModelProduct._objTypical = _objTypical;

            objModelProduct._sPartNumber = _sPartNumber;
            objModelProduct._sDescription = _sDescription;
            objModelProduct._objMirrorProduct = _objMirrorProduct;
            objModelProduct._objOptionRule = _objOptionRule;

            objModelProduct._bHasGraphicRFA = _bHasGraphicRFA;
            objModelProduct._bHasGraphicRVT = _bHasGraphicRVT;
            objModelProduct._bHasGraphicDWG2D = _bHasGraphicDWG2D;
            objModelProduct._bHasGraphicDWG3D = _bHasGraphicDWG3D;
            objModelProduct._bHasGraphicSKP2D = _bHasGraphicSKP2D;
            objModelProduct._bHasGraphicSKP3D = _bHasGraphicSKP3D;

            // Wrappers hold a reference to their owning model, so the clone gets none and builds
            // its own on demand.
            objModelProduct._objEmptyGraphic = null;
            objModelProduct._objGraphicRFA = null;
            objModelProduct._objGraphicRVT = null;
            objModelProduct._objGraphicDWG2D = null;
            objModelProduct._objGraphicDWG3D = null;
            objModelProduct._objGraphicDWG2D3D = null;
            objModelProduct._objGraphicSKP2D = null;
            objModelProduct._objGraphicSKP3D = null;
            objModelProduct._objGraphicSKP2D3D = null;
            objModelProduct._objGraphicTypical = null;

            // Tags are copied only if this instance already loaded them; the clone then holds the
            // tags loaded for objProduct followed by every tag of this instance.
            if (_lstModelTags != null)
            {
                objModelProduct.CheckModelTags();

                foreach (IModelItemTag objItem in _lstModelTags)
                {
                    objModelProduct._lstModelTags.Add(objItem);
                }
            }

            objModelProduct._bIsFavorite = _bIsFavorite;
            objModelProduct._arrThumbnail = _arrThumbnail;

            return objModelProduct;
        }
        /// <summary>
        /// Compares each available graphic's display file name ignoring case, in the order RFA,
        /// RVT, DWG 2D, DWG 3D, SKP 2D, SKP 3D, and returns the first match. A typical returns its
        /// single graphic whatever name is passed.
        /// </summary>
        public AModelProductGraphic GetGraphicByFilename(string sFilename)
        {
            if (IsProduct)
            {
                if (HasGraphicRFA && GraphicRFA.FilenameDisplay.Equals(sFilename, StringComparison.InvariantCultureIgnoreCase))
                {
                    return GraphicRFA;
                }
                else if (HasGraphicRVT && GraphicRVT.FilenameDisplay.Equals(sFilename, StringComparison.InvariantCultureIgnoreCase))
                {
                    return GraphicRVT;
                }
                else if (HasGraphicDWG2D && GraphicDWG2D.FilenameDisplay.Equals(sFilename, StringComparison.InvariantCultureIgnoreCase))
                {
                    return GraphicDWG2D;
                }
                else if (HasGraphicDWG3D && GraphicDWG3D.FilenameDisplay.Equals(sFilename, StringComparison.InvariantCultureIgnoreCase))
                {
                    return GraphicDWG3D;
                }
                else if (HasGraphicSKP2D && GraphicSKP2D.FilenameDisplay.Equals(sFilename, StringComparison.InvariantCultureIgnoreCase))
                {
                    return GraphicSKP2D;
                }
                else if (HasGraphicSKP3D && GraphicSKP3D.FilenameDisplay.Equals(sFilename, StringComparison.InvariantCultureIgnoreCase))
                {
                    return GraphicSKP3D;
                }
                else
                {
                    return null;
                }
            }
            else if (IsTypical)
            {
                return GraphicTypical;
            }
            else
            {
                return null;
            }
        }

        public ModelProductGraphicDWG2D3D GetDWG2D3DGraphic()
        {
            return GraphicDWG2D3D;
        }

        /// <summary>
        /// Called last by every constructor, after the product or typical field is set, since
        /// IsProduct and IsTypical decide which source the attributes come from.
        /// </summary>
        private void InitializeAttributes()
        {
            _evGraphicPropertyChanged = new PropertyChangedEventHandler(objProductGraphic_PropertyChanged);

            if (IsProduct)
            {
                _objLibrary = _objProduct.Library;

                _sPartNumber = _objProduct.PartNumber;
                _sDescription = _objProduct.Description;
                // Falls back to the product itself so MirrorProduct is never null for a product.
                _objMirrorProduct = (_objProduct.MirrorProduct == null ? _objProduct : _objProduct.MirrorProduct);
                _objOptionRule = _objProduct.Rule;

                _bHasGraphicRFA = _objProduct.RFA != null;
                _bHasGraphicRVT = (_objProduct).RVT != null;
                _bHasGraphicDWG2D = (_objProduct).DWG2D != null;
                _bHasGraphicDWG3D = (_objProduct).DWG3D != null;
                _bHasGraphicSKP2D = (_objProduct).SKP2D != null;
                _bHasGraphicSKP3D = (_objProduct).SKP3D != null;
            }
            else if (IsTypical)
            {
                _objLibrary = _objTypical.Library;
                // A typical has no part number, so its Name is used in that role, and thus in the
                // thumbnail URL and the export.
                _sPartNumber = _objTypical.Name;
                _sDescription = _objTypical.Description;

                _objMirrorProduct = null;
                _objOptionRule = null;

                _bHasGraphicRFA = false;
                _bHasGraphicRVT = false;
                _bHasGraphicDWG2D = false;
                _bHasGraphicDWG3D = false;
                _bHasGraphicSKP2D = false;
                _bHasGraphicSKP3D = false;
            }

            _objEmptyGraphic = null;
            _objGraphicRVT = null;
            _objGraphicRFA = null;
            _objGraphicDWG2D = null;
            _objGraphicDWG3D = null;
            _objGraphicDWG2D3D = null;
            _objGraphicSKP2D = null;
            _objGraphicSKP3D = null;
            _objGraphicSKP2D3D = null;
            _objGraphicTypical = null;

            // Runs for every construction, including the one inside Clone; it returns at once for
            // typicals.
            LoadIsFavoriteAsync();
        }

        #region Thumbnail

        /// <summary>
        /// Starts an asynchronous reload on the first graphic present, in the order RFA, SKP, DWG,
        /// RVT, which differs from the order used by CheckThumbnail. A typical's thumbnail is read
        /// synchronously into the cache instead.
        /// </summary>
        public void RefreshThumbnail()
        {
            if (IsProduct)
            {
                if (HasGraphicRFA)
                {
                    GraphicRFA.LoadThumbnailAsync();
                    return;
                }

                if (HasGraphicSKP3D || HasGraphicSKP2D)
                {
                    GraphicSKP2D3D.LoadThumbnailAsync();
                    return;
                }

                if (HasGraphicDWG3D || HasGraphicDWG2D)
                {
                    GraphicDWG2D3D.LoadThumbnailAsync();
                    return;
                }

                if (HasGraphicRVT)
                {
                    GraphicRVT.LoadThumbnailAsync();
                    return;
                }
            }
            else if (IsTypical)
            {
                _arrThumbnail = Typical.Thumbnail.AsArray();
            }
        }
        /// <summary>
        /// Fills the cache from the first graphic that already has a thumbnail, in the order RFA,
        /// RVT, DWG, SKP; if none has one the cache stays empty and is searched again on the next
        /// call.
        /// </summary>
        private void CheckThumbnail()
        {
            if (_arrThumbnail != null && _arrThumbnail.Length > 0)
            {
                return;
            }

            if (IsProduct)
            {
                if (HasGraphicRFA && GraphicRFA.HasThumbnail)
                {
                    _arrThumbnail = GraphicRFA.Thumbnail;
                    return;
                }

                if (HasGraphicRVT && GraphicRVT.HasThumbnail)
                {
                    _arrThumbnail = GraphicRVT.Thumbnail;
                    return;
                }

                if (HasGraphicDWG3D || HasGraphicDWG2D)
                {
                    if (GraphicDWG2D3D.HasThumbnail)
                    {
                        _arrThumbnail = GraphicDWG2D3D.Thumbnail;
                        return;
                    }
                }

                if (HasGraphicSKP3D || HasGraphicSKP2D)
                {
                    if (GraphicSKP2D3D.HasThumbnail)
                    {
                        _arrThumbnail = GraphicSKP2D3D.Thumbnail;
                        return;
                    }
                }
            }
            else if (IsTypical)
            {
                _arrThumbnail = this.Typical.Thumbnail.AsArray();
            }
        }

        /// <summary>
        /// Sets the cache, notifies bindings, then pushes the bytes to the cache service and the
        /// graphic wrapper.
        /// </summary>
        public void UpdateThumbnail (Byte[] arrThumbnail)
        {
            _arrThumbnail = arrThumbnail;

            FirePropertyChanged("HasThumbnail");
            FirePropertyChanged("Thumbnail");

            UpdateGraphicThumbnail();
        }

        /// <summary>
        /// Only products have graphics and a cache entry. The bytes go to the first graphic in RFA,
        /// RVT, DWG, SKP order that already has a thumbnail, so a graphic without one is left
        /// unchanged.
        /// </summary>
        private void UpdateGraphicThumbnail()
        {
            if (!IsProduct)
            {
                return;
            }

            ServiceCache.UpdateDefaultThumbnail(Product, _arrThumbnail);

            if (HasGraphicRFA && GraphicRFA.HasThumbnail)
            {
                GraphicRFA.UpdateThumbnail(_arrThumbnail);
                return;
            }

            if (HasGraphicRVT && GraphicRVT.HasThumbnail)
            {
                GraphicRVT.UpdateThumbnail(_arrThumbnail);
                return;
            }

            if (HasGraphicDWG3D || HasGraphicDWG2D)
            {
                if (GraphicDWG2D3D.HasThumbnail)
                {
                    GraphicDWG2D3D.UpdateThumbnail(_arrThumbnail);
                    return;
                }
            }

            if (HasGraphicSKP3D || HasGraphicSKP2D)
            {
                if (GraphicSKP2D3D.HasThumbnail)
                {
                    GraphicSKP2D3D.UpdateThumbnail(_arrThumbnail);
                    return;
                }
            }
        }
        #endregion

        #region Favorite
        /// <summary>
        /// The favorite lookup runs on a BackgroundWorker so construction does not wait on
        /// ServiceFavorite; the result lands in _bIsFavorite and is announced from the completion
        /// handler.
        /// </summary>
        private void LoadIsFavoriteAsync()
        {
            if (!IsProduct)
            {
                return;
            }

            BackgroundWorker objWorker = new BackgroundWorker();

            objWorker.DoWork += new DoWorkEventHandler(objWorker_DoWork);
            objWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(objWorker_RunWorkerCompleted);

            objWorker.RunWorkerAsync();
        }

        private void objWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a worker thread and writes the field directly, bypassing SetIsFavorite so
            // nothing is sent back to the favorites store.
            _bIsFavorite = ServiceFavorite.IsLinkedToAnyFavorite(Product);
        }

        private void objWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            BackgroundWorker objWorker = (BackgroundWorker)sender;
            if (objWorker != null)
            {
                // Detaches both handlers so the finished worker keeps no reference to this model.
                objWorker.DoWork -= new DoWorkEventHandler(objWorker_DoWork);
                objWorker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(objWorker_RunWorkerCompleted);
            }

            FirePropertyChanged("IsFavorite");
        }

        /// <summary>
        /// Saves the change through MetroDataManager before updating the field and notifying; for a
        /// typical nothing is saved or changed.
        /// </summary>
        private void SetIsFavorite(bool bValue)
        {
            if (!IsProduct)
            {
                return;
            }

            MetroDataManager.Current.ToogleFavorite(MetroDataManager.Current.CreateItem(this), bValue);

            _bIsFavorite = bValue;
            FirePropertyChanged("IsFavorite");
        }

        #endregion
        #region Graphics

        /// <summary>
        /// Delegates to the library services for the product passed in, which need not be this
        /// model's own product.
        /// </summary>
        public void LoadProductExtendedProperties(IPRODUCT objProduct)
        {
            _objLocation.Manager.LibraryServices.LoadProductExtendedProperties(objProduct);
        }

        /// <summary>
        /// Reacts to any wrapper reporting a new thumbnail: the cache is cleared and refilled from
        /// the graphics, and all three thumbnail properties are announced.
        /// </summary>
        private void objProductGraphic_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("Thumbnail", StringComparison.InvariantCultureIgnoreCase))
            {
                _arrThumbnail = null;
                CheckThumbnail();

                FirePropertyChanged("HasThumbnail");
                FirePropertyChanged("Thumbnail");
                FirePropertyChanged("ThumbnailPath");
            }
        }

        /// <summary>
        /// Built for products and typicals alike, unlike the other graphic getters.
        /// </summary>
        private ModelProductNoGraphic GetEmptyGraphic()
        {
            if (_objEmptyGraphic == null)
            {
                _objEmptyGraphic = new ModelProductNoGraphic(this);
                _objEmptyGraphic.PropertyChanged += _evGraphicPropertyChanged;
            }

            return _objEmptyGraphic;
        }

        private ModelProductGraphicRFA GetGraphicRFA()
        {
            if (!IsProduct || !HasGraphicRFA)
            {
                return null;
            }

            if (_objGraphicRFA == null)
            {
                _objGraphicRFA = new ModelProductGraphicRFA(this, _objProduct.RFA);
                _objGraphicRFA.PropertyChanged += _evGraphicPropertyChanged;
            }

            return _objGraphicRFA;
        }

        private ModelProductGraphicRVT GetGraphicRVT()
        {
            if (!IsProduct || !HasGraphicRVT)
            {
                return null;
            }

            if (_objGraphicRVT == null)
            {
                _objGraphicRVT = new ModelProductGraphicRVT(this, _objProduct.RVT);
                _objGraphicRVT.PropertyChanged += _evGraphicPropertyChanged;
            }

            return _objGraphicRVT;
        }

        private ModelProductGraphicDWG GetGraphicDWG2D()
        {
            if (!IsProduct || !HasGraphicDWG2D)
            {
                return null;
            }

            if (_objGraphicDWG2D == null)
            {
                _objGraphicDWG2D = new ModelProductGraphicDWG(this, _objProduct.DWG2D);
                _objGraphicDWG2D.PropertyChanged += _evGraphicPropertyChanged;
            }

            return _objGraphicDWG2D;
        }

        private ModelProductGraphicDWG GetGraphicDWG3D()
        {
            if (!IsProduct || !HasGraphicDWG3D)
            {
                return null;
            }

            if (_objGraphicDWG3D == null)
            {
                _objGraphicDWG3D = new ModelProductGraphicDWG(this, _objProduct.DWG3D);
                _objGraphicDWG3D.PropertyChanged += _evGraphicPropertyChanged;
            }

            return _objGraphicDWG3D;
        }

        /// <summary>
        /// Built whenever the item is a product, even with neither DWG graphic; callers such as
        /// ThumbnailPath and CheckThumbnail check the DWG flags first.
        /// </summary>
        private ModelProductGraphicDWG2D3D GetGraphicDWG2D3D()
        {
            if (!IsProduct)
            {
                return null;
            }

            if (_objGraphicDWG2D3D == null)
            {
                _objGraphicDWG2D3D = new ModelProductGraphicDWG2D3D(this, _objProduct.DWG2D, _objProduct.DWG3D);
                _objGraphicDWG2D3D.PropertyChanged += _evGraphicPropertyChanged;
            }

            return _objGraphicDWG2D3D;
        }

        private ModelProductGraphicSKP GetGraphicSKP2D()
        {
            if (!IsProduct || !HasGraphicSKP2D)
            {
                return null;
            }

            if (_objGraphicSKP2D == null)
            {
                _objGraphicSKP2D = new ModelProductGraphicSKP(this, _objProduct.SKP2D);
                _objGraphicSKP2D.PropertyChanged += _evGraphicPropertyChanged;
            }

            return _objGraphicSKP2D;
        }

        private ModelProductGraphicSKP GetGraphicSKP3D()
        {
            if (!IsProduct || !HasGraphicSKP3D)
            {
                return null;
            }

            if (_objGraphicSKP3D == null)
            {
                _objGraphicSKP3D = new ModelProductGraphicSKP(this, _objProduct.SKP3D);
                _objGraphicSKP3D.PropertyChanged += _evGraphicPropertyChanged;
            }

            return _objGraphicSKP3D;
        }

        /// <summary>
        /// Like the DWG pair, built for any product regardless of the SKP flags.
        /// </summary>
        private ModelProductGraphicSKP2D3D GetGraphicSKP2D3D()
        {
            if (!IsProduct)
            {
                return null;
            }

            if (_objGraphicSKP2D3D == null)
            {
                _objGraphicSKP2D3D = new ModelProductGraphicSKP2D3D(this, _objProduct.SKP2D, this._objProduct.SKP3D);
                _objGraphicSKP2D3D.PropertyChanged += _evGraphicPropertyChanged;
            }

            return _objGraphicSKP2D3D;
        }

        /* Typical */

        private ModelProductGraphicTypical GetGraphicTypical()
        {
            if (!IsTypical)
            {
                return null;
            }

            if (_objGraphicTypical == null)
            {
                _objGraphicTypical = new ModelProductGraphicTypical(this, this._objTypical);
                _objGraphicTypical.PropertyChanged += _evGraphicPropertyChanged;
            }

            return _objGraphicTypical;
        }
        #endregion

        #region Transform

        /// <summary>
        /// Expects a product, since it reads Product.CategoryType and the extended properties.
        /// Every call gets a new GUID, so two exports of the same item carry different identifiers.
        /// </summary>
        public PELRIMEXProduct ToPELRIMEXProduct()
        {
            PELRIMEXProduct objPELRIMEXProduct = new PELRIMEXProduct(PartNumber, Guid.NewGuid().ToString(), Library.Number, Author.Number);
            objPELRIMEXProduct.Author.Name = Author.Name;
            objPELRIMEXProduct.Library.Name = Library.Name;
            objPELRIMEXProduct.Description = Description;
            objPELRIMEXProduct.Is3D = false;

            objPELRIMEXProduct.Category = Product.CategoryType;

            // Each extended property value becomes one exported property via ToPELRIMEXProperty,
            // keyed by the property's identifier.
            foreach (IEXTENDED_PROPERTY_VALUE objExtendedPropertyValue in Product.ExtendedProperties.Values)
            {
                objPELRIMEXProduct.AddProperty(ToPELRIMEXProperty(objExtendedPropertyValue));
            }

            return objPELRIMEXProduct;
        }

        /// <summary>
        /// Returns false when the product is not editable; otherwise it creates the property and
        /// returns the service's result, or overwrites an existing value and returns true.
        /// </summary>
        public bool AddExtendedProperty(string sExtendedPropertyName, double dValue)
        {
            if (!(_objProduct is IEDITABLE_PRODUCT))
            {
                return false;
            }

            IEDITABLE_PRODUCT objEditableProduct = _objProduct as IEDITABLE_PRODUCT;

            if (!objEditableProduct.ExtendedProperties.Contains(sExtendedPropertyName))
            {
                return objEditableProduct.ExtendedProperties.CreateExtendedProperty(sExtendedPropertyName, dValue);
            }
            else
            {
                objEditableProduct.ExtendedProperties[sExtendedPropertyName].Value = dValue;
                return true;
            }
        }

        /// <summary>
        /// Returns null both when the property is missing and when its stored value is null.
        /// </summary>
        public object GetExtendedProperty(string sExtendedPropertyName)
        {
            if (!_objProduct.ExtendedProperties.Contains(sExtendedPropertyName))
            {
                return null;
            }
            else
            {
                return _objProduct.ExtendedProperties[sExtendedPropertyName].Value;
            }
        }

        /// <summary>
        /// Plain holder set by callers; this class only initializes it to an empty list in each
        /// constructor.
        /// </summary>
        public List<string> Images
        {
            get { return _lstImages; }
            set { _lstImages = value; }
        }

        #endregion

        #region Conversion

        private PELRIMEXProductProperty ToPELRIMEXProperty(IEXTENDED_PROPERTY_VALUE objExtendedPropertyValue)
        {
            PELRIMEXProductProperty objPELRIMEXProductProperty = new PELRIMEXProductProperty(objExtendedPropertyValue.ExtendedProperty.Identifier);
            string sValue = string.Empty; // Avoid NULL Value in PELRIMEXProperty (Value Binding)
            if (objExtendedPropertyValue.Value != null)
            {
                // Formats the value through AsInvariantString only when it is not null.
                sValue = objExtendedPropertyValue.AsInvariantString();
            }

            objPELRIMEXProductProperty.Value = sValue;

            return objPELRIMEXProductProperty;
        }

        /// <summary>
        /// Reads Author and Library, so the library must be set; for a typical the part number
        /// placeholder receives the typical's name.
        /// </summary>
        public string GetThumbnailURL()
        {
            return string.Format(CONST_S_URL_THUMBNAIL, PartNumber, Author.Number, Library.Number);
        }
        #endregion
        #endregion
    }
}
