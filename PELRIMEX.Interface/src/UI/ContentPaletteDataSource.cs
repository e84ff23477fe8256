using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Entities.Search;
using PELRIMEX.Core.Entities.Search.Criterias;
using PELRIMEX.Core.Entities.Search.Fields;
using PELRIMEX.Core.Services;

namespace PELRIMEX.Interface.UI
{
    /// <summary>
    /// What the content palette lists and what it does with the item the user inserts. The general
    /// palette lists every product with a DWG graphic and raises WindowController.OnInsertRequested;
    /// the electrical palette keeps its categories and hands the library item to the CAD side; the
    /// plumbing palette keeps its categories, its library and its nominal diameter and hands the
    /// product graphic to the CAD side. It holds no window, so it runs wherever the content library
    /// does.
    /// </summary>
    public class ContentPaletteDataSource
    {
        #region Constants
        private const string CONST_S_DIAMETER_PROPERTY = "diameter";
        #endregion

        #region Members
        private List<Category> _lstCategories;
        private ILIBRARY _objLibrary;
        private double? _dDiameter;
        private Action _actOnClosing;
        private Action<ILIBRARY_ITEM> _actOnItemInsert;
        private Action<AModelProductGraphic> _actOnProductInsert;
        private bool _bRestoreOnClose;
        #endregion

        #region Constructors
        /// <summary>
        /// The general palette: no category filter, inserts through WindowController.OnInsertRequested.
        /// </summary>
        public ContentPaletteDataSource()
        {
            _lstCategories = new List<Category>();
        }

        /// <summary>
        /// The electrical palette: only the given categories, and the chosen library item goes to
        /// actOnItemInsert.
        /// </summary>
        public ContentPaletteDataSource(List<Category> lstCategories, Action actOnClosing, Action<ILIBRARY_ITEM> actOnItemInsert)
        {
            _lstCategories = lstCategories ?? new List<Category>();
            _actOnClosing = actOnClosing;
            _actOnItemInsert = actOnItemInsert;
        }

        /// <summary>
        /// The plumbing palette: only the given categories of the given library whose sockets have the
        /// nominal diameter, and the chosen product's graphic goes to actOnProductInsert. With
        /// bRestoreOnClose the palette goes back to the general content when it closes.
        /// </summary>
        public ContentPaletteDataSource(List<Category> lstCategories, ILIBRARY objLibrary, double dDiameter, Action actOnClosing, Action<AModelProductGraphic> actOnProductInsert, bool bRestoreOnClose)
        {
            _lstCategories = lstCategories ?? new List<Category>();
            _objLibrary = objLibrary;
            _dDiameter = dDiameter;
            _actOnClosing = actOnClosing;
            _actOnProductInsert = actOnProductInsert;
            _bRestoreOnClose = bRestoreOnClose;
        }
        #endregion

        #region Properties
        internal bool RestoreOnClose
        {
            get { return _bRestoreOnClose; }
        }
        #endregion

        #region Methods - Public
        /// <summary>
        /// The palette's items for a search term (an empty term lists them all): the products with a DWG
        /// graphic, in every available location, whose text contains the term and that pass the
        /// palette's filters.
        /// </summary>
        public IList<ILIBRARY_ITEM> Search(string sTerm)
        {
            List<ILIBRARY_ITEM> lstItems = new List<ILIBRARY_ITEM>();
            List<ILOCATION> lstLocations = new List<ILOCATION>();
            ServiceManager.Current.LocationServices.LoadLocations(lstLocations);

            foreach (ILOCATION objLocation in lstLocations)
            {
                if (!objLocation.IsAvailable)
                {
                    continue;
                }

                // The search reads the libraries' indexes, built here for the libraries that lack one.
                SearchServices objSearchServices = ServiceManager.Current.GetManager(objLocation).SearchServices;
                objSearchServices.GenerateMissingIndexes();
                ISearch objSearch = objSearchServices.SearchAllConditions(CreateConditions(sTerm ?? string.Empty), SearchGraphicFilter.DWG2D3D);
                foreach (ISearchResult objResult in objSearch.Results)
                {
                    if (IsInPalette(objResult.Item))
                    {
                        lstItems.Add(objResult.Item);
                    }
                }
            }
            return lstItems;
        }

