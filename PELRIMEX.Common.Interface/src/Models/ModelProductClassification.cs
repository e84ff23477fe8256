/*
 * Wraps one product classification entity for the interface and builds its data on demand: child
 * classification models, the products and typicals under it, and their graphics sorted into
 * per-format lists. Each list is loaded by its getter the first time it is read, then kept until
 * Clear drops them all. LoadProductGraphics reads Products, so loading graphics pulls in the
 * products first. GetProductAllGraphics joins the selected per-format lists into one list, cached
 * for the last flag set it was asked for.
 */
namespace PELRIMEX.Common.Interface.Models
{
    using PELRIMEX.Common.Interface.Services;
    using PELRIMEX.Core.Entities;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    public class ModelProductClassification : AModelAncestor
    {
        #region Privates
        private ModelLibrary _objLibrary;
        private IPRODUCT_CLASSIFICATION _objProductClassification;

        /// <summary>
        /// Each cache below is null until first read, and a null field is what tells its getter to
        /// load; Clear relies on this to force reloads.
        /// </summary>
        private ObservableCollection<ModelProductClassification> _lstProductClassificationsModel;
        private List<ModelProduct> _lstProducts;
        /// <summary>
        /// Flag set the cached combined list was built for; Clear does not reset it, but the null
        /// combined list still forces a rebuild on the next call.
        /// </summary>
        private DisplayGraphicType _enumOldDisplayGraphicTypes;
        private List<AModelProductGraphic> _lstProductAllGraphics;
        private List<AModelProductGraphic> _lstProductEmptyGraphics;
        private List<AModelProductGraphic> _lstProductRFAGraphics;
        private List<AModelProductGraphic> _lstProductRVTGraphics;
        /// <summary>
        /// Holds both RFA and RVT graphics, so its count is the sum of those two lists.
        /// </summary>
        private List<AModelProductGraphic> _lstProductRevitGraphics;
        private List<AModelProductGraphic> _lstProductDWG2DGraphics;
        private List<AModelProductGraphic> _lstProductDWG3DGraphics;
        /// <summary>
        /// Gets one entry per product with a 2D or a 3D DWG graphic, so a product with both adds
        /// once here but once to each of the 2D and 3D lists.
        /// </summary>
        private List<AModelProductGraphic> _lstProductDWG2D3DGraphics;
        private List<AModelProductGraphic> _lstProductTypicalGraphics;
        #endregion

        #region Main methods
        public ModelProductClassification(ModelLibrary objLibrary, IPRODUCT_CLASSIFICATION objProductClassification)
        {
            _objLibrary = objLibrary;
            _objProductClassification = objProductClassification;
            this.InitializeAttributes();
        }

        private void InitializeAttributes()
        {
            this.Clear();
        }

        /// <summary>
        /// Drops every cache, including products and child models, so the next read reloads from
        /// the classification entity; callers holding a list from before keep that old instance.
        /// </summary>
        public void Clear()
        {
            _lstProductClassificationsModel = null;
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
        #endregion

        #region Methods
        private ObservableCollection<ModelProductClassification> GetProductClassificationsModel()
        {
            if (_lstProductClassificationsModel == null)
                this.LoadProductClassificationsModel();

            return _lstProductClassificationsModel;
        }

        private void LoadProductClassificationsModel()
        {
            _lstProductClassificationsModel = new ObservableCollection<ModelProductClassification>();
            // Builds one new model per child entity, each sharing this library; a child's own
            // lists load only when that child is read.
            _objProductClassification.Children.ToList().ForEach(objProductClassification =>
            {
                _lstProductClassificationsModel.Add(new ModelProductClassification(_objLibrary, objProductClassification));
            });
        }

        private List<ModelProduct> GetProducts()
        {
            if (_lstProducts == null)
                this.LoadProducts();

            return _lstProducts;
        }

        /// <summary>
        /// Products come first, then typicals, both wrapped as ModelProduct with the library
        /// location. An item whose wrapper constructor throws is logged and skipped, so one bad
        /// item does not stop the rest and the list can be shorter than the entity's Products plus
        /// Typicals.
        /// </summary>
        private void LoadProducts()
        {
            _lstProducts = new List<ModelProduct>();
            foreach (IPRODUCT objProduct in _objProductClassification.Products)
            {
                try
                {
                    _lstProducts.Add(new ModelProduct(_objLibrary.Location, _objProductClassification, objProduct));
                }
                catch (Exception ex)
                {
                    ServiceLogger.LogMessage(string.Format("*** ERROR trying to read and add the product {0} to the classification {1} ({2}). The product may be currupted. See details below.", objProduct.PartNumber, _objProductClassification.Name, _objProductClassification.Number));
                    ServiceLogger.LogError(ex);
                }
            }
            foreach (ILIBRARY_TYPICAL objTypical in _objProductClassification.Typicals)
            {
                try
                {
                    _lstProducts.Add(new ModelProduct(_objLibrary.Location, _objProductClassification, objTypical));
                }
                catch (Exception ex)
                {
                    ServiceLogger.LogMessage(string.Format("*** ERROR trying to read and add the typical {0} to the classification {1} ({2}). The typical may be currupted. See details below.", objTypical.Name, _objProductClassification.Name, _objProductClassification.Number));
                    ServiceLogger.LogError(ex);
                }
            }
        }

        /// <summary>
        /// Returns the cached combined list while the flags match the last call. A new flag set
        /// rebuilds every per-format list from Products, then appends the selected lists in a fixed
        /// order: empty, RFA, RVT, DWG2D, DWG3D, DWG2D3D, typical. The same list instance goes to
        /// every caller until the next rebuild.
        /// </summary>
        public List<AModelProductGraphic> GetProductAllGraphics(DisplayGraphicType enumDisplayGraphicTypes)
        {
            if (_lstProductAllGraphics == null || _enumOldDisplayGraphicTypes != enumDisplayGraphicTypes)
            {
                _enumOldDisplayGraphicTypes = enumDisplayGraphicTypes;
                // Every group list is rebuilt here, and _lstProductAllGraphics starts empty.
                // The flag checks below then fill it from scratch and add nothing twice.
                this.LoadProductGraphics();
                _lstProductAllGraphics = new List<AModelProductGraphic>();

                // A test (flags & X) == X passes only when all bits of member X are set in the
                // argument, so one call can append several lists; the empty graphics list comes in
                // only through the Any check.
                if ((enumDisplayGraphicTypes & DisplayGraphicType.Any) == DisplayGraphicType.Any)
                    _lstProductAllGraphics.AddRange(_lstProductEmptyGraphics);

                if ((enumDisplayGraphicTypes & DisplayGraphicType.RFA) == DisplayGraphicType.RFA)
                    _lstProductAllGraphics.AddRange(_lstProductRFAGraphics);

                if ((enumDisplayGraphicTypes & DisplayGraphicType.RVT) == DisplayGraphicType.RVT)
                    _lstProductAllGraphics.AddRange(_lstProductRVTGraphics);

                if ((enumDisplayGraphicTypes & DisplayGraphicType.DWG2D) == DisplayGraphicType.DWG2D)
                    _lstProductAllGraphics.AddRange(_lstProductDWG2DGraphics);

                if ((enumDisplayGraphicTypes & DisplayGraphicType.DWG3D) == DisplayGraphicType.DWG3D)
                    _lstProductAllGraphics.AddRange(_lstProductDWG3DGraphics);

                if ((enumDisplayGraphicTypes & DisplayGraphicType.DWG2D3D) == DisplayGraphicType.DWG2D3D)
                    _lstProductAllGraphics.AddRange(_lstProductDWG2D3DGraphics);

                if ((enumDisplayGraphicTypes & DisplayGraphicType.Typical) == DisplayGraphicType.Typical)
                    _lstProductAllGraphics.AddRange(_lstProductTypicalGraphics);
            }

            return _lstProductAllGraphics;
        }

        /// <summary>
        /// Each per-format getter triggers a full LoadProductGraphics when its own list is null.
        /// That reload also replaces every other group list with a fresh one and drops the combined
        /// list, so the next GetProductAllGraphics rebuilds it.
        /// </summary>
        private List<AModelProductGraphic> GetProductEmptyGraphics()
        {
            if (_lstProductEmptyGraphics == null)
                this.LoadProductGraphics();

            return _lstProductEmptyGraphics;
        }

        private List<AModelProductGraphic> GetProductRFAGraphics()
        {
            if (_lstProductRFAGraphics == null)
                this.LoadProductGraphics();

            return _lstProductRFAGraphics;
        }

        private List<AModelProductGraphic> GetProductRVTGraphics()
        {
            if (_lstProductRVTGraphics == null)
                this.LoadProductGraphics();

            return _lstProductRVTGraphics;
        }

        private List<AModelProductGraphic> GetProductRevitGraphics()
        {
            if (_lstProductRevitGraphics == null)
                this.LoadProductGraphics();

            return _lstProductRevitGraphics;
        }

        private List<AModelProductGraphic> GetProductDWG2DGraphics()
        {
            if (_lstProductDWG2DGraphics == null)
                this.LoadProductGraphics();

            return _lstProductDWG2DGraphics;
        }

        private List<AModelProductGraphic> GetProductDWG3DGraphics()
        {
            if (_lstProductDWG3DGraphics == null)
                this.LoadProductGraphics();

            return _lstProductDWG3DGraphics;
        }

        private List<AModelProductGraphic> GetProductDWG2D3DGraphics()
        {
            if (_lstProductDWG2D3DGraphics == null)
                this.LoadProductGraphics();

            return _lstProductDWG2D3DGraphics;
        }

        private List<AModelProductGraphic> GetProductTypicalGraphics()
        {
            if (_lstProductTypicalGraphics == null)
                this.LoadProductGraphics();

            return _lstProductTypicalGraphics;
        }

        /// <summary>
        /// Replaces every per-format list with a new one and drops the combined list, then fills
        /// them in one pass over Products. Example: a product with RFA and DWG3D graphics adds its
        /// empty graphic, then adds to the RFA, Revit, DWG2D3D and DWG3D lists. Items that are
        /// neither product nor typical add nothing.
        /// </summary>
        private void LoadProductGraphics()
        {
            // Nulling the combined list makes GetProductAllGraphics rebuild after any per-format
            // reload, since it was built from the lists being replaced here.
            _lstProductAllGraphics = null;
            _lstProductEmptyGraphics = new List<AModelProductGraphic>();
            _lstProductRFAGraphics = new List<AModelProductGraphic>();
            _lstProductRVTGraphics = new List<AModelProductGraphic>();
            _lstProductRevitGraphics = new List<AModelProductGraphic>();
            _lstProductDWG2DGraphics = new List<AModelProductGraphic>();
            _lstProductDWG3DGraphics = new List<AModelProductGraphic>();
            _lstProductDWG2D3DGraphics = new List<AModelProductGraphic>();
            _lstProductTypicalGraphics = new List<AModelProductGraphic>();

            // Reading Products here loads the products first if they are not cached yet.
            foreach (ModelProduct objProduct in this.Products)
            {
                if (objProduct.IsProduct)
                {
                    _lstProductEmptyGraphics.Add(objProduct.EmptyGraphic);
                    if (objProduct.HasGraphicRFA)
                    {
                        _lstProductRFAGraphics.Add(objProduct.GraphicRFA);
                        _lstProductRevitGraphics.Add(objProduct.GraphicRFA);
                    }
                    if (objProduct.HasGraphicRVT)
                    {
                        _lstProductRVTGraphics.Add(objProduct.GraphicRVT);
                        _lstProductRevitGraphics.Add(objProduct.GraphicRVT);
                    }
                    if (objProduct.HasGraphicDWG2D || objProduct.HasGraphicDWG3D)
                        _lstProductDWG2D3DGraphics.Add(objProduct.GraphicDWG2D3D);
                    if (objProduct.HasGraphicDWG2D)
                        _lstProductDWG2DGraphics.Add(objProduct.GraphicDWG2D);
                    if (objProduct.HasGraphicDWG3D)
                        _lstProductDWG3DGraphics.Add(objProduct.GraphicDWG3D);
                }
                else if (objProduct.IsTypical)
                    _lstProductTypicalGraphics.Add(objProduct.GraphicTypical);
            }
        }
        #endregion

        #region Accessors
        public ModelLibrary Library
        {
            get { return _objLibrary; }
        }

        public IPRODUCT_CLASSIFICATION ProductClassification
        {
            get { return _objProductClassification; }
        }

        public string Name
        {
            get { return _objProductClassification.Name; }
        }

        public string Number
        {
            get { return _objProductClassification.Number; }
        }

        /// <summary>
        /// Child models are built once and reused until Clear, so repeated reads return the same
        /// collection.
        /// </summary>
        public ObservableCollection<ModelProductClassification> ProductClassifications
        {
            get { return this.GetProductClassificationsModel(); }
        }

        public List<ModelProduct> Products
        {
            get { return this.GetProducts(); }
        }

        public List<AModelProductGraphic> ProductEmptyGraphics
        {
            get { return this.GetProductEmptyGraphics(); }
        }

        public List<AModelProductGraphic> ProductRFAGraphics
        {
            get { return this.GetProductRFAGraphics(); }
        }

        public List<AModelProductGraphic> ProductRVTGraphics
        {
            get { return this.GetProductRVTGraphics(); }
        }

        public List<AModelProductGraphic> ProductRevitGraphics
        {
            get { return this.GetProductRevitGraphics(); }
        }

        public List<AModelProductGraphic> ProductDWG2DGraphics
        {
            get { return this.GetProductDWG2DGraphics(); }
        }

        public List<AModelProductGraphic> ProductDWG3DGraphics
        {
            get { return this.GetProductDWG3DGraphics(); }
        }

        public List<AModelProductGraphic> ProductDWG2D3DGraphics
        {
            get { return this.GetProductDWG2D3DGraphics(); }
        }

        public List<AModelProductGraphic> ProductTypicalGraphics
        {
            get { return this.GetProductTypicalGraphics(); }
        }

        /// <summary>
        /// Counts the entity's children directly, so it does not build child models.
        /// </summary>
        public bool HasChildren
        {
            get { return _objProductClassification.Children.Count > 0; }
        }
        #endregion
    }
}
