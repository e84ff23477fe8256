/*
 * Code-behind for a dialog window opened either from a rainwater calculation or from an existing
 * rainwater output. It builds a view model from that argument and exposes the view model's output
 * as Result. When the view model asks to close, the dialog result records whether an output
 * exists.
 */
using System;
using System.Windows;
using PELRIMEX.Common.Interface;
using PELRIMEX.MEP.Interface.Calculation.Rainwater.Model;
using PELRIMEX.MEP.Interface.UInterfaces.RainWater.ViewModel;

// ReSharper disable once CheckNamespace
namespace PELRIMEX.MEP.Interface.UInterfaces.RainWater
{
    /// <summary>
    /// Interaction logic for RainwaterWizardMainWindow.xaml
    /// </summary>
    public partial class RainwaterWizardMainWindow
    {
        private readonly RainwaterWizardMainWindowVM _oRainwaterWizardMainWindowVM;

        public RainwaterWizardMainWindow(OFCRainwaterCalc oRainwaterCalc)
        {
            DialogAutoPositioner.AttachPositionerToWindow(this);

            _oRainwaterWizardMainWindowVM = new RainwaterWizardMainWindowVM(oRainwaterCalc);
            _oRainwaterWizardMainWindowVM.RequestClose += OnViewModelRequestClose;

            // The data context is set before InitializeComponent, so the bindings in the markup
            // find the view model as they are created.
            DataContext = _oRainwaterWizardMainWindowVM;

            InitializeComponent();
        }

        public RainwaterWizardMainWindow(OFCRainwaterOutput oRainwaterOutput)
        {
            DialogAutoPositioner.AttachPositionerToWindow(this);

            _oRainwaterWizardMainWindowVM = new RainwaterWizardMainWindowVM(oRainwaterOutput);
            _oRainwaterWizardMainWindowVM.RequestClose += OnViewModelRequestClose;

            DataContext = _oRainwaterWizardMainWindowVM;

            InitializeComponent();
        }

        ~RainwaterWizardMainWindow()
        {
            _oRainwaterWizardMainWindowVM.RequestClose -= OnViewModelRequestClose;
        }

        private void OnViewModelRequestClose(object sender, EventArgs e)
        {
            // Setting DialogResult closes a window shown with ShowDialog. True means the view
            // model holds an output; false means it holds none.
            DialogResult = Result != null;
        }

        public OFCRainwaterOutput Result
        {
            get
            {
                return _oRainwaterWizardMainWindowVM.RainwaterOutput;
            }
        }
    }
}
