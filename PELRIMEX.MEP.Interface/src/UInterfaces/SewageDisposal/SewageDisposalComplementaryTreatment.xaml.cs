/*
 * Code-behind for a XAML view whose only logic is loading its markup-defined content when
 * constructed.
 */
namespace PELRIMEX.MEP.Interface.UInterfaces.SewageDisposal
{
    /// <summary>
    /// Lógica interna para SewageDisposalComplementaryTreatment.xaml
    /// </summary>
    public partial class SewageDisposalComplementaryTreatment
    {
        public SewageDisposalComplementaryTreatment()
        {
            // Named controls from the XAML stay null until this call runs.
            this.InitializeComponent();
        }
    }
}
