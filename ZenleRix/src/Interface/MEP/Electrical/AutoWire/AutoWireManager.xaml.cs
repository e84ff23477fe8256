/*
 * Code-behind for a dialog that edits auto-wire settings held in an AutoWireVM, which is also the
 * DataContext. The caller reads the chosen settings through the getters after the dialog closes.
 * Enum choices can be read as their integer values or as Description text obtained through
 * EnumNameConverter. OK saves every setting to the auto-wire service. Clear saves only the
 * manual-wire flag and sets a flag that IsClearConduits reports. Both buttons close with
 * DialogResult true, so the caller tells them apart only by IsClearConduits.
 */
using System;
using System.Windows.Controls;

using ZenleRix.Interface.MEP.Electrical.AutoWire.ViewModel;
using PELRIMEX.Common.Interface;
using ZenleRix.Interface.General.FriendlyEnumValues;
using PELRIMEX.Controller.Interface;
using ZenleRix.MEP.Electrical;


namespace ZenleRix.Interface.MEP.Electrical.AutoWire
{
    /// <summary>
    /// Interaction logic for AutoWireManager.xaml
    /// </summary>
    public partial class AutoWireManager
    {
        /// <summary>
        /// The view model is created once per dialog and is shared by the bindings and every
        /// getter.
        /// </summary>
        private readonly AutoWireVM _objAutoWireViewModel;

        //Constants
        private const string CONST_S_CONDUCT_ONLINE = "kElecConductOnLine";
        /// <summary>
        /// Together with CONST_S_CONDUCT_ONLINE, these are the only values GetSymbologyType
        /// returns.
        /// </summary>
        private const string CONST_S_CONDUCT_LEADER = "kElecConductLeader";
        private const string CONST_S_CONDUCT_ANNOTATION = "kElecConductAnnotation";
        /// <summary>
        /// This prefix, trailing space included, is placed before the insulation voltage
        /// description.
        /// </summary>
        private const string CONST_S_TXT_WIRE_INSULATION_VOLTAGE = "Tensão de Isolamento de ";

        /// <summary>
        /// This flag stays false unless Clear is pressed, and nothing resets it afterwards.
        /// </summary>
        private bool _bClearConduits;

        public AutoWireManager()
        {
            _objAutoWireViewModel = new AutoWireVM();
            DataContext = _objAutoWireViewModel;
            // Setting Language to the current culture makes WPF bindings format numbers and text
            // for the user's culture rather than the WPF default.
            Language = System.Windows.Markup.XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag);

            PELRIMEX.Common.Interface.DialogAutoPositioner.AttachPositionerToWindow(this);

            _bClearConduits = false;

            // DataContext is already set, so the bindings resolve against the view model as soon
            // as the XAML loads.
            InitializeComponent();
        }

        #region GetFunctions
        public bool GetUseGroundLights()
        {
            return _objAutoWireViewModel.SettingsAutoWire.GroundLights;
        }

        public bool GetUseGroundCircuit()
        {
            return _objAutoWireViewModel.SettingsAutoWire.IsGroundCircuit;
        }

        public bool GetUseReverseFN()
        {
            return _objAutoWireViewModel.SettingsAutoWire.ReverseFN;
        }

        public bool GetUseSplitCircuitsParallelConduits()
        {
            return _objAutoWireViewModel.SettingsAutoWire.SplitParallelConduits;
        }

        /// <summary>
        /// Changes "," to "." and parses with the invariant culture, so a value like "25.4" or
        /// "25,4" reads as 25.4 under any culture.
        /// </summary>
        public double GetMinDiameterForConduits()
        {
            // Non-numeric text throws FormatException, and a null SelectedDiameter throws before
            // any parsing happens.
            return Convert.ToDouble(_objAutoWireViewModel.SettingsAutoWire.SelectedDiameter.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);
        }

        public bool IsClearConduits()
        {
            return _bClearConduits;
        }

        public string GetSymbologyType()
        {
            // Annotation takes precedence if both flags are set. If neither flag is set, the
            // result is the on-line key.
            if (_objAutoWireViewModel.SettingsAutoWire.IsSymbologyAnnotation)
            {
                return CONST_S_CONDUCT_ANNOTATION;
            }
            else if (_objAutoWireViewModel.SettingsAutoWire.IsSymbologyLeader)
            {
                return CONST_S_CONDUCT_LEADER;
            }

            return CONST_S_CONDUCT_ONLINE;
        }

        public bool RunOnlyManualWire()
        {
            return _objAutoWireViewModel.SettingsAutoWire.IsRunOnlyManualWire;
        }

