/*
 * Hosts an attached behavior that forwards a Selector's SelectionChanged event to a bound
 * ICommand, passing the selector's SelectedValue. It also hosts a view model for one selection
 * option of a schedule. IsChecked treats the schedule's SelectionType as bit flags and adds or
 * removes this option's value. SelectProducts fills the schedule's entities through the CAD
 * services, or, for group options, fills a group-name-to-ids dictionary and turns on the group
 * controls. FilterProducts then reads that dictionary and the chosen Group, so in the group modes
 * it only acts after the dictionary has been filled, by SelectProducts or selectAllProducts.
 */
using PELRIMEX.Common.Interface.General.Command;
using ZenleRix.ScheduleBOM.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using ZenleRix.ScheduleBOM;

namespace ZenleRix.Interface.ScheduleBOM.ViewModel
{
    #region SelectionBehavior class

    /// <summary>
    /// http://stackoverflow.com/questions/11338160/how-to-bind-selectedvalue-of-a-wpf-combo-box-to-a-property
    /// </summary>
    public class SelectionBehavior
    {
        /// <summary>
        /// The change callback runs each time the attached value is set. Subscribing happens only
        /// on a null to non-null change and unsubscribing only on a non-null to null change, so
        /// replacing one command with another keeps a single subscription.
        /// </summary>
        public static DependencyProperty SelectionChangedProperty = DependencyProperty.RegisterAttached(
    "SelectionChanged", typeof (ICommand), typeof (SelectionBehavior), 
    new UIPropertyMetadata(SelectedItemChanged));
        /// <summary>
        /// No getter is declared; the event handler reads the value with GetValue instead.
        /// </summary>
        public static void SetSelectionChanged(DependencyObject target, ICommand value)
        {
            target.SetValue(SelectionChangedProperty, value);
        }
        static void SelectedItemChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            // Attaching the property to any element that is not a Selector throws as soon as the
            // value is set.
            var selector = target as System.Windows.Controls.Primitives.Selector;
            if (selector == null)
            {
                throw new InvalidOperationException(Properties.Resources.dlgBomSelectionBehaviorInvalidOperationException);
            }
            if (e.NewValue != null && e.OldValue == null)
            {
                selector.SelectionChanged += SelectionChanged;
            }
            else if (e.NewValue == null && e.OldValue != null)
            {
                selector.SelectionChanged -= SelectionChanged;
            }
        }

