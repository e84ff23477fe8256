/*
 * Narrows the category search results to products that have a socket of one given diameter, then
 * pages them. The category-filtered list is cached per location by the base class, and the
 * diameter filter is applied again to it on every request.
 */
using PELRIMEX.Common.Interface.DataSources.Local;
using PELRIMEX.Core.Entities;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace PELRIMEX.Common.Interface.DataSources.LocalCategory
{
    public class LocalCategoryDiameterSearchDataLoader : LocalCategorySearchDataLoader
    {
        protected double diameter;

        public LocalCategoryDiameterSearchDataLoader(string searchTerm, IGraphicTypeFilter graphicTypeFilter, PELRIMEX.Core.Entities.Search.SearchGraphicFilter graphicType, 
            List<Category> categories, double diameter)
            : base(searchTerm, graphicTypeFilter, graphicType, categories)
        {
            this.diameter = diameter;
        }

        /// <summary>
        /// Keeps only products; typicals and other items are dropped. A product passes if at least
        /// one socket has a "diameter" extended property whose value, parsed with invariant
        /// culture, equals the diameter exactly. For example, "2.5" matches 2.5, but "2,5" does not
        /// parse as 2.5.
        /// </summary>
        private IList<ILIBRARY_ITEM> FilterDiameter(IList<ILIBRARY_ITEM> inputResults)
        {
            IList<ILIBRARY_ITEM> results = new List<ILIBRARY_ITEM>();
            foreach (ILIBRARY_ITEM searchItem in inputResults)
            {
                if (searchItem is IPRODUCT)
                {
                    IPRODUCT objProduct = searchItem as IPRODUCT;

                    if (objProduct.Sockets.Where(socket =>
                       socket.ExtendedProperties.GetMapExtendedPropertyValues().ContainsKey("diameter") && 
                       Double.Parse(socket.ExtendedProperties.GetMapExtendedPropertyValues()["diameter"].Value.ToString(),
                       CultureInfo.InvariantCulture.NumberFormat) == this.diameter).Count()>0)
                    {
                        results.Add(searchItem);
                    }
                }
            }
            return results;
        }

        protected override void DoLoadOriginalItems(Models.ModelLocation location, IList<ILIBRARY_ITEM> libraryItems, int offset, int pageSize)
        {
            IList<ILIBRARY_ITEM> results = null;
            // The offset applies to the diameter-filtered list, so the base class offsets count
            // positions in that list.
            LoadAndFilterCategory(location, out results);
            results = FilterDiameter(results);
            PageList(results, offset, pageSize, ref libraryItems);
        }
    }
}
