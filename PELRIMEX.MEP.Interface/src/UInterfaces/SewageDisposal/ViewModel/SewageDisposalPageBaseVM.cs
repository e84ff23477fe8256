using PELRIMEX.MEP.Interface.Calculation.SewageDisposal.Model;

namespace PELRIMEX.MEP.Interface.UInterfaces.SewageDisposal.ViewModel
{
    /// <summary>
    /// Base for the sewage disposal wizard pages. Every page shares one calculation object.
    /// </summary>
    public abstract class SewageDisposalPageBaseVM : System.ComponentModel.INotifyPropertyChanged
    {
        #region Fields
        /// <summary>
        /// Title of the complementary treatment page; the main window skips that page by this text
        /// when no complementary treatment is chosen.
        /// </summary>
        public const string DISPLAY_NAME_COMPLEMENTAR = "Tratamento Complementar";

        protected bool _isCurrentPage;
        protected SewageDisposalCalc _objCalc;
        #endregion

        #region Constructor
        public SewageDisposalPageBaseVM(SewageDisposalCalc objCalc)
        {
            _objCalc = objCalc;
        }
        #endregion

        #region Properties
        public abstract string DisplayName { get; }

        /// <summary>
        /// Each page implements this check for its own content.
        /// </summary>
        internal abstract bool CheckMessage();

        public bool IsCurrentPage
        {
            get { return _isCurrentPage; }
            set
            {
                if (value == _isCurrentPage)
                    return;
                _isCurrentPage = value;
                this.OnPropertyChanged("IsCurrentPage");
            }
        }
        #endregion

        #region INotifyPropertyChanged

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
