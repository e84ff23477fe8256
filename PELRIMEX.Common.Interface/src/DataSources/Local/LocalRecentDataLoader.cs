/*
 * Supplies the raw items of one location from the recent items kept by that location's statistics
 * services, read from the offset and count the base class passes.
 */
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.Core.DAO;
using PELRIMEX.Core.Entities;
using System.Collections.Generic;

namespace PELRIMEX.Common.Interface.DataSources.Local
{
    public class LocalRecentDataLoader : ALocalListDataLoader
    {
        public LocalRecentDataLoader(IGraphicTypeFilter iGraphicTypeFilter,
            PELRIMEX.Core.Entities.Search.SearchGraphicFilter objGraphicType):
            base (iGraphicTypeFilter, objGraphicType)
        {}

        protected override void DoLoadOriginalItems(
            ModelLocation objLocation,
            IList<ILIBRARY_ITEM> lstLibraryItems,
            int iOffset, int iPageSize)
        {
            objLocation.Manager.StatisticsServices.LoadRecentItems(
                lstLibraryItems, 
                iOffset, iPageSize);
        }
    }
}
