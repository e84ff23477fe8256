/*
 * Wraps one Metro item together with the DoubleSource of its related items, as returned by
 * MetroDataManager.Current.GetRelatedSource, and raises PropertyChanged when either is set. The
 * constructor only requests the related source; unlike the insert page's handler, it does not call
 * LoadNextAsync on it.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Controls;
using System.Windows.Media.Animation;


namespace PELRIMEX.Common.Interface.DataSources
{
    public class MetroItemDetailsSource : INotifyPropertyChanged
    {

        //object source of Metro-UI
        private DoubleSource _objSource;
        private Models.Metro.IMetroItem _objItem;

        public MetroItemDetailsSource(Models.Metro.IMetroItem objItem)
        {
            this.Source = MetroDataManager.Current.GetRelatedSource(objItem);
            this.Item = objItem;
        }
        public DoubleSource Source
        {
            get

            {
                return this._objSource;
            }
            set
            {
                this._objSource = value;
                this.RaisePropertyChanged(Classes.ReflectOn<MetroItemDetailsSource>.GetProperty(x => x.Source).Name);
            }
        }

        public Models.Metro.IMetroItem Item
        {
            get
            {
                return this._objItem;
            }
            // The private setter fixes the item at construction, while Source can still be
            // replaced from outside; both setters raise their own change notification.
            private set
            {
                this._objItem = value;
                this.RaisePropertyChanged(Classes.ReflectOn<MetroItemDetailsSource>.GetProperty(x => x.Item).Name);
            }

        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string sPropertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(sPropertyName));
        }

        #endregion
    }
}
