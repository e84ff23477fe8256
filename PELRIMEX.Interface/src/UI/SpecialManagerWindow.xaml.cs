using System;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using PELRIMEX.IO.File.Data;

namespace PELRIMEX.Interface.UI
{
    /// <summary>
    /// The special products manager: the project's products, whose descriptions the user edits in
    /// place; OK applies them.
    /// </summary>
    public partial class SpecialManagerWindow : Window
    {
        #region Constructor
        public SpecialManagerWindow(PELRIMEXProject objProject)
        {
            InitializeComponent();

            // ToList snapshots the sequence and the grid binds to that list, so products added to
            // the project afterwards do not appear.
            grdProducts.ItemsSource = objProject.Products.ToList();
        }
        #endregion

        #region Methods - Internal
        internal static bool ShowManager(IntPtr hParent, PELRIMEXProject objProject)
        {
            SpecialManagerWindow objWindow = new SpecialManagerWindow(objProject);
            new WindowInteropHelper(objWindow).Owner = hParent;
            objWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // Returns true only when OK was pressed. Any other way of closing returns false.
            return objWindow.ShowDialog() == true;
        }
        #endregion

        #region Event Handlers
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
        #endregion
    }
}