        public int GetWireType()
        {
            // The cast returns the enum's underlying integer, which is the same number OK sends to
            // the service.
            return (int)_objAutoWireViewModel.SettingsAutoWire.WireType;
        }

        public string GetWireTypeDescription()
        {
            // Convert always returns a string, so ToString is safe here. The result is "" when the
            // selected member has no description.
            EnumNameConverter converter = new EnumNameConverter();
            object convertResult = converter.Convert(_objAutoWireViewModel.SettingsAutoWire.WireType,
                typeof(PELRIMEX.Controller.Interface.Services.WireAndCableType), null, System.Globalization.CultureInfo.CurrentUICulture);
            
            return convertResult.ToString();
        }

        public int GetWireClass()
        {
            return (int)_objAutoWireViewModel.SettingsAutoWire.WireClass;
        }

        public string GetWireClassDescription()
        {
            EnumNameConverter converter = new EnumNameConverter();
            object convertResult = converter.Convert(_objAutoWireViewModel.SettingsAutoWire.WireClass,
                typeof(PELRIMEX.Controller.Interface.Services.WireClass), null, System.Globalization.CultureInfo.CurrentUICulture);

            return convertResult.ToString();
        }

        public int GetWireInsulationVoltage()
        {
            return (int)_objAutoWireViewModel.SettingsAutoWire.WireInsulationVoltage;
        }

        public string GetWireInsulationVoltageDescription()
        {
            EnumNameConverter converter = new EnumNameConverter();
            object convertResult = converter.Convert(_objAutoWireViewModel.SettingsAutoWire.WireInsulationVoltage,
                typeof(PELRIMEX.Controller.Interface.Services.WireInsulationVoltage), null, System.Globalization.CultureInfo.CurrentUICulture);

            // For a member described as X, the result is the prefix followed by X. With no
            // description, only the prefix is returned.
            return CONST_S_TXT_WIRE_INSULATION_VOLTAGE + convertResult.ToString();
        }

        public double GetWireExtraLength()
        {
            return _objAutoWireViewModel.SettingsAutoWire.WireExtraLength;
        }
        #endregion 

        #region Events
        private void btnOK_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // OK copies every setting to the service before closing. The minimum diameter is
            // passed as the raw string, not the value GetMinDiameterForConduits parses.
            BRAVAFENElectricalAutoWireService.SetGroundLights(_objAutoWireViewModel.SettingsAutoWire.GroundLights);
            BRAVAFENElectricalAutoWireService.SetGroundCircuit(_objAutoWireViewModel.SettingsAutoWire.IsGroundCircuit);
            BRAVAFENElectricalAutoWireService.SetReverseFN(_objAutoWireViewModel.SettingsAutoWire.ReverseFN);
            BRAVAFENElectricalAutoWireService.SetRunOnlyManualWire(_objAutoWireViewModel.SettingsAutoWire.IsRunOnlyManualWire);
            BRAVAFENElectricalAutoWireService.SetSplitParallelConduits(_objAutoWireViewModel.SettingsAutoWire.SplitParallelConduits);
            BRAVAFENElectricalAutoWireService.SetMinConduitDiameter(_objAutoWireViewModel.SettingsAutoWire.SelectedDiameter);
            BRAVAFENElectricalAutoWireService.SetSymbologyAnnotation(_objAutoWireViewModel.SettingsAutoWire.IsSymbologyAnnotation);
            BRAVAFENElectricalAutoWireService.SetSymbologyLeader(_objAutoWireViewModel.SettingsAutoWire.IsSymbologyLeader);

            // The enums are sent as integers, matching GetWireType, GetWireClass and
            // GetWireInsulationVoltage.
            BRAVAFENElectricalAutoWireService.SetWireType((int)_objAutoWireViewModel.SettingsAutoWire.WireType);
            BRAVAFENElectricalAutoWireService.SetWireClass((int)_objAutoWireViewModel.SettingsAutoWire.WireClass);
            BRAVAFENElectricalAutoWireService.SetWireIsolationVoltage((int)_objAutoWireViewModel.SettingsAutoWire.WireInsulationVoltage);

            // Setting DialogResult closes a window shown with ShowDialog.
            DialogResult = true;
        }

        private void btnClear_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Clear sends only the manual-wire flag to the service. The other edits still stay
            // readable through the getters.
            BRAVAFENElectricalAutoWireService.SetRunOnlyManualWire(_objAutoWireViewModel.SettingsAutoWire.IsRunOnlyManualWire);
            
            // The caller uses this flag to tell Clear apart from OK, since both close with true.
            _bClearConduits = true;

            DialogResult = true;
        }
        #endregion
    }
}
