using System.Windows;
using System.Windows.Controls;

namespace PELRIMEX.MEP.Interface.UInterfaces.SewageDisposal
{
    /// <summary>
    /// Interaction logic for ConstructionEvictionsContributionUC.xaml
    /// </summary>
    public partial class ConstructionEvictionsContributionUC : UserControl
    {
        /// <summary>
        /// Método construtor padrão
        /// </summary>
        public ConstructionEvictionsContributionUC()
        {
            // No code-behind logic; the bindings live in the XAML.
            InitializeComponent();
        }
    }
}
