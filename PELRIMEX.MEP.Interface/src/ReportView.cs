/*
 * Holds report messages in an observable collection that a view can bind to. The collection is
 * created empty by the constructor, so Reports is not null unless a caller assigns null. Bindings
 * see items added to or removed from the current collection, but the Reports setter raises no
 * PropertyChanged event when a new collection is assigned.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace PELRIMEX.MEP.Interface
{
    public class ReportView : INotifyPropertyChanged
    {
        #region fields
        private ObservableCollection<ReportMessageProxy> _lstReports;
        #endregion

        #region ctor
        public ReportView()
        {
            InitializeValues();
        }

        private void InitializeValues()
        {
            _lstReports = new ObservableCollection<ReportMessageProxy>();
        }
        #endregion

        #region properties

        /// <summary>
        /// gets or sets the value of reports.
        /// </summary>   

        public ObservableCollection<ReportMessageProxy> Reports
        {
            get { return _lstReports; }
            set
            {
                _lstReports = value;
            }
        }
        #endregion

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Protected and virtual, so subclasses can raise or extend notifications. It does nothing
        /// when no handler is attached.
        /// </summary>
        protected virtual void FirePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
