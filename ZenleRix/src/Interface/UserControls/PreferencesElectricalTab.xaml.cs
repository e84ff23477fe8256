/*
 * A preferences tab that selects the main electrical symbology: ABNT, ANSI or CUSTOM. On
 * construction it reads the stored symbology name and checks the matching radio button. Each
 * radio's Checked handler then sets CurrentSymbol. When the panel unloads, CurrentSymbol is
 * written back under the same name scheme. The property-change event is declared, but
 * CurrentSymbol's setter never raises it.
 */
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Interface;
using PELRIMEX.Interface.Properties;
using PELRIMEX.Interface.Services;
using PELRIMEX.Interface.UI;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using ZenleRix.MEP.Electrical;
using ApplicationSvc = Autodesk.AutoCAD.ApplicationServices.Core.Application; 


namespace ZenleRix.Interface.UserControls
{
    /// <summary>
    /// Interaction logic for PreferencesElectricalTab.xaml
    /// </summary>
    public partial class ElectricalPreferencesTab : PELRIMEX.Interface.UI.PreferenceTabForm, INotifyPropertyChanged
    {

        #region CONST
        /// <summary>
        /// Public static and not readonly, so other code can read or reassign this key name.
        /// </summary>
        public static string CONST_S_LAST_ELECTRICAL_SYMBOL = "EleMainGraphicPreference";

        #endregion

        #region Atributos

        /// <summary>
        /// Holds the choice between loading and unloading. Only the radio handlers change it.
        /// </summary>
        private ZenleRix.MEP.Electrical.OFCElectricalSymbology _enumCurrentSymbol;
        
        #endregion


        #region Constructors
        public ElectricalPreferencesTab()
        {
            InitializeComponent();

            // Marks this tab to be placed before the default preference tabs.
            SetDefaultValue();

            //To make different tab appear first
            this.BeforeDefaultTabs = true;
        }
        #endregion


        #region Propriedades

        /// <summary>
        ///Simbologia que o usuario deseja usar
        /// </summary>
        public ZenleRix.MEP.Electrical.OFCElectricalSymbology CurrentSymbol
        {
            get { return _enumCurrentSymbol; }
            set { _enumCurrentSymbol = value; }
        }


        #endregion

        #region Métodos




        
        public void SetDefaultValue()
        {
            

            string sSymbol = PELRIMEX.Common.Interface.Services.ServiceRegistryCommon.GetElectricalMainGraphic();

            // The stored string is compared with the enum member names, the same form that
            // StackPanel_Unloaded saves. For example, a stored "ANSI" checks radANSI. Any other
            // value, including an empty one, falls through to ABNT. Setting IsChecked raises the
            // radio's Checked event, which is how CurrentSymbol gets its starting value when the
            // handlers below are attached.
            if (sSymbol == ZenleRix.MEP.Electrical.OFCElectricalSymbology.ABNT.ToString())
                this.radABNT.IsChecked = true;
            else if (sSymbol == ZenleRix.MEP.Electrical.OFCElectricalSymbology.ANSI.ToString())
                this.radANSI.IsChecked = true;
            else if (sSymbol == ZenleRix.MEP.Electrical.OFCElectricalSymbology.CUSTOM.ToString())
                this.radCustom.IsChecked = true;
            else
                this.radABNT.IsChecked = true;

        }

        #region Abstract Method
        /// <summary>
        /// Unlike the hard-coded "Save" tab name, this name comes from localized resources.
        /// </summary>
        public override string GetTabName()
        {
            return PELRIMEX.Interface.Properties.Resources.dlgElecPrefTabName;
        }

        public override void FillTabInfo()
        {
            base.FillTabInfo();
        }
        #endregion

        #region INotifyPropertyChanged Members
        /// <summary>
        /// INotifyPropertyChanged interface implementation
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Notifies the changed properties
        /// </summary>
        /// <param name="sPropertyName"></param>
        protected void FirePropertyChanged(string sPropertyName)
        {
            // Copying the event to a local first is not done, so the null check and the call read
            // the field separately.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(sPropertyName));
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// Only the checked radio's handler runs, so CurrentSymbol follows the last radio selected.
        /// </summary>
        private void radABNT_Checked(object sender, RoutedEventArgs e)
        {
            CurrentSymbol = OFCElectricalSymbology.ABNT;
        }

        private void radANSI_Checked(object sender, RoutedEventArgs e)
        {
            CurrentSymbol = OFCElectricalSymbology.ANSI;
        }

        private void radCustom_Checked(object sender, RoutedEventArgs e)
        {
            CurrentSymbol = OFCElectricalSymbology.CUSTOM;
        }

        /// <summary>
        /// Writes the enum name, for example "CUSTOM", which SetDefaultValue maps back to radCustom
        /// the next time the tab is built.
        /// </summary>
        private void StackPanel_Unloaded(object sender, RoutedEventArgs e)
        {
            //Armazeno na chave
            ServiceRegistryCommon.SetElectricalMainGraphic(this.CurrentSymbol.ToString());
        }
    }
}
