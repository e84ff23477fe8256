/*
 * Code-behind for a user control that only loads its XAML markup and adds no behaviour of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace PELRIMEX.Common.Interface.Dialogs
{
    /// <summary>
    /// Interaction logic for WizardPageTest2.xaml
    /// </summary>
    public partial class WizardPageTest2 : UserControl
    {
        public WizardPageTest2()
        {
            InitializeComponent();
        }
    }
}
