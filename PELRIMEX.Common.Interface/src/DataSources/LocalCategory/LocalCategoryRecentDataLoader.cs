/*
 * Lists recent items of a location limited to the given categories. Typicals qualify by category,
 * and products qualify by category and by socket diameter. It replaces the plain recent-items read
 * with the statistics services' validating loads. Each load gets a callback that appends only
 * matching items to the list the base class pages through.
 */
using PELRIMEX.Common.Interface.DataSources.Local;
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.DAO;
using PELRIMEX.Core.Entities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace PELRIMEX.Common.Interface.DataSources.LocalCategory
{
    public class LocalCategoryRecentDataLoader : LocalRecentDataLoader
    {
        List<Category> categories;
        double diameter;
        bool useTypical;
        bool useProduct;

        /// <summary>
        /// Without a diameter argument the diameter is 0.0, so only products with a socket whose
        /// diameter is exactly 0 pass the product check.
        /// </summary>
        public LocalCategoryRecentDataLoader(IGraphicTypeFilter iGraphicTypeFilter,
            PELRIMEX.Core.Entities.Search.SearchGraphicFilter objGraphicType,
            List<Category> categories, bool useTypical, bool useProduct):
            base (iGraphicTypeFilter, objGraphicType)
        {
            Initialize(categories, useTypical, useProduct, 0.0);
        }

        public LocalCategoryRecentDataLoader(IGraphicTypeFilter iGraphicTypeFilter,
            PELRIMEX.Core.Entities.Search.SearchGraphicFilter objGraphicType,
            List<Category> categories, bool useTypical, bool useProduct, double diameter)
            : base(iGraphicTypeFilter, objGraphicType)
        {
            Initialize(categories, useTypical, useProduct, diameter);
        }

        private void Initialize(List<Category> categories, bool useTypical, bool useProduct, double diameter)
        {
            this.categories = categories;
            this.diameter = diameter;
            this.useTypical = useTypical;
            this.useProduct = useProduct;
        }

        protected override void DoLoadOriginalItems(ModelLocation objLocation, IList<ILIBRARY_ITEM> lstLibraryItems, int iOffset, int iPageSize)
        {
            // The typical and product loads use the same offset and page size and append to the
            // same list. The base class then advances this location's offset by the combined
            // count.
            if (useTypical)
            {
                // Appends a typical when any of its category codes is among the given categories,
                // and only once even if several match; other typical kinds are ignored.
                Action<IEDITABLE_TYPICAL> findModelLibraryTypical = (IEDITABLE_TYPICAL typical) =>
                {
                    ModelLibraryTypical lib = typical as ModelLibraryTypical;
                    if (null != lib)
                    {
                        var lstCategoriesCodes = lib.AllCategories;
                        foreach (var iCategoryCode in lstCategoriesCodes)
                        {
                            if (categories.Find(x => x.Identifier == iCategoryCode) != null)
                            {
                                lstLibraryItems.Add(lib);
                                return;
                            }
                        }
                    }
                };

                objLocation.Manager.StatisticsServices.LoadRecentItemsValidationTypical(lstLibraryItems,
                    findModelLibraryTypical, iOffset, iPageSize);
            }

            if (useProduct)
            {
                // Appends a product only if its category type is listed and at least one socket
                // has a "diameter" property equal to the stored diameter, parsed with invariant
                // culture.
                Action<IPRODUCT> findIproducts = (IPRODUCT product) =>
                {
                    if (categories.Find(x => x.Identifier == product.CategoryType.Identifier) != null)
                    {
                        if (product.Sockets.Where(socket =>
                           socket.ExtendedProperties.GetMapExtendedPropertyValues().ContainsKey("diameter") &&
                           Double.Parse(socket.ExtendedProperties.GetMapExtendedPropertyValues()["diameter"].Value.ToString(),
                           CultureInfo.InvariantCulture.NumberFormat) == this.diameter).Count() > 0)
                        {
                            lstLibraryItems.Add(product);
                        }
                    }
                };
                
                objLocation.Manager.StatisticsServices.LoadRecentItemsValidationProduct(lstLibraryItems,
                    findIproducts, iOffset, iPageSize);
            }
        }


    }
}
