/*
 * Declares a disposable, callback-based paged loader of metro items. Results arrive through a
 * success action that also receives the loader, failures arrive through an error action, and work
 * can be cancelled and queried.
 */
using System;
using System.Collections.Generic;
using PELRIMEX.Common.Interface.Models.Metro;

namespace PELRIMEX.Common.Interface.DataSources
{
    #region Interfaces

    public interface IListDataLoader : IDisposable
    {
        #region IListDataLoader Members

        string UniqueIdentifier();
        void LoadItemsAsync(int iPageSize, Action<IListDataLoader, ICollection<IMetroItem>> evSuccess, Action<Exception> evError);
        void LoadNextItemsAsync(int iPage, int iPageSize, Action<IListDataLoader, ICollection<IMetroItem>> evSuccess, Action<Exception> evError);
        /// <summary>
        /// Takes an item offset in place of a page number.
        /// </summary>
        void LoadNextItemsAsyncWithOffset(int iOffset, int iPageSize, Action<IListDataLoader, ICollection<IMetroItem>> evSuccess, Action<Exception> evError);
        void CancelWork();
        bool IsCancelled();

        #endregion
    }
    #endregion
}
