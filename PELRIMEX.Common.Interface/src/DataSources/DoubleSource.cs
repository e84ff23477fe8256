/*
 * Keeps two views of one paged item list: FullItems holds everything loaded, and Items mirrors at
 * most FirstPageSize entries for a compact display. LoadNextAsync asks the IListDataLoader either
 * for a first page or for the next chunk. The loader answers through FinishFirstTimeLoadingItems,
 * FinishLoadingItems or ErrorLoadingItems, which fill both lists and clear the IsLoading flags.
 * The IsLoading flag on FullItems is what stops a second load from starting before a callback
 * arrives. InsertAtRange, RemoveAll and AddRange edit both lists directly and top Items back up
 * toward the first-page size.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Threading;
using PELRIMEX.Common.Interface.Classes;
using PELRIMEX.Common.Interface.Models.Metro;
using PELRIMEX.Common.Interface.Services;

namespace PELRIMEX.Common.Interface.DataSources
{
    public class DoubleSource: INotifyPropertyChanged
    {
        /// <summary>
        /// Serializes the choice of which load to start in LoadNextAsync.
        /// </summary>
        protected object _objStartLoadLocker = new object();
        /// <summary>
        /// Held while ClearAll and the loader callbacks clear or fill the two lists.
        /// </summary>
        protected object _objFillItemsLocker = new object();
        /// <summary>
        /// False until a first page, an insert or an add has filled the lists. It decides whether
        /// LoadNextAsync starts over or continues, and it is reset whenever the lists are cleared
        /// or emptied.
        /// </summary>
        protected bool _bFirstItemsLoaded;
        protected LoadableObservableCollection<IMetroItem> _lstItems;
        protected LoadableObservableCollection<IMetroItem> _lstFullItems;
        protected string _sIdentifier;
        protected int _iFirstPageSize;
        /// <summary>
        /// Chunk size for loader requests; the constructor makes it at least the first page size.
        /// </summary>
        protected int _iPageSize;
        /// <summary>
        /// Current loader. UpdateLoader replaces and disposes it, and the callbacks compare the
        /// loader that answered against it.
        /// </summary>
        protected IListDataLoader _objLoader;
        public DoubleSource(string sIdentifier, int iFirstPageSize, int iPageSize, IListDataLoader objLoader)
        {
            this._objLoader = objLoader;            
            this.Identifier = sIdentifier;
            this.FirstPageSize = iFirstPageSize;
            this._iPageSize = iPageSize;
            // Page size is raised to the first page size. For example, first 30 and page 20 give a
            // page size of 30, so the first request always covers the first page.
            if (iFirstPageSize > iPageSize)
                this._iPageSize = iFirstPageSize;
            
            this.Items = new LoadableObservableCollection<IMetroItem>();
            this.FullItems = new LoadableObservableCollection<IMetroItem>();

            this._bFirstItemsLoaded = false;
            _objStartLoadLocker = new Object();
            _objFillItemsLocker = new Object();
        }
        /// <summary>
        /// Disposes the current loader and installs the new one. Once the lists exist, it clears
        /// the loading flags and starts a fresh first load. Results still pending from the old
        /// loader are dropped by the identifier check in the callbacks.
        /// </summary>
        public void UpdateLoader(IListDataLoader objLoader)
        {
            if (this._objLoader != null)
            {
                this._objLoader.Dispose();
                this._objLoader = null;
            }
            this._objLoader = objLoader;
            this._bFirstItemsLoaded = false;            
            if (this.FullItems != null)
            {
                this.FullItems.IsLoading = false;
                this.Items.IsLoading = false;
                LoadNextAsync();
            }
        }
        public void LoadNextAsync()
        {
            // While a load is still in flight, and no callback has cleared the flag yet, the call
            // does nothing.
            if (this.FullItems.IsLoading)
                return;
            lock (_objStartLoadLocker)
            {
                // First load asks for one full page; FinishFirstTimeLoadingItems keeps only the
                // first FirstPageSize items of it.
                if (!this._bFirstItemsLoaded)
                {
                    Items.IsLoading = true;
                    FullItems.IsLoading = true;
                    _objLoader.LoadItemsAsync(_iPageSize, FinishFirstTimeLoadingItems, ErrorLoadingItems);
                }
                else
                {
                    // A partial last page is completed by offset. With page size 20 and 8 items
                    // loaded, it requests 20 - 8 = 12 items starting at offset 8, so the list ends
                    // on a page boundary again.
                    if (this.FullItems.Count % _iPageSize > 0)
                    {
                        Items.IsLoading = true;
                        FullItems.IsLoading = true;
                        var iComplement = this._iPageSize - this.FullItems.Count % _iPageSize;
                        var iOffset = this.FullItems.Count;
                        this._objLoader.LoadNextItemsAsyncWithOffset(iOffset, iComplement, FinishLoadingItems, ErrorLoadingItems);
                    }
                    else
                    {
                        Items.IsLoading = true;
                        FullItems.IsLoading = true;
                        // On a boundary it passes the page after the loaded ones: 40 items with
                        // page size 20 gives 40 / 20 + 1 = 3.
                        var iCurrentPage = this.FullItems.Count / _iPageSize;
                        this._objLoader.LoadNextItemsAsync(iCurrentPage + 1, this._iPageSize, FinishLoadingItems, ErrorLoadingItems);
                    }
                }
            }
        }
        /// <summary>
        /// Empties both lists under the fill lock and resets the first-load flag, so the next
        /// LoadNextAsync starts from the first page again.
        /// </summary>
        public void ClearAll()
        {
            lock (_objFillItemsLocker)
            {
                _bFirstItemsLoaded = false;
                if (Items != null)
                {
                    Items.IsLoading = true;
                    Items.Clear();
                    Items.IsLoading = false;
                }
                if (FullItems != null)
                {
                    FullItems.IsLoading = true;
                    FullItems.Clear();
                    FullItems.IsLoading = false;
                }
            }
        }
        /// <summary>
        /// Places lstItems in FullItems from iStartIndex on, moving items already present instead
        /// of duplicating them. When the range starts inside the first page, it does the same in
        /// Items and then trims Items back. Example: FirstPageSize 5, Items holding 5, two items
        /// inserted at index 4 gives 7, then index 5 is removed until 5 remain.
        /// </summary>
        public void InsertAtRange(int iStartIndex, ICollection<IMetroItem> lstItems)
        {
            FullItems.IsLoading = true;
            Items.IsLoading = true;
            // Marks the lists as loaded, so the next LoadNextAsync continues from the current
            // count rather than reloading the first page.
            this._bFirstItemsLoaded = true;
            var iIndex = iStartIndex;
            foreach (var objItem in lstItems)
            {
                var iFullIndex = FullItems.IndexOf(objItem);
                if (iFullIndex > -1)
                {
                    FullItems.Move(iFullIndex, iIndex);
                }
                else
                {
                    FullItems.Insert(iIndex, objItem);    
                }                
                iIndex++;
            }
            if (iStartIndex < FirstPageSize)
            {
                iIndex = iStartIndex;
                foreach (var objItem in lstItems)
                {
                    var iItemIndex = Items.IndexOf(objItem);
                    if (iItemIndex > -1)
                    {
                        Items.Move(iItemIndex, iIndex);
                    }
                    else
                    {
                        Items.Insert(iIndex, objItem);
                    }                    
                    iIndex++;
                }
                while (Items.Count > FirstPageSize)
                {
                    Items.RemoveAt(FirstPageSize);
                }
            }
            FullItems.IsLoading = false;
            Items.IsLoading = false;
        }
        /// <summary>
        /// Removes each item from both lists, then refills Items from FullItems. If FullItems is
        /// left empty, the first-load flag is reset so the next load starts over.
        /// </summary>
        public void RemoveAll(ICollection<IMetroItem> lstItems)
        {
            FullItems.IsLoading = true;
            Items.IsLoading = true;
            foreach (var objItem in lstItems)
            {
                FullItems.Remove(objItem);
                Items.Remove(objItem);
            }
            if (FullItems.Count > 0)
            {
                if (Items.Count < FirstPageSize)
                {
                    // Skips as many FullItems entries as Items holds and takes the shortfall.
                    // After one of five shown items is removed, Items has 4, so the FullItems
                    // element at index 4 is appended.
                    foreach (var objFillItem in FullItems.Skip(Items.Count).Take(FirstPageSize - Items.Count))
                    {
                        Items.Add(objFillItem);
                    }
                }
            }
            else
            {
                this._bFirstItemsLoaded = false;
            }
            FullItems.IsLoading = false;
            Items.IsLoading = false;
        }
        /// <summary>
        /// Appends only items FullItems does not already contain. It then tops Items up toward
        /// FirstPageSize from FullItems, starting at the index equal to Items' current count and
        /// skipping entries Items already holds.
        /// </summary>
        public void AddRange(ICollection<IMetroItem> lstItems)
        {
            FullItems.IsLoading = true;
            Items.IsLoading = true;
            this._bFirstItemsLoaded = true;
            IList<IMetroItem> lstNewItems = new List<IMetroItem>();
            foreach (var objItem in lstItems)
            {
                if (!FullItems.Contains(objItem))
                {
                    lstNewItems.Add(objItem);
                }
            }
            foreach (var objItem in lstNewItems)
            {
                FullItems.Add(objItem);
            }            
            if (Items.Count < FirstPageSize)
            {                                
                foreach (var objFillItem in FullItems.Skip(Items.Count).Take(FirstPageSize - Items.Count).ToList())
                {
                    if (!Items.Contains(objFillItem))
                    {
                        Items.Add(objFillItem);
                    }
                }
            }
            FullItems.IsLoading = false;
            Items.IsLoading = false;
        }

        /// <summary>
        /// Callback for the first load. Results from a cancelled loader, or from one whose
        /// identifier differs from the current loader's, are discarded; only the loading flags are
        /// cleared.
        /// </summary>
        private void FinishFirstTimeLoadingItems(IListDataLoader objOriginalLoader, ICollection<IMetroItem> lstItems)
        {
            if (objOriginalLoader.IsCancelled() || !objOriginalLoader.UniqueIdentifier().Equals(_objLoader.UniqueIdentifier(), StringComparison.InvariantCultureIgnoreCase))
            {
                FullItems.IsLoading = false;
                Items.IsLoading = false;
                return;
            }
            lock (_objFillItemsLocker)
            {                
                // Both lists are rebuilt from this page. Because Items was just cleared, Skip/Take
                // keeps only the first FirstPageSize items, for example 8 of a 20-item page. The
                // next LoadNextAsync then fetches the remaining 12 through the offset branch.
                this.Items.Clear();
                this.FullItems.Clear();
                foreach (var objNewItem in lstItems.Skip(Items.Count).Take(FirstPageSize - Items.Count).ToList())
                {
                    if (!this.FullItems.Contains(objNewItem))
                    {
                        this.FullItems.Add(objNewItem);
                    }
                    if (!Items.Contains(objNewItem))
                    {
                        Items.Add(objNewItem);
                    }
                }
                this._bFirstItemsLoaded = true;
                FullItems.IsLoading = false;
                Items.IsLoading = false;
            }
            // ItemsCount is computed from FullItems, so its change is announced by hand after each
            // fill.
            RaisePropertyChanged("ItemsCount");
        }
        /// <summary>
        /// Callback for later loads, with the same stale-loader check as the first-load callback.
        /// New items are appended to FullItems unless they are already present.
        /// </summary>
        private void FinishLoadingItems(IListDataLoader objOriginalLoader, ICollection<IMetroItem> lstItems)
        {
            if (objOriginalLoader.IsCancelled() || !objOriginalLoader.UniqueIdentifier().Equals(_objLoader.UniqueIdentifier(), StringComparison.InvariantCultureIgnoreCase))
            {
                FullItems.IsLoading = false;
                Items.IsLoading = false;
                return;
            }
            lock (_objFillItemsLocker)
            {                
                foreach (var objNewItem in lstItems)
                {
                    if (!this.FullItems.Contains(objNewItem))
                    {
                        this.FullItems.Add(objNewItem);
                    }
                    // New items are added to Items only while it holds fewer than FirstPageSize.
                    if (Items.Count < FirstPageSize && !Items.Contains(objNewItem))
                    {
                        Items.Add(objNewItem);
                    }
                }
                FullItems.IsLoading = false;
                Items.IsLoading = false;
            }
            RaisePropertyChanged("ItemsCount");
        }
        /// <summary>
        /// Clears both loading flags so LoadNextAsync can try again. It logs only when an exception
        /// is supplied.
        /// </summary>
        private void ErrorLoadingItems(Exception excError)
        {
            this.FullItems.IsLoading = false;
            this.Items.IsLoading = false;
            if (excError != null)
            {
                ServiceLogger.LogMessage(string.Format("*** ERROR trying to load items for the smart palette. Area: {0}", this._sIdentifier));
                ServiceLogger.LogError(excError);
            }
        }

        private string UniqueIdentifier()
        {
            return this._objLoader.UniqueIdentifier();
        }

        /// <summary>
        /// Property names for change notifications come from ReflectOn expressions rather than
        /// string literals.
        /// </summary>
        public string Identifier 
        { 
            get { return this._sIdentifier; }
            protected set
            {
                this._sIdentifier = value;
                RaisePropertyChanged(ReflectOn<DoubleSource>.GetProperty(x => x.Identifier).Name);
            }
        }
        /// <summary>
        /// Changing this does not trim or refill Items. It takes effect at the next insert,
        /// removal, add or load.
        /// </summary>
        public int FirstPageSize 
        {
            get { return this._iFirstPageSize; }
            set
            {
                this._iFirstPageSize = value;
                RaisePropertyChanged(ReflectOn<DoubleSource>.GetProperty(x => x.FirstPageSize).Name);
            }
        }
        public LoadableObservableCollection<IMetroItem> Items
        {
            get { return this._lstItems; }
            set
            {
                this._lstItems = value;
                RaisePropertyChanged(ReflectOn<DoubleSource>.GetProperty(x => x.Items).Name);
            }
        }
        public LoadableObservableCollection<IMetroItem> FullItems 
        {
            get { return this._lstFullItems; }
            set
            {
                this._lstFullItems = value;
                RaisePropertyChanged(ReflectOn<DoubleSource>.GetProperty(x => x.FullItems).Name);
            }
        }
        /// <summary>
        /// Counts FullItems, not the first-page Items.
        /// </summary>
        public int ItemsCount
        {
            get { return this._lstFullItems.Count; }
        }
        /// <summary>
        /// True only after a load, insert or add has set the loaded flag and Items holds exactly
        /// FirstPageSize entries.
        /// </summary>
        public bool FirstItemsFullyLoaded
        {
            get { return this._bFirstItemsLoaded && this.Items.Count == this.FirstPageSize; }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The handler is copied to a local before the null check, so a subscriber removed in
        /// between cannot lead to a null invocation.
        /// </summary>
        public void RaisePropertyChanged(string sPropertyName)
        {
            var objHandler = this.PropertyChanged;
            if (objHandler != null)
            {
                objHandler(this, new PropertyChangedEventArgs(sPropertyName));
            }
        }
    }
}
