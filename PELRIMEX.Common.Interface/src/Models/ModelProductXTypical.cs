/*
 * Represents one product, placed under one or more handles, together with the typicals that could
 * be chosen for it. On construction it collects candidate typicals from the library typical
 * services of the product's location manager and from the current local typical services.
 * AvailableTypicals then serves them sorted by name, or filtered by the search text. Switching
 * SearchOnlyMainItem reruns both searches, by main product or by any product, and clears the
 * filter. The chosen typical is set through SetTypical or by number in the constructor. AddHandle
 * collects handles, so ItemCount reports how many placements share this product.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Services;
using PELRIMEX.IO.File.Data;

namespace PELRIMEX.Common.Interface.Models
{
    public class ModelProductXTypical : AModelAncestor
    {
        #region MEMBERS

        /// <summary>
        /// Handles are appended without a duplicate check, so the same handle added twice counts
        /// twice in ItemCount.
        /// </summary>
        private List<string> _lstHandles;

        private ModelProduct _objProduct;
        
        private ITypical _objSelectTypical;
        private bool _bSearchOnlyMainItem;
        private string _sAvailableTypicalsSearchCriteria;
        /// <summary>
        /// Full search result; the displayed collection is always derived from it.
        /// </summary>
        private List<ITypical> _lstTypicals;
        /// <summary>
        /// Cache behind AvailableTypicals; null means the next read rebuilds it from _lstTypicals
        /// sorted by name.
        /// </summary>
        private ObservableCollection<ITypical> _lstAvailableTypicals;

        #endregion

        #region CONSTRUCTORS

        public ModelProductXTypical(string sHandle, ModelProduct objProduct)
        {
            _lstHandles = new List<string>();
            _lstHandles.Add(sHandle);

            _objProduct = objProduct;

            InitializeAttributes();
        }

        public ModelProductXTypical(string sHandle, ModelProduct objProduct, string sSelectedTypicalNumber)
        {
            _lstHandles = new List<string>();
            _lstHandles.Add(sHandle);

            _objProduct = objProduct;

            InitializeAttributes();

            // Reading AvailableTypicals here builds the name-sorted cache; the number match
            // ignores case.
            var objFilter = AvailableTypicals.Where((ITypical objTypical) =>
                                                    {
                                                        return objTypical.Number.Equals(sSelectedTypicalNumber, StringComparison.InvariantCultureIgnoreCase);
                                                    });
            // If no typical has that number the selection stays null, and no change event is
            // raised during construction.
            if (objFilter.Count() > 0)
            {
                _objSelectTypical = objFilter.First();
            }
        }

        private void InitializeAttributes()
        {
            // The flag and filter are reset first, so the initial list comes from the by-product
            // searches; both searches receive the same _lstTypicals, library services before local
            // ones.
            _bSearchOnlyMainItem = false;
            _sAvailableTypicalsSearchCriteria = string.Empty;
            _lstTypicals = new List<ITypical>();

            if (_bSearchOnlyMainItem)
            {
                _objProduct.Location.Manager.LibraryTypicalServices.SearchTypicalsByMainProduct(_lstTypicals, _objProduct.Product);
                ServiceManager.Current.LocalTypicalServices.SearchTypicalsByMainProduct(_lstTypicals, _objProduct.Product);
            }
            else
            {
                _objProduct.Location.Manager.LibraryTypicalServices.SearchTypicalsByProduct(_lstTypicals, _objProduct.Product);
                ServiceManager.Current.LocalTypicalServices.SearchTypicalsByProduct(_lstTypicals, _objProduct.Product);
            }
        }

        #endregion

        #region METHODS

        public bool EqualsProduct(PELRIMEXProduct objProduct)
        {
            // Matches on author number, library number and part number, all ignoring case; e.g.
            // author "a1", library "L2" and part "X-9" equal a product with AuthorId "A1",
            // LibraryId "l2" and Id "x-9".
            return (_objProduct.Author.Number.Equals(objProduct.AuthorId, StringComparison.InvariantCultureIgnoreCase))
                    && (_objProduct.Library.Number.Equals(objProduct.LibraryId, StringComparison.InvariantCultureIgnoreCase))
                    && (_objProduct.PartNumber.Equals(objProduct.Id, StringComparison.InvariantCultureIgnoreCase));
        }

        public void AddHandle(string sHandle)
        {
            _lstHandles.Add(sHandle);
        }

        public bool HasHandle(string sHandle)
        {
            // Exact, case-sensitive match through List.Contains.
            return _lstHandles.Contains(sHandle);
        }

        public void SetTypical(ITypical objTypical)
        {
            _objSelectTypical = objTypical;
            // Only SelectedTypicalName is notified; SelectedTypical itself gets no event.
            FirePropertyChanged("SelectedTypicalName");
        }

        private ObservableCollection<ITypical> GetAvailableTypicals()
        {
            if (null != _lstAvailableTypicals)
            {
                return _lstAvailableTypicals;
            }

            // Name order applies only when the list is rebuilt from the full result; a filtered
            // list from SetAvailableTypicalsSearchCriteria keeps the order of _lstTypicals.
            _lstAvailableTypicals = new ObservableCollection<ITypical>(_lstTypicals.Cast<ITypical>().
                                                                                     OrderBy((ITypical objItem) =>
                                                                                     {
                                                                                         return objItem.Name;
                                                                                     }));
            return _lstAvailableTypicals;
        }

        private void SetSearchOnlyMainItem(bool bValue)
        {
            // Setting the same value returns early, keeping the current filter and cache.
            if (_bSearchOnlyMainItem == bValue)
            {
                return;
            }
            
            _bSearchOnlyMainItem = bValue;
            // A fresh list replaces the previous mode's results before both searches are given it.
            _lstTypicals = new List<ITypical>();

            if (_bSearchOnlyMainItem)
            {
                _objProduct.Location.Manager.LibraryTypicalServices.SearchTypicalsByMainProduct(_lstTypicals, _objProduct.Product);
                ServiceManager.Current.LocalTypicalServices.SearchTypicalsByMainProduct(_lstTypicals, _objProduct.Product);
            }
            else
            {
                _objProduct.Location.Manager.LibraryTypicalServices.SearchTypicalsByProduct(_lstTypicals, _objProduct.Product);
                ServiceManager.Current.LocalTypicalServices.SearchTypicalsByProduct(_lstTypicals, _objProduct.Product);
            }

            // Clearing the cache and the filter makes the next AvailableTypicals read return the
            // full new result sorted by name.
            _lstAvailableTypicals = null;
            _sAvailableTypicalsSearchCriteria = string.Empty;
            FirePropertyChanged("SearchOnlyMainItem");
            FirePropertyChanged("AvailableTypicals");
            FirePropertyChanged("AvailableTypicalsSearchCriteria");
        }

        private void SetAvailableTypicalsSearchCriteria(string sValue)
        {
            // Compared ignoring case against the stored lowercase text, so "ABC" after "abc" is a
            // no-op; a null value differs from any stored text and falls through to the clearing
            // branch.
            if (_sAvailableTypicalsSearchCriteria.Equals(sValue, StringComparison.InvariantCultureIgnoreCase))
            {
                return;
            }

            if (!string.IsNullOrEmpty(sValue))
            {
                // Example: "Pump" is stored as "pump" and keeps a typical named "Main PUMP set",
                // or one whose description contains "pump".
                _sAvailableTypicalsSearchCriteria = sValue.ToLower();
                var objFilter = _lstTypicals.Where((ITypical objTypical) =>
                                                    {
                                                        return objTypical.Name.ToLower().Contains(_sAvailableTypicalsSearchCriteria)
                                                        || objTypical.Description.ToLower().Contains(_sAvailableTypicalsSearchCriteria);
                                                    });

                // The filtered collection replaces the cache, so it stays until the criteria or
                // the mode change.
                _lstAvailableTypicals = new ObservableCollection<ITypical>(objFilter.Cast<ITypical>());
            }
            else
            {
                _sAvailableTypicalsSearchCriteria = string.Empty;
                // A null cache makes the next read rebuild the full sorted list.
                _lstAvailableTypicals = null;
            }

            FirePropertyChanged("AvailableTypicalsSearchCriteria");
            FirePropertyChanged("AvailableTypicals");
        }        

        #endregion

        #region ATRIBUTES

        public List<string> Handles
        {
            get
            {
                return _lstHandles;
            }
        }

        public ModelProduct Product
        {
            get
            {
                return _objProduct;
            }
        }

        public ITypical SelectedTypical
        {
            get
            {
                return _objSelectTypical;
            }
        }

        public bool SearchOnlyMainItem
        {
            get
            {
                return _bSearchOnlyMainItem;
            }
            set
            {
                SetSearchOnlyMainItem(value);
            }
        }

        public string AvailableTypicalsSearchCriteria
        {
            get
            {
                return _sAvailableTypicalsSearchCriteria;
            }
            set
            {
                SetAvailableTypicalsSearchCriteria(value);
            }
        }

        public ObservableCollection<ITypical> AvailableTypicals
        {
            get
            {
                return GetAvailableTypicals();
            }
        }

        /// <summary>
        /// Shows names, while EqualsProduct compares the author and library numbers.
        /// </summary>
        public string Author
        {
            get
            {
                return _objProduct.Author.Name;
            }
        }

        public string Library
        {
            get
            {
                return _objProduct.Library.Name;
            }
        }

        public string PartNumber
        {
            get
            {
                return _objProduct.PartNumber;
            }
        }

        /// <summary>
        /// Counts handles, duplicates included.
        /// </summary>
        public int ItemCount
        {
            get
            {
                return _lstHandles.Count;
            }
        }

        public string SelectedTypicalName
        {
            get
            {
                // Null when nothing is selected, either before SetTypical runs or when the
                // constructor's number had no match.
                if (null != _objSelectTypical)
                {
                    return _objSelectTypical.Name;
                }
                else
                {
                    return null;
                }
            }
        }

        #endregion
    }
}
