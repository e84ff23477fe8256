using System.Windows.Controls;

// ReSharper disable once CheckNamespace
namespace PELRIMEX.MEP.Interface.UInterfaces.RainWater
{
    /// <summary>
    /// Interaction logic for RainwaterWizardThroughputPage.xaml
    /// </summary>
     public partial class RainwaterWizardThroughputPage
    {
        /// <summary>
        /// Unlike the area page, this page wires no select-all-on-focus handlers.
        /// </summary>
        public RainwaterWizardThroughputPage()
        {
            InitializeComponent();
        }
    }
}
