/*
 * Code-behind for the final disposal wizard page, which only loads its XAML-defined content and
 * holds no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using PELRIMEX.MEP.Interface.Calculation.SewageDisposal.Model;

namespace PELRIMEX.MEP.Interface.UInterfaces.SewageDisposal
{
    /// <summary>
    /// Interaction logic for SewageDisposalFinalDisposalPage.xaml
    /// </summary>
    public partial class SewageDisposalFinalDisposalPage : UserControl
    {   
        public SewageDisposalFinalDisposalPage()
        {
            InitializeComponent();
        }
    }
}
