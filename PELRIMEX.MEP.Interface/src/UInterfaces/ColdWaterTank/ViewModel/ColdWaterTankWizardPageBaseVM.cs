using PELRIMEX.MEP.Interface.Calculation.ColdWaterTank;
using PELRIMEX.MEP.Interface.Calculation.ColdWaterTank.Model;

namespace PELRIMEX.MEP.Interface.UInterfaces.ColdWaterTank.ViewModel
{
    /// <summary>
    /// Base for the cold-water tank wizard pages. Every page shares one calculation object and the
    /// run mode given at construction.
    /// </summary>
    public abstract class ColdWaterTankWizardPageBaseVM : System.ComponentModel.INotifyPropertyChanged
    {
        #region Fields
        protected bool _isCurrentPage;
        protected OFCColdWaterTankCalc _objCalc;
        internal readonly ColdWaterTankCalcRunMode _eMode;
        #endregion

        #region Constructor
        public ColdWaterTankWizardPageBaseVM(OFCColdWaterTankCalc objCalc, ColdWaterTankCalcRunMode eMode)
        {
            _objCalc = objCalc;
            _eMode = eMode;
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

        /// <summary>
        /// The same instance as passed in, so edits on any page show up in the others.
        /// </summary>
        public OFCColdWaterTankCalc ColdWaterTankCalc
        {
            get { return _objCalc; }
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