        /// <summary>
        /// The command is read from the sender when the event fires, so the most recently set
        /// command runs. It receives SelectedValue, which is null once the selection is cleared.
        /// </summary>
        static void SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            var target = (UIElement)sender;
            var command = (ICommand)target.GetValue(SelectionChangedProperty);
            command.Execute(((System.Windows.Controls.Primitives.Selector)sender).SelectedValue);
        }
    }
    #endregion

    public class ScheduleSelection : System.ComponentModel.INotifyPropertyChanged
    {
        #region Constructors
        /// <summary>
        /// Group starts from the schedule's GroupDep, so a group applied earlier is shown again.
        /// The dictionary starts empty and the group controls start disabled until a group
        /// selection is run.
        /// </summary>
        public ScheduleSelection(OFCSchedule _oSchedule, BRAVAFENScheduleSelectionType eSelectionType)
        {
            this._oSchedule = _oSchedule;
            this._eSelectionType = eSelectionType;
            this._dicGroups = new Dictionary<string, List<IntPtr>>();
            this._bEnableGroup = false;
            this._sGroup = _oSchedule.GroupDep;
        }

        #endregion

        #region Public Properties

        public string Name
        {
            get
            {
                return this.getName(this._eSelectionType);
            }
        }

        public string Description
        {
            get
            {
                return this.getDescription(this._eSelectionType);
            }
        }             

        public OFCSchedule Schedule
        {
            get
            {
                return this._oSchedule;
            }
            set
            {
                this._oSchedule = value;
            }
        }

        /// <summary>
        /// The setter raises no PropertyChanged, so bindings to Name, Description and IsChecked
        /// keep their old values after a change.
        /// </summary>
        public BRAVAFENScheduleSelectionType SelectionType
        {
            get
            {
                return this._eSelectionType;
            }
            set
            {
                if(this._eSelectionType == value)
                    return;

                this._eSelectionType = value;
            }
        }

        public Boolean IsChecked
        {
            get
            {
                // The option counts as checked only when all of its bits are set in the schedule's
                // value. For example, for an option worth 4, a schedule value of 5 reads as
                // checked and a value of 1 does not.
                return (this._oSchedule.SelectionType & this._eSelectionType) == _eSelectionType;
            }
            set
            {
                if (value)
                {
                    // For a single-bit option, the guard makes sure the bit is clear, so the
                    // addition behaves like setting the bit: for example, 1 + 4 = 5. The
                    // subtraction below relies on the same check to clear the bit: 5 - 4 = 1.
                    if ((this._oSchedule.SelectionType & this._eSelectionType) != _eSelectionType)
                        this._oSchedule.SelectionType = (BRAVAFENScheduleSelectionType)((int)this._oSchedule.SelectionType + (int)this._eSelectionType);
                }
                else
                {
                    if ((this._oSchedule.SelectionType & this._eSelectionType) == _eSelectionType)
                        this._oSchedule.SelectionType = (BRAVAFENScheduleSelectionType)((int)this._oSchedule.SelectionType - (int)this._eSelectionType);

                    // Unchecking always disables the group controls. Checking does not enable
                    // them; selectProducts does that for the group modes.
                    this.EnableGroup = false;
                }
            }
        }

        public Boolean EnableGroup
        {
            get
            {
                return this._bEnableGroup;
            }
            set
            {
                this._bEnableGroup = value;
                this.OnPropertyChanged("EnableGroup");
            }
        }        

        /// <summary>
        /// A new sorted copy is built on each read, so the UI learns of changes only through
        /// OnPropertyChanged("Groups"), and edits to the returned collection never reach the
        /// dictionary.
        /// </summary>
        public ObservableCollection<string> Groups
        { 
            get
            {
                List<string> lst = this._dicGroups.Keys.ToList();
                lst.Sort();
                return new ObservableCollection<string>(lst);
            }            
        }

        public String Group
        {
            get
            {
                return this._sGroup;
            }
            set
            {
                this._sGroup = value;
                this.OnPropertyChanged("Group");
            }
        }

        /// <summary>
        /// Replacing the dictionary here raises no notification for Groups.
        /// </summary>
        public Dictionary<string, List<IntPtr>> DicGroups
        {
            get
            {
                return this._dicGroups;
            }
            set
            {
                this._dicGroups = value;
            }
        }

      
        #endregion

        #region Private Methods

            /// <summary>
            /// Maps the selection type to localized display text. Types without a case, such as
            /// None, give an empty string; getDescription follows the same pattern with the
            /// description resources.
            /// </summary>
            private string getName(BRAVAFENScheduleSelectionType eSelType)
            {
                string _sName = string.Empty;

                switch (eSelType)
                {
                    case BRAVAFENScheduleSelectionType.All:
                        _sName = Properties.Resources.dlgBomAllItems;
                        break;
                    case BRAVAFENScheduleSelectionType.Selected:
                        _sName = Properties.Resources.dlgBomSelectedItems;
                        break;
                    case BRAVAFENScheduleSelectionType.Crossing:
                        _sName = Properties.Resources.dlgBomCrossingSelection;
                        break;
                    case BRAVAFENScheduleSelectionType.Window:
                        _sName = Properties.Resources.dlgBomWindowsSelection;
                        break;
                    case BRAVAFENScheduleSelectionType.IsInGroup:
                        _sName = Properties.Resources.dlgBomInGroup;
                        break;
                    case BRAVAFENScheduleSelectionType.IsNotInGroup:
                        _sName = Properties.Resources.dlgBomNotInGroup;
                        break;
                }

                return _sName;
            }

            private string getDescription(BRAVAFENScheduleSelectionType eSelType)
            {
                string _sName = string.Empty;

                switch (eSelType)
                {
                    case BRAVAFENScheduleSelectionType.All:
                        _sName = Properties.Resources.dlgBomAllItemsDesc;
                        break;
                    case BRAVAFENScheduleSelectionType.Selected:
                        _sName = Properties.Resources.dlgBomSelectedItemsDesc;
                        break;
                    case BRAVAFENScheduleSelectionType.Crossing:
                        _sName = Properties.Resources.dlgBomCrossingSelectionDesc;
                        break;
                    case BRAVAFENScheduleSelectionType.Window:
                        _sName = Properties.Resources.dlgBomWindowsSelectionDesc;
                        break;
                    case BRAVAFENScheduleSelectionType.IsInGroup:
                        _sName = Properties.Resources.dlgBomInGroupDesc;
                        break;
                    case BRAVAFENScheduleSelectionType.IsNotInGroup:
                        _sName = Properties.Resources.dlgBomNotInGroupDesc;
                        break;
                }

                return _sName;
            }
        #endregion

        #region Public Methods

            /// <summary>
            /// The dictionary field is passed by ref, so the service may fill it or replace it with
            /// a new instance. Groups is raised afterwards so the group list is rebuilt from the
            /// result.
            /// </summary>
            public void selectAllProducts()
            {
                BRAVAFENScheduleCADServices.SelectAllEntities(this.Schedule, ref this._dicGroups);
                this.OnPropertyChanged("Groups");
            }
        #endregion

        #region Commands
            #region SelectProducts Command
        /// <summary>
        /// Both commands are created lazily in their getters and cached, so bindings always get the
        /// same instance.
        /// </summary>
        private RelayCommand _cmdSelectProducts;
        private RelayCommand _cmdFilterProducts;
        public System.Windows.Input.ICommand SelectProducts
        {
            get
            {
                if (this._cmdSelectProducts == null)
                    this._cmdSelectProducts = new RelayCommand(selectProducts, canSelectProducts);

                    return this._cmdSelectProducts;
            }
        }

        /// <summary>
        /// Dispatches on this option's own type, not on the schedule's combined SelectionType,
        /// which filterProducts uses instead.
        /// </summary>
        private void selectProducts()
        {
            if (this.canSelectProducts())
            {
                switch (this._eSelectionType)
	            {
                    case BRAVAFENScheduleSelectionType.None:
                        this.Schedule.Entities = null;
                        break;
                    case BRAVAFENScheduleSelectionType.All:
                                this.Schedule.Entities = BRAVAFENScheduleCADServices.SelectAllEntities(this.Schedule);
                        break;
                    case BRAVAFENScheduleSelectionType.Selected:
                                this.Schedule.Entities = BRAVAFENScheduleCADServices.SelectScheduleEntities(this.Schedule);
                        break;
                    case BRAVAFENScheduleSelectionType.Crossing:
                                // The schedule field is passed by ref, so the service can replace
                                // the object that Schedule returns. The boolean tells a crossing
                                // selection (true) from a window selection (false).
                                this.Schedule.Entities = BRAVAFENScheduleCADServices.SelectScheduleEntities(ref this._oSchedule, true);
                        break;
                    case BRAVAFENScheduleSelectionType.Window:
                                this.Schedule.Entities = BRAVAFENScheduleCADServices.SelectScheduleEntities(ref this._oSchedule, false);
                        break;
                    case BRAVAFENScheduleSelectionType.IsInGroup:
                        // The group modes leave Entities untouched and only collect groups. The
                        // default Group is the dictionary's first key in enumeration order, which
                        // need not be the first name in the sorted Groups list. With no groups,
                        // Group becomes empty. Either way, this replaces the group that the
                        // constructor restored from GroupDep.
                        BRAVAFENScheduleCADServices.SelectAllEntities(this.Schedule, ref this._dicGroups);
                        this.Group = this.DicGroups.Count > 0 ? this.DicGroups.Keys.ElementAt(0) : string.Empty;
                        this.EnableGroup = true;
                        this.OnPropertyChanged("Groups");
                        break;
                    case BRAVAFENScheduleSelectionType.IsNotInGroup:
                        BRAVAFENScheduleCADServices.SelectAllEntities(this.Schedule, ref this._dicGroups);
                        this.Group = this.DicGroups.Count > 0 ? this.DicGroups.Keys.ElementAt(0) : string.Empty;
                        this.EnableGroup = true;
                        this.OnPropertyChanged("Groups");
                        break;
                }
            }
        }

        /// <summary>
        /// Always true, so the guard in selectProducts never skips the work.
        /// </summary>
        private Boolean canSelectProducts()
        {
            return true;
        }
        #endregion
            #region FilterProducts Command

        public System.Windows.Input.ICommand FilterProducts
        {
            get
            {
                if (this._cmdFilterProducts == null)
                    this._cmdFilterProducts = new RelayCommand(filterProducts, canFilterProducts);

                return this._cmdFilterProducts;
            }
        }

        private void filterProducts()
        {
            if (this.canFilterProducts())
            {
                // The switch uses the schedule's combined value. A value with several flags set
                // matches no case, and nothing changes.
                switch (this.Schedule.SelectionType)
                {
                    case BRAVAFENScheduleSelectionType.IsInGroup:
                        // An unknown or empty Group, for example when no groups were found, leaves
                        // both the entities and GroupDep unchanged.
                        if (this._dicGroups.ContainsKey(this.Group))
                        {
                            BRAVAFENScheduleCADServices.SetEntitiesByOldIds(this.Schedule, this._dicGroups[this.Group]);
                            this.Schedule.GroupDep = this.Group;
                            this.OnPropertyChanged("Groups");
                        }
                        break;
                    case BRAVAFENScheduleSelectionType.IsNotInGroup:
                        // Collects the ids of every group other than the chosen one. For example,
                        // with A{1,2}, B{3}, C{4} and Group B, the ids are 1, 2 and 4. If Group is
                        // not a key, the ids of all groups are used.
                        List<IntPtr> lstIds = new List<IntPtr>();

                        foreach (var _g in this._dicGroups.Keys)
                        {
                            if (!_g.Equals(this.Group))
                                lstIds.AddRange(this._dicGroups[_g]);
                        }
                        BRAVAFENScheduleCADServices.SetEntitiesByOldIds(this.Schedule, lstIds); 
                        this.Schedule.GroupDep = this.Group;
                        this.OnPropertyChanged("Groups");
                        break;
                    case BRAVAFENScheduleSelectionType.None:
                    case BRAVAFENScheduleSelectionType.All:
                    case BRAVAFENScheduleSelectionType.Selected:
                    case BRAVAFENScheduleSelectionType.Crossing:
                    case BRAVAFENScheduleSelectionType.Window:
                        // Clearing GroupDep means a later ScheduleSelection built on this schedule
                        // does not restore a group that no longer applies.
                        this.Schedule.GroupDep = string.Empty;
                        break;
                }
            }
        }

        private bool canFilterProducts()
        {
            return true;
        }
                #endregion
        #endregion

        #region Properties
        private OFCSchedule _oSchedule;        
        private BRAVAFENScheduleSelectionType _eSelectionType;
        /// <summary>
        /// Maps each group name to the entity ids in it; it is filled through the CAD services and
        /// read by filterProducts.
        /// </summary>
        private Dictionary<string, List<IntPtr>> _dicGroups;
        private Boolean _bEnableGroup;
        private string _sGroup;
        #endregion

        #region INotifyPropertyChanged Members
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot cause a null reference.
            System.ComponentModel.PropertyChangedEventHandler vPropertyChanged = this.PropertyChanged;
            if (vPropertyChanged != null)
                vPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
