/*
 * Provides a list loader that never adds items: both the first-page and next-page loads leave the
 * collection as passed, so anything bound to it stays empty.
 */
using System.Collections.Generic;
using PELRIMEX.Common.Interface.Models.Metro;
using PELRIMEX.Core.Entities.Search;

namespace PELRIMEX.Common.Interface.DataSources
{
    /// <summary>
    /// Empty loader.
    /// </summary>
    public class EmtpyLoader : AListDataLoader
    {
        public EmtpyLoader(SearchGraphicFilter objGraphicType)
            : base(objGraphicType)
        {
        }

        protected override void LoadItems(ICollection<IMetroItem> lstItems, int iPageSize)
        {
        }

        protected override void LoadNextItems(ICollection<IMetroItem> lstItems, int iPage, int iPageSize)
        {
        }
    }
}
