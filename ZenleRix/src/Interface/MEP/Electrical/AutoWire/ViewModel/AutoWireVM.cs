using ZenleRix.MEP.Electrical.Model;

namespace ZenleRix.Interface.MEP.Electrical.AutoWire.ViewModel
{
    /// <summary>
    /// View model of the auto-wire dialog: the settings it edits, read from the registry
    /// (HKCU\SOFTWARE\PelreNor\Shared\Electrical) when the dialog is created. The dialog's OK
    /// writes them back through BRAVAFENElectricalAutoWireService.
    /// </summary>
    public class AutoWireVM
    {
        #region Fields

        private OFCElectricalSettingsAutoWire _oSettingsAutoWire;

        #endregion

        #region Constructor

        public AutoWireVM()
        {
            _oSettingsAutoWire = new OFCElectricalSettingsAutoWire();
        }

        #endregion

        #region Properties

        public OFCElectricalSettingsAutoWire SettingsAutoWire
        {
            get { return _oSettingsAutoWire; }
            set { _oSettingsAutoWire = value; }
        }

        #endregion
    }
}