        /// <summary>
        /// The user inserts an item: the electrical palette hands the library item on; the others hand
        /// on the product's graphic (2D before 3D), the plumbing palette to its own action and the
        /// general palette to WindowController.OnInsertRequested.
        /// </summary>
        public void Insert(ILIBRARY_ITEM objItem)
        {
            if (_actOnItemInsert != null)
            {
                _actOnItemInsert(objItem);
                return;
            }

            AModelProductGraphic objGraphic = GetInsertGraphic(objItem as IPRODUCT);
            if (objGraphic == null)
            {
                return;
            }

            if (_actOnProductInsert != null)
            {
                _actOnProductInsert(objGraphic);
            }
            else
            {
                WindowController.RequestInsert(objGraphic);
            }
        }

        /// <summary>
        /// The palette closed: its closing action runs.
        /// </summary>
        public void Close()
        {
            if (_actOnClosing != null)
            {
                _actOnClosing();
            }
        }

        /// <summary>
        /// The graphic the CAD side inserts for a product: its 2D DWG, else its 3D DWG.
        /// </summary>
        internal static AModelProductGraphic GetInsertGraphic(IPRODUCT objProduct)
        {
            if (objProduct == null)
            {
                return null;
            }

            ModelProduct objModelProduct = ServiceCache.GetProduct(objProduct);
            if (objModelProduct == null)
            {
                return null;
            }
            if (objModelProduct.HasGraphicDWG2D)
            {
                return objModelProduct.GraphicDWG2D;
            }
            if (objModelProduct.HasGraphicDWG3D)
            {
                return objModelProduct.GraphicDWG3D;
            }
            return null;
        }
        #endregion

        #region Methods - Private
        /// <summary>
        /// One condition that looks for the term in all the item's fields, as the keyword search of the
        /// content library does.
        /// </summary>
        private static IList<SearchCondition> CreateConditions(string sTerm)
        {
            List<ISearchField> lstFields = new List<ISearchField>();
            SearchServices.LoadAllFields(lstFields);

            ISearchField objField = lstFields.FirstOrDefault(objItem => objItem is AllFieldsField);
            ISearchCriteria objCriteria = objField.CriteriaType.AvaliableCriterias.FirstOrDefault(objItem => objItem is StringContainsCriteria);

            List<SearchCondition> lstConditions = new List<SearchCondition>();
            lstConditions.Add(SearchServices.CreateNewCondition(sTerm, objField, objCriteria));
            return lstConditions;
        }

        /// <summary>
        /// A product passes when its category is one of the palette's (any, when it has none), it is
        /// in the palette's library (when it has one) and one of its sockets has the palette's
        /// diameter (when it has one).
        /// </summary>
        private bool IsInPalette(ILIBRARY_ITEM objItem)
        {
            IPRODUCT objProduct = objItem as IPRODUCT;
            if (objProduct == null)
            {
                return false;
            }

            if (_lstCategories.Count > 0 && (objProduct.CategoryType == null || !_lstCategories.Any(objCategory => objCategory.Identifier == objProduct.CategoryType.Identifier)))
            {
                return false;
            }

            if (_objLibrary != null && !(objProduct.Library.Number == _objLibrary.Number && objProduct.Library.Author.Number == _objLibrary.Author.Number))
            {
                return false;
            }

            if (_dDiameter.HasValue && !objProduct.Sockets.Any(objSocket => HasDiameter(objSocket, _dDiameter.Value)))
            {
                return false;
            }
            return true;
        }

        private static bool HasDiameter(ISOCKET objSocket, double dDiameter)
        {
            var mapValues = objSocket.ExtendedProperties.GetMapExtendedPropertyValues();
            return mapValues.ContainsKey(CONST_S_DIAMETER_PROPERTY)
                && Double.Parse(mapValues[CONST_S_DIAMETER_PROPERTY].Value.ToString(), CultureInfo.InvariantCulture.NumberFormat) == dDiameter;
        }
        #endregion
    }
}
