using System;
using System.Windows;
using PELRIMEX.Common.Interface;
using PELRIMEX.MEP.Interface.UInterfaces.ColdWaterTank.ViewModel;

namespace PELRIMEX.MEP.Interface.UInterfaces.ColdWaterTank
{
    /// <summary>
    /// Interaction logic for ColdWaterTankWizardMainWindow.xaml
    /// </summary>
    public partial class ColdWaterTankWizardMainWindow : Window
    {
        private readonly ColdWaterTankWizardMainWindowVM _objColdWaterTankWizardMainWindowVM;

        public ColdWaterTankWizardMainWindow()
        {
            InitializeComponent();
            // RequestClose is subscribed so the view model alone decides when the wizard ends.
            _objColdWaterTankWizardMainWindowVM = new ColdWaterTankWizardMainWindowVM();
            // Set after InitializeComponent, so the XAML bindings resolve against this view model
            // once DataContext changes.
            DataContext = _objColdWaterTankWizardMainWindowVM;
            _objColdWaterTankWizardMainWindowVM.RequestClose += OnViewModelRequestClose;
            DialogAutoPositioner.AttachPositionerToWindow(this);
        }

        ~ColdWaterTankWizardMainWindow()
        {
            _objColdWaterTankWizardMainWindowVM.RequestClose -= OnViewModelRequestClose;
        }

        /// <summary>
        /// Runs whenever the view model raises RequestClose. Close also raises the window's Closing
        /// and Closed events.
        /// </summary>
        private void OnViewModelRequestClose(object sender, EventArgs e)
        {
            Close();
        }
    }
}
