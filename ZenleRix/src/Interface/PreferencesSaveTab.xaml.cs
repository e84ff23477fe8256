/*
 * A preferences tab named "Save" that holds one proxy-saving checkbox. The checkbox starts from
 * the value in ServiceRegistry. Each check or uncheck is passed at once to the static
 * OnChangeSaveProxy delegate when one is assigned. The stored value itself is written only when
 * the tab unloads, as 1 or 0.
 */
using PELRIMEX.Interface.Properties;
using PELRIMEX.Interface.Services;
using PELRIMEX.Interface.UI;
using System.Windows;
using System.Windows.Controls;


namespace ZenleRix.Interface
{
    /// <summary>
    /// Interaction logic for PreferencesSaveTab.xaml
    /// </summary>
    public partial class PreferenceSaveTab : PELRIMEX.Interface.UI.PreferenceTabForm
    {

        public delegate void ChangeSaveProxy(bool bSaveProxy);
        /// <summary>
        /// Static, so one handler serves every instance of the tab, and assigning it replaces any
        /// earlier handler.
        /// </summary>
        public static ChangeSaveProxy OnChangeSaveProxy;


        public PreferenceSaveTab()
        {
            InitializeComponent();

            SetDefaultValue();

        }


        public void SetDefaultValue()
        {
            cbSaveProxy.IsChecked = ServiceRegistry.GetSaveProxy();

        }
        #region Abstract Method



        private const string CONST_S_TAB_NAME = "Save";

        public override string GetTabName()
        {
            return CONST_S_TAB_NAME; 
        }

        public override void FillTabInfo()
        {
            base.FillTabInfo();
        }



        #endregion

        private void PreferenceTabForm_Unloaded(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so only an explicit true stores 1 and a null state
            // stores 0.
            if (cbSaveProxy.IsChecked == true)
            {
                ServiceRegistry.SetSaveProxy(1);
            }
            else
            {
                ServiceRegistry.SetSaveProxy(0);
            }
        }

        #region Dialog Constants
        private const string CONST_S_QUICK_INFO_CAPTION = "Saving Configuration Information";

        #endregion

        private void cbSaveProxy_Checked(object sender, RoutedEventArgs e)
        {
            // With no handler assigned, toggling the checkbox changes nothing until the tab
            // unloads.
            if (OnChangeSaveProxy != null)
            {
                OnChangeSaveProxy(true);
            }
        }

        private void cbSaveProxy_Unchecked(object sender, RoutedEventArgs e)
        {
            if (OnChangeSaveProxy != null)
            {
                OnChangeSaveProxy(false);
            }
        }
    }
}
