/*
 * Builds pages of display items from products that belong to given categories, to one library and
 * to one diameter. The constructor turns the library interface into a ModelLibrary through a
 * location and an author model, and stores it with the categories and the diameter for every page
 * query. LoadItems asks for page 1, and LoadNextItems turns the page number into an offset and has
 * ServiceCache fill that window of products. Each product's underlying item goes through GetItem,
 * which resolves it by runtime type under a static lock and keeps it only if the graphic type
 * filter accepts it. Null and already present items are not appended.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELRIMEX.Common.Interface.DataSources.Listeners;
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.Common.Interface.Models.Metro;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Entities.Search;

namespace PELRIMEX.Common.Interface.DataSources.DataLoaders.Plumbing
{
    public class PlumbingTopForYouDataLoader : AListDataLoader
    {
        #region Fields
        /// <summary>
        /// Static, so this lock serializes item resolution across all instances of this loader; it
        /// is a separate object from the electrical loader's lock.
        /// </summary>
        private static readonly object _objParallelListLocker = new object();
        private IGraphicTypeFilter graphicTypeFilter;
        private List<Category> categories;
        /// <summary>
        /// Passed unchanged to the cache with every page request, so all pages of one loader share
        /// the same diameter.
        /// </summary>
        private double diameter;
        private ModelLibrary modelLibrary;
        #endregion Fields

        public PlumbingTopForYouDataLoader(IGraphicTypeFilter graphicTypeFilter, 
                                          SearchGraphicFilter objGraphicType, 
                                          List<Category> categories,
                                          ILIBRARY library,
                                          double diameter) : base(objGraphicType)
        {
            this.graphicTypeFilter = graphicTypeFilter;
            this.categories = categories;
            this.diameter = diameter;
            // The model chain is built once, from location to author to library; library, its
            // Author and the author's Location are dereferenced here, so a null in any of them
            // throws during construction.
            ModelLocation ModelLocation = new ModelLocation(library.Author.Location);
            ModelAuthor ModelAuthor = new ModelAuthor(ModelLocation, library.Author);
            this.modelLibrary = new ModelLibrary(ModelAuthor, library);
        }

        ~PlumbingTopForYouDataLoader()
        {
        }

        protected override void LoadItems(ICollection<IMetroItem> lstItems, int iPageSize)
        {
            LoadNextItems(lstItems, 1, iPageSize);
        }

        protected override void LoadNextItems(ICollection<IMetroItem> lstItems, int iPage, int iPageSize)
        {
            // Pages are 1-based: page 2 with a page size of 15 gives offset 15.
            int iOffset = (iPage - 1) * iPageSize;
            List<ModelProduct> modelProducts = new List<ModelProduct>();

            DoLoadOriginalItems(modelProducts, iOffset, iPageSize);

            foreach (ModelProduct modelProduct in modelProducts)
            {
                // GetItem receives the model's underlying Product rather than the model, and
                // dispatches on that object's runtime type; a null Product yields no item.
                IMetroItem objMetroItem = GetItem(modelProduct.Product);

                // Skips null results, and items that equal one already collected, including items
                // from earlier pages held in the same collection.
                if (objMetroItem != null && !lstItems.Contains(objMetroItem))
                {
                    lstItems.Add(objMetroItem);
                }
            }
        }

        /// <summary>
        /// Returns null for a null source, a rejected model, a failed search, or any exception; the
        /// IPRODUCT branch is tested first and wins when a source matches several branches.
        /// </summary>
        protected virtual IMetroItem GetItem(ILIBRARY_ITEM objSourceItem)
        {
            if (objSourceItem == null)
            {
                return null;
            }

            try
            {
                if (objSourceItem is IPRODUCT)
                {
                    lock (_objParallelListLocker)
                    {
                        ModelProduct objModelItem = ServiceCache.GetProduct(objSourceItem as IPRODUCT);
                        if (graphicTypeFilter.IsValid(objModelItem))
                        {
                            return MetroItemFactory.CreateItem(objModelItem);
                        }
                    }
                }
                else if (objSourceItem is ModelLibraryTypical)
                {
                    lock (_objParallelListLocker)
                    {
                        ModelLibraryTypical objModelItem = objSourceItem as ModelLibraryTypical;
                        if (graphicTypeFilter.IsValid(objModelItem))
                        {
                            return MetroItemFactory.CreateItem(objModelItem);
                        }
                    }
                }
                else
                {
                    lock (_objParallelListLocker)
                    {
                        // Other library items are resolved by their location, author, library and
                        // identifier numbers, and a null result ends this branch without an item.
                        ModelProduct objModelItem = ServiceCache.SearchProduct(objSourceItem.Library.Location.Number, objSourceItem.Library.Author.Number, objSourceItem.Library.Number, objSourceItem.Identifier);
                        if (objModelItem != null && graphicTypeFilter.IsValid(objModelItem))
                        {
                            return MetroItemFactory.CreateItem(objModelItem);
                        }
                    }
                }
            }
            catch (Exception objException)
            {
                // Logs the exception after the source's description; control then falls through to
                // return null, so the caller just skips this source.
                ServiceLogger.LogMessage(string.Format("*** ERROR trying to get the item ({0}) to fill the electrical top for you. See details below.", objSourceItem.Description));
                ServiceLogger.LogError(objException);
            }

            return null;
        }

        /// <summary>
        /// Converts every source through GetItem and appends each non-null result; unlike
        /// LoadNextItems, it does not check whether the collection already holds the item.
        /// </summary>
        protected void DoListItems(ICollection<IMetroItem> lstItems, IEnumerable<IPRODUCT> lstSourceItems)
        {
            foreach (ILIBRARY_ITEM objSourceItem in lstSourceItems)
            {
                IMetroItem objMetroItem = GetItem(objSourceItem);

                if (objMetroItem != null)
                {
                    lstItems.Add(objMetroItem);
                }
            }
        }

        protected void DoLoadOriginalItems(List<ModelProduct> modelProducts, int iOffset, int iPageSize)
        {
            // Category, window, library and diameter are all handed to the cache, which filters
            // and pages the products.
            ServiceCache.FillProductsFromCategoryAndDiameter(modelProducts, categories, iOffset, iPageSize, modelLibrary, diameter);
        }
    }
}
