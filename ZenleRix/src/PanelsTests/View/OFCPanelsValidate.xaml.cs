/*
 * Modal window that shows the panel comparison; it binds its main grid to whatever view model is
 * assigned to VmPanVal.
 */
using ZenleRix.PanelsTests.Model;
using System.Windows;
using System.Windows.Controls;

using PELRIMEX.Core.Entities;
using PELRIMEX.Common.Interface.Services;
using System.Windows.Interop;

namespace ZenleRix.PanelsTests.View
{
    /// <summary>
    /// Interaction logic for OFCPanelsValidate.xaml
    /// </summary>
    public partial class OFCPanelsValidate : Window
    {
        public OFCPanelsValidate()
        {

            InitializeComponent();
        }
        private OFCVMPanelValidate _vmPanVal;

        public OFCVMPanelValidate VmPanVal
        {
            get { return _vmPanVal; }
            // Assigning the view model also makes it the grid's DataContext, so rows and totals
            // appear only once this is set.
            set 
            { 
                _vmPanVal = value;
                GridMain.DataContext = value;
                
            }
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
        }
       
    }
}
