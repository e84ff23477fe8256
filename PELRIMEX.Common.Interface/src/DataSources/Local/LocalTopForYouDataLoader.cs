/*
 * Loads the top items from the location's statistics services. The only override passes the target
 * list, offset and page size to LoadTopItems. The filter and the graphic type go unchanged to the
 * base loader.
 */
using System.Collections.Generic;
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.DAO.XmlDAO;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Entities.Search;
using PELRIMEX.Core.Requirements;

namespace PELRIMEX.Common.Interface.DataSources.Local
{
    public class LocalTopForYouDataLoader : ALocalListDataLoader
    {
        #region constructors - destructors

        public LocalTopForYouDataLoader(IGraphicTypeFilter objGraphicTypeFilter, SearchGraphicFilter objGraphicType)
            : base(objGraphicTypeFilter, objGraphicType)
        { }

        #endregion

        #region publics methods

        protected override void DoLoadOriginalItems(ModelLocation objLocation, IList<ILIBRARY_ITEM> lstLibraryItems, int iOffset, int iPageSize)
        {
            // Ranking and paging happen in the statistics services; this loader only forwards the
            // window.
            objLocation.Manager.StatisticsServices.LoadTopItems(lstLibraryItems, iOffset, iPageSize);
        }
        #endregion
    }
}
