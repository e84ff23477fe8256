/*
 * Declares logging hooks for activity on metro items: favorite toggles, views and inserts tied to
 * a source identifier, and search terms.
 */
using PELRIMEX.Common.Interface.Models.Metro;
namespace PELRIMEX.Common.Interface.DataSources
{
    #region Interfaces

    public interface IDataLogStrategy
    {
        #region IDataLogStrategy Members

        void LogFavoriteToogle(IMetroItem objItem, bool bFavorite);
        void LogItemView(IMetroItem objItem, string sSourceIdentifier);
        void LogItemInsert(IMetroItem objItem, string sSourceIdentifier);
        void LogSearch(string sTermSearched);

        #endregion
    }
    #endregion
}
