/*
 * Holds one shared folder of a location and loads what it contains only when asked. Products come
 * from the location manager's shared folder services, and the graphic lists are built from them
 * and split by format. Each list field starts null and is filled on its first read through its
 * property. Clear drops the products and graphic lists so the next read fetches them again, while
 * Refresh rebuilds only the graphic lists from the products already held. Subfolders and smart
 * searches are each loaded once, through the location view model found by the location number, and
 * Clear leaves them in place. Renaming posts the folder back through the same services.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Common.Interface.Models
{
    public class ModelSharedFolder : AModelAncestor, ISharedFolder,
        R_RALMETEC2013_0023,
        R_RALMETEC2013_0024,
        R_RALMETEC2013_0025,
        R_RALMETEC2013_0026,
        R_RALMETEC2013_0027,
        R_RALMETEC2013_0028,
        R_RALMETEC2013_0029,
        R_RALMETEC2013_0030,
        R_RALMETEC2013_0034,
        R_RALMETEC2013_0035,
        R_RALMETEC2013_0036,
        R_RALMETEC2013_0037,
        R_RALMETEC2013_0038,
        R_RALMETEC2013_0039
    {
        #region Privates.

        /// <summary>
        /// Fixed at construction; Path joins it to the location path.
        /// </summary>
        private string _sNumber;
        private string _sName;

        /// <summary>
        /// Null for a folder built with the three-argument constructor.
        /// </summary>
        private ISharedFolder _objParent;
        /// <summary>
        /// Supplies both the Location property and the manager that LoadProducts calls.
        /// </summary>
        private ModelLocation _objLocation;

        /// <summary>
        /// Only stored and returned here; nothing in this class reads it.
        /// </summary>
        private bool _bIsVisible;

        /// <summary>
        /// Null until SharedFolders is first read; Clear does not reset it.
        /// </summary>
        private ObservableCollection<ModelSharedFolder> _lstSharedFoldersModel;
        private ObservableCollection<ISharedSmartSearch> _lstSharedSmartSearch;

        /// <summary>
        /// Null means not loaded; GetProducts fills it on demand.
        /// </summary>
        private List<ModelProduct> _lstProducts;

        /// <summary>
        /// Flag set that the cached combined list was built for; a request with different flags
        /// rebuilds it.
        /// </summary>
        private DisplayGraphicType _enumOldDisplayGraphicTypes;

        /// <summary>
        /// LoadProductGraphics nulls this union, so it is rebuilt after every regrouping of the
        /// per-format lists.
        /// </summary>
        private List<AModelProductGraphic> _lstProductAllGraphics;
        private List<AModelProductGraphic> _lstProductEmptyGraphics;
        private List<AModelProductGraphic> _lstProductRFAGraphics;
        private List<AModelProductGraphic> _lstProductRVTGraphics;
        /// <summary>
        /// Unlike the single-format lists, this gets both the RFA and the RVT graphic of a product.
        /// </summary>
        private List<AModelProductGraphic> _lstProductRevitGraphics;
        private List<AModelProductGraphic> _lstProductDWG2DGraphics;
        private List<AModelProductGraphic> _lstProductDWG3DGraphics;
        /// <summary>
        /// Gets one entry per product that has a 2D or a 3D DWG graphic, or both.
        /// </summary>
        private List<AModelProductGraphic> _lstProductDWG2D3DGraphics;
        private List<AModelProductGraphic> _lstProductTypicalGraphics;
        #endregion

        #region Constructors.

        /// <summary>
        /// Calls Clear, so nothing is fetched until a property is read.
        /// </summary>
        public ModelSharedFolder(string sNumber, string sName, ModelLocation objLocation, ISharedFolder objParent)
        {
            _sNumber = sNumber;
            _sName = sName;

            _objParent = objParent;
            _objLocation = objLocation;

            Clear();
        }

        /// <summary>
        /// Builds a folder with no parent.
        /// </summary>
        public ModelSharedFolder(string sNumber, string sName, ModelLocation objLocation)
            : this(sNumber,
            sName,
            objLocation,
            null)
        {
        }

        #endregion
        #region Public Methods.

        /// <summary>
        /// Clears the loaded data.
        /// Clear process will regenerate a new fresh data.
        /// </summary>
        public void Clear()
        {
            // Products are dropped too, so the next Products read calls the service again instead
            // of regrouping old items.
            _lstProducts = null;

            _lstProductAllGraphics = null;
            _lstProductEmptyGraphics = null;
            _lstProductRFAGraphics = null;
            _lstProductRVTGraphics = null;

            _lstProductRevitGraphics = null;
            _lstProductDWG2DGraphics = null;
            _lstProductDWG3DGraphics = null;

            _lstProductDWG2D3DGraphics = null;
            _lstProductTypicalGraphics = null;
        }

        /// <summary>
        /// Refreshes the loaded data.
        /// Refresh process will use the loaded data.
        /// </summary>
        public void Refresh()
        {
            // Products are reused if already loaded, so this only regroups graphics; after Clear,
            // reading Products inside LoadProductGraphics reloads them first.
            LoadProductGraphics();
        }

        #endregion
        #region Privates.

        private List<ModelProduct> GetProducts()
        {
            if (_lstProducts == null)
            {
                LoadProducts();
            }

            return _lstProducts;
        }

        /// <summary>
        /// The field is replaced before the service call, so if LoadFolderItems throws,
        /// _lstProducts is already a non-null list and GetProducts will not call it again.
        /// </summary>
        private void LoadProducts()
        {
            _lstProducts = new List<ModelProduct>();

            IList<ILIBRARY_ITEM> lstLibraryItems = new List<ILIBRARY_ITEM>();
            // The service fills the list passed in, using this folder to know what to load.
            _objLocation.Manager.SharedFolderServices.LoadFolderItems(this, lstLibraryItems);

            // Convert to ModelProduct
            foreach (ILIBRARY_ITEM objLibraryItem in lstLibraryItems)
            {
                // Typicals are tested first, so an item that is both a typical and a product is
                // wrapped as a typical; items of neither kind are dropped.
                if (objLibraryItem is ILIBRARY_TYPICAL)
                {
                    _lstProducts.Add(new ModelProduct(_objLocation, null, objLibraryItem as ILIBRARY_TYPICAL));
                }
                else if (objLibraryItem is IPRODUCT)
                {
                    _lstProducts.Add(new ModelProduct(_objLocation, null, objLibraryItem as IPRODUCT));
                }
            }
        }

        #region ProductGraphics

        /// <summary>
        /// Returns the cached union when the flags match the last request. Otherwise it records the
        /// flags, regroups all graphics from the products and appends each per-format list whose
        /// flag bits are all present. Example: asking for RFA together with DWG2D yields the RFA
        /// list followed by the DWG2D list. The Revit list is not among the sources.
        /// </summary>
        public List<AModelProductGraphic> GetProductAllGraphics(DisplayGraphicType enumDisplayGraphicTypes)
        {
            if (_lstProductAllGraphics == null || _enumOldDisplayGraphicTypes != enumDisplayGraphicTypes)
            {
                // Recorded first so that the next call with the same flags returns the list built
                // below.
                _enumOldDisplayGraphicTypes = enumDisplayGraphicTypes;

                // Regroups every time it rebuilds, even if the per-format lists are already
                // loaded, so the union reflects the current products.
                LoadProductGraphics();
                _lstProductAllGraphics = new List<AModelProductGraphic>();

                // Each test needs every bit of that flag in the request, and lists are appended in
                // this fixed order.
                if ((enumDisplayGraphicTypes & DisplayGraphicType.Any) == DisplayGraphicType.Any)
                {
                    _lstProductAllGraphics.AddRange(_lstProductEmptyGraphics);
                }
                if ((enumDisplayGraphicTypes & DisplayGraphicType.RFA) == DisplayGraphicType.RFA)
                {
                    _lstProductAllGraphics.AddRange(_lstProductRFAGraphics);
                }
                if ((enumDisplayGraphicTypes & DisplayGraphicType.RVT) == DisplayGraphicType.RVT)
                {
                    _lstProductAllGraphics.AddRange(_lstProductRVTGraphics);
                }
                if ((enumDisplayGraphicTypes & DisplayGraphicType.DWG2D) == DisplayGraphicType.DWG2D)
                {
                    _lstProductAllGraphics.AddRange(_lstProductDWG2DGraphics);
                }
                if ((enumDisplayGraphicTypes & DisplayGraphicType.DWG3D) == DisplayGraphicType.DWG3D)
                {
                    _lstProductAllGraphics.AddRange(_lstProductDWG3DGraphics);
                }
                if ((enumDisplayGraphicTypes & DisplayGraphicType.DWG2D3D) == DisplayGraphicType.DWG2D3D)
                {
                    _lstProductAllGraphics.AddRange(_lstProductDWG2D3DGraphics);
                }
                if ((enumDisplayGraphicTypes & DisplayGraphicType.Typical) == DisplayGraphicType.Typical)
                {
                    _lstProductAllGraphics.AddRange(_lstProductTypicalGraphics);
                }
            }

            return _lstProductAllGraphics;
        }

        /// <summary>
        /// Each per-format getter loads all lists on first use, since LoadProductGraphics fills
        /// them together; later reads return the same list until Clear or Refresh.
        /// </summary>
        private List<AModelProductGraphic> GetProductEmptyGraphics()
        {
            if (_lstProductEmptyGraphics == null)
            {
                LoadProductGraphics();
            }

            return _lstProductEmptyGraphics;
        }

        private List<AModelProductGraphic> GetProductRFAGraphics()
        {
            if (_lstProductRFAGraphics == null)
            {
                LoadProductGraphics();
            }

            return _lstProductRFAGraphics;
        }

        private List<AModelProductGraphic> GetProductRVTGraphics()
        {
            if (_lstProductRVTGraphics == null)
            {
                LoadProductGraphics();
            }

            return _lstProductRVTGraphics;
        }

        private List<AModelProductGraphic> GetProductRevitGraphics()
        {
            if (_lstProductRevitGraphics == null)
            {
                LoadProductGraphics();
            }

            return _lstProductRevitGraphics;
        }

        private List<AModelProductGraphic> GetProductDWG2DGraphics()
        {
            if (_lstProductDWG2DGraphics == null)
            {
                LoadProductGraphics();
            }

            return _lstProductDWG2DGraphics;
        }

        private List<AModelProductGraphic> GetProductDWG3DGraphics()
        {
            if (_lstProductDWG3DGraphics == null)
            {
                LoadProductGraphics();
            }

            return _lstProductDWG3DGraphics;
        }

        private List<AModelProductGraphic> GetProductDWG2D3DGraphics()
        {
            if (_lstProductDWG2D3DGraphics == null)
            {
                LoadProductGraphics();
            }

            return _lstProductDWG2D3DGraphics;
        }

        private List<AModelProductGraphic> GetProductTypicalGraphics()
        {
            if (_lstProductTypicalGraphics == null)
            {
                LoadProductGraphics();
            }

            return _lstProductTypicalGraphics;
        }

        /// <summary>
        /// Every per-format list starts fresh and the union is nulled, so GetProductAllGraphics
        /// rebuilds it on its next call. Reading Products here loads them first if they were
        /// cleared.
        /// </summary>
        private void LoadProductGraphics()
        {
            _lstProductAllGraphics = null;
            _lstProductEmptyGraphics = new List<AModelProductGraphic>();
            _lstProductRFAGraphics = new List<AModelProductGraphic>();
            _lstProductRVTGraphics = new List<AModelProductGraphic>();

            _lstProductRevitGraphics = new List<AModelProductGraphic>();
            _lstProductDWG2DGraphics = new List<AModelProductGraphic>();
            _lstProductDWG3DGraphics = new List<AModelProductGraphic>();

            _lstProductDWG2D3DGraphics = new List<AModelProductGraphic>();
            _lstProductTypicalGraphics = new List<AModelProductGraphic>();

            foreach (ModelProduct objModelProduct in Products)
            {
                // A product always adds its empty graphic, then one entry for each format it has.
                // A typical adds only its typical graphic, and items that are neither add nothing.
                // Example: a product with RFA and DWG3D graphics lands in the empty, RFA, Revit,
                // DWG2D3D and DWG3D lists.
                if (objModelProduct.IsProduct)
                {
                    _lstProductEmptyGraphics.Add(objModelProduct.EmptyGraphic);

                    if (objModelProduct.HasGraphicRFA)
                    {
                        _lstProductRFAGraphics.Add(objModelProduct.GraphicRFA);
                        _lstProductRevitGraphics.Add(objModelProduct.GraphicRFA);
                    }
                    if (objModelProduct.HasGraphicRVT)
                    {
                        _lstProductRVTGraphics.Add(objModelProduct.GraphicRVT);
                        _lstProductRevitGraphics.Add(objModelProduct.GraphicRVT);
                    }
                    // Tested apart from the two checks below, so a product with both 2D and 3D
                    // still adds GraphicDWG2D3D just once.
                    if (objModelProduct.HasGraphicDWG2D ||
                        objModelProduct.HasGraphicDWG3D)
                    {
                        _lstProductDWG2D3DGraphics.Add(objModelProduct.GraphicDWG2D3D);
                    }
                    if (objModelProduct.HasGraphicDWG2D)
                    {
                        _lstProductDWG2DGraphics.Add(objModelProduct.GraphicDWG2D);
                    }
                    if (objModelProduct.HasGraphicDWG3D)
                    {
                        _lstProductDWG3DGraphics.Add(objModelProduct.GraphicDWG3D);
                    }
                }
                else if (objModelProduct.IsTypical)
                {
                    _lstProductTypicalGraphics.Add(objModelProduct.GraphicTypical);
                }
            }

        }
        #endregion

        #region Name

        /// <summary>
        /// Empty names, and names equal to the current one ignoring case, return without a post.
        /// Otherwise the field is updated before Post, so the service sees the new name. Example:
        /// renaming to a case-only variant of the current name changes nothing.
        /// </summary>
        private void SetName(string sName)
        {
            if (string.IsNullOrEmpty(sName))
            {
                return;
            }
            if (sName.Equals(_sName, StringComparison.InvariantCultureIgnoreCase))
            {
                return;
            }

            // The manager used to post comes from this view model, looked up by location number,
            // not from _objLocation.
            ViewModelLocation objLocationViewModel = ServiceCache.GetLocationViewModel(Location.Number);
            _sName = sName;
            objLocationViewModel.Location.Manager.SharedFolderServices.Post(this);
        }

        #endregion
        #region SubFolders.

        private ObservableCollection<ModelSharedFolder> GetSharedFoldersModel()
        {
            if (_lstSharedFoldersModel == null)
            {
                LoadSharedFoldersModel();
            }

            return _lstSharedFoldersModel;
        }

        /// <summary>
        /// The service fills a plain list of ISharedFolder. Each entry is cast with as, so any
        /// entry that isn't a ModelSharedFolder is added as null.
        /// </summary>
        private void LoadSharedFoldersModel()
        {
            _lstSharedFoldersModel = new ObservableCollection<ModelSharedFolder>();

            List<ISharedFolder> lstSharedFolder = new List<ISharedFolder>();
            ViewModelLocation objLocationViewModel = ServiceCache.GetLocationViewModel(Location.Number);
            objLocationViewModel.Location.Manager.SharedFolderServices.LoadSubFolders(lstSharedFolder, this);
            lstSharedFolder
                .ForEach(objSharedFolder =>
                    _lstSharedFoldersModel.Add(objSharedFolder as ModelSharedFolder));
        }
        #endregion
        #region Smart Search.

        private ObservableCollection<ISharedSmartSearch> GetSharedSmartSearchModel()
        {
            if (_lstSharedSmartSearch == null)
            {
                LoadSharedSmartSearchModel();
            }

            return _lstSharedSmartSearch;
        }

        private void LoadSharedSmartSearchModel()
        {
            // Assigned to the field before loading because the service fills this collection in
            // place.
            _lstSharedSmartSearch = new ObservableCollection<ISharedSmartSearch>();

            ViewModelLocation objLocationViewModel = ServiceCache.GetLocationViewModel(Location.Number);
            objLocationViewModel.Location.Manager.SharedFolderServices.LoadFolderSearches(this, _lstSharedSmartSearch);
        }
        #endregion
        #endregion
        #region Public Properties.

        public string Number
        {
            get { return _sNumber; }
        }

        /// <summary>
        /// Setting goes through SetName, which may ignore the value.
        /// </summary>
        public string Name
        {
            get { return _sName; }
            set
            {
                SetName(value);
            }
        }

        public ISharedFolder Parent
        {
            get { return _objParent; }
        }

        public ILOCATION Location
        {
            get { return _objLocation.Location; }
        }

        /// <summary>
        /// Combines the location's path with the folder number as one path segment.
        /// </summary>
        public string Path
        {
            get
            {
                return System.IO.Path.Combine(Location.Path,
                    Number);
            }
        }

        public ObservableCollection<ModelSharedFolder> SharedFolders
        {
            get { return GetSharedFoldersModel(); }
        }

        public ObservableCollection<ISharedSmartSearch> SharedSmartSearches
        {
            get { return GetSharedSmartSearchModel(); }
        }

        public bool IsVisible
        {
            get { return _bIsVisible; }
            set { _bIsVisible = value; }
        }

        /// <summary>
        /// The first read calls the service; later reads return the cached list until Clear.
        /// </summary>
        public List<ModelProduct> Products
        {
            get { return GetProducts(); }
        }

        // Product Graphics
        public List<AModelProductGraphic> ProductEmptyGraphics
        {
            get { return GetProductEmptyGraphics(); }
        }
        public List<AModelProductGraphic> ProductRFAGraphics
        {
            get { return GetProductRFAGraphics(); }
        }

        public List<AModelProductGraphic> ProductRevitGraphics
        {
            get { return GetProductRevitGraphics(); }
        }
        public List<AModelProductGraphic> ProductRVTGraphics
        {
            get { return GetProductRVTGraphics(); }
        }

        public List<AModelProductGraphic> ProductDWG2DGraphics
        {
            get { return GetProductDWG2DGraphics(); }
        }
        public List<AModelProductGraphic> ProductDWG3DGraphics
        {
            get { return GetProductDWG3DGraphics(); }
        }

        public List<AModelProductGraphic> ProductDWG2D3DGraphics
        {
            get { return GetProductDWG2D3DGraphics(); }
        }
        public List<AModelProductGraphic> ProductTypicalGraphics
        {
            get { return GetProductTypicalGraphics(); }
        }
        #endregion
    }
}
