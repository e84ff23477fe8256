/*
 * Base class for the rainwater wizard page view models. The constructor stores a run mode and an
 * output object that the page works on, and `RainwaterOutput` exposes that object read-only.
 * `IsCurrentPage` is the only state here that raises change notifications. Each subclass supplies
 * a display name and a `CheckMessage` result.
 */
using Calc = PELRIMEX.MEP.Interface.Calculation.Rainwater;
using Model = PELRIMEX.MEP.Interface.Calculation.Rainwater.Model;

namespace PELRIMEX.MEP.Interface.UInterfaces.RainWater.ViewModel
{
    public abstract class RainwaterWizardPageBaseVM : System.ComponentModel.INotifyPropertyChanged
    {
        protected bool _isCurrentPage;
        protected Model.OFCRainwaterOutput _oRainwaterOutput;
        internal readonly RainwaterRunMode _eMode;

        public abstract string DisplayName { get; }

        internal abstract bool CheckMessage();

        public RainwaterWizardPageBaseVM(RainwaterRunMode eMode, Model.OFCRainwaterOutput oRainwaterOutput)
        {
            _eMode = eMode;
            _oRainwaterOutput = oRainwaterOutput;
        }

        public bool IsCurrentPage
        {
            get { return _isCurrentPage; }
            set
            {
                // An equal value returns early, so re-selecting the page that is already current
                // raises no `PropertyChanged`.
                if (value == _isCurrentPage)
                    return;
                _isCurrentPage = value;
                this.OnPropertyChanged("IsCurrentPage");
            }
        }
        public Model.OFCRainwaterOutput RainwaterOutput
        {
            get
            {
                return _oRainwaterOutput;
            }
        }
        #region INotifyPropertyChanged

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local first so that an unsubscribe between the null check
            // and the call cannot leave a null delegate to invoke.
            System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        // Used to notify the view that a given property has been updated.
        public void FirePropertyChanged(string propertyName)
        {
            // Public, so code outside the class can raise notifications for properties it changed
            // directly.
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
