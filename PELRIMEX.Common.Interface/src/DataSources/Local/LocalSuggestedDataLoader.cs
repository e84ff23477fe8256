/*
 * Loads suggested items from the location's statistics services. The only override passes the
 * target list, offset and page size to LoadSuggestedItems. The filter and the graphic type go
 * unchanged to the base loader.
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
    public class LocalSuggestedDataLoader : ALocalListDataLoader
    {
        #region constructors - destructors

        public LocalSuggestedDataLoader(IGraphicTypeFilter iGraphicTypeFilter, SearchGraphicFilter objGraphicType)
            : base(iGraphicTypeFilter, objGraphicType)
        { }

        #endregion

        #region publics methods

        protected override void DoLoadOriginalItems(ModelLocation objLocation, IList<ILIBRARY_ITEM> lstLibraryItems, int iOffset, int iPageSize)
        {
            // Suggestions depend on no source item or search term; the window is the only input.
            objLocation.Manager.StatisticsServices.LoadSuggestedItems(lstLibraryItems, iOffset, iPageSize);
        }
        #endregion
    }
}
