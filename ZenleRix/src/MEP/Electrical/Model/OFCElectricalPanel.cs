/*
 * Models one electrical distribution panel in an AutoCAD drawing, identified by its ObjectId, and
 * derives its design current, its main and secondary protection devices and its feeder wire
 * section from the circuits it supplies. Power totals per circuit type come from
 * OFCElectricalCADServices delegates keyed by the panel id; demand factors from
 * OFCElectricalService scale them, and CalculateIb turns them into a current. CalculateIb caches
 * the last current and, when it changes, reloads the protection rating lists and the wire-section
 * list, so setters that call UpdateAvailableWireSection (which reads Ic) refresh everything
 * through that one path. Each selection is either automatic (the first offered entry) or manual (a
 * flag), and a manual choice falls back to automatic when its value is no longer offered. Changes
 * reach bound views through PropertyChanged, and PropertyChangedCheck carries old and new values
 * when a user raises a rating or section.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;


using ZenleRix.Utils;
using System.ComponentModel;
using System.Globalization;
using PELRIMEX.Common.Interface.General.FriendlyEnumValues;

using Autodesk.AutoCAD.ApplicationServices;
using ZenleRix.Properties;

namespace ZenleRix.MEP.Electrical.Model
{
    /// <summary>
    /// Holds the panel's own settings plus derived lists; many getters recompute from the circuits
    /// on every read and some of them (Ib, Ic, AvailableDistributionType) also change state as they
    /// run.
    /// </summary>
    public class OFCElectricalPanel : INotifyPropertyChanged
    {
        /// <summary>
        /// Set when this panel is itself fed by a circuit of another panel; IsCircuit and
        /// AvailableDistributionType depend on it, and it stays null for a top-level panel.
        /// </summary>
        private OFCElectricalPanelCircuit _oOwner = null;
        private ObjectId _id;
        private String _sName;
        private String _sDescription;
        private bool _bIsEditing;
        /// <summary>
        /// Starts as an empty ObservableCollection so the aggregate getters can run before any
        /// circuit is added; the Circuits setter may replace it with any IList.
        /// </summary>
        private IList<OFCElectricalPanelCircuit> _lstCircuits = new ObservableCollection<OFCElectricalPanelCircuit>();

        private OFCElectricalDistributionVoltage _nVoltage;
        private OFCElectricalDistributionType _nDistributionType;
        private BRAVAFENElectricalInstallationMethod _nInstallationMethod;
        private BRAVAFENElectricalWireInsulationType _nWireInsulationType;
        private OFCElectricalAmbientTemperature _nAmbientTemperature;

        /// <summary>
        /// Protection types that may be chosen, keyed by type; the secondary dictionary is rebuilt
        /// from the main type whenever the main type changes, so it is only valid for the current
        /// main choice.
        /// </summary>
        private IDictionary<BRAVAFENElectricalProtection, OFCElectricalPanelSwitch> _lstAvailableMainProtection;
        private IDictionary<BRAVAFENElectricalProtection, OFCElectricalPanelSwitch> _lstAvailableSecondaryProtection;

        private OFCElectricalPanelSwitch _oMainProtection;
        private OFCElectricalPanelSwitch _oSecondaryProtection;

        /// <summary>
        /// Ratings offered for the current load, keyed by the switch rating I;
        /// LoadCurrentProtectionData replaces these dictionaries, and they are empty when the
        /// protection type is none.
        /// </summary>
        private IDictionary<double, OFCElectricalPanelSwitch> _lstAvailableMainCurrentProtection;
        private IDictionary<double, OFCElectricalPanelSwitch> _lstAvailableSecondaryCurrentProtection;

        /// <summary>
        /// When false, current setters and UpdateProtection snap the rating to the first offered
        /// entry; when true, a chosen rating is kept only while it stays in the offered list.
        /// </summary>
        private bool _bManualCurrentMainProtection;
        private bool _bManualCurrentSecondaryProtection;

        private bool _bManualWireSection;

        /// <summary>
        /// Last current returned by CalculateIb; only a differing result triggers the protection
        /// and wire-section refresh, which also stops UpdateAvailableWireSection and CalculateIb
        /// from re-entering each other more than once.
        /// </summary>
        private double _dLastIc = 0;


        /// <summary>
        /// Cross-sections offered by FindAvailableWireSection for the current load, rating and
        /// installation data, keyed by section; the first key is the automatic choice.
        /// </summary>
        private IDictionary<double, String> _lstAvailableWireSection;
        private double _dWireSection;

        /// <summary>
        /// Bus objects by bus number; GetBus returns null for a number with no entry, and the bus
        /// calculations below work from circuits' BusBar values rather than from this dictionary.
        /// </summary>
        private Dictionary<int, OFCElectricalPanelBus> _dictBus = new Dictionary<int, OFCElectricalPanelBus>(); 

        // Circuits
        private string _sCircuitsOrderColumnName;
        private int _iCircuitsTypeOrder;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raised only by the *Usr setters, with old and new values, when a user moves a rating or
        /// section upward to something other than the lowest offered entry.
        /// </summary>
        public event BRAVAFENPropertyChangedEventHandler PropertyChangedCheck;

        /// <summary>
        /// Rebuilds a stored panel: the main type must be chosen before the secondary list, because
        /// that list depends on it, and both ratings must be settled before the wire-section list,
        /// which depends on the main rating.
        /// </summary>
        public OFCElectricalPanel(ObjectId id, string sName, string sDescription, OFCElectricalDistributionVoltage nVoltage, OFCElectricalDistributionType nDistributionType, BRAVAFENElectricalInstallationMethod nInstallationMethod, BRAVAFENElectricalWireInsulationType nWireInsulationType, OFCElectricalAmbientTemperature nAmbientTemperature, bool bManualCurrentProtection, BRAVAFENElectricalProtection oMainProtectionType, double dMainCurrentProtection, bool bManualCurrentSecondaryProtection, BRAVAFENElectricalProtection oSecundaryProtectionType, double dSecondaryCurrentProtection, bool bManualWireSection, double dWireSection, string sCircuitsOrderColumnName, int iCircuitsTypeOrder)
        {
            _id                          = id;
            _sName                       = sName;
            _sDescription                = sDescription;
            _nVoltage                    = nVoltage;
            _nDistributionType           = nDistributionType;
            _nInstallationMethod         = nInstallationMethod;
            _nWireInsulationType         = nWireInsulationType;
            _nAmbientTemperature         = nAmbientTemperature;

            _bManualCurrentMainProtection      = bManualCurrentProtection;
            _bManualCurrentSecondaryProtection = bManualCurrentSecondaryProtection;

            _bManualWireSection          = bManualWireSection;
            _dWireSection                = dWireSection;

            _sCircuitsOrderColumnName     = sCircuitsOrderColumnName;
            _iCircuitsTypeOrder           = iCircuitsTypeOrder;

            // The main list is built with the first argument true and no parent type; a stored
            // type missing from it falls back to the first entry.
            _lstAvailableMainProtection = OFCElectricalPanelSwitch.CreateListOfSwitches(true, BRAVAFENElectricalProtection.none);
            if (_lstAvailableMainProtection.ContainsKey(oMainProtectionType))
            {
                _oMainProtection = _lstAvailableMainProtection[oMainProtectionType];
            }
            else if (_lstAvailableMainProtection.Count > 0)
            {
                _oMainProtection = _lstAvailableMainProtection.First().Value;
            }
            // The stored rating is written to the chosen switch here, before any rating list
            // exists; LoadCurrentProtectionData below replaces it with the first offered rating if
            // it is not offered for the current load.
            _oMainProtection.I = dMainCurrentProtection;

            _lstAvailableSecondaryProtection = OFCElectricalPanelSwitch.CreateListOfSwitches(false, _oMainProtection.ProtectionType);
            if (_lstAvailableSecondaryProtection.ContainsKey(oSecundaryProtectionType))
            {
                _oSecondaryProtection = _lstAvailableSecondaryProtection[oSecundaryProtectionType];
            }
            else if (_lstAvailableSecondaryProtection.Count > 0)
            {
                _oSecondaryProtection = _lstAvailableSecondaryProtection.First().Value;
            }
            _oSecondaryProtection.I = dSecondaryCurrentProtection;

            // Computed once and reused for both rating lists and the wire sections; CalculateIb
            // may already refresh lists when the result differs from the cached 0, but the
            // explicit loads below settle the final state regardless.
            double dIb = CalculateIb();

            LoadCurrentProtectionData(_oMainProtection, dIb, ref _lstAvailableMainCurrentProtection);

            // A manual rating survives only if it is still offered; for example with offered
            // ratings 16, 20, 25 and a stored manual 32, the first entry 16 is taken and the
            // manual flag is cleared.
            if (ManualCurrentMainProtection && _lstAvailableMainCurrentProtection.ContainsKey(dMainCurrentProtection))
            {
                _oMainProtection = _lstAvailableMainCurrentProtection[dMainCurrentProtection];
            }
            else
            {
                if (_lstAvailableMainCurrentProtection.Count > 0)
                    _oMainProtection = _lstAvailableMainCurrentProtection.First().Value;
                ManualCurrentMainProtection = false;
            }

            LoadCurrentProtectionData(_oSecondaryProtection, dIb, ref _lstAvailableSecondaryCurrentProtection);

            if (ManualCurrentSecondaryProtection && _lstAvailableSecondaryCurrentProtection.ContainsKey(dSecondaryCurrentProtection))
            {
                _oSecondaryProtection = _lstAvailableSecondaryCurrentProtection[dSecondaryCurrentProtection];
            }
            else
            {
                if (_lstAvailableSecondaryCurrentProtection.Count > 0)
                    _oSecondaryProtection = _lstAvailableSecondaryCurrentProtection.First().Value;
                ManualCurrentSecondaryProtection = false;
            }


            // Uses the settled main rating, so it must run after both protection blocks; copper is
            // the only conductor material passed.
            _lstAvailableWireSection = OFCElectricalService.FindAvailableWireSection(dIb, HotWires, _nWireInsulationType, BRAVAFENElectricalWireMaterial.ewmCopper, _nInstallationMethod, _nAmbientTemperature, _oMainProtection.I);

            // A manual section is kept exactly as passed without being checked against the list;
            // an automatic one becomes the first offered section, and an empty list leaves the
            // passed value.
            if (!bManualWireSection && AvailableWireSection.Count > 0)
            {
                _dWireSection = _lstAvailableWireSection.First().Key;
            }
        }

        /// <summary>
        /// Creates a new panel with defaults: 127 V single phase, installation method B1, PVC
        /// insulation, 30 degrees and automatic choices everywhere.
        /// </summary>
        public OFCElectricalPanel(ObjectId id)
        {
            _id         = id;
            _sName      = String.Empty;
            _sDescription = String.Empty;
            _lstCircuits = new ObservableCollection<OFCElectricalPanelCircuit>();
            _nVoltage = OFCElectricalDistributionVoltage.ev127;
            _nDistributionType = OFCElectricalDistributionType.edtMono;
            _nInstallationMethod = BRAVAFENElectricalInstallationMethod.eimB1;
            _nWireInsulationType = BRAVAFENElectricalWireInsulationType.ewiPVC;
            _nAmbientTemperature = OFCElectricalAmbientTemperature.eat30;


            // Starting from 0 means the first CalculateIb with any load counts as a change and
            // triggers a full refresh.
            _dLastIc = 0;

            _lstAvailableMainProtection = OFCElectricalPanelSwitch.CreateListOfSwitches(true, BRAVAFENElectricalProtection.none);
            if (_lstAvailableMainProtection.Count > 0)
            {
                _oMainProtection = _lstAvailableMainProtection.First().Value;
            }

            _bManualCurrentMainProtection = false;

            // Depends on the main type chosen just above, so the order of these two blocks
            // matters.
            _lstAvailableSecondaryProtection = OFCElectricalPanelSwitch.CreateListOfSwitches(false, _oMainProtection.ProtectionType);
            if (_lstAvailableSecondaryProtection.Count > 0)
            {
                _oSecondaryProtection = _lstAvailableSecondaryProtection.First().Value;
            }

            _bManualCurrentSecondaryProtection = false;

            _bManualWireSection = false;

            // Default sort column; CircuitsOrderByName sorts by Name whatever this holds.
            _sCircuitsOrderColumnName = "Name";
            _iCircuitsTypeOrder = 0;

            // Ic is evaluated first and runs CalculateIb, which already refreshes when the current
            // is non-zero; the explicit calls then load rating lists and wire sections even for a
            // zero load.
            UpdateProtection(Ic);
            UpdateAvailableWireSection();
        }

        #region Properties
        public OFCElectricalPanelCircuit Owner
        {
            get { return _oOwner; }
            set { _oOwner = value; }
        }

        /// <summary>
        /// True only when an owner circuit exists and its Id is valid; an owner with an erased or
        /// null id counts as a top-level panel.
        /// </summary>
        public bool IsCircuit
        {
            get { return (Owner != null ? Owner.Id.IsValid : false); }
        }

        public ObjectId Id
        {
            get { return _id; }
        }

        public String Name
        {
            get { return _sName; }
            set { _sName = value; }
        }

        public String Description
        {
            get { return _sDescription; }
            set { _sDescription = value; }
        }

        /// <summary>
        /// Notifies only on an actual change, so setting the same value twice raises one event.
        /// </summary>
        public bool IsEditing
        {
            get { return _bIsEditing; }
            set
            {
                if (_bIsEditing != value)
                {
                    _bIsEditing = value;
                    OnPropertyChanged("IsEditing");
                }
            }
        }

        /// <summary>
        /// Replacing the list raises no notification and attaches no circuit handlers;
        /// AssignCircuitDelegate must be called for each circuit that should update
        /// TotalPowerCorrected.
        /// </summary>
        public IList<OFCElectricalPanelCircuit> Circuits
        {
            get { return _lstCircuits; }
            set { _lstCircuits = value; }
        }

        public Dictionary<int, OFCElectricalPanelBus> PanelBusDict
        {
            get { return _dictBus; }
            set { _dictBus = value; }
        }

        

        /// <summary>
        /// Builds a new list on each read, so callers may reorder or filter it without touching the
        /// panel's own collection.
        /// </summary>
        public IList<OFCElectricalPanelCircuit> CircuitsOrderByName
        {
            get
            {
                return Circuits.OrderBy(c => c.Name).ToList();
            }
        }

        /// <summary>
        /// Returns null rather than throwing when the bus number has no entry.
        /// </summary>
        public OFCElectricalPanelBus GetBus(int iBus)
        {
            if (_dictBus.ContainsKey(iBus)) return _dictBus[iBus];
            return null;
        }

        /// <summary>
        /// Circuits whose BusBar equals the number, in name order; an unknown bus gives an empty
        /// list.
        /// </summary>
        public IList<OFCElectricalPanelCircuit> GetBusCircuits(int iBus)
        {
            return CircuitsOrderByName.Where(c => c.BusBar == iBus).ToList();
        }

        /// <summary>
        /// Largest single circuit Ic on the bus; a bus with no circuits returns 0.
        /// </summary>
        public double GetBusMaxIc(int iBus)
        {
            var circuitList = CircuitsOrderByName.Where(c => c.BusBar == iBus).ToList();
            double maxIc = 0;
            foreach (OFCElectricalPanelCircuit circuit in circuitList)
            {
                if (circuit.Ic > maxIc)
                    maxIc = circuit.Ic;
            }

            return maxIc;

        }

        /// <summary>
        /// Computes a design current for one bus from its circuits, including child panels fed from
        /// it, then rounds it up to a protection rating of the panel's main switch type when one is
        /// offered above it, otherwise returns the raw current.
        /// </summary>
        public double GetBusTotalIc(int iBus)
        {
            var circuitList = CircuitsOrderByName.Where(c => c.BusBar == iBus).ToList();
            if (null == circuitList)
                return 0;

            int totalPowersIndependent        = 0;
            double totalPowerIb               = 0;
            double totalPowerNormal           = 0;
            double totalPowerIndependent      = 0;
            double totalPowerCircuitPanel     = 0;
            double totalPowerCircuitBackUp    = 0;
            double totalChildPowerNormal      = 0;
            double totalChildPowerIndependent = 0;
            double totalChildPowerBackUp      = 0;

            double dTotalPowerNormal = 0;
            double dTotalPowerIndependent = 0;
            double dTotalPowerCircuitBackUp = 0;

            // The divisor uses the highest voltage among the bus's circuits, not the panel's own
            // Voltage; with no circuits it stays at ev127.
            OFCElectricalDistributionVoltage nHighVoltage = OFCElectricalDistributionVoltage.ev127;
            bool hasTriphasic = false;

            foreach (OFCElectricalPanelCircuit circuit in circuitList)
            {

                // One three-phase circuit is enough to make the whole bus use the three-phase
                // divisor.
                if (circuit.DistributionType == OFCElectricalDistributionType.edtTri)
                    hasTriphasic = true;

                if (circuit.Voltage > nHighVoltage)
                    nHighVoltage = circuit.Voltage;

                // Light and outlet circuits share the normal total, independent circuits are
                // counted as well as summed, backup is summed, and any other type contributes
                // nothing.
                switch (circuit.Type)
                {
                    case OFCElectricalCircuitType.ectLight:
                    case OFCElectricalCircuitType.ectPoweOutles:
                        totalPowerNormal += circuit.TotalPower;
                        break;

                    case OFCElectricalCircuitType.ectIndependent:
                        totalPowersIndependent++;
                        totalPowerIndependent += circuit.TotalPower;
                        break;

                    case OFCElectricalCircuitType.ectBackup:
                        totalPowerCircuitBackUp += circuit.TotalPower;
                        break;

                    // Only a panel circuit pointing at exactly one entity is followed; that entity
                    // is read as the child panel id and its corrected totals join this bus's
                    // totals before demand factors are applied.
                    case OFCElectricalCircuitType.ectPanel:
                        if (circuit.Type == OFCElectricalCircuitType.ectPanel && circuit.Entities.Count == 1)
                        {
                            dTotalPowerNormal = 0;
                            dTotalPowerIndependent = 0;
                            dTotalPowerCircuitBackUp = 0;

                            CalculateTotalPowerCorrectedChildPanelId(circuit.Entities[0], out dTotalPowerNormal,
                                                                     out dTotalPowerIndependent,
                                                                     out dTotalPowerCircuitBackUp);

                            totalChildPowerNormal += dTotalPowerNormal;
                            totalChildPowerIndependent += dTotalPowerIndependent;
                            totalChildPowerBackUp += dTotalPowerCircuitBackUp;
                        }

                        break;
                }
            }

            totalPowerCircuitBackUp += totalChildPowerBackUp;
            totalPowerNormal += totalChildPowerNormal;

            // The factor depends on the combined normal total, so child normal power can change
            // the factor applied to this bus's own lighting and outlets.
            double totalPowerNormalDemandFactory = OFCElectricalService.FindNormalCircuitDemandFactor(totalPowerNormal);
            totalPowerNormal *= totalPowerNormalDemandFactory;

            totalPowerIndependent += totalChildPowerIndependent;
            // The independent factor is chosen by the count of this bus's own independent
            // circuits; power from a child's independent circuits is added but does not raise the
            // count.
            totalPowerIndependent *= OFCElectricalService.FindIndependentCircuitDemandFactor(totalPowersIndependent);

            // Example with corrected normal 1900, independent 0, backup 0 and a voltage converting
            // to 200: 1900 / 0.95 = 2000 and 2000 / 200 = 10; with a three-phase circuit it is
            // 2000 / (200 x 1.732) = 5.77.
            if (hasTriphasic)
            {
                totalPowerIb = ((totalPowerNormal + totalPowerIndependent) / 0.95 + totalPowerCircuitPanel + totalPowerCircuitBackUp) / ((int)nHighVoltage * Math.Sqrt(3));
            }
            else
            {
                totalPowerIb = ((totalPowerNormal + totalPowerIndependent) / 0.95 + totalPowerCircuitPanel + totalPowerCircuitBackUp) / ((int) nHighVoltage);
            }

            // LoadCurrentProtectionData can also overwrite the main switch's rating when that
            // rating is not offered for this bus current, so reading a bus total may change
            // MainProtection.I.
            IDictionary<double, OFCElectricalPanelSwitch> automaticCurrentProtection = new Dictionary<double, OFCElectricalPanelSwitch>();
            OFCElectricalPanel.LoadCurrentProtectionData(_oMainProtection, totalPowerIb, ref automaticCurrentProtection);

            // Seleciona a corrente do disjuntor/fusivel
            var result = automaticCurrentProtection.FirstOrDefault(x => x.Value.I > totalPowerIb);
            // The match is strictly greater: with offered ratings 10, 16, 20 and a current of 10,
            // the result is 16; with a current of 25 nothing matches and the raw 25 is returned.
            double currentProtection = 0;
            if (result.Value != null)
                currentProtection = result.Value.I;

            // A zero result means no rating above the current was found, either because the list
            // was empty (type none) or all ratings were lower.
            if (currentProtection > 0)
                return currentProtection;

            return totalPowerIb;
        }

        /// <summary>
        /// Builds the copper bus bar label for one bus: the pole count prefix is empty for one pole
        /// and "2" or "3" otherwise, followed by the next rating above the rounded bus current, or
        /// by the current itself when none is offered.
        /// </summary>
        public string GetBusProductSpec(int iBus)
        {
            string strPoles = "";
            if (Poles == 1)
                strPoles = "";
            else if (Poles == 2)
                strPoles = "2";
            else if (Poles == 3)
                strPoles = "3";

            // GetBusTotalIc already returns a rating when it can, so a total of 40 gives ic 40 and
            // the lookup below then picks the first rating strictly above 40, say 50, giving
            // "Barramentos de Cobre 3F-50A" on three poles; the decimal conversion throws
            // OverflowException for NaN or infinite totals.
            int ic = (int)Math.Ceiling((decimal)GetBusTotalIc(iBus));

            IDictionary<double, OFCElectricalPanelSwitch> automaticCurrentProtection = new Dictionary<double, OFCElectricalPanelSwitch>();
            OFCElectricalPanel.LoadCurrentProtectionData(_oMainProtection, ic, ref automaticCurrentProtection);

            // Seleciona a corrente do disjuntor/fusivel
            var result = automaticCurrentProtection.FirstOrDefault(x => x.Value.I > ic);
            double currentProtection = 0;
            if (result.Value != null)
                currentProtection = result.Value.I;

            return currentProtection <= 0
                ? $"Barramentos de Cobre {strPoles}F-{ic}A"
                : $"Barramentos de Cobre {strPoles}F-{(int) Math.Ceiling((decimal) currentProtection)}A";
        }

        /// <summary>
        /// Same label for the main bus, based on the first offered rating strictly above the main
        /// switch rating; when none is above it, the main rating itself, rounded up, is printed.
        /// </summary>
        public string GetMainBusProductSpec()
        {
            string strPoles = "";
            if (Poles == 1)
                strPoles = "";
            else if (Poles == 2)
                strPoles = "2";
            else if (Poles == 3)
                strPoles = "3";

            
            IDictionary<double, OFCElectricalPanelSwitch> automaticCurrentProtection = new Dictionary<double, OFCElectricalPanelSwitch>();
            OFCElectricalPanel.LoadCurrentProtectionData(_oMainProtection, MainProtection.I, ref automaticCurrentProtection);

            // Seleciona a corrente do disjuntor/fusivel
            var result = automaticCurrentProtection.FirstOrDefault(x => x.Value.I > MainProtection.I);
            double currentProtection = 0;
            if (result.Value != null)
                currentProtection = result.Value.I;

            return currentProtection <= 0
                ? $"Barramentos de Cobre {strPoles}F-{(int)Math.Ceiling((decimal) MainProtection.I)}A"
                : $"Barramentos de Cobre {strPoles}F-{(int)Math.Ceiling((decimal) currentProtection)}A";
        }

        public String ClamperProduct
        {
            get { return $"DPST\nMod. DCL 175V\n20kA Slim\nFab. CLAMPER"; }
        }

        /// <summary>
        /// Loops over every circuit and returns false at the first one whose IsPanel is false; with
        /// no circuits at all the result is true.
        /// </summary>
        public bool IsAllCircuitPanels
        {
            get
            {
                foreach (OFCElectricalPanelCircuit circuit in CircuitsOrderByName)
                {
                    if (!circuit.IsPanel) return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Based on IsPanel, whereas HasCircuitPanel below checks Type == ectPanel; the two can
        /// differ if those circuit members disagree.
        /// </summary>
        public bool HasCircuitPanels
        {
            get
            {
                foreach (OFCElectricalPanelCircuit circuit in CircuitsOrderByName)
                {
                    if (circuit.IsPanel) return true;
                }
                return false;
            }
        }

        /// <summary>
        /// True for a bus number with no circuits, because no circuit fails the test.
        /// </summary>
        public bool IsAllCircuitPanelsInBus(int iBus)
        {
            foreach (OFCElectricalPanelCircuit circuit in GetBusCircuits(iBus))
            {
                if (!circuit.IsPanel) return false;
            }
            return true;
        }


        /// <summary>
        /// Distinct BusBar values, each listed once, in the order they are first met among the
        /// name-sorted circuits, then sorted by a zero-padded string.
        /// </summary>
        public IList<int> BusBarList
        {
            get
            {
                List<int> idBusBarList = new List<int>();
                var circuits = CircuitsOrderByName;
                foreach (OFCElectricalPanelCircuit circuit in circuits)
                {
                    if (idBusBarList.Contains(circuit.BusBar)) continue;
                    idBusBarList.Add(circuit.BusBar);
                }

                // Padding makes the text order follow numeric order up to three digits, e.g. 3
                // becomes "003" and 12 becomes "012", so 3 sorts before 12.
                return idBusBarList.OrderBy(b => b.ToString("00#")).ToList();
            }
        }


        /// <summary>
        /// Plain sums over the circuits with no demand factors or child panel lookups, unlike
        /// TotalPowerCorrected.
        /// </summary>
        public double TotalApparentPower
        {
            get
            {
                double totalVA = 0;
                foreach (OFCElectricalPanelCircuit circuit in _lstCircuits)
                {
                    totalVA += circuit.TotalApparentPower;
                }
                return totalVA;
            }
        }

        public double TotalPower
        {
            get
            {
                double totalPower = 0;
                foreach (OFCElectricalPanelCircuit circuit in _lstCircuits)
                {
                    totalPower += circuit.TotalPower;
                }
                return totalPower;
            }
        }

        /// <summary>
        /// Same combined corrected power that CalculateIb divides by the voltage: normal and
        /// independent divided by 0.95, plus child panels and backup.
        /// </summary>
        public double TotalPowerCorrected
        {
            get
            {
                double dTotalPowerNormal;
                double dTotalPowerIndependent;
                double dTotalPowerCircuitPanel;
                double dTotalPowerCircuitBackUp;
                OFCElectricalDistributionVoltage nHighVoltage;
                CalculateTotalPowerCorrected(out dTotalPowerNormal, out dTotalPowerIndependent, out dTotalPowerCircuitPanel, out dTotalPowerCircuitBackUp, out nHighVoltage);

                return (dTotalPowerNormal + dTotalPowerIndependent) / 0.95 + dTotalPowerCircuitPanel + dTotalPowerCircuitBackUp;
            }
        }

        /// <summary>
        /// Sums each circuit's integer value for one phase letter; circuits without that key add
        /// nothing, so an unused phase yields 0.
        /// </summary>
        protected int TotalPowerRST(string sRST)
        {
            int iTotalPowerRST = 0;
            foreach (OFCElectricalPanelCircuit circuit in _lstCircuits)
            {
                if (circuit.DictRST.ContainsKey(sRST))
                {
                    iTotalPowerRST += circuit.DictRST[sRST];
                }
            }

            return iTotalPowerRST;
        }

        public int TotalPowerR
        {
            get
            {
                return TotalPowerRST("R");
            }
        }

        public int TotalPowerS
        {
            get
            {
                return TotalPowerRST("S");
            }
        }

        public int TotalPowerT
        {
            get
            {
                return TotalPowerRST("T");
            }
        }


        /// <summary>
        /// Reading Ib runs CalculateIb, which may reload protection and wire-section lists and
        /// raise notifications when the current has changed.
        /// </summary>
        public double Ib
        {
            get
            {
                return CalculateIb();
            }
        }

        /// <summary>
        /// A new voltage changes the current, so Ib is announced and the wire sections are
        /// refreshed, which in turn re-runs CalculateIb and the protection lists.
        /// </summary>
        public OFCElectricalDistributionVoltage Voltage
        {
            get { return _nVoltage; }
            set
            {
                if (_nVoltage != value)
                {
                    _nVoltage = value;

                    OnPropertyChanged("Voltage");
                    OnPropertyChanged("Ib");
                    UpdateAvailableWireSection();
                }
            }
        }

        /// <summary>
        /// Display text for the voltage from the shared enum name converter in the current UI
        /// culture.
        /// </summary>
        public String VoltageTxt
        {
            get
            {
                PELRIMEX.Common.Interface.General.FriendlyEnumValues.EnumNameConverter converter = new PELRIMEX.Common.Interface.General.FriendlyEnumValues.EnumNameConverter();
                return converter.Convert(Voltage, Voltage.GetType(), null, CultureInfo.CurrentUICulture) as String;
            }
        }

        /// <summary>
        /// Poles and the three-phase divisor depend on this value, hence the extra notifications
        /// and the wire-section refresh.
        /// </summary>
        public OFCElectricalDistributionType DistributionType
        {
            get { return _nDistributionType; }
            set
            {
                if (_nDistributionType != value)
                {
                    _nDistributionType = value;
                    OnPropertyChanged("DistributionType");
                    OnPropertyChanged("Poles");
                    OnPropertyChanged("Ib");
                    UpdateAvailableWireSection();
                }
            }
        }

        /// <summary>
        /// Offers only distribution types up to the supply's type and, as a side effect of being
        /// read, lowers DistributionType to fit that limit.
        /// </summary>
        public IDictionary<OFCElectricalDistributionType, String> AvailableDistributionType
        {
            get
            {
                IDictionary<OFCElectricalDistributionType, String> lstAvailable = new Dictionary<OFCElectricalDistributionType, String>();

                OFCElectricalSystem oElectricalSystem = new OFCElectricalSystem();
                // The system-wide distribution is fetched only for a top-level panel and only when
                // the delegate is set; otherwise the newly created system object is used as is.
                if (OFCElectricalCADServices.GetDistributionSystem != null && !IsCircuit)
                {
                    OFCElectricalCADServices.GetDistributionSystem(oElectricalSystem);
                }


                // A panel fed by a circuit is limited by that circuit's type; a top-level panel by
                // the drawing's distribution system.
                switch (IsCircuit && Owner != null ? Owner.DistributionType : oElectricalSystem.Distribution.Type)
                {
                    case OFCElectricalDistributionType.edtMono:
                        lstAvailable.Add(OFCElectricalDistributionType.edtMono, Properties.Resources.txtElecDistributionTypeMonophasic);

                        // Reading this property can change DistributionType through its setter,
                        // which raises notifications and refreshes wire sections.
                        if (DistributionType == OFCElectricalDistributionType.edtBi || DistributionType == OFCElectricalDistributionType.edtTri)
                        {
                            DistributionType = OFCElectricalDistributionType.edtMono;
                        }
                        break;
                    case OFCElectricalDistributionType.edtBi:
                        lstAvailable.Add(OFCElectricalDistributionType.edtMono, Properties.Resources.txtElecDistributionTypeMonophasic);
                        lstAvailable.Add(OFCElectricalDistributionType.edtBi, Properties.Resources.txtElecDistributionTypeBiphasic);

                        if (DistributionType == OFCElectricalDistributionType.edtTri)
                        {
                            DistributionType = OFCElectricalDistributionType.edtBi;
                        }
                        break;
                    case OFCElectricalDistributionType.edtTri:
                        lstAvailable.Add(OFCElectricalDistributionType.edtMono, Properties.Resources.txtElecDistributionTypeMonophasic);
                        lstAvailable.Add(OFCElectricalDistributionType.edtBi, Properties.Resources.txtElecDistributionTypeBiphasic);
                        lstAvailable.Add(OFCElectricalDistributionType.edtTri, Properties.Resources.txtElecDistributionTypeTriphasic);
                        break;
                }
                return lstAvailable;
            }
        }

        /// <summary>
        /// Two live conductors for 127 or 220 V with mono or bi distribution; three for any other
        /// pair, e.g. any three-phase panel or another voltage with one or two phases.
        /// </summary>
        public int HotWires
        {
            get
            {
                int iHotWires = 2;
                if (
                    ((_nVoltage == OFCElectricalDistributionVoltage.ev127 && _nDistributionType == OFCElectricalDistributionType.edtMono) ||
                     (_nVoltage == OFCElectricalDistributionVoltage.ev220 && _nDistributionType == OFCElectricalDistributionType.edtMono) ||
                     (_nVoltage == OFCElectricalDistributionVoltage.ev127 && _nDistributionType == OFCElectricalDistributionType.edtBi) ||
                     (_nVoltage == OFCElectricalDistributionVoltage.ev220 && _nDistributionType == OFCElectricalDistributionType.edtBi)))
                {
                    iHotWires = 2;
                }
                else
                {
                    iHotWires = 3;
                }

                return iHotWires;
            }
        }

        /// <summary>
        /// Same value and side effects as Ib; both call CalculateIb.
        /// </summary>
        public double Ic
        {
            get
            {
                return CalculateIb();
            }
        }

        /// <summary>
        /// Ground conductor size taken from the service for the current phase section.
        /// </summary>
        public double WireSectionGround
        {
            get
            {
                return OFCElectricalService.FindGroundWireSection(this.WireSection);
            }
        }

        /// <summary>
        /// Prints the phase section twice and the ground section once, each with "0.#" in the
        /// current culture, so 2.5 and 10 give "2.5#   2.5#   ..." or "10#" (the separator follows
        /// the culture), then a fixed voltage class line.
        /// </summary>
        public string DistributionWireText
        {
            get
            {
                double dSection1 = WireSection;
                String sWireSection = dSection1.ToString("0.#");
                String sWireSectionGround = WireSectionGround.ToString("0.#");
                return $"{sWireSection}#   {sWireSection}#   {sWireSectionGround}#\n0,6/1KV   750V";
            }
        }

        /// <summary>
        /// Total of each circuit's GroupedCircuits count.
        /// </summary>
        public int TotalGroupedCircuits
        {
            get
            {
                int iTotalGroupedCircuits = 0;
                foreach (OFCElectricalPanelCircuit circuit in Circuits)
                {
                    iTotalGroupedCircuits += circuit.GroupedCircuits;
                }

                return iTotalGroupedCircuits;
            }
        }

        /// <summary>
        /// Adds the per-circuit grouping factors together rather than multiplying them, so three
        /// circuits at 0.8 give 2.4.
        /// </summary>
        public double TotalGroupedFactor
        {
            get
            {
                double dTotalGroupedFactor = 0;
                foreach (OFCElectricalPanelCircuit circuit in Circuits)
                {
                    dTotalGroupedFactor += OFCElectricalService.FindGroupedCircuitsFactor(circuit.GroupedCircuits);
                }

                return dTotalGroupedFactor;
            }
        }

        /// <summary>
        /// 1, 2 or 3 poles for mono, bi and tri; any other distribution type gives 0.
        /// </summary>
        public int Poles
        {
            get
            {
                int iPoles = 0;
                switch (_nDistributionType)
                {
                    case OFCElectricalDistributionType.edtMono:
                        iPoles = 1;
                        break;
                    case OFCElectricalDistributionType.edtBi:
                        iPoles = 2;
                        break;
                    case OFCElectricalDistributionType.edtTri:
                        iPoles = 3;
                        break;
                }
                return iPoles;
            }
        }

        public String SecondaryProtectionSensibilidade
        {
            get
            {
                return "30mA";
            }
        }

        /// <summary>
        /// These three inputs only affect which sections are offered, so each change refreshes wire
        /// sections without a notification of its own name.
        /// </summary>
        public BRAVAFENElectricalInstallationMethod InstallationMethod
        {
            get { return _nInstallationMethod; }
            set
            {
                if (_nInstallationMethod != value)
                {
                    _nInstallationMethod = value;
                    
                    UpdateAvailableWireSection();
                }
            }
        }

        public BRAVAFENElectricalWireInsulationType WireInsulationType
        {
            get { return _nWireInsulationType; }
            set
            {
                if (_nWireInsulationType != value)
                {
                    _nWireInsulationType = value;

                    UpdateAvailableWireSection();
                }
            }
        }

        public OFCElectricalAmbientTemperature AmbientTemperature
        {
            get { return _nAmbientTemperature; }
            set
            {
                if (_nAmbientTemperature != value)
                {
                    _nAmbientTemperature = value;

                    UpdateAvailableWireSection();
                }
            }
        }

        /// <summary>
        /// Assigning a new list also announces IsAvailableWireSectionEnabled, which depends on its
        /// count.
        /// </summary>
        public IDictionary<double, String> AvailableWireSection
        {
            get { return _lstAvailableWireSection; }
            set 
            { 
                _lstAvailableWireSection = value;
                OnPropertyChanged("IsAvailableWireSectionEnabled");
            }
        }

        /// <summary>
        /// The assigned value only triggers a reselection and is not stored: an automatic section
        /// becomes the first offered key, a manual one is kept while still offered and otherwise
        /// reset to the first key with the manual flag cleared.
        /// </summary>
        public Double WireSection
        {
            get { return _dWireSection; }
            set
            {
                if (AvailableWireSection.Count > 0 && value != _dWireSection)
                {

                    if (!ManualWireSection)
                    {
                        _dWireSection = AvailableWireSection.First().Key;
                    }
                    else if(!AvailableWireSection.ContainsKey(_dWireSection))
                    {
                        ManualWireSection = false;
                        _dWireSection = AvailableWireSection.First().Key;
                    }

                    OnPropertyChanged("WireSection");
                    OnPropertyChanged("WireSectionUsr");
                }
            }
        }

        /// <summary>
        /// Throws if AvailableWireSection was never set; both constructors set it.
        /// </summary>
        public bool IsAvailableWireSectionEnabled
        {
            get { return AvailableWireSection.Count > 0; }
        }

        /// <summary>
        /// User-facing setter: accepts only offered sections, stores the value directly and raises
        /// PropertyChangedCheck when moving upward to a section that is not the first offered.
        /// </summary>
        public Double WireSectionUsr
        {
            get { return this.WireSection; }
            set
            {
                if (_lstAvailableWireSection.ContainsKey(value) && value != _dWireSection)
                {
                    double dOldValue = _dWireSection;
                    _dWireSection = value;
                    if (dOldValue < _dWireSection)
                    {
                        // Example with offered 2.5, 4, 6: going from 2.5 to 6 raises the check;
                        // going from 6 to 4, or to 2.5, does not. The list is non-empty here
                        // because it contains the new value.
                        if (_lstAvailableWireSection.ToList()[0].Key != _dWireSection)
                        {
                            OnPropertyChangedCheck("WireSectionUsr", dOldValue, _dWireSection);
                        }
                    }
                    
                    OnPropertyChanged("WireSectionUsr");
                }
            }
        }

        public IDictionary<BRAVAFENElectricalProtection, OFCElectricalPanelSwitch> AvailableMainProtection
        {
            get { return _lstAvailableMainProtection; }
        }

        public IDictionary<BRAVAFENElectricalProtection, OFCElectricalPanelSwitch> AvailableSecondaryProtection
        {
            get { return _lstAvailableSecondaryProtection; }
        }

        public IDictionary<double, OFCElectricalPanelSwitch> AvailableMainCurrentProtection
        {
            get { return _lstAvailableMainCurrentProtection; }
        }

        public IDictionary<double, OFCElectricalPanelSwitch> AvailableSecondaryCurrentProtection
        {
            get { return _lstAvailableSecondaryCurrentProtection; }
        }

        /// <summary>
        /// False for type none, for which LoadCurrentProtectionData always yields an empty rating
        /// list.
        /// </summary>
        public bool AvailableMainCurrentProtectionEnabled
        {
            get { return !(this._oMainProtection.ProtectionType == BRAVAFENElectricalProtection.none); }
        }

        public bool AvailableSecondaryCurrentProtectionEnabled
        {
            get { return !(this._oSecondaryProtection.ProtectionType == BRAVAFENElectricalProtection.none); }
        }

        /// <summary>
        /// Assigning a switch directly replaces the selection without reloading lists or notifying.
        /// </summary>
        public OFCElectricalPanelSwitch MainProtection
        {
            get { return _oMainProtection; }
            set
            {
                _oMainProtection = value;
            }
        }

        public OFCElectricalPanelSwitch SecondaryProtection
        {
            get { return _oSecondaryProtection; }
            set
            {
                _oSecondaryProtection = value;
            }
        }

        /// <summary>
        /// Choosing a main type rebuilds the secondary options from it and resets the secondary to
        /// the first option; a type missing from the main list leaves the main switch unchanged but
        /// still rebuilds the secondary list.
        /// </summary>
        public BRAVAFENElectricalProtection MainProtectionType
        {
            get { return _oMainProtection.ProtectionType; }
            set
            {
                if (_oMainProtection.ProtectionType != value)
                {
                    if (_lstAvailableMainProtection.ContainsKey(value))
                    {
                        _oMainProtection = _lstAvailableMainProtection[value];
                    }

                    // Recalcula os protecoes permitidas no circuito SECUNDARIO
                    _lstAvailableSecondaryProtection = OFCElectricalPanelSwitch.CreateListOfSwitches(false,
                        _oMainProtection.ProtectionType);

                    if (_lstAvailableSecondaryProtection.Count > 0)
                    {
                        _oSecondaryProtection = _lstAvailableSecondaryProtection.First().Value;
                        // Rating lists are reloaded only when a secondary option exists; with an
                        // empty secondary list the secondary switch and rating lists keep their
                        // old state.
                        UpdateProtection(Ic);
                    }

                    OnPropertyChanged("MainProtectionType");
                    OnPropertyChanged("AvailableSecondaryProtection");
                    OnPropertyChanged("SecondaryProtectionType");
                }
            }
        }

        /// <summary>
        /// Accepts only types offered for the current main type; no notification is raised for the
        /// type itself, only those from UpdateProtection.
        /// </summary>
        public BRAVAFENElectricalProtection SecondaryProtectionType
        {
            get { return _oSecondaryProtection.ProtectionType; }
            set
            {
                if (_oSecondaryProtection.ProtectionType != value)
                {
                    if (_lstAvailableSecondaryProtection.ContainsKey(value))
                    {
                        _oSecondaryProtection = _lstAvailableSecondaryProtection[value];

                        UpdateProtection(Ic);
                    }
                }
            }
        }

        /// <summary>
        /// As with WireSection, the value mainly triggers reselection: automatic mode snaps to the
        /// first offered rating, manual mode takes the value if offered, otherwise clears the
        /// manual flag and keeps the current switch.
        /// </summary>
        public Double MainCurrentProtection
        {
            get { return this.MainProtection.I; }
            set
            {
                if (_lstAvailableMainCurrentProtection.Count > 0 && (_oMainProtection.I != value))
                {
                    if (!ManualCurrentMainProtection)
                    {
                        _oMainProtection = _lstAvailableMainCurrentProtection.First().Value;
                    }
                    else if (_lstAvailableMainCurrentProtection.ContainsKey(value))
                    {
                        _oMainProtection = _lstAvailableMainCurrentProtection[value];
                    }
                    else
                    {
                        ManualCurrentMainProtection = false;
                    }

                    // The offered wire sections depend on the main rating, so they are refreshed
                    // after any main rating change.
                    UpdateAvailableWireSection();

                    OnPropertyChanged("MainCurrentProtection");
                    OnPropertyChanged("MainCurrentProtectionUsr");
                }
            }
        }

        /// <summary>
        /// Same rules as the main rating, but the secondary rating does not feed the wire-section
        /// list, so nothing else is refreshed.
        /// </summary>
        public Double SecondaryCurrentProtection
        {
            get { return this.SecondaryProtection.I; }
            set
            {
                if (_lstAvailableSecondaryCurrentProtection.Count > 0 && (_oSecondaryProtection.I != value))
                {
                    if (!ManualCurrentSecondaryProtection)
                    {
                        _oSecondaryProtection = _lstAvailableSecondaryCurrentProtection.First().Value;
                    }
                    else if (_lstAvailableSecondaryCurrentProtection.ContainsKey(value))
                    {
                        _oSecondaryProtection = _lstAvailableSecondaryCurrentProtection[value];
                    }
                    else
                    {
                        ManualCurrentSecondaryProtection = false;
                    }

                    OnPropertyChanged("SecondaryCurrentProtection");
                    OnPropertyChanged("SecondaryCurrentProtectionUsr");
                }
            }
        }

        /// <summary>
        /// User-facing setter: accepts only offered ratings and raises PropertyChangedCheck, with
        /// both switch objects, when moving upward to a rating that is not the lowest offered one.
        /// </summary>
        public Double MainCurrentProtectionUsr
        {
            get { return this.MainProtection.I; }
            set
            {
                if (_lstAvailableMainCurrentProtection.ContainsKey(value) && (this.MainProtection.I != value))
                {
                    OFCElectricalPanelSwitch oOldValue = _oMainProtection;
                    _oMainProtection = _lstAvailableMainCurrentProtection[value];
                    if (oOldValue.I < _oMainProtection.I)
                    {
                        if (_lstAvailableMainCurrentProtection.ToList()[0].Value.I != _oMainProtection.I)
                        {
                            OnPropertyChangedCheck("MainCurrentProtectionUsr", oOldValue, _oMainProtection);
                        }
                    }

                    // Wire sections are refreshed only in manual mode.
                    if (ManualCurrentMainProtection)
                    {
                        UpdateAvailableWireSection();
                    }

                    OnPropertyChanged("MainCurrentProtectionUsr");
                }
            }
        }

        /// <summary>
        /// Same rule as MainCurrentProtectionUsr without any wire-section refresh.
        /// </summary>
        public Double SecondaryCurrentProtectionUsr
        {
            get { return this.SecondaryProtection.I; }
            set
            {
                if (_lstAvailableSecondaryCurrentProtection.ContainsKey(value) && (this.SecondaryProtection.I != value))
                {
                    OFCElectricalPanelSwitch oOldValue = _oSecondaryProtection;
                    _oSecondaryProtection = _lstAvailableSecondaryCurrentProtection[value];
                    if (oOldValue.I < _oSecondaryProtection.I)
                    {
                        if (_lstAvailableSecondaryCurrentProtection.ToList()[0].Value.I != _oSecondaryProtection.I)
                        {
                            OnPropertyChangedCheck("SecondaryCurrentProtectionUsr", oOldValue, _oSecondaryProtection);
                        }
                    }

                    OnPropertyChanged("SecondaryCurrentProtectionUsr");
                }
            }
        }

        /// <summary>
        /// Plain flags; changing them reselects nothing until a current setter, UpdateProtection or
        /// a refresh runs.
        /// </summary>
        public bool ManualCurrentSecondaryProtection
        {
            get { return _bManualCurrentSecondaryProtection; }
            set { _bManualCurrentSecondaryProtection = value; }
        }

        public bool ManualCurrentMainProtection
        {
            get { return _bManualCurrentMainProtection; }
            set { _bManualCurrentMainProtection = value; }
        }

        public bool ManualWireSection
        {
            get { return _bManualWireSection; }
            set { _bManualWireSection = value; }
        }


        /// <summary>
        /// Merges every circuit's lamp power counts by key and orders by key, e.g. {60:2, 100:1}
        /// and {60:3} give {60:5, 100:1}.
        /// </summary>
        public Dictionary<int, int> UsedPowerLightList
        {
            get
            {
                var dic = new Dictionary<int, int>();
                foreach (var circuit in Circuits)
                {
                    foreach (var pwDic in circuit.DictPowerLight)
                    {
                        if (dic.ContainsKey(pwDic.Key))
                        {
                            dic[pwDic.Key] += pwDic.Value;
                        }
                        else
                        {
                            dic.Add(pwDic.Key, pwDic.Value);
                        }
                    }
                }

                return dic.OrderBy(m => m.Key).ToDictionary(x => x.Key, x => x.Value);
            }
        } 

        /// <summary>
        /// Same merge for outlet power counts.
        /// </summary>
        public Dictionary<int, int> UsedPowerOutletList
        {
            get
            {
                var dic = new Dictionary<int, int>();
                foreach (var circuit in Circuits)
                {
                    foreach (var pwDic in circuit.DictPowerOutlet)
                    {
                        if (dic.ContainsKey(pwDic.Key))
                        {
                            dic[pwDic.Key] += pwDic.Value;
                        }
                        else
                        {
                            dic.Add(pwDic.Key, pwDic.Value);
                        }
                    }
                }

                return dic.OrderBy(m => m.Key).ToDictionary(x => x.Key, x => x.Value);
            }
        }

        public string CircuitsOrderColumnName
        {
            get { return _sCircuitsOrderColumnName; }
            set { _sCircuitsOrderColumnName = value; }
        }

        public int CircuitsTypeOrder
        {
            get { return _iCircuitsTypeOrder; }
            set { _iCircuitsTypeOrder = value; }
        }
#endregion

        /// <summary>
        /// Compares voltages by their enum order and starts at ev127, so an empty panel, or one
        /// whose circuits all rank lower, returns ev127.
        /// </summary>
        public OFCElectricalDistributionVoltage SelectHighVoltageOnCircuits()
        {
            OFCElectricalDistributionVoltage nHighVoltage = OFCElectricalDistributionVoltage.ev127;
            foreach (OFCElectricalPanelCircuit circuit in _lstCircuits)
            {
                if (circuit.Voltage > nHighVoltage)
                {
                    nHighVoltage = circuit.Voltage;
                }
            }
            return nHighVoltage;
        }

        /// <summary>
        /// Gets the corrected totals, divides by the panel's own voltage (times the square root of
        /// 3 for three-phase), and refreshes dependent lists when the result differs from the
        /// cached value.
        /// </summary>
        public double CalculateIb()
        {
            double dIb = 0;

            double dTotalPowerNormal;
            double dTotalPowerIndependent;
            double dTotalPowerCircuitPanel;
            double dTotalPowerCircuitBackUp;
            OFCElectricalDistributionVoltage nHighVoltage;
            CalculateTotalPowerCorrected(out dTotalPowerNormal, out dTotalPowerIndependent, out dTotalPowerCircuitPanel, out dTotalPowerCircuitBackUp, out nHighVoltage);

            if (DistributionType == OFCElectricalDistributionType.edtTri)
            {
                dIb = ((dTotalPowerNormal + dTotalPowerIndependent) / 0.95 + dTotalPowerCircuitPanel + dTotalPowerCircuitBackUp) / ((int)Voltage * Math.Sqrt(3));
            }
            else
            {
                dIb = ((dTotalPowerNormal + dTotalPowerIndependent) / 0.95 + dTotalPowerCircuitPanel + dTotalPowerCircuitBackUp) / ((int)Voltage);
            }

            // The refresh runs only on a change, so repeated reads are cheap and the nested
            // UpdateAvailableWireSection call, which reads Ic again, finds the cached value and
            // stops.
            if (_dLastIc != dIb)
            {
                _dLastIc = dIb;
                UpdateProtection(dIb);
                UpdateAvailableWireSection(dIb, HotWires, _nWireInsulationType, _nInstallationMethod, _nAmbientTemperature, MainCurrentProtection);
            }
           

            return dIb;
        }

        /// <summary>
        /// Fills the corrected totals per category for this panel, using the delegate's
        /// power-by-type totals and recursively the corrected total of every child panel.
        /// </summary>
        private void CalculateTotalPowerCorrected(out double dTotalPowerNormal, out double dTotalPowerIndependent, out double dTotalPowerCircuitPanel, out double dTotalPowerCircuitBackUp, out OFCElectricalDistributionVoltage nHighVoltage)
        {
            int iIndependentCircuits = 0;
            dTotalPowerNormal = 0;
            dTotalPowerIndependent = 0;
            dTotalPowerCircuitPanel = 0;
            dTotalPowerCircuitBackUp = 0;
            double dDemandFactory = 0;
            nHighVoltage = OFCElectricalDistributionVoltage.ev127;


            IDictionary<OFCElectricalCircuitType, double> lstTotalPowerByType = new Dictionary<OFCElectricalCircuitType, double>();

            // With no delegate set every total stays 0 and the high voltage stays ev127, so Ib is
            // 0.
            if (OFCElectricalCADServices.OnTotalPowerByCircuitType != null)
            {
                OFCElectricalCADServices.OnTotalPowerByCircuitType(this._id, ref lstTotalPowerByType, out iIndependentCircuits, out nHighVoltage);
            }


            if (lstTotalPowerByType.ContainsKey(OFCElectricalCircuitType.ectLight))
            {
                dTotalPowerNormal = lstTotalPowerByType[OFCElectricalCircuitType.ectLight];
            }

            if (lstTotalPowerByType.ContainsKey(OFCElectricalCircuitType.ectPoweOutles))
            {
                dTotalPowerNormal += lstTotalPowerByType[OFCElectricalCircuitType.ectPoweOutles];
            }
            // The factor is looked up from the combined light and outlet power, then applied to
            // that same total.
            dDemandFactory = OFCElectricalService.FindNormalCircuitDemandFactor(dTotalPowerNormal);
            dTotalPowerNormal = dTotalPowerNormal * dDemandFactory;

            // Child panels are added at their own corrected total with no further factor; each
            // child's TotalPowerCorrected repeats this calculation, so nested panels are summed
            // through recursion.
            if (OFCElectricalCADServices.DoGetCircuitPanel != null)
            {
                foreach (OFCElectricalPanelCircuit circuit in Circuits)
                {
                    if (circuit.Type == OFCElectricalCircuitType.ectPanel && circuit.Entities.Count == 1)
                    {
                        OFCElectricalPanel oCircuitPanel = OFCElectricalCADServices.DoGetCircuitPanel(circuit.Entities[0]);
                        dTotalPowerCircuitPanel += oCircuitPanel.TotalPowerCorrected;
                    }
                }
            }

            // The independent factor is chosen by how many independent circuits the delegate
            // reported.
            if (lstTotalPowerByType.ContainsKey(OFCElectricalCircuitType.ectIndependent))
            {
                dTotalPowerIndependent = lstTotalPowerByType[OFCElectricalCircuitType.ectIndependent] * OFCElectricalService.FindIndependentCircuitDemandFactor(iIndependentCircuits);
            }

            if (lstTotalPowerByType.ContainsKey(OFCElectricalCircuitType.ectBackup))
            {
                dTotalPowerCircuitBackUp = lstTotalPowerByType[OFCElectricalCircuitType.ectBackup];
            }
        }

        /// <summary>
        /// Same per-type correction as CalculateTotalPowerCorrected but for any panel id, without
        /// following that panel's own child panels; GetBusTotalIc uses it for the child panels on a
        /// bus.
        /// </summary>
        private void CalculateTotalPowerCorrectedChildPanelId(ObjectId idChildPanel, out double dTotalPowerNormal, out double dTotalPowerIndependent, out double dTotalPowerCircuitBackUp)
        {
            OFCElectricalDistributionVoltage nHighVoltage = OFCElectricalDistributionVoltage.ev127;

            int iIndependentCircuits = 0;
            dTotalPowerNormal         = 0;
            dTotalPowerIndependent    = 0;
            dTotalPowerCircuitBackUp  = 0;
            double dDemandFactory     = 0;

            nHighVoltage = OFCElectricalDistributionVoltage.ev127;
            IDictionary<OFCElectricalCircuitType, double> lstTotalPowerByType = new Dictionary<OFCElectricalCircuitType, double>();

            if (OFCElectricalCADServices.OnTotalPowerByCircuitType != null)
            {
                OFCElectricalCADServices.OnTotalPowerByCircuitType(idChildPanel, ref lstTotalPowerByType, out iIndependentCircuits, out nHighVoltage);
            }


            if (lstTotalPowerByType.ContainsKey(OFCElectricalCircuitType.ectLight))
            {
                dTotalPowerNormal = lstTotalPowerByType[OFCElectricalCircuitType.ectLight];
            }

            if (lstTotalPowerByType.ContainsKey(OFCElectricalCircuitType.ectPoweOutles))
            {
                dTotalPowerNormal += lstTotalPowerByType[OFCElectricalCircuitType.ectPoweOutles];
            }
            dDemandFactory = OFCElectricalService.FindNormalCircuitDemandFactor(dTotalPowerNormal);
            dTotalPowerNormal = dTotalPowerNormal * dDemandFactory;


            if (lstTotalPowerByType.ContainsKey(OFCElectricalCircuitType.ectIndependent))
            {
                dTotalPowerIndependent = lstTotalPowerByType[OFCElectricalCircuitType.ectIndependent] * OFCElectricalService.FindIndependentCircuitDemandFactor(iIndependentCircuits);
            }

            if (lstTotalPowerByType.ContainsKey(OFCElectricalCircuitType.ectBackup))
            {
                dTotalPowerCircuitBackUp = lstTotalPowerByType[OFCElectricalCircuitType.ectBackup];
            }
        }

        /// <summary>
        /// Reloads both rating lists for the given current, which may also snap each switch's
        /// rating to the first offered one, then announces the lists and both ratings.
        /// </summary>
        private void UpdateProtection(double ic)
        {
            LoadCurrentProtectionData(_oMainProtection, ic, ref _lstAvailableMainCurrentProtection);
            LoadCurrentProtectionData(_oSecondaryProtection, ic, ref _lstAvailableSecondaryCurrentProtection);

            OnPropertyChanged("AvailableMainCurrentProtection");
            OnPropertyChanged("AvailableSecondaryCurrentProtection");

            OnPropertyChanged("MainCurrentProtection");
            OnPropertyChanged("SecondaryCurrentProtection");
        }

        /// <summary>
        /// Applies stored selections to this panel: the main type first, then the secondary list
        /// rebuilt from it, then rating lists for the present current, and finally the manual or
        /// automatic rating choice for each switch.
        /// </summary>
        public void UpdateProtection(OFCElectricalPanelSwitch mainProtection, OFCElectricalPanelSwitch secondaryProtection, bool manualCurrentMainProtection, bool manualCurrentSecondaryProtection)
        {

            if (_lstAvailableMainProtection.ContainsKey(mainProtection.ProtectionType))
            {
                _oMainProtection = _lstAvailableMainProtection[mainProtection.ProtectionType];
            }

            
            _lstAvailableSecondaryProtection = OFCElectricalPanelSwitch.CreateListOfSwitches(false, _oMainProtection.ProtectionType);

            

            if (_lstAvailableSecondaryProtection.Count > 0 && 
                _lstAvailableSecondaryProtection.ContainsKey(secondaryProtection.ProtectionType))
            {
                _oSecondaryProtection = _lstAvailableSecondaryProtection[secondaryProtection.ProtectionType];
            }

            // Lists are reloaded explicitly after CalculateIb, so they match the newly chosen
            // switch types even when the current did not change.
            double dIb = CalculateIb();

            LoadCurrentProtectionData(_oMainProtection, dIb, ref _lstAvailableMainCurrentProtection);
            LoadCurrentProtectionData(_oSecondaryProtection, dIb, ref _lstAvailableSecondaryCurrentProtection);

            // The flags are set after the lists are loaded; a manual rating that is not offered,
            // or an empty list, leaves the switch as loaded and, for a missing rating, clears the
            // flag.
            ManualCurrentMainProtection = manualCurrentMainProtection;
            ManualCurrentSecondaryProtection = manualCurrentSecondaryProtection;

            if (_lstAvailableMainCurrentProtection.Count > 0)
            {
                if (!ManualCurrentMainProtection)
                {
                    _oMainProtection = _lstAvailableMainCurrentProtection.First().Value;
                }
                else if (_lstAvailableMainCurrentProtection.ContainsKey(mainProtection.I))
                {
                    _oMainProtection = _lstAvailableMainCurrentProtection[mainProtection.I];
                }
                else
                {
                    ManualCurrentMainProtection = false;
                }
            }

            if (_lstAvailableSecondaryCurrentProtection.Count > 0)
            {
                if (!ManualCurrentSecondaryProtection)
                {
                    _oSecondaryProtection = _lstAvailableSecondaryCurrentProtection.First().Value;
                }
                else if (_lstAvailableSecondaryCurrentProtection.ContainsKey(secondaryProtection.I))
                {
                    _oSecondaryProtection = _lstAvailableSecondaryCurrentProtection[secondaryProtection.I];
                }
                else
                {
                    ManualCurrentSecondaryProtection = false;
                }
            }
        }

        /// <summary>
        /// Reads Ic, which may itself refresh protection and wire sections once before this call
        /// repeats the wire-section part with the same values.
        /// </summary>
        private void UpdateAvailableWireSection()
        {
            UpdateAvailableWireSection(Ic, HotWires, _nWireInsulationType, _nInstallationMethod, _nAmbientTemperature, MainCurrentProtection);
        }

        /// <summary>
        /// Replaces the section list, reapplies the section rule via the WireSection setter and
        /// announces the list and the user section.
        /// </summary>
        private void UpdateAvailableWireSection(double ib, int hotWires, BRAVAFENElectricalWireInsulationType wireInsulationType, BRAVAFENElectricalInstallationMethod installationMethod, OFCElectricalAmbientTemperature temperature, double currentProtection)
        {
            AvailableWireSection = OFCElectricalService.FindAvailableWireSection(ib, hotWires, wireInsulationType, BRAVAFENElectricalWireMaterial.ewmCopper, installationMethod, temperature, currentProtection);
            

            if (AvailableWireSection.Count > 0)
            {
                // The setter ignores this value whenever it equals the current section, and
                // otherwise applies its own automatic or manual rule rather than storing it.
                WireSection = _lstAvailableWireSection.First().Key;
            }

            OnPropertyChanged("AvailableWireSection");
            OnPropertyChanged("WireSectionUsr");
        }

        /// <summary>
        /// Checks Type == ectPanel, unlike HasCircuitPanels, which checks IsPanel.
        /// </summary>
        public bool HasCircuitPanel()
        {
           
            foreach (var circuit in Circuits)
            {
                if (circuit.Type == OFCElectricalCircuitType.ectPanel)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Only raises a notification; bound views then read AvailableDistributionType, which may
        /// lower DistributionType to fit the supply.
        /// </summary>
        public void UpdateAvailableDistributionType()
        {
            OnPropertyChanged("AvailableDistributionType");
        }


        /// <summary>
        /// Rebuilds the rating list for a switch and load, keyed by rating, and if the switch's
        /// rating is not offered, sets it to the first offered rating; for example offered 20, 25,
        /// 32 with a rating of 16 becomes 20. Type none yields an empty list and leaves the rating
        /// unchanged.
        /// </summary>
        public static void LoadCurrentProtectionData(OFCElectricalPanelSwitch protection, double ic, ref IDictionary<double, OFCElectricalPanelSwitch> lstAvailable)
        {
            if (protection.ProtectionType == BRAVAFENElectricalProtection.none)
            {
                lstAvailable = new Dictionary<double, OFCElectricalPanelSwitch>();
            }
            else
            {
                // ToDictionary throws ArgumentException if the service returns two switches with
                // the same rating.
                lstAvailable = OFCElectricalService.FindAvailableCurrentPower(ic, protection).ToDictionary(x => x.I, y => y);
            }

            if (!lstAvailable.ContainsKey(protection.I) && lstAvailable.Count > 0)
            {
                protection.I = lstAvailable.First().Key;
            }
        }

        /// <summary>
        /// Rejects null, empty and names with leading white space (TrimStart with an empty array
        /// trims white space), so " A" and "" are invalid while "A " is valid.
        /// </summary>
        public static bool IsValidName(string sName)
        {
            bool bIsValidName = true;
            if (String.IsNullOrEmpty(sName))
            {
                bIsValidName = false;
            }
            else if (!sName.TrimStart(new char[]{}).Equals(sName))
            {
                bIsValidName = false;
            }
            else if (sName.Replace(" ", "").Length == 0)
            {
                bIsValidName = false;
            }
            return bIsValidName;
        }

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Subscribers receive the property name with the old and new values, so they can compare
        /// the two before accepting the change.
        /// </summary>
        private void OnPropertyChangedCheck(string propertyName, object oldValue, object newValue)
        {
            if (PropertyChangedCheck != null)
            {
                OFCPropertyChangedEventArgs evt = new OFCPropertyChangedEventArgs(propertyName);
                evt.OldValue = oldValue;
                evt.NewValue = newValue;
                PropertyChangedCheck(this, evt);
            }
        }

        /// <summary>
        /// Only a circuit's "TypeCheck" notification is forwarded, as a change of
        /// TotalPowerCorrected; other circuit changes are ignored here.
        /// </summary>
        private void CircuitOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "TypeCheck")
            {
                OnPropertyChanged("TotalPowerCorrected");
            }
        }

        /// <summary>
        /// Must be paired with RemoveCircuitDelegate; removal with a new delegate instance works
        /// because delegates compare equal by target and method.
        /// </summary>
        public void AssignCircuitDelegate(OFCElectricalPanelCircuit circuit)
        {
            circuit.PropertyChanged += new PropertyChangedEventHandler(CircuitOnPropertyChanged);
        }

        public void RemoveCircuitDelegate(OFCElectricalPanelCircuit circuit)
        {
            circuit.PropertyChanged -= new PropertyChangedEventHandler(CircuitOnPropertyChanged);
        }



    }
}
