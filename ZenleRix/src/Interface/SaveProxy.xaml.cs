/*
 * A modal notice about saving proxies, closed by its button. Its "do not show" checkbox writes the
 * show flag to ServiceRegistry as soon as it changes: checking stores 0 and unchecking stores 1.
 */
using System.Windows;


namespace ZenleRix.Interface
{
    /// <summary>
    /// Interaction logic for SaveProxy.xaml
    /// </summary>
    public partial class SaveProxy : Window
    {
        /// <summary>
        /// Static entry point that creates the dialog, parents it to the native handle and blocks
        /// until it closes.
        /// </summary>
        public static void ShowDialog(System.IntPtr iParentHwnd)
        {
            SaveProxy sSaveProxy = new SaveProxy();
            System.Windows.Interop.WindowInteropHelper wih = new System.Windows.Interop.WindowInteropHelper(sSaveProxy);
            wih.Owner = iParentHwnd;
            sSaveProxy.ShowDialog();
        }

        public SaveProxy()
        {
            InitializeComponent();

        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void cbDoNotShow_Checked(object sender, RoutedEventArgs e)
        {
            PELRIMEX.Interface.Services.ServiceRegistry.SetShowSaveProxyDialog(0);
        }

        private void cbDoNotShow_Unchecked(object sender, RoutedEventArgs e)
        {
            PELRIMEX.Interface.Services.ServiceRegistry.SetShowSaveProxyDialog(1);
        }
    }
}
