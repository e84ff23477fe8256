/*
 * Hosts the sewage disposal wizard as a dialog. The constructor wraps the given calculation in a
 * view model and sets it as the data context. When the view model raises RequestClose, the window
 * sets its dialog result from whether the view model still holds a calculation.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PELRIMEX.MEP.Interface.Calculation.SewageDisposal.Model;
using PELRIMEX.MEP.Interface.UInterfaces.SewageDisposal.ViewModel;

namespace PELRIMEX.MEP.Interface.UInterfaces.SewageDisposal
{
    /// <summary>
    /// Interaction logic for OFCSDWizardMainWindow.xaml
    /// </summary>
    public partial class OFCDOSWizardMainWindow : Window
    {
        private readonly OFCSDWizardMainWindowVM _objOFCDOSWizardMainWindowVM; 

        public OFCDOSWizardMainWindow(SewageDisposalCalc objCalc)
        {
            InitializeComponent();
            _objOFCDOSWizardMainWindowVM =
                new OFCSDWizardMainWindowVM(objCalc);
            DataContext = _objOFCDOSWizardMainWindowVM;
            _objOFCDOSWizardMainWindowVM.RequestClose +=OnViewModelRequestClose;
        }

        
        ~OFCDOSWizardMainWindow()
        {
            _objOFCDOSWizardMainWindowVM.RequestClose -= OnViewModelRequestClose;
        }

        public SewageDisposalCalc Result => _objOFCDOSWizardMainWindowVM.SewageDisposalCalc;


        private void OnViewModelRequestClose(object sender, EventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog. A null Result gives
            // false and any other value gives true.
            this.DialogResult = Result == null ? (bool?)false : (bool?)true;
        }
    }
}
