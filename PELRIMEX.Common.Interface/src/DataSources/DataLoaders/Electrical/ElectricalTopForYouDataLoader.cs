/*
 * Builds pages of display items from the typicals in a fixed set of categories. LoadItems asks for
 * page 1, and LoadNextItems turns the page number into an offset and has ServiceCache fill that
 * window of typicals. Each typical is then turned into an item by GetItem, and only items that are
 * not null and not already in the target collection are appended. GetItem chooses a lookup path
 * from the source's runtime type and keeps the result only if the graphic type filter accepts it.
 * All lookups run under one static lock, and any failure is logged and skipped so that the rest of
 * the page still loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.Common.Interface.Models.Metro;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Entities.Search;

namespace PELRIMEX.Common.Interface.DataSources.DataLoaders.Electrical
{
    public class ElectricalTopForYouDataLoader : AListDataLoader
    {
        /// <summary>
        /// Decides which resolved models may become items; every branch of GetItem consults it
        /// before creating one.
        /// </summary>
        private IGraphicTypeFilter _iGraphicTypeFilter;
        private List<Category> _lstCategories;

        /// <summary>
        /// Static, so one lock is shared by every instance of this loader; cache lookups and item
        /// creation from concurrent loaders run one at a time.
        /// </summary>
        private static readonly object _objParallelListLocker = new object();

        public ElectricalTopForYouDataLoader(IGraphicTypeFilter iGraphicTypeFilter, SearchGraphicFilter objGraphicType, List<Category> lstCategories) : base(objGraphicType)
        {
            _iGraphicTypeFilter = iGraphicTypeFilter;
            _lstCategories = lstCategories;
        }

        ~ElectricalTopForYouDataLoader()
        {
        }

        protected override void LoadItems(ICollection<IMetroItem> lstItems, int iPageSize)
        {
            LoadNextItems(lstItems, 1, iPageSize);
        }

        protected override void LoadNextItems(ICollection<IMetroItem> lstItems, int iPage, int iPageSize)
        {
            // Pages are 1-based: page 1 gives offset 0, and page 3 with a page size of 20 gives
            // offset 40.
            int iOffset = (iPage - 1)*iPageSize;
            List<ModelLibraryTypical> lstTypicals = new List<ModelLibraryTypical>();

            DoLoadOriginalItems(lstTypicals, iOffset, iPageSize);
            
            // The loop variable is typed as a library item, so GetItem's type checks, not the
            // list's element type, decide which path each typical takes.
            foreach (ILIBRARY_ITEM objItem in lstTypicals)
            {
                IMetroItem objMetroItem = GetItem(objItem);

                // The Contains check relies on IMetroItem equality, so items already added from
                // earlier pages are not appended twice; a null marks a rejected or failed source.
                if (objMetroItem != null && !lstItems.Contains(objMetroItem))
                {
                    lstItems.Add(objMetroItem);
                }
            }
        }

        /// <summary>
        /// Returns the item for one source, or null when the source is null, the filter rejects the
        /// model, the lookup finds nothing, or an exception occurs. The IPRODUCT test runs first,
        /// so a source matching more than one branch is treated as a product.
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
                        if (_iGraphicTypeFilter.IsValid(objModelItem))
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
                        if (_iGraphicTypeFilter.IsValid(objModelItem))
                        {
                            return MetroItemFactory.CreateItem(objModelItem);
                        }
                    }
                }
                else
                {
                    lock (_objParallelListLocker)
                    {
                        // For any other library item, the product is found by its location,
                        // author, library and identifier numbers; a null result means no match,
                        // and it is tested before the filter runs.
                        ModelProduct objModelItem = ServiceCache.SearchProduct(objSourceItem.Library.Location.Number, objSourceItem.Library.Author.Number, objSourceItem.Library.Number, objSourceItem.Identifier);
                        if (objModelItem != null && _iGraphicTypeFilter.IsValid(objModelItem))
                        {
                            return MetroItemFactory.CreateItem(objModelItem);
                        }
                    }
                }
            }
            catch (Exception objException)
            {
                // Any exception from the lookup, the filter or the factory lands here, and is
                // logged with the source's description; objSourceItem is known to be non-null at
                // this point.
                ServiceLogger.LogMessage(string.Format("*** ERROR trying to get the item ({0}) to fill the electrical top for you. See details below.", objSourceItem.Description));
                ServiceLogger.LogError(objException);
            }

            return null;
        }

        protected void DoLoadOriginalItems(List<ModelLibraryTypical> lstLibraryItems, int iOffset, int iPageSize)
        {
            // The cache applies the offset and page size to the category list; this loader does no
            // windowing of its own.
            ServiceCache.FillTypicalsFromCategory(lstLibraryItems, _lstCategories, iOffset, iPageSize);
        }
    }
}
