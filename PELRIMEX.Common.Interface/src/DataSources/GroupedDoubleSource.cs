/*
 * Extends the paged double list with a count of distinct product categories across every loaded
 * item, not just the first page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELRIMEX.Common.Interface.Models.Metro;

namespace PELRIMEX.Common.Interface.DataSources
{
    public class GroupedDoubleSource: DoubleSource
    {
        public GroupedDoubleSource(String sIdentifier, int iFirstPageSize, int iPageSize, IListDataLoader objLoader)
            : base(sIdentifier, iFirstPageSize, iPageSize, objLoader)
        {
        }
        
        /// <summary>
        /// Recomputed on each read by collecting ProductCategory values into a set. An empty list
        /// gives 0, and items sharing a category count once.
        /// </summary>
        public int NumberOfCategories
        {
            get
            {
                var hashCategories = new HashSet<String>();
                String sCategory;
                foreach (IMetroItem objItem in this._lstFullItems)
                {
                    sCategory = objItem.ProductCategory;
                    if (!hashCategories.Contains(sCategory))
                        hashCategories.Add(sCategory);
                }
                return hashCategories.Count;
            }
        }
    }
}
