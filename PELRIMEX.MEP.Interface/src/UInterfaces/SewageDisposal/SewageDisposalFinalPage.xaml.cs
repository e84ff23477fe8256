namespace PELRIMEX.MEP.Interface.UInterfaces.SewageDisposal
{
    /// <summary>
    /// Lógica interna para SewageDisposalFinalPage.xaml
    /// </summary>
    public partial class SewageDisposalFinalPage
    {
        public SewageDisposalFinalPage()
        {
            // This builds the page from its XAML, including grpBoxFirstOpening.
            this.InitializeComponent();
        }
    }
}
