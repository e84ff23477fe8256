/*
 * Backs a WPF dialog that lists electrical panels and their circuits from an AutoCAD drawing and
 * lets the user add, remove, duplicate, move and re-select circuits. The constructor copies the
 * panels into an observable collection, selects the first one, subscribes this view model to the
 * change events of every panel and circuit, builds the commands and recalculates all circuit
 * powers. Commands change the selected panel's circuit list and pass drawing work to static
 * delegates on OFCElectricalCADServices, each called only when it is set. The check handlers ask
 * the user to confirm manual protection, wire section or type changes, then apply or revert them
 * through the dispatcher. Closing through CloseCommand unsubscribes every handler before raising
 * RequestClose.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Autodesk.AutoCAD.DatabaseServices;
using PELRIMEX.Common.Interface.General.Command;
using ZenleRix.Properties;
using ZenleRix.Interface.General.DragDrop;
using ZenleRix.Interface.General.FriendlyEnumValues;
using ZenleRix.MEP.Electrical;
using ZenleRix.MEP.Electrical.Model;
using ZenleRix.Utils;

namespace ZenleRix.Interface.MEP.Electrical.Circuit.ViewModel
{
    /// <summary>
    /// Exposes properties and commands for WPF binding through INotifyPropertyChanged, and takes
    /// circuit rows dropped onto panel rows through IDropTarget.
    /// </summary>
    public class ElectricalPanelManagerVM : INotifyPropertyChanged, IDropTarget
    {

        #region private variables

        /// <summary>
        /// Host window: it is passed to the CAD selection delegates, and the highlight command sets
        /// its DialogResult and closes it. It may be null, which the highlight command checks.
        /// </summary>
        private System.Windows.Window _oMainWindow;
        private RelayCommand _closeCommand;    
        /// <summary>
        /// Read directly by most methods, so code that reads the field instead of SelectedPanel
        /// also sees changes made without notifications.
        /// </summary>
        private OFCElectricalPanel _oSelectedPanel;
        /// <summary>
        /// Passed by ref to the CAD selection services, which can replace the object held here;
        /// such a replacement raises no SelectedPanelCircuit notification.
        /// </summary>
        private OFCElectricalPanelCircuit _oSelectedPanelCircuit;
        /// <summary>
        /// Shared source for power totals, protection propagation, feed checks and panel updates;
        /// every pass over panels walks this collection.
        /// </summary>
        private ObservableCollection<OFCElectricalPanel> _lstPanels;
        private RelayCommand _cmdAddCircuit;
        private RelayCommand _cmdRemoveCircuit;
        private RelayCommand _cmdDuplicateCircuit;
        private RelayCommand _cmdEditCircuitsItems;
        private RelayCommand _cmdHighlightPanelAndCircuits;
        private RelayCommand _cmdEditConduitsWireManualItems;
        private RelayCommand _cmdUpdatePanels;
        #endregion

        /// <summary>
        /// Compared only with "0": "0" hides the sizing command and zeroes the installation method
        /// width, and any other value, null included, leaves them shown.
        /// </summary>
        private string _sHideSizingColumns;    
        /// <summary>
        /// Same rule as the sizing flag: only "0" hides the circuit command.
        /// </summary>
        private string _sHideCircuitColumns;

        #region constructor
        /// <summary>
        /// The panel list must hold at least one panel, because InitializeAttributes selects it
        /// with First(), which throws on an empty sequence.
        /// </summary>
        public ElectricalPanelManagerVM(IList<OFCElectricalPanel> lstPanels, string sHideCircuitColumns,
                                        string sHideSizingColumns, System.Windows.Window oMainWindow)
        {
            InitializeAttributes(lstPanels, sHideCircuitColumns, sHideSizingColumns, oMainWindow);
        }
        #endregion

        #region initialization and properties
        private void InitializeAttributes(IList<OFCElectricalPanel> lstPanels, string sHideCircuitColumns, string sHideSizingColumns, System.Windows.Window oMainWindow)
        {
            // A new collection, but the panel objects are the caller's, so every edit made here
            // reaches the caller's panels.
            _lstPanels = new ObservableCollection<OFCElectricalPanel>(lstPanels);
            // Set through the field, so no SelectedPanel notification is raised before any view is
            // bound.
            _oSelectedPanel = _lstPanels.First();

            // Subscribes before any command can run, so circuits changed later by the commands
            // already report to this view model.
            AddOnPropertyChangeOnPanelsAndCircuits();

            // The edit-items and conduit commands are not created here; their property getters
            // create them on first access.
            _cmdAddCircuit = new RelayCommand(DoAddCircuit, CanAddCircuit);
            _cmdRemoveCircuit = new RelayCommand(DoRemoveCircuit, CanRemoveCircuit);
            _closeCommand = new RelayCommand(CloseOrder);
            _cmdDuplicateCircuit = new RelayCommand(DoDuplicateCircuit, CanDuplicateCircuit);
            _cmdUpdatePanels = new RelayCommand(DoUpdatePanels, CanUpdatePanels);
            _cmdHighlightPanelAndCircuits = new RelayCommand(DoHighlightPanelAndCircuits, CanHighlightPanelAndCircuits);
            _sHideSizingColumns = sHideSizingColumns;
            _sHideCircuitColumns = sHideCircuitColumns;

            _oMainWindow = oMainWindow;
            // Runs once at construction so every circuit shows totals from the power delegate
            // before the dialog is first drawn.
            UpdateTotalPowerAllCircuits();
        }

        /// <summary>
        /// Formats the resource text with the selected circuit's conduit count, or returns an empty
        /// string with no circuit selected. It is re-announced when the selection changes and after
        /// conduits are edited.
        /// </summary>
        public string ToolTipButtonManualWire
        {
            get
            {
                if (SelectedPanelCircuit != null)
                    return string.Format(Resources.dlgPanelToolTipSelectConduits, SelectedPanelCircuit.Conduits.Count.ToString());
                return string.Empty;
            }
        }

        /// <summary>
        /// Replacing the collection does not subscribe the new panels' events; only the panels
        /// passed to the constructor are subscribed.
        /// </summary>
        public ObservableCollection<OFCElectricalPanel> Panels
        {
            get { return _lstPanels; }
            set
            {
                _lstPanels = value;
                OnPropertyChanged("Panels");
            }
        }

        /// <summary>
        /// SelectedPanelCircuits is announced as well because its getter reads the selected panel;
        /// the selected circuit is not reset here.
        /// </summary>
        public OFCElectricalPanel SelectedPanel
        {
            get { return _oSelectedPanel; }
            set
            {
                if (_oSelectedPanel != value)
                {
                    _oSelectedPanel = value;
                    OnPropertyChanged("SelectedPanel");
                    // Without this notification the circuit grid would keep showing the previous
                    // panel's circuits.
                    OnPropertyChanged("SelectedPanelCircuits");
                }
            }
        }

        /// <summary>
        /// Also re-announces the tooltip, whose text depends on the selected circuit's conduit
        /// count.
        /// </summary>
        public OFCElectricalPanelCircuit SelectedPanelCircuit
        {
            get { return _oSelectedPanelCircuit; }
            set
            {
                if (_oSelectedPanelCircuit != value)
                {
                    _oSelectedPanelCircuit = value;
                    OnPropertyChanged("SelectedPanelCircuit");
                    OnPropertyChanged("ToolTipButtonManualWire");
                }
            }
        }

        /// <summary>
        /// The getter casts with as, so it returns null when the panel's Circuits is some other
        /// list type. Both accessors read _oSelectedPanel without a null check, so a panel must be
        /// selected.
        /// </summary>
        public ObservableCollection<OFCElectricalPanelCircuit> SelectedPanelCircuits
        {
            get { return _oSelectedPanel.Circuits as ObservableCollection<OFCElectricalPanelCircuit>; }
            set
            {
                if (_oSelectedPanel.Circuits != value)
                {
                    _oSelectedPanel.Circuits = value;
                    OnPropertyChanged("SelectedPanelCircuits");
                }

            }
        }

        /// <summary>
        /// Builds the voltage choices for the selected panel: the highest voltage among its
        /// circuits comes first, followed by every enum value declared after it, each with its
        /// display text for the current UI culture. For example, when the circuits' highest voltage
        /// is the third declared member, the dictionary holds the third member and every later one.
        /// Reading it can change the model, as the end of the getter shows.
        /// </summary>
        public IDictionary<OFCElectricalDistributionVoltage, string> AvailablePanelVoltages
        {
            get
            {
                var availableVoltages = new Dictionary<OFCElectricalDistributionVoltage, string>();
                var converter = new EnumNameConverter();
                var value = _oSelectedPanel.SelectHighVoltageOnCircuits();
                availableVoltages.Add(value, converter.Convert(value, value.GetType(), null, CultureInfo.CurrentUICulture) as string);

                foreach (OFCElectricalDistributionVoltage oVoltageValue in System.Enum.GetValues(typeof(OFCElectricalDistributionVoltage)))
                {
                    // Compares the enum's underlying numbers, so the order of declaration decides
                    // which voltages count as higher. The strict comparison keeps the first entry
                    // from being added twice, which Dictionary.Add would reject.
                    if (oVoltageValue > value)
                        availableVoltages.Add(oVoltageValue,
                                              converter.Convert(oVoltageValue, oVoltageValue.GetType(), null,
                                                                CultureInfo.CurrentUICulture) as string);
                }

                // Side effect of the getter: a panel voltage below its circuits' highest voltage
                // is raised to it, so each binding read keeps the panel at least as high as its
                // circuits.
                if (_oSelectedPanel.Voltage < value)
                    _oSelectedPanel.Voltage = value;

                return availableVoltages;
            }
        }
        #endregion

        public string HideSizingColumns { get { return _sHideSizingColumns; } }
        public string HideCircuitColumns { get { return _sHideCircuitColumns; } }
        /// <summary>
        /// True exactly when the sizing flag is "0", the same condition that hides the sizing
        /// command.
        /// </summary>
        public bool IsCircuitCmd { get { return (_sHideSizingColumns == "0"); } }

        /// <summary>
        /// Gives 125 when the sizing columns are shown and 0 when the sizing flag is "0", so the
        /// installation method column collapses in the circuit-only mode.
        /// </summary>
        public double InstallationMethodWidth
        {
            get
            {
                var widthInstallationMethod = 125.0;
                if (_sHideSizingColumns == "0")
                {
                    widthInstallationMethod = 0.0;
                }

                return widthInstallationMethod;
            }
        }

        /// <summary>
        /// Uses Hidden rather than Collapsed, so in WPF the hidden command still keeps its layout
        /// space.
        /// </summary>
        public Visibility CircuitCommandVisibility
        {
            get
            {
                Visibility oCircuitCmd = Visibility.Visible;

                if (_sHideCircuitColumns == "0")
                {
                    oCircuitCmd = Visibility.Hidden;
                }

                return oCircuitCmd;
            }
        }

        public Visibility SizingCommandVisibility
        {
            get
            {
                Visibility oSizingCmd = Visibility.Visible;

                if (_sHideSizingColumns == "0")
                {
                    oSizingCmd = Visibility.Hidden;
                }

                return oSizingCmd;
            }
        }

        #region Commands

        public ICommand AddCircuit
        {
            get { return _cmdAddCircuit; }
        }
        /// <summary>
        /// Adds a light-type circuit built by CreateTemplateCircuit, which is already subscribed,
        /// to the selected panel and selects it. The CanAddCircuit re-check guards direct calls
        /// that bypass the command's CanExecute.
        /// </summary>
        private void DoAddCircuit()
        {

            if (CanAddCircuit())
            {
                var tempCircuit = CreateTemplateCircuit(OFCElectricalCircuitType.ectLight);
                _oSelectedPanel.Circuits.Add(tempCircuit);
                // Last() is the circuit just added, because Add appends to the end of the list.
                SelectedPanelCircuit = _oSelectedPanel.Circuits.Last();
                OnPropertyChanged("SelectedPanel");
                OnPropertyChanged("SelectedPanelCircuits");
            }
        }
        private bool CanAddCircuit()
        {
            return (SelectedPanel != null);
        }

        public ICommand RemoveCircuit
        {
            get { return _cmdRemoveCircuit; }
        }
        /// <summary>
        /// Removes the selected circuit in order: delete it in the drawing, release the references
        /// its entities hold when it has any, unsubscribe both handler sets, then take it out of
        /// the panel's list. Unsubscribing happens here because the close path only walks circuits
        /// still in a panel.
        /// </summary>
        private void DoRemoveCircuit()
        {
            if (CanRemoveCircuit())
            {
                if (OFCElectricalCADServices.DoDeleteCircuit != null)
                    OFCElectricalCADServices.DoDeleteCircuit(SelectedPanelCircuit.Id);

                // Runs only when the circuit owns entities; the delegate receives the circuit's
                // entity collection and null.
                if (OFCElectricalCADServices.OnRemoveReferenceCircuitItems != null && _oSelectedPanelCircuit.Entities.Count > 0)
                    OFCElectricalCADServices.OnRemoveReferenceCircuitItems(_oSelectedPanelCircuit.Entities, null);

                RemoveCircuitDelegate(_oSelectedPanelCircuit);
                if (_oSelectedPanel != null)
                    _oSelectedPanel.RemoveCircuitDelegate(_oSelectedPanelCircuit);
                
                _oSelectedPanel.Circuits.Remove(_oSelectedPanelCircuit);
                
                // If no circuits remain, SelectedPanelCircuit is cleared.
                if(_oSelectedPanel.Circuits.Count > 0)
                    SelectedPanelCircuit = _oSelectedPanel.Circuits.Last();
                else
                    SelectedPanelCircuit = null;

                // Totals of every panel are recalculated because the removed circuit may have fed
                // or referenced items counted elsewhere.
                UpdateTotalPowerAllCircuits();

                // The panel's highest circuit voltage may have dropped, so the voltage choices are
                // rebuilt.
                OnPropertyChanged("AvailablePanelVoltages");
                OnPropertyChanged("SelectedPanel");
                OnPropertyChanged("SelectedPanelCircuits");
            }
        }
        private bool CanRemoveCircuit()
        {
            return (_oSelectedPanel != null && _oSelectedPanelCircuit != null);
        }

        public event System.EventHandler RequestClose;
        public ICommand CloseCommand
        {
            get { return _closeCommand; }
        }
        /// <summary>
        /// Bound to CloseCommand; only this path unsubscribes the handlers before closing.
        /// </summary>
        private void CloseOrder()
        {
            OnRequestClose();
        }
        /// <summary>
        /// Unsubscribes from every panel and circuit first, then raises RequestClose to its
        /// listeners, if any.
        /// </summary>
        private void OnRequestClose()
        {
            RemoveOnPropertyChangeOnPanelsAndCircuits();


            if (RequestClose != null)
                RequestClose(this, System.EventArgs.Empty);
        }        

        public ICommand UpdatePanels
        {
            get { return _cmdUpdatePanels; }
        }
        /// <summary>
        /// Hands a List snapshot of all panels to the OnUpdatePanels delegate; nothing happens when
        /// that delegate is unset.
        /// </summary>
        private void DoUpdatePanels()
        {
            if (CanUpdatePanels())
            {
                if (OFCElectricalCADServices.OnUpdatePanels != null)
                    OFCElectricalCADServices.OnUpdatePanels(_lstPanels.ToList());
            }
        }
        /// <summary>
        /// The command is always enabled.
        /// </summary>
        private bool CanUpdatePanels()
        {
            return true;
        }

        public ICommand DuplicateCircuit
        {
            get { return _cmdDuplicateCircuit; }
        }
        /// <summary>
        /// Copies the selected circuit into a new one that takes the name, Guid, Id, type and owner
        /// of a fresh template circuit built by the CAD delegate for the same type. The copy then
        /// keeps the settings of the original but not its entities or totals, so it starts with no
        /// drawing items.
        /// </summary>
        private void DoDuplicateCircuit()
        {
            if (CanDuplicateCircuit())
            {
                var tempCircuit = CreateTemplateCircuit(_oSelectedPanelCircuit.Type);
                // Saved before the copy replaces tempCircuit, then written back after DeepCopy so
                // the duplicate gets the template's name rather than the original's.
                var sCircuitTemplateName = tempCircuit.Name;

                tempCircuit = _oSelectedPanelCircuit.DeepCopy(tempCircuit.Guid, tempCircuit.Id, tempCircuit.Type, tempCircuit.Owner) ;
                AssignCircuitDelegate(tempCircuit);
                _oSelectedPanel.AssignCircuitDelegate(tempCircuit);
                tempCircuit.Name = sCircuitTemplateName;
                // The entity list is emptied so the two circuits never claim the same drawing
                // items, and both powers are reset to 0 to match.
                tempCircuit.Entities.Clear();
                tempCircuit.TotalPower = 0;
                tempCircuit.TotalApparentPower = 0;

                _oSelectedPanel.Circuits.Add(tempCircuit);

                SelectedPanelCircuit = _oSelectedPanel.Circuits.Last();
                OnPropertyChanged("SelectedPanel");
                OnPropertyChanged("SelectedPanelCircuits");
            }
        }
        private bool CanDuplicateCircuit()
        {
            return (_oSelectedPanel != null && _oSelectedPanelCircuit != null);
        }

        /// <summary>
        /// Created on first access, so it exists only once a binding or caller reads this property.
        /// </summary>
        public ICommand EditConduitsWireManualItems
        {
            get
            {
                if (_cmdEditConduitsWireManualItems == null)
                    _cmdEditConduitsWireManualItems = new RelayCommand(DoEditConduitsWireManualItems, CanConduitsWireManual);
                return _cmdEditConduitsWireManualItems;
            }
        }
        /// <summary>
        /// The CAD service may replace _oSelectedPanelCircuit through ref; a false result leaves
        /// without refreshing the tooltip, and a true one refreshes the conduit count it shows.
        /// </summary>
        private void DoEditConduitsWireManualItems()
        {
            if (CanConduitsWireManual())
            {
                //Se edita el circuito seleccionado
                if (!OFCElectricalCADServices.SelectCircuitConduits(ref _oSelectedPanelCircuit, _oMainWindow))
                    return;

                OnPropertyChanged("ToolTipButtonManualWire");
            }
        }
         private bool CanConduitsWireManual()
        {
            return (_oSelectedPanel != null && _oSelectedPanelCircuit != null);
        }


        public ICommand HighlightPanelAndCircuits
        {
            get { return _cmdHighlightPanelAndCircuits; }
        }
        /// <summary>
        /// Needs both a panel and a circuit selected. It first pushes all panels to the drawing
        /// through DoUpdatePanels, collects the circuit's entity ids plus the panel's id, gives
        /// them to the ElectricalPanelManager window and then closes that window with a true
        /// DialogResult.
        /// </summary>
        private void DoHighlightPanelAndCircuits()
        {
            if (CanHighlightPanelAndCircuits())
            {
                DoUpdatePanels();

                var lstEntities = new ObjectIdCollection();
                // The circuit's items are copied, so adding the panel Id below leaves the
                // circuit's own Entities untouched.
                if (SelectedPanelCircuit != null)
                    foreach (ObjectId iId in SelectedPanelCircuit.Entities)
                        lstEntities.Add(iId);

                // The panel's own id is appended after the circuit's entities, so the highlight
                // always includes the panel.
                lstEntities.Add(SelectedPanel.Id);

                if (_oMainWindow != null)
                {
                    // Only an ElectricalPanelManager window receives the ids; any other window is
                    // still closed with a true result.
                    if (_oMainWindow is ElectricalPanelManager)
                    {
                        ((ElectricalPanelManager)_oMainWindow).HighlightEntities.Clear();
                        ((ElectricalPanelManager)_oMainWindow).HighlightEntities = lstEntities;
                    }
                    // In WPF, DialogResult can only be set on a window opened with ShowDialog, and
                    // setting it closes that window.
                    _oMainWindow.DialogResult = true;
                    _oMainWindow.Close();
                }                
            }
        }
        private bool CanHighlightPanelAndCircuits()
        {
            return (SelectedPanel != null && SelectedPanelCircuit != null);
        }


        public ICommand EditCircuitsItems
        {
            get
            {
                if (_cmdEditCircuitsItems == null)
                    _cmdEditCircuitsItems = new RelayCommand(DoEditCircuitsItems, CanEditCircuitsItems);
                return _cmdEditCircuitsItems;
            }
        }
        /// <summary>
        /// Re-selects the drawing items of the selected circuit. Light, power outlet and
        /// independent circuits pick entities and may also return a power outlet collection; all
        /// other kinds pick a panel. A false result from either service leaves at once. Afterwards
        /// the circuit's powers, the totals, the graphics and every bound property are refreshed.
        /// </summary>
        private void DoEditCircuitsItems()
        {
            if (CanEditCircuitsItems())
            {
                // A List copy: the services can reassign it through ref without affecting
                // _lstPanels, although changes made to the panel objects themselves reach this
                // view model.
                IList<OFCElectricalPanel> lstPanels = _lstPanels.ToList();                
                // Stays null unless SelectCircuitEntities fills it; the graphics refresh below
                // depends on this.
                ObjectIdCollection colPowerOutlets = null;

                if (_oSelectedPanelCircuit.IsLight || _oSelectedPanelCircuit.IsPowerOutlets || _oSelectedPanelCircuit.IsIndependent)
                {
                    if (!OFCElectricalCADServices.SelectCircuitEntities(ref _oSelectedPanelCircuit, ref lstPanels, _oSelectedPanel.Id, _oMainWindow, ref colPowerOutlets))
                    {
                        return;
                    }
                }
                else
                {
                    if (!OFCElectricalCADServices.SelectCircuitPanel(ref _oSelectedPanelCircuit, ref lstPanels, _oSelectedPanel))
                    {
                        return;
                    }
                }

                // With no entities selected the previous totals are kept here; the call to
                // UpdateTotalPowerAllCircuits below recalculates them for non-backup circuits
                // anyway.
                if(OFCElectricalCADServices.OnTotalApparentPowerCircuitByIds != null && _oSelectedPanelCircuit.Entities.Count > 0)
                {
                    double dTotalApparentPower = 0;
                    double dTotalPower = 0;
                    
                    OFCElectricalCADServices.OnTotalApparentPowerCircuitByIds(_oSelectedPanelCircuit, ref dTotalApparentPower, ref dTotalPower);

                    _oSelectedPanelCircuit.TotalApparentPower = dTotalApparentPower;
                    _oSelectedPanelCircuit.TotalPower = dTotalPower;
                }

                UpdateTotalPowerAllCircuits();

                // When the service returned power outlets, those are redrawn instead of the
                // circuit's entities.
                if (colPowerOutlets == null)
                    UpdateGraphics(_oSelectedPanelCircuit.Entities);
                else
                    UpdateGraphics(colPowerOutlets);                

                // A null property name tells WPF bindings that every property of this object has
                // changed.
                OnPropertyChanged(null);                
            }
        }

        /// <summary>
        /// Forwards the ids to the graphics update delegate when it is set; otherwise it does
        /// nothing.
        /// </summary>
        private void UpdateGraphics(ObjectIdCollection colEntities)
        {
            if (OFCElectricalCADServices.OnUpdateUpdateGraphicsModifiedEnts != null)
                OFCElectricalCADServices.OnUpdateUpdateGraphicsModifiedEnts(colEntities);
        }

        /// <summary>
        /// Backup circuits can never be edited. Panel-type circuits can only be edited when
        /// CheckCircuitPanelMaxLevel allows it, and any other type only needs a selected panel and
        /// circuit.
        /// </summary>
        private bool CanEditCircuitsItems()
        {
            var bResult = false;
            if (_oSelectedPanel != null  && 
                _oSelectedPanelCircuit != null &&
                _oSelectedPanelCircuit.Type != OFCElectricalCircuitType.ectBackup)
            {
                if (_oSelectedPanelCircuit.Type == OFCElectricalCircuitType.ectPanel)
                    bResult = CheckCircuitPanelMaxLevel();
                else
                    bResult = true;
            }

            return bResult;
        }

        #endregion
        /// <summary>
        /// Asks the power delegate for the apparent and active power of every circuit of every
        /// panel. Backup circuits are queried but their values are not written back, so a total set
        /// by hand on them, such as the 1000 given on a type change, survives. With no delegate
        /// set, nothing changes.
        /// </summary>
        private void UpdateTotalPowerAllCircuits()
        {
            foreach (var iPanel in _lstPanels)
            {
                foreach (var iCircuit in iPanel.Circuits)
                {
                    //recalcula los watts totales de la circuit
                    if (OFCElectricalCADServices.OnTotalApparentPowerCircuitByIds != null)
                    {
                        double dTotalApparentPower = 0;
                        double dTotalPower = 0;

                        OFCElectricalCADServices.OnTotalApparentPowerCircuitByIds(iCircuit, ref dTotalApparentPower, ref dTotalPower);

                        // Backup circuits keep their stored totals; only other types take the
                        // computed values.
                        if (iCircuit.Type != OFCElectricalCircuitType.ectBackup)
                        {
                            iCircuit.TotalApparentPower = dTotalApparentPower;
                            iCircuit.TotalPower = dTotalPower;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new circuit of the given type for the selected panel through the DoAddCircuit
        /// delegate, passing the type as int. That delegate must be set, since tempCircuit is read
        /// right after it. A voltage outside the circuit's available distribution voltages falls
        /// back to ev220, and the circuit is subscribed to this view model and registered with the
        /// selected panel.
        /// </summary>
        private OFCElectricalPanelCircuit CreateTemplateCircuit(OFCElectricalCircuitType nType)
        {
            OFCElectricalPanelCircuit tempCircuit = null;
            if (OFCElectricalCADServices.DoAddCircuit != null)
                OFCElectricalCADServices.DoAddCircuit(_oSelectedPanel, (int)nType, ref tempCircuit);

            if (!tempCircuit.AvailableDistributionVoltage.Keys.Contains(tempCircuit.Voltage))
            {
                tempCircuit.Voltage = OFCElectricalDistributionVoltage.ev220;
            }

            AssignCircuitDelegate(tempCircuit);
            if (_oSelectedPanel != null)
                _oSelectedPanel.AssignCircuitDelegate(tempCircuit);

            return tempCircuit;
        }

        /// <summary>
        /// Subscribes this view model to every panel and every circuit, and registers each circuit
        /// with its own panel. RemoveOnPropertyChangeOnPanelsAndCircuits undoes exactly the same
        /// pairs.
        /// </summary>
        private void AddOnPropertyChangeOnPanelsAndCircuits()
        {
            foreach (var iPanel in _lstPanels)
            {
                AssignPanelDelegate(iPanel);

                foreach (var oCircuit in iPanel.Circuits)
                {
                    iPanel.AssignCircuitDelegate(oCircuit);
                    AssignCircuitDelegate(oCircuit);
                }
            }
        }
        /// <summary>
        /// Walks the same panels and circuits as the subscription, so circuits added or removed
        /// since opening are covered only if they were subscribed or unsubscribed on their own.
        /// </summary>
        private void RemoveOnPropertyChangeOnPanelsAndCircuits()
        {
            foreach (var iPanel in _lstPanels)
            {
                RemovePanelDelegate(iPanel);

                foreach (var oCircuit in iPanel.Circuits)
                {
                    iPanel.RemoveCircuitDelegate(oCircuit);
                    RemoveCircuitDelegate(oCircuit);
                }
            }
        }

        /// <summary>
        /// Attaches both the normal change event and PropertyChangedCheck, whose arguments carry
        /// the old and new values used by the confirmation handlers.
        /// </summary>
        private void AssignPanelDelegate(OFCElectricalPanel panel)
        {
            panel.PropertyChanged += PanelOnPropertyChanged;
            panel.PropertyChangedCheck += PanelOnPropertyChangedCheck;
        }
        private void RemovePanelDelegate(OFCElectricalPanel panel)
        {
            panel.PropertyChanged -= PanelOnPropertyChanged;
            panel.PropertyChangedCheck -= PanelOnPropertyChangedCheck;
        }

        /// <summary>
        /// Same pairing as for panels; each assign must be matched by one remove, or the handlers
        /// keep this view model reachable from the circuit.
        /// </summary>
        private void AssignCircuitDelegate(OFCElectricalPanelCircuit circuit)
        {
            circuit.PropertyChanged += CircuitOnPropertyChanged;
            circuit.PropertyChangedCheck += CircuitOnPropertyChangedCheck;
        }
        private void RemoveCircuitDelegate(OFCElectricalPanelCircuit circuit)
        {
            circuit.PropertyChanged -= CircuitOnPropertyChanged;
            circuit.PropertyChangedCheck -= CircuitOnPropertyChangedCheck;
        }

        /// <summary>
        /// For a circuit whose entities are panel ids, copies the circuit's protections and manual
        /// flags to each panel it feeds. Every entity is compared with every panel, so with 3
        /// entities and 4 panels this makes 12 comparisons.
        /// </summary>
        private void UpdateProtection(OFCElectricalPanelCircuit circuit)
        {
            foreach (ObjectId iPanelId in circuit.Entities)
            {
                foreach (var oPanel in Panels)
                {
                    if(iPanelId == oPanel.Id)
                        oPanel.UpdateProtection(circuit.MainProtection, circuit.SecondaryProtection, circuit.ManualCurrentMainProtection, circuit.ManualCurrentSecondaryProtection);
                }
            }
        }
        /// <summary>
        /// The reverse direction: copies a panel's protections and manual flags to every circuit,
        /// in any panel, whose entities include that panel's id, which is the circuit feeding it.
        /// </summary>
        private void UpdateProtection(OFCElectricalPanel updatePanel)
        {
            foreach (var iPanel in Panels)
            {
                foreach (var oCircuit in iPanel.Circuits)
                {
                    foreach (ObjectId iObjectId in oCircuit.Entities)
                    {
                        if (iObjectId == updatePanel.Id)
                            oCircuit.UpdateProtection(updatePanel.MainProtection, updatePanel.SecondaryProtection,
                                                   updatePanel.ManualCurrentMainProtection,
                                                   updatePanel.ManualCurrentSecondaryProtection);
                    }
                }
            }
        }
        /// <summary>
        /// Returns false when a panel other than the selected one has a panel-type circuit whose
        /// only entity is the selected panel, meaning the selected panel is already fed from
        /// elsewhere. For example, if panel B has a panel circuit with Entities holding just A's
        /// id, a panel circuit on A cannot be edited. Circuits with several entities are not
        /// counted.
        /// </summary>
        private bool CheckCircuitPanelMaxLevel()
        {
            foreach (var iPanel in _lstPanels)
            {
                if (_oSelectedPanel.Id != iPanel.Id)
                {
                    foreach (var iCircuit in iPanel.Circuits)
                    {
                        if (iCircuit.Entities != null && iCircuit.Type == OFCElectricalCircuitType.ectPanel && iCircuit.Entities.Count == 1)
                        {
                            if (_oSelectedPanel.Id == iCircuit.Entities[0])
                                return false;
                        }
                    }
                }
            }
            return true;
        }

        #region INotifyInterface members & property change handlers

        #region INotifyInterface members
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when someone listens; a null name means every property.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region OnPropertyChangedCheck
        void PanelOnPropertyChangedCheck(object sender, OFCPropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SecondaryCurrentProtectionUsr")
            {                
                OFCElectricalPanelSwitch oValueOld = e.OldValue as OFCElectricalPanelSwitch;
                OFCElectricalPanelSwitch oValueNew = e.NewValue as OFCElectricalPanelSwitch;
                OFCElectricalPanel panel = sender as OFCElectricalPanel;
                if (panel != null && oValueOld != null && oValueNew != null)
                {
                    var oMessage = System.Windows.MessageBox.Show(Resources.msgPanelManagerProtectionOverestimate,
                        Resources.msgPanelManagerProtectionOverestimateCaption,
                        MessageBoxButton.YesNo,
                        MessageBoxImage.Question);

                    switch (oMessage)
                    {
                        case MessageBoxResult.Yes:
                        case MessageBoxResult.OK:
                            // Queued at ContextIdle, below data binding and rendering priority, so
                            // the value is written after the setter and binding update that raised
                            // this event have finished instead of inside them.
                            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(
                            new System.Action(() =>
                            {
                                panel.ManualCurrentSecondaryProtection = true;
                                panel.SecondaryCurrentProtection = oValueNew.I;         
                                UpdateProtection(panel);
                            }),
                            System.Windows.Threading.DispatcherPriority.ContextIdle,
                            null);
                            break;
                        default:
                            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(
                            new System.Action(() =>
                            {
                                panel.SecondaryCurrentProtection = oValueOld.I;
                            }),
                            System.Windows.Threading.DispatcherPriority.ContextIdle,
                            null);

                            break;
                    }
                }
                
            }
            else if (e.PropertyName == "MainCurrentProtectionUsr")
            {                
                OFCElectricalPanelSwitch oValueOld = e.OldValue as OFCElectricalPanelSwitch;
                OFCElectricalPanelSwitch oValueNew = e.NewValue as OFCElectricalPanelSwitch;
                OFCElectricalPanel panel = sender as OFCElectricalPanel;
                if (panel != null && oValueOld != null && oValueNew != null)
                {
                    var oMessage = System.Windows.MessageBox.Show(Resources.msgPanelManagerProtectionOverestimate,
                        Resources.msgPanelManagerProtectionOverestimateCaption,
                        MessageBoxButton.YesNo,
                        MessageBoxImage.Question);

                    switch (oMessage)
                    {
                        case MessageBoxResult.Yes:
                        case MessageBoxResult.OK:
                            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(
                            new System.Action(() =>
                            {
                                // The main protection branch also runs CalculateIb after the
                                // propagation, so the recalculation sees the new protection.
                                panel.ManualCurrentMainProtection = true;

                                panel.MainCurrentProtection = oValueNew.I;
                                UpdateProtection(panel);

                                panel.CalculateIb();
                                OnPropertyChanged("panel.AvailableWireSection");
                                OnPropertyChanged("panel.WireSectionUsr");
                            }),
                            System.Windows.Threading.DispatcherPriority.ContextIdle,
                            null);
                            break;
                        default:
                            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(
                            new System.Action(() =>
                            {
                                panel.MainCurrentProtection = oValueOld.I;
                            }),
                            System.Windows.Threading.DispatcherPriority.ContextIdle,
                            null);

                            break;
                    }
                }
                
            }
            else if (e.PropertyName == "WireSectionUsr")
            {
                // The old and new values are round-tripped through ToString and double.Parse, both
                // in the current culture, so both must be non-null and numeric.
                var oValueOld = double.Parse(e.OldValue.ToString());
                var oValueNew = double.Parse(e.NewValue.ToString());
                OFCElectricalPanel panel = sender as OFCElectricalPanel;
                if (panel != null)
                {
                    var oMessage = System.Windows.MessageBox.Show(Resources.msgPanelManagerWireSectionOverestimate,
                        Resources.msgPanelManagerWireSectionOverestimateCaption,
                        MessageBoxButton.YesNo,
                        MessageBoxImage.Question);

                    switch (oMessage)
                    {
                        case MessageBoxResult.Yes:
                        case MessageBoxResult.OK:
                            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(
                            new System.Action(() =>
                            {
                                // Yes marks the section as manual before setting it; any other
                                // answer only restores the old section.
                                panel.ManualWireSection = true;
                                panel.WireSection = oValueNew;         
                            }),
                            System.Windows.Threading.DispatcherPriority.ContextIdle,
                            null);
                            break;
                        default:
                            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(
                            new System.Action(() =>
                            {
                                panel.WireSection = oValueOld;    
                            }),
                            System.Windows.Threading.DispatcherPriority.ContextIdle,
                            null);
                            break;
                    }
                }
            }
        }


        /// <summary>
        /// Handles circuit values changed by hand. A type change on a circuit without entities goes
        /// ahead without asking; with entities the user is asked first. The protection and wire
        /// section branches mirror the panel handler, but apply to circuits and push protections to
        /// the panels they feed.
        /// </summary>
        void CircuitOnPropertyChangedCheck(object sender, OFCPropertyChangedEventArgs e)
        {
            if (e.PropertyName == "TypeCheck")
            {
                // Casting with as to a nullable enum gives null for any other boxed type, which
                // skips the whole branch.
                var iOldValue = e.OldValue as OFCElectricalCircuitType?;
                var iNewValue = e.NewValue as OFCElectricalCircuitType?;
                OFCElectricalPanelCircuit circuit = sender as OFCElectricalPanelCircuit;
                if (circuit != null && iOldValue != null && iNewValue != null)
                {
                    MessageBoxResult oMessage = MessageBoxResult.Yes;
                    if (circuit.Entities.Count > 0)
                    {
                        oMessage = System.Windows.MessageBox.Show(Properties.Resources.msgPanelManagerRemakeItemsSelectionText,
                        Properties.Resources.msgPanelManagerRemakeItemsSelectionCaption,
                        MessageBoxButton.YesNo,
                        MessageBoxImage.Question);
                    }

                    switch (oMessage)
                    {
                        case MessageBoxResult.Yes:
                        case MessageBoxResult.OK:

                            // The 1000 kept by backup circuits survives later recalculations,
                            // because UpdateTotalPowerAllCircuits never writes totals for that
                            // type.
                            if (circuit.Type == OFCElectricalCircuitType.ectBackup)
                            {
                                circuit.TotalApparentPower = 1000.0;
                            }

                            //Hay que comprobar la tensión de los elementos de este circuito y actualizarlos (si están conectados)
                            if (OFCElectricalCADServices.DoUnmanagedUpdateCircuit != null)
                                OFCElectricalCADServices.DoUnmanagedUpdateCircuit(circuit);

                            // Unlike the other branches, the Yes path runs at once, not through
                            // the dispatcher. DoEditCircuitsItems acts on _oSelectedPanelCircuit
                            // and _oSelectedPanel rather than on sender, and its check refuses
                            // backup circuits.
                            if (circuit.Entities.Count > 0)
                            {
                                OFCElectricalCADServices.CleanCircuitEntities(circuit);
                                DoEditCircuitsItems();
                            }
                            else
                            {
                                UpdateTotalPowerAllCircuits();
                            }                            
                            break;
                        default:
                            // Any answer other than Yes or OK puts the old type back once the
                            // current update has finished.
                            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(
                            new System.Action(() =>
                            {
                                circuit.Type = iOldValue.Value;
                            }),
                            System.Windows.Threading.DispatcherPriority.ContextIdle,
                            null);
                            break;
                    }
                }
            }
            else if (e.PropertyName == "SecondaryCurrentProtectionUsr")
            {
                var oValueOld = e.OldValue as OFCElectricalPanelSwitch;
                var oValueNew = e.NewValue as OFCElectricalPanelSwitch;
                OFCElectricalPanelCircuit circuit = sender as OFCElectricalPanelCircuit;
                if (circuit != null && oValueOld != null && oValueNew != null)
                {
                    var oMessage = System.Windows.MessageBox.Show(Properties.Resources.msgPanelManagerProtectionOverestimate,
                        Resources.msgPanelManagerProtectionOverestimateCaption,
                        MessageBoxButton.YesNo,
                        MessageBoxImage.Question);

                    switch (oMessage)
                    {
                        case MessageBoxResult.Yes:
                        case MessageBoxResult.OK:
                            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(
                            new System.Action(() =>
                            {
                                circuit.ManualCurrentSecondaryProtection = true;
                                circuit.SecondaryCurrentProtection = oValueNew.I;
                                UpdateProtection(circuit);
                            }),
                            System.Windows.Threading.DispatcherPriority.ContextIdle,
                            null);
                            break;
                        default:
                            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(
                            new System.Action(() =>
                            {
                                circuit.SecondaryCurrentProtection = oValueOld.I;
                            }),
                            System.Windows.Threading.DispatcherPriority.ContextIdle,
                            null);

                            break;
                    }
                }
            }
            else if (e.PropertyName == "MainCurrentProtectionUsr")
            {
                var oValueOld = e.OldValue as OFCElectricalPanelSwitch;
                var oValueNew = e.NewValue as OFCElectricalPanelSwitch;
                OFCElectricalPanelCircuit circuit = sender as OFCElectricalPanelCircuit;
                if (circuit != null && oValueOld != null && oValueNew != null)
                {
                    var oMessage = System.Windows.MessageBox.Show(Properties.Resources.msgPanelManagerProtectionOverestimate,
                        Resources.msgPanelManagerProtectionOverestimateCaption,
                        MessageBoxButton.YesNo,
                        MessageBoxImage.Question);

                    switch (oMessage)
                    {
                        case MessageBoxResult.Yes:
                        case MessageBoxResult.OK:
                            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(
                            new System.Action(() =>
                            {
                                circuit.ManualCurrentMainProtection = true;
                                circuit.MainCurrentProtection = oValueNew.I;
                                // After pushing the new main protection to the fed panels,
                                // CalculateIc recalculates the circuit with it.
                                UpdateProtection(circuit);

                                circuit.CalculateIc();
                                OnPropertyChanged("circuit.AvailableWireSection");
                                OnPropertyChanged("circuit.WireSectionUsr");
                            }),
                            System.Windows.Threading.DispatcherPriority.ContextIdle,
                            null);
                            break;
                        default:
                            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(
                            new System.Action(() =>
                            {
                                circuit.MainCurrentProtection = oValueOld.I;
                            }),
                            System.Windows.Threading.DispatcherPriority.ContextIdle,
                            null);

                            break;
                    }
                }
            }
            else if (e.PropertyName == "WireSectionUsr")
            {
                var oValueOld = double.Parse(e.OldValue.ToString());
                var oValueNew = double.Parse(e.NewValue.ToString());
                OFCElectricalPanelCircuit circuit = sender as OFCElectricalPanelCircuit;
                if (circuit != null)
                {
                    var oMessage = System.Windows.MessageBox.Show(Resources.msgPanelManagerWireSectionOverestimate,
                        Resources.msgPanelManagerWireSectionOverestimateCaption,
                        MessageBoxButton.YesNo,
                        MessageBoxImage.Question);

                    switch (oMessage)
                    {
                        case MessageBoxResult.Yes:
                        case MessageBoxResult.OK:
                            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(
                            new System.Action(() =>
                            {
                                circuit.ManualWireSection = true;
                                circuit.WireSection = oValueNew;
                            }),
                            System.Windows.Threading.DispatcherPriority.ContextIdle,
                            null);
                            break;
                        default:
                            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(
                            new System.Action(() =>
                            {
                                circuit.WireSection = oValueOld;
                            }),
                            System.Windows.Threading.DispatcherPriority.ContextIdle,
                            null);
                            break;
                    }
                }
            }
        }
        #endregion
        #region OnPropertyChanged
        /// <summary>
        /// Panel protection changes are copied to the circuit feeding that panel. A
        /// DistributionType change refreshes the available distribution types of the circuits of
        /// the selected panel, not of sender.
        /// </summary>
        void PanelOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "MainCurrentProtection" ||
                e.PropertyName == "SecondaryCurrentProtection" ||
                e.PropertyName == "MainProtectionType" ||
                e.PropertyName == "SecondaryProtectionType")
            {
                //UpdateProtection
                OFCElectricalPanel panel = sender as OFCElectricalPanel;
                if (panel != null)
                {
                    UpdateProtection(panel);
                }
            }
            else if (e.PropertyName == "DistributionType")
            {
                foreach (var item in _oSelectedPanel.Circuits)
                {
                    item.UpdateAvailableDistributionType();    
                }
            }
        }

        /// <summary>
        /// A voltage change rebuilds the voltage choices and the panel display; a power or name
        /// change refreshes the panel display. Protection changes are pushed to the fed panels only
        /// for panel-type circuits, since only those list panel ids as entities.
        /// </summary>
        void CircuitOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "Voltage")
            {
                if (PropertyChanged != null)
                {
                    OnPropertyChanged("AvailablePanelVoltages");
                    OnPropertyChanged("SelectedPanel");
                }
            }
            else if (e.PropertyName == "TotalApparentPower" || e.PropertyName == "Name")
            {
                if (PropertyChanged != null)
                {
                    OnPropertyChanged("SelectedPanel");
                }
            }
            else if (e.PropertyName == "MainCurrentProtection" ||
                e.PropertyName == "SecondaryCurrentProtection" ||
                e.PropertyName == "MainProtectionType" ||
                e.PropertyName == "SecondaryProtectionType")
            {
                //UpdateProtection
                OFCElectricalPanelCircuit circuit = sender as OFCElectricalPanelCircuit;
                if (circuit != null && circuit.Type == OFCElectricalCircuitType.ectPanel)
                {
                    UpdateProtection(circuit);
                }
            }
        }
        #endregion

        #endregion
        /// <summary>
        /// Only a circuit dragged over a panel gets the highlight adorner and the Move effect; for
        /// any other pair nothing is set.
        /// </summary>
        void IDropTarget.DragOver(DropInfo dropInfo)
        {
            if (dropInfo.Data is OFCElectricalPanelCircuit && dropInfo.TargetItem is OFCElectricalPanel)
            {
                dropInfo.DropTargetAdorner = DropTargetAdorners.Highlight;
                dropInfo.Effects = DragDropEffects.Move;
            }
        }

        /// <summary>
        /// Moves a dropped circuit to the target panel. The direct casts expect the types DragOver
        /// accepted; a null target or null data ends the drop.
        /// </summary>
        void IDropTarget.Drop(DropInfo dropInfo)
        {
            var oPanelTarget = (OFCElectricalPanel)dropInfo.TargetItem;
            if (oPanelTarget == null) return;

            var oCircuit = (OFCElectricalPanelCircuit)dropInfo.Data;
            if (oCircuit == null) return;

            // Panel-type circuits cannot be moved; the user gets a message and nothing changes.
            if (oCircuit.IsPanel)
            {
                MessageBox.Show(Resources.msgPanelManagerMoveCircuitPanel, Resources.msgPanelManagerMoveCircuitPanelTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk); 
                return;
            }
            // The circuit is added to the target first and removed from the drag source list
            // afterwards; its handlers stay attached, so it keeps reporting to this view model.
            oPanelTarget.Circuits.Add(oCircuit);

            System.Collections.IList sourceCollection = (System.Collections.IList)dropInfo.DragInfo.SourceCollection;
            if (sourceCollection == null) return;

            sourceCollection.Remove(oCircuit);
            // Tells the drawing side about the move when the DoMoveCircuit delegate is set.
            if (OFCElectricalCADServices.DoMoveCircuit != null)
                OFCElectricalCADServices.DoMoveCircuit(oPanelTarget, oCircuit);

            // As after a removal, totals, voltage choices and the circuit grid are refreshed,
            // because both panels' circuit sets have changed.
            UpdateTotalPowerAllCircuits();
            OnPropertyChanged("AvailablePanelVoltages");
            OnPropertyChanged("SelectedPanel");
            OnPropertyChanged("SelectedPanelCircuits");
        }
    }
}
