/*
 * Code-behind for a window that creates its own view model, binds it as the data context, passes
 * the output list's selection into that view model and closes itself when the view model raises
 * its close request.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PELRIMEX.Common.Interface;
using PELRIMEX.MEP.Interface.Calculation.Rainwater.Model;
using PELRIMEX.MEP.Interface.UInterfaces.RainWater.ViewModel;

// ReSharper disable once CheckNamespace
namespace PELRIMEX.MEP.Interface.UInterfaces.RainWater
{
    /// <summary>
    /// Interaction logic for RainwaterMainWindow.xaml
    /// </summary>
    public partial class RainwaterMainWindow
    {
        private readonly RainwaterMainWindowVM _objRainwaterMainWindowVM;

        public RainwaterMainWindow()
        {
            DialogAutoPositioner.AttachPositionerToWindow(this);
            
            InitializeComponent();

            _objRainwaterMainWindowVM = new RainwaterMainWindowVM();
            _objRainwaterMainWindowVM.RequestClose += OnViewModelRequestClose;

            DataContext = _objRainwaterMainWindowVM;
        }

        ~RainwaterMainWindow()
        {
            _objRainwaterMainWindowVM.RequestClose -= OnViewModelRequestClose;
        }

        /// <summary>
        /// Copies the list selection into the view model. A cleared selection, or an item that is
        /// not an OFCRainwaterOutput, sets OutputSelected to null.
        /// </summary>
        private void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _objRainwaterMainWindowVM.OutputSelected = lstOutputs.SelectedItem as OFCRainwaterOutput;
        }

        private void OnViewModelRequestClose(object sender, EventArgs e)
        {
            Close();
        }
    }
}
