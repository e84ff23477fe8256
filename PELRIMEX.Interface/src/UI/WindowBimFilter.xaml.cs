using System.Windows;
using PELRIMEX.Interface.UI.ViewModel;

namespace PELRIMEX.Interface.UI
{
    /// <summary>
    /// The BIM filter: the user checks the drawing objects to keep; OK keeps them in the filter's
    /// data (a MainWinBimFilVM).
    /// </summary>
    public partial class WindowBimFilter : Window
    {
        #region Constructor
        public WindowBimFilter()
        {
            InitializeComponent();
        }
        #endregion

        #region Event Handlers
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            MainWinBimFilVM objFilter = DataContext as MainWinBimFilVM;
            if (objFilter != null)
            {
                objFilter.ApplyFilter();
            }
            DialogResult = true;
        }
        #endregion
    }
}
