/*
 * Backs the distribution system dialog by wrapping the system being edited and a list of panels,
 * and exposes voltage, distribution type, voltage choices and total power for binding.
 * Construction calls the CAD service delegate for the system, fills the voltage choices for the
 * current distribution type and then sets a matching voltage. Changing DistributionType rebuilds
 * the choices. The close command saves the system through another service delegate and then raises
 * RequestClose so the window can close itself. Each service delegate on OFCElectricalCADServices
 * is called only when it is set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using PELRIMEX.Common.Interface.General.Command;
using ZenleRix.Interface.General.FriendlyEnumValues;
using ZenleRix.MEP.Electrical;
using ZenleRix.MEP.Electrical.Model;

namespace ZenleRix.Interface.MEP.Electrical.Distribution.ViewModel
{
    public class DistributionSystemVM : INotifyPropertyChanged
    {
        #region Fields

        RelayCommand _closeCommand;

        /// <summary>
        /// Panels whose backup circuits TotalPower adds up.
        /// </summary>
        private ObservableCollection<OFCElectricalPanel> _lstPanels = null;

        // key = voltage enum, value = text
        private Dictionary<OFCElectricalDistributionVoltage, String> _lstAvailableVoltages = null;
        /// <summary>
        /// Edited in place: Voltage, DistributionType and the save on close all act on this one
        /// object.
        /// </summary>
        private OFCElectricalSystem _oElectricalSystem = null;

        #endregion

        #region Constructor

        public DistributionSystemVM(IList<OFCElectricalPanel> lstPanels, OFCElectricalSystem oElectricalSystem)
        {
            InitializeAttributes(lstPanels, oElectricalSystem);
        }

        #region Private methods

        private void InitializeAttributes(IList<OFCElectricalPanel> lstPanels, OFCElectricalSystem oElectricalSystem)
        {
            //Load panel list
            _lstPanels = new ObservableCollection<OFCElectricalPanel>(lstPanels);

            _lstAvailableVoltages = new Dictionary<OFCElectricalDistributionVoltage, String>();

            _oElectricalSystem = oElectricalSystem;

            //Create a list with all possibilities of Voltages
            _lstAvailableVoltages.Clear();
            EnumNameConverter converter = new EnumNameConverter();

            // Get the distribution system of up level and its voltage
            if (OFCElectricalCADServices.GetDistributionSystem != null)
            {
                // This block runs only when the delegate is set; otherwise the voltage choices
                // stay empty and the voltage is left as it was passed in.
                OFCElectricalCADServices.GetDistributionSystem(_oElectricalSystem);
                // Must run before the voltage is picked below, because it builds the choices for
                // the current type.
                this.UpdateAvailableDistributionType();

                // Configures the type mono and other types
                if (this.DistributionType == OFCElectricalDistributionType.edtMono)
                {
                    this.System.Distribution.Voltage = _oElectricalSystem.Distribution.Voltage;
                }
                else
                {
                    // Non-mono types offer only ev220 (labelled "127/220 V"), so the voltage is
                    // forced to that single key.
                    this.System.Distribution.Voltage = OFCElectricalDistributionVoltage.ev220;
                }
            }


            //Initialize command
            _closeCommand = new RelayCommand(() => this.CloseOrder());
        }

        #endregion

        #endregion

        #region Public methods

        public ObservableCollection<OFCElectricalPanel> Panels
        {
            get { return _lstPanels; }
            set { _lstPanels = value; }
        }

        public OFCElectricalSystem System
        {
            get { return _oElectricalSystem; }
            set { _oElectricalSystem = value; }
        }

        /// <summary>
        /// Recomputed on every read and never announced through PropertyChanged. Example: kits
        /// returning 5000 plus backup circuits of 1200 and 800 in two panels give 7000; circuits of
        /// any other type are ignored.
        /// </summary>
        public double TotalPower
        {
            get
            {
                // Start with all kits circuits
                double dTotalPower = 0;
                if (OFCElectricalCADServices.OnTotalPowerAllKits != null)
                {
                    // When the delegate is not set, dTotalPower stays 0 and the sum holds only
                    // backup circuits.
                    OFCElectricalCADServices.OnTotalPowerAllKits(out dTotalPower);
                }

                // Add the backup circuits of other panels
                foreach (OFCElectricalPanel oCurPanel in _lstPanels)
                {
                    foreach (OFCElectricalPanelCircuit oCurCircuit in oCurPanel.Circuits)
                    {
                        if (oCurCircuit.Type == OFCElectricalCircuitType.ectBackup)
                        {
                            dTotalPower += oCurCircuit.TotalPower;
                        }
                    }
                }

                return dTotalPower;
            }
        }

        public Dictionary<OFCElectricalDistributionVoltage, String> AvailableVoltages
        {
            get
            {
                return _lstAvailableVoltages;
            }
        }

        public OFCElectricalDistributionVoltage Voltage
        {
            get
            {
                return this._oElectricalSystem.Distribution.Voltage;
            }
            set
            {
                // Changes the voltage
                this._oElectricalSystem.Distribution.Voltage = value;

                // Notifies the UI of the changes
                this.OnPropertyChanged("Voltage");
                // AvailableVoltages is announced as well, so controls bound to the choice list
                // refresh along with the selection.
                this.OnPropertyChanged("AvailableVoltages");
           }
        }

        public OFCElectricalDistributionType DistributionType
        {
            get
            {
                return this.System.Distribution.Type;
            }
            set
            {
                this.System.Distribution.Type = value;
                this.OnPropertyChanged("DistributionType");
                // Rebuilds the voltage choices for the new type; the stored voltage itself is not
                // changed here.
                this.UpdateAvailableDistributionType();
            }
        }


        public event EventHandler RequestClose;

        #endregion

        #region ICommand

        #region CloseCommand

        public System.Windows.Input.ICommand CloseCommand { get { return _closeCommand; } }
                
        private void CloseOrder()
        {
            OnRequestClose();
        }

        #endregion

        #endregion

        #region Private methods

        private void OnRequestClose()
        {
            // Saves the distribution system
            if (OFCElectricalCADServices.DoSaveDistributionSystem != null)
            {
                // Saving happens before the event, so the window closes only after the system has
                // gone to the save delegate.
                OFCElectricalCADServices.DoSaveDistributionSystem(_oElectricalSystem, false, true);
            }

            // Copying to a local makes the null check and the call use the same delegate even if a
            // handler is removed in between.
            EventHandler handler = this.RequestClose;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Clears and refills the same dictionary rather than replacing it, so AvailableVoltages
        /// keeps returning one instance, and clearing first keeps Add from throwing on a duplicate
        /// key. Mono offers ev127 and ev220 with names from EnumNameConverter in the current UI
        /// culture; every other type offers only ev220 with a fixed label.
        /// </summary>
        public void UpdateAvailableDistributionType()
        {
            this._lstAvailableVoltages.Clear();

            // Creates the enum name converter
            EnumNameConverter converter = new EnumNameConverter();

            if (this.DistributionType == OFCElectricalDistributionType.edtMono)
            {
                this._lstAvailableVoltages.Add(
                    OFCElectricalDistributionVoltage.ev127,
                    converter.Convert(OFCElectricalDistributionVoltage.ev127, OFCElectricalDistributionVoltage.ev127.GetType(), null, global::System.Globalization.CultureInfo.CurrentUICulture) as global::System.String);
                this._lstAvailableVoltages.Add(
                    OFCElectricalDistributionVoltage.ev220,
                    converter.Convert(OFCElectricalDistributionVoltage.ev220, OFCElectricalDistributionVoltage.ev220.GetType(), null, global::System.Globalization.CultureInfo.CurrentUICulture) as global::System.String);
            }
            else
            {
                this._lstAvailableVoltages.Add(OFCElectricalDistributionVoltage.ev220, "127/220 V");
            }

            this.OnPropertyChanged("AvailableVoltages");
        }

        /// <summary>
        /// Picks the largest panel voltage by the enum's ordering, starting from ev127, so an empty
        /// panel list yields ev127. It writes to the system directly and raises no PropertyChanged.
        /// </summary>
        private void SetHigherVoltage()
        {
            OFCElectricalDistributionVoltage eVoltage = OFCElectricalDistributionVoltage.ev127;

            //Get higuest Voltage
            foreach (OFCElectricalPanel oPanel in _lstPanels)
            {
                if (oPanel.Voltage > eVoltage)
                {
                    eVoltage = oPanel.Voltage;
                }
            }

            _oElectricalSystem.Distribution.Voltage = eVoltage;
        }

        #endregion

        #region PropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(String propertyName)
        {
            // Taking a local copy means a handler removed between the check and the call cannot
            // cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
