/*
 * Supplies the lists behind a Metro-style insert page, each a DoubleSource taken from the shared
 * MetroDataManager.Current and exposed through properties that raise PropertyChanged. The
 * constructor fetches the top-for-you, recent, this-project and favorites sources, starts loading
 * on three of them, and subscribes to the manager's item-inserted event. Each insert replaces
 * RelatedItems with a source related to the inserted item and starts loading it. StartSearch and
 * CancelSearch swap SearchedItems in and out. The subscription goes through a weakly held handler,
 * so the long-lived manager does not keep this object alive.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Controls;
using System.Windows.Media.Animation;


namespace PELRIMEX.Common.Interface.DataSources
{
    /// <summary>
    /// Provides data for Metro-UI informament page.
    /// </summary>
    public class MetroInsertDataSource : INotifyPropertyChanged
    {

        #region Single sources
        //the source carries the items related to the inserted item
        private DoubleSource _lstRelatedItems;
        //the source carries searched items result
        private DoubleSource _lstSearchedItems;
        //the source carries this project items
        private DoubleSource _lstThisProjectItems;
        //the source carries recent items
        private DoubleSource _lstRecentItems;
        //the source carries favorites items
        private DoubleSource _lstFavoritesItems;
        //the source carries top for you items
        private DoubleSource _lstTopForYouItems;
        //handler registered on the shared manager; it holds this instance only weakly
        private MetroDataManager.MetroItemInserted _weakInsertedHandler;
        #endregion

        #region Constructor

        public MetroInsertDataSource()
        {
            this.TopForYouItems = MetroDataManager.Current.GetTopForYouSource();
            this.RecentItems = MetroDataManager.Current.GetRecentSource();
            this.ThisProjectItems = MetroDataManager.Current.GetCurrentProjectSource();
            this.FavoritesItems = MetroDataManager.Current.GetFavoritesSource();
            this.SearchedItems = null;

            // LoadNextAsync is started only for a source whose first items are not yet fully
            // loaded, so a source handed back already loaded is not loaded again; ThisProjectItems
            // gets no such call here.
            if (!this.TopForYouItems.FirstItemsFullyLoaded)
                this.TopForYouItems.LoadNextAsync();

            if (!this.RecentItems.FirstItemsFullyLoaded)
                this.RecentItems.LoadNextAsync();

            if (!this.FavoritesItems.FirstItemsFullyLoaded)
                this.FavoritesItems.LoadNextAsync();

            //Register to listen for "MetroItemInserted"
            this._weakInsertedHandler = CreateWeakInsertedHandler(this);
            // Subscribing the weak handler instead of Current_OnMetroItemInserted means the
            // manager's event list holds only the closure and its WeakReference, not this
            // instance, so the instance can still be collected and its finalizer can run.
            PELRIMEX.Common.Interface.DataSources.MetroDataManager.Current.OnMetroItemInserted += this._weakInsertedHandler;
        }

        //destructor
        ~MetroInsertDataSource()
        {
            //remove event listener
            MetroDataManager.Current.OnMetroItemInserted -= this._weakInsertedHandler;
        }

        //builds a handler that forwards to the target while it is alive and removes itself afterwards
        private static MetroDataManager.MetroItemInserted CreateWeakInsertedHandler(MetroInsertDataSource objTarget)
        {
            // Holding the target through a WeakReference means the closure never keeps the data
            // source reachable.
            WeakReference objWeakTarget = new WeakReference(objTarget);
            // handler is declared as null first so the lambda can refer to itself when
            // unsubscribing; C# does not allow a variable to be used inside its own initializer.
            MetroDataManager.MetroItemInserted handler = null;
            handler = delegate(Interface.Models.Metro.IMetroItem objItem)
            {
                // Target is null once the data source has been collected; the next insert event
                // then removes this handler from the manager, so a dead handler stays registered
                // until at most one more event.
                MetroInsertDataSource objSource = objWeakTarget.Target as MetroInsertDataSource;
                if (objSource != null)
                    objSource.Current_OnMetroItemInserted(objItem);
                else
                    MetroDataManager.Current.OnMetroItemInserted -= handler;
            };
            return handler;
        }
        #endregion

        #region methods

        //replacement of search keypress event
        public void StartSearch(string sSearchTerm)
        {
            //update UIx
            this.SearchedItems = MetroDataManager.Current.GetSearchSource(sSearchTerm); ;
            this.RaisePropertyChanged("SearchedItems");     //update searched items        
        }

        //called when exiting from search page
        public void CancelSearch()
        {
            // Going through the property raises the SearchedItems change, so bound search results
            // are cleared.
            this.SearchedItems = null;
        }

        //MetroItem is inserted
        void Current_OnMetroItemInserted(Interface.Models.Metro.IMetroItem objItem)
        {
            // Each inserted item replaces the previous related source; the setter has already
            // notified bindings, and loading of the new source starts right away.
            this.RelatedItems = MetroDataManager.Current.GetRelatedSource(objItem);
            this.RelatedItems.LoadNextAsync();
        }

        #endregion

        #region properies
        public DoubleSource TopForYouItems
        {

            get
            {
                return this._lstTopForYouItems;
            }
            set
            {
                this._lstTopForYouItems = value;
                // Each setter stores the value, then raises PropertyChanged with the name
                // ReflectOn reads from the lambda selecting this property, so the name follows the
                // property rather than a string literal.
                this.RaisePropertyChanged(Classes.ReflectOn<MetroInsertDataSource>.GetProperty(x => x.TopForYouItems).Name);
            }

        }

        public DoubleSource FavoritesItems
        {

            get
            {
                return this._lstFavoritesItems;
            }
            set
            {
                this._lstFavoritesItems = value;
                this.RaisePropertyChanged(Classes.ReflectOn<MetroInsertDataSource>.GetProperty(x => x.FavoritesItems).Name);
            }

        }

        public DoubleSource RecentItems
        {

            get
            {
                return this._lstRecentItems;
            }
            set
            {
                this._lstRecentItems = value;
                this.RaisePropertyChanged(Classes.ReflectOn<MetroInsertDataSource>.GetProperty(x => x.RecentItems).Name);
            }

        }

        public DoubleSource ThisProjectItems
        {

            get
            {
                return this._lstThisProjectItems;
            }
            set
            {
                this._lstThisProjectItems = value;
                this.RaisePropertyChanged(Classes.ReflectOn<MetroInsertDataSource>.GetProperty(x => x.ThisProjectItems).Name);
            }

        }

        public DoubleSource SearchedItems
        {
            get
            {
                return this._lstSearchedItems;
            }
            set
            {
                this._lstSearchedItems = value;
                this.RaisePropertyChanged(Classes.ReflectOn<MetroInsertDataSource>.GetProperty(x => x.SearchedItems).Name);
            }
        }

        public DoubleSource RelatedItems
        {
            get
            {
                return this._lstRelatedItems;
            }
            set
            {
                this._lstRelatedItems = value;
                this.RaisePropertyChanged(Classes.ReflectOn<MetroInsertDataSource>.GetProperty(x => x.RelatedItems).Name);
            }
        }

        #endregion properties

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        private void RaisePropertyChanged(string sPropertyName)
        {
            // The event field is null while nothing has subscribed, hence the check before
            // invoking it.
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(sPropertyName));
        }
        #endregion
    }

}
