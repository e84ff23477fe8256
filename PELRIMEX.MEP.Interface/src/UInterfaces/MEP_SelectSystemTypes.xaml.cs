namespace PELRIMEX.MEP.Interface.UInterfaces
{
    using System.Collections.Generic;
    using System.Windows;
    using PELRIMEX.MEP.Interface.Calculation.SelectSystemTypes.Model;

    /// <summary>
    /// Lógica interna para MEP_SelectSystemTypes.xaml
    /// </summary>
    public partial class MEP_SelectSystemTypes : Window
    {
        #region Fields

        private readonly SelectSystemTypesVM _objSelectSystemTypesVM;

        #endregion Fields

        #region Constructors

        public MEP_SelectSystemTypes(IList<OFCSystemType> lstOFCSystemType)
        {
            // The view model is set as DataContext before the XAML loads, so the list binds to its
            // SystemTypes from the start.
            this._objSelectSystemTypesVM = new SelectSystemTypesVM(lstOFCSystemType);
            this.DataContext = this._objSelectSystemTypesVM;
            this.InitializeComponent();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        ///   Retorna uma lista de tipos de sistema selecionados.
        /// </summary>
        /// <returns> Lista de tipos de sistemas selecionados. </returns>
        public IList<int> GetSelectedItens()
        {
            // Ids follow the order of SystemTypes, and with nothing ticked the list is empty.
            IList<int> selectSystemTypes = new List<int>();
            foreach (OFCSystemType iSystemTypes in this._objSelectSystemTypesVM.SystemTypes)
            {
                if (iSystemTypes.IsSelect)
                {
                    selectSystemTypes.Add(iSystemTypes.Id);
                }
            }
            return selectSystemTypes;
        }

        /// <summary>
        ///   Returns a list of selected 'OFCSystemType.Name' and 'OFCSystemType.Classification'.
        /// </summary>
        /// <returns> List of selected OFCSystemTypes. </returns>
        public IDictionary<string, string> GetNamesSelectedItens()
        {
            IDictionary<string, string> selectSystemTypes = new Dictionary<string, string>();
            foreach (OFCSystemType iSystemTypes in this._objSelectSystemTypesVM.SystemTypes)
            {
                if (iSystemTypes.IsSelect)
                {
                    // Name is the key, so two selected types with the same Name, or a null Name,
                    // make Add throw.
                    selectSystemTypes.Add(iSystemTypes.Name, iSystemTypes.Classification);
                }
            }
            return selectSystemTypes;
        }

        #endregion Methods

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // This closes the window as confirmed, and Cancel returns false through IsCancel. It
            // is valid only while the window is shown with ShowDialog.
            this.DialogResult = true;
        }
    }
}
