/*
 * Hosts the modal dialog for editing an electrical distribution system. The constructor builds a
 * DistributionSystemVM from the given panels and system and makes it the data context. The window
 * then closes in one of two ways: OK sets DialogResult, or the view model raises RequestClose
 * after saving. Once the window has closed, the handler is detached from that event.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using PELRIMEX.Common.Interface;
using ZenleRix.Interface.MEP.Electrical.Distribution.ViewModel;
using ZenleRix.MEP.Electrical.Model;
using System.Collections.Generic;

namespace ZenleRix.Interface.MEP.Electrical.Distribution
{
    public partial class DistributionSystem : Window
    {
        #region Fields

        private readonly DistributionSystemVM _objElectricalDistributionSystemViewModel;

        #endregion

        #region Construtors
 
        public DistributionSystem(IList<OFCElectricalPanel> lstPanels, OFCElectricalSystem oSystem)
        {
            _objElectricalDistributionSystemViewModel = new DistributionSystemVM(lstPanels, oSystem);
            _objElectricalDistributionSystemViewModel.RequestClose += OnViewModelRequestClose;
            // DataContext and Language are set before InitializeComponent, so the bindings the
            // XAML creates pick them up from the start.
            this.DataContext = _objElectricalDistributionSystemViewModel;

            // WPF bindings format values with the window's Language, which otherwise defaults to
            // en-US, so this makes displayed numbers follow the current culture.
            this.Language = System.Windows.Markup.XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag);
            DialogAutoPositioner.AttachPositionerToWindow(this);

            this.InitializeComponent();
        }

        #endregion

        #region Event Handlers

        private void OnViewModelRequestClose(object sender, EventArgs e)
        { 
            this.Close();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
	    {
           // Setting DialogResult on a window shown with ShowDialog also closes it, and no save
           // runs on this path.
           this.DialogResult = true;
	    }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Removing the handler means the view model's event no longer holds a reference to
            // this closed window.
            _objElectricalDistributionSystemViewModel.RequestClose -= this.OnViewModelRequestClose;
        }

        #endregion


    }//end of class DistributionSystem
}//end of namespace ZenleRix.Interface.MEP.Electrical.Distribution
