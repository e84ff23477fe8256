/*
 * Wraps one library entity that belongs to an author and exposes its number, name, catalog code
 * and folder path. It builds the library's product classifications lazily, first as model objects
 * and then as view-model objects. Every product query (by category, extended property, socket
 * diameter, part number or parent category type) reads a static product list per library path.
 * That list is loaded once through the location manager's product services and shared by all
 * instances with the same path. Clear drops the classification lists and that cache entry, while
 * Refresh only reloads the library entity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using PELRIMEX.Core.Entities;

using System.Collections;

using System.IO;
using PELRIMEX.Core.DAO;
using System.Globalization;

namespace PELRIMEX.Common.Interface.Models
{
    public class ModelLibrary : AModelAncestor
    {
        #region Variables

        private ModelAuthor _objAuthor;

        private ILIBRARY _objLibrary;

        private ObservableCollection<ModelProductClassification> _lstProductClassificationModel = null;
        private ObservableCollection<ViewModelProductClassification> _lstProductClassificationViewModel = null;

        /// <summary>
        /// Product cache shared by every ModelLibrary instance, keyed by library path (author folder
        /// and library number) without regard to case.
        /// </summary>
        private static Dictionary<string, List<IPRODUCT>> _mapAllProductsByLibrary = new Dictionary<string, List<IPRODUCT>>(StringComparer.InvariantCultureIgnoreCase);

        /// <summary>
        /// The key is the Path property, so two ModelLibrary objects with the same author folder
        /// and number share one cached product list.
        /// </summary>
        private static string GetCacheKey(ModelLibrary objLibrary)
        {
            return objLibrary.Path;
        }

        #endregion

        #region Static

        /// <summary>
        /// Returns the cached list itself rather than a copy, so callers must only read it. An
        /// empty load is cached as well, so a library with no products is not queried again until
        /// ClearProducts removes the entry.
        /// </summary>
        private static List<IPRODUCT> GetAllProducts(ModelLibrary objLibrary)
        {
            if (_mapAllProductsByLibrary.ContainsKey(GetCacheKey(objLibrary)))
            {
                return _mapAllProductsByLibrary[GetCacheKey(objLibrary)];
            }

            List<IPRODUCT> lstProducts = new List<IPRODUCT>();

            // The product services fill the supplied empty list in place; the list is cached only
            // after that call returns.
            objLibrary.Location.Manager.ProductServices.LoadAllProducts(lstProducts, objLibrary.Library);

            _mapAllProductsByLibrary[GetCacheKey(objLibrary)] = lstProducts;

            return lstProducts;
        }

        /// <summary>
        /// Dropping the entry makes the next query reload from the services, and this also affects
        /// every other instance that has the same path.
        /// </summary>
        private static void ClearProducts(ModelLibrary objLibrary)
        {
            if (_mapAllProductsByLibrary.ContainsKey(GetCacheKey(objLibrary)))
            {
                _mapAllProductsByLibrary.Remove(GetCacheKey(objLibrary));
            }
        }

        /// <summary>
        /// Only updates a list that is already cached. If products were never loaded, nothing is
        /// stored, and the next GetAllProducts loads them from the services.
        /// </summary>
        private static void AddProduct(ModelLibrary objLibrary, IPRODUCT objProduct)
        {
            if (!_mapAllProductsByLibrary.ContainsKey(GetCacheKey(objLibrary)))
            {
                return;
            }

            List<IPRODUCT> lstProducts = _mapAllProductsByLibrary[GetCacheKey(objLibrary)];

            // Part numbers are compared without case, so adding "ab-1" when "AB-1" is already
            // cached leaves the list unchanged.
            if (!lstProducts.Any(objItem => { return objItem.PartNumber.Equals(objProduct.PartNumber, StringComparison.InvariantCultureIgnoreCase); }))
            {
                lstProducts.Add(objProduct);
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// The author must not be null, because Location, Path and both classification loaders all
        /// reach the manager through it.
        /// </summary>
        public ModelLibrary(ModelAuthor objAuthor, ILIBRARY objLibrary)
        {
            _objAuthor = objAuthor;
            _objLibrary = objLibrary;

            InitializeAttributes();
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Initializes the attributes.
        /// </summary>
        private void InitializeAttributes()
        {
        }

        #endregion

        #region Functions

        /// <summary>
        /// The library services' cache is reset before the entity is fetched again by number and
        /// author. Classification lists and cached products are not touched here; Clear does that.
        /// </summary>
        public void Refresh()
        {
            this.Location.Manager.LibraryServices.ResetCache();

            _objLibrary = this.Location.Manager.LibraryServices.GetLibrary(this.Number, this.Author.Author);
        }

        /// <summary>
        /// Nulling both lists makes the lazy getters rebuild them on next access, and the product
        /// cache for this library is dropped as well.
        /// </summary>
        public void Clear()
        {
            _lstProductClassificationModel = null;
            _lstProductClassificationViewModel = null;
            ClearProducts(this);
        }

        /// <summary>
        /// Replaces the collection with a new instance instead of refilling it, so anything still
        /// bound to the old collection will not see the new items. Each classification gets this
        /// library as its owner.
        /// </summary>
        public void LoadProductClassificationModel()
        {
            List<IPRODUCT_CLASSIFICATION> lstProductClassification = new List<IPRODUCT_CLASSIFICATION>();
            _objAuthor.Location.Manager.ProductServices.LoadClassifications(lstProductClassification, _objLibrary);

            _lstProductClassificationModel = new ObservableCollection<ModelProductClassification>();
            lstProductClassification.ForEach(objProductClassification => _lstProductClassificationModel.Add(new ModelProductClassification(this, objProductClassification)));
        }

        public void LoadProductClassificationViewModel()
        {
            // The parent node is looked up by number through the author, so the author's tree must
            // already contain a node for this library.
            ViewModelLibrary objParent = _objAuthor.GetLibraryViewModel(this.Number);

            _lstProductClassificationViewModel = new ObservableCollection<ViewModelProductClassification>();
            // Reading ProductClassifications triggers the model list's lazy load first, so the
            // view models always wrap the current model objects.
            ProductClassifications.ToList().ForEach(objProductClassification => _lstProductClassificationViewModel.Add(new ViewModelProductClassification(objParent, objProductClassification)));
        }

        public List<ModelProduct> GetProductsFromCategory(Category objCategory)
        {
            List<IPRODUCT> lstProducts = GetAllProducts(this);
            
            // Categories match on Identifier without case. Every call wraps the matches in new
            // ModelProduct objects, so results from separate calls are never the same instances.
            IEnumerable<IPRODUCT> lstFilter = lstProducts.Where(objItem => { return objItem.CategoryType.Identifier.Equals(objCategory.Identifier, StringComparison.InvariantCultureIgnoreCase); });

            List<ModelProduct> lstResult = new List<ModelProduct>();
            foreach (IPRODUCT objProduct in lstFilter)
            {
                lstResult.Add(new ModelProduct(Location, objProduct));
            }

            return lstResult;
        }

        public List<IPRODUCT> GetProductsFromProperty(string sExtendedPropertyIdentifier, object objValue)
        {
            List<IPRODUCT> lstProducts = GetAllProducts(this);

            // The first filter keeps only products that carry the property, so the indexer in the
            // next step is never used on a product that lacks it.
            IEnumerable<IPRODUCT> lstFilter = lstProducts.Where(objItem => { return objItem.ExtendedProperties.Contains(sExtendedPropertyIdentifier); });

            // Values are compared with object.Equals, so a stored boxed int 5 does not match a
            // double 5.0 or the string "5".
            List<IPRODUCT> lstFilterOnPropertyValue = lstFilter.Where(item => { return item.ExtendedProperties[sExtendedPropertyIdentifier].Value.Equals(objValue); }).ToList();


            return lstFilterOnPropertyValue;
        }

        public List<ModelProduct> GetProductsFromCategoryAndDiameter(Category category, double diameter)
        {
            var products = GetAllProducts(this);
            var result = new List<ModelProduct>();
            var categoryFilter = products.Where(x => x.CategoryType.Identifier.Equals(category.Identifier, StringComparison.InvariantCultureIgnoreCase));

            foreach (var product in categoryFilter)
            {
                var socket = product.Sockets;
                // A product matches when any of its sockets has a "diameter" value that, parsed
                // with invariant culture, equals the argument exactly. For example, a stored
                // "20.0" matches 20. A value that cannot be parsed as a number throws
                // FormatException out of the query.
                if (socket.Any(x => x.ExtendedProperties.GetMapExtendedPropertyValues().ContainsKey("diameter") && double.Parse(x.ExtendedProperties.GetMapExtendedPropertyValues()["diameter"].Value.ToString(), CultureInfo.InvariantCulture.NumberFormat) == diameter))
                {
                    result.Add(new ModelProduct(Location, product));
                }
            }
            return result;
        }

        public List<ModelProduct> GetProductsWithDiameter(string diameter)
        {
            var products = GetAllProducts(this);
            var result = new List<ModelProduct>();
            

            foreach (var product in products)
            {
                var socket = product.Sockets;
                // Here the diameter's text is compared to the argument as a string, so "20" does
                // not match a stored "20.0".
                if (socket.Any(x => x.ExtendedProperties.GetMapExtendedPropertyValues().ContainsKey("diameter") && x.ExtendedProperties.GetMapExtendedPropertyValues()["diameter"].Value.ToString() == diameter))
                {
                    result.Add(new ModelProduct(Location, product));
                }
            }
            return result;
        }


        public ModelProduct GetProductsFromPartNumber(string sPartNumber)
        {
            List<IPRODUCT> lstProducts = GetAllProducts(this);

            // Returns the first part-number match ignoring case, or null when there is none.
            IPRODUCT objProduct = lstProducts.FirstOrDefault(objItem => { return objItem.PartNumber.Equals(sPartNumber, StringComparison.InvariantCultureIgnoreCase); });

            if (objProduct == null)
            {
                return null;
            }

            ModelProduct objResult = new ModelProduct(Location, objProduct);
            
            return objResult;
        }

        /// <summary>
        /// Clear the list of all loaded products only.
        /// </summary>
        public void RefreshCategoryProducts()
        {
            ClearProducts(this);
        }

        /// <summary>
        /// Only adds to the in-memory cache through AddProduct, and only if this library's products
        /// are already loaded.
        /// </summary>
        public void AddProductToCategory(IPRODUCT objProduct)
        {
            AddProduct(this, objProduct);
        }

        /// <summary>
        /// Reads a library-level extended property as boolean text. A missing property yields
        /// false.
        /// </summary>
        public bool IsPlumbingLibrary(string sPropertyId)
        {
            IEXTENDED_PROPERTY_VALUE val = null;
            if (this.Library.GenericExtendedProperties.Contains(sPropertyId))
            {
                val = this.Library.GenericExtendedProperties.GetMapExtendedPropertyValues()[sPropertyId];
            }

            if (val == null)
            {
                return false;
            }

            bool bResult = false;
            string sValue = val.Value.ToString();
            // TryParse accepts "true" or "false" in any case. Any other text leaves bResult false.
            bool.TryParse(sValue, out bResult);

            return bResult;
        }

        public List<IPRODUCT> GetProductsDeriveFromCategory(Type objParentCategory)
        {
            List<IPRODUCT> lstProducts = new List<IPRODUCT>();

            List<IPRODUCT> lstAllProducts = GetAllProducts(this);
            // Keeps products whose category type reports IsDerivedFrom for the given type.
            lstProducts = lstAllProducts.Where(objItem => { return objItem.CategoryType.IsDerivedFrom(objParentCategory); }).ToList();

            return lstProducts;
        }

        public IList<ILAYER> GetLayers()
        {
            IList<ILAYER> lstResult = new List<ILAYER>();
            if (_objLibrary.GenericExtendedProperties.GetMapExtendedPropertyValues().ContainsKey("layers"))
            {
                // When no "layers" entry exists, an empty list is returned. When the entry exists
                // but its value is not an IList<ILAYER>, the `as` cast gives null, so callers can
                // receive null.
                lstResult = _objLibrary.GenericExtendedProperties.GetMapExtendedPropertyValues()["layers"].Value as IList<ILAYER>;
            }

            return lstResult;
        }

        #endregion

        #region Getters / Setters

        private ObservableCollection<ModelProductClassification> GetProductClassificationsModel()
        {
            if (_lstProductClassificationModel == null)
            {
                LoadProductClassificationModel();
            }

            return _lstProductClassificationModel;
        }

        private ObservableCollection<ViewModelProductClassification> GetProductClassificationsViewModel()
        {
            if (_lstProductClassificationViewModel == null)
            {
                LoadProductClassificationViewModel();
            }

            return _lstProductClassificationViewModel;
        }

        /// <summary>
        /// Gets the Location.
        /// </summary>
        public ModelLocation Location
        {
            get
            {
                return _objAuthor.Location;
            }
        }

        /// <summary>
        /// Gets the Author.
        /// </summary>
        public ModelAuthor Author
        {
            get
            {
                return _objAuthor;
            }
        }

        /// <summary>
        /// Gets the Library.
        /// </summary>
        public ILIBRARY Library
        {
            get
            {
                return _objLibrary;
            }
        }

        public string Path
        {
            get
            {
                // Combines the author's folder with the library number; for example, "Authors\A"
                // and "12" give "Authors\A\12". This value is also the product cache key.
                return System.IO.Path.Combine(Author.Path, Number);
            }
        }

        public string CatalogCode
        {
            get
            {
                return _objLibrary.CatalogCode;
            }
        }

        public string Number
        {
            get
            {
                return _objLibrary.Number;
            }
        }

        public string Name
        {
            get
            {
                return _objLibrary.Name;
            }
        }

        public ObservableCollection<ModelProductClassification> ProductClassifications
        {
            get
            {
                return GetProductClassificationsModel();
            }
        }

        public ObservableCollection<ViewModelProductClassification> ProductClassificationsViewModel
        {
            get
            {
                return GetProductClassificationsViewModel();
            }
        }

        /// <summary>
        /// Builds a new collection on every read, so changes to the returned collection are not
        /// kept.
        /// </summary>
        public ObservableCollection<GENERIC_PROPERTY> PropertiesOnlySuggested
        {
            get
            {
                ObservableCollection<GENERIC_PROPERTY> lstResult = new ObservableCollection<GENERIC_PROPERTY>();

                foreach (IEXTENDED_PROPERTY_VALUE objExtendedPropertyValue in this.Library.GenericExtendedProperties.GetMapExtendedPropertyValues().Values)
                {
                    EXTENDED_PROPERTY_VALUE objValue = (EXTENDED_PROPERTY_VALUE)objExtendedPropertyValue;
                    // The cast assumes every stored value is the concrete EXTENDED_PROPERTY_VALUE.
                    // Only generic properties flagged IsOnlySuggested are wrapped in new
                    // GENERIC_PROPERTY objects.
                    if (objValue.ExtendedProperty.Type == ExtendedPropertyType.GenericProperty && ((IGENERIC_PROPERTY)objValue.Value).IsOnlySuggested)
                    {
                        lstResult.Add(new GENERIC_PROPERTY((IGENERIC_PROPERTY)objValue.Value));
                    }
                }

                return lstResult;
            }
        }

        #endregion
    }
}
