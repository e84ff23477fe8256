/*
 * Keeps a static, de-duplicated set of the products in the current project and tells listeners
 * when it changes. A whole-project switch rebuilds the set and raises UniqueProductsChanged with
 * the full array and the current CategoriesFilter. Such a switch comes from ChangeCurrentProject,
 * or from ReloadUniqueProducts, which pulls the project through the GetProjectFromUI handler.
 * ItemAdded and ItemRemoved edit the set one product at a time and raise the matching single-item
 * event only when the set really changed. All state is static, so every caller shares one set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.IO.File.Data;
using PELRIMEX.Core.Entities;
using PELRIMEX.Common.Interface.Services;

namespace PELRIMEX.Common.Interface.DataSources
{
    public class CurrentProjectListener
    {
        /// <summary>
        /// Keyed by AuthorNumber, LibraryNumber and ProductPartNumber joined with no separator,
        /// e.g. "A1"+"L2"+"P3" gives "A1L2P3"; the first product stored under a key is kept.
        /// </summary>
        static Dictionary<string, PELRIMEXProduct> _mapProjectProducts = new Dictionary<string,PELRIMEXProduct>();

        static List<Category> _categoriesFilter = null;

        public static event Func<PELRIMEXProject> GetProjectFromUI;

        public static event Action<PELRIMEXProduct[], List<Category>> UniqueProductsChanged;
        public static event Action<PELRIMEXProduct> UniqueProductsAdded;
        public static event Action<PELRIMEXProduct> UniqueProductsRemoved;


        private static bool AddItem(PELRIMEXProduct objProduct)
        {
            string sKey = objProduct.AuthorNumber + objProduct.LibraryNumber + objProduct.ProductPartNumber;

            // Returns true only when the key was new, which is what lets ItemAdded stay silent on
            // duplicates.
            if (!_mapProjectProducts.ContainsKey(sKey))
            {
                _mapProjectProducts[sKey] = objProduct;
                return true;
            }

            return false;
        }

        private static bool RemoveItem(PELRIMEXProduct objProduct)
        {
            string sKey = objProduct.AuthorNumber + objProduct.LibraryNumber + objProduct.ProductPartNumber;

            if (_mapProjectProducts.ContainsKey(sKey))
            {
                _mapProjectProducts.Remove(sKey);
                return true;
            }

            return false;
        }

        private static void AddItems(PELRIMEXProject objProject)
        {
            foreach (var objItem in objProject.Products)
            {
                AddItem(objItem);
            }
        }

        public static void ChangeCurrentProject(PELRIMEXProject objProject)
        {
            // Clearing first makes the event carry exactly the new project's products, not a merge
            // with the old ones.
            _mapProjectProducts.Clear();

            AddItems(objProject);

            if (UniqueProductsChanged != null)
            {
                // The array is a copy taken now, so later edits to the map don't change what
                // handlers received.
                UniqueProductsChanged(_mapProjectProducts.Values.ToArray(), CategoriesFilter);
            }
        }

        public static void ItemAdded(PELRIMEXProduct objProduct)
        {
            if (objProduct == null)
                return;

            if (AddItem(objProduct))
            {
                if(UniqueProductsAdded != null)
                    UniqueProductsAdded(objProduct);
            }
        }

        public static void ItemRemoved(PELRIMEXProduct objProduct)
        {
            if (objProduct == null)
                return;

            if(RemoveItem(objProduct))
            {
                if(UniqueProductsRemoved != null)
                    UniqueProductsRemoved(objProduct);
            }
        }

        /// <summary>
        /// Stored only to be passed along with UniqueProductsChanged; nothing here filters by it.
        /// </summary>
        public static List<Category> CategoriesFilter
        {
            get { return _categoriesFilter; }
            set { _categoriesFilter = value; }
        }

        public static void ReloadUniqueProducts()
        {
            // The map is emptied even when no handler is attached or the handler returns null, and
            // in those cases no event tells listeners.
            _mapProjectProducts.Clear();

            if(GetProjectFromUI != null)
            {
                PELRIMEXProject objProjectActive = GetProjectFromUI();
                if(objProjectActive != null)
                {
                    ChangeCurrentProject(objProjectActive);
                }
            }
        }

        public static ICollection<PELRIMEXProduct> UniqueProducts
        {
            get
            {
                // Live view of the dictionary values, so it reflects later adds and removes.
                return _mapProjectProducts.Values;
            }
        }

        public static int UniqueProductsCount
        {
            get
            {
                return _mapProjectProducts.Count;
            }
        }
    }
}
