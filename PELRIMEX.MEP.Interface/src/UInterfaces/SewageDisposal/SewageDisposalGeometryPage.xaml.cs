/*
 * Code-behind for the geometry wizard page, which only loads its XAML-defined content and adds no
 * behaviour of its own.
 */
using System.Windows;
using System.Windows.Controls;
using PELRIMEX.MEP.Interface.Calculation.SewageDisposal.Model;

namespace PELRIMEX.MEP.Interface.UInterfaces.SewageDisposal
{
    /// <summary>
    /// Interaction logic for SewageDisposalGeometryPage.xaml
    /// </summary>
    public partial class SewageDisposalGeometryPage : UserControl
    {
        public SewageDisposalGeometryPage()
        {
            InitializeComponent();
        }
    }
}
