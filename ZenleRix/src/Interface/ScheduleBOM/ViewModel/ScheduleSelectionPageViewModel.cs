/*
 * Wizard page view model for choosing how a schedule selects its items. ScheduleSelectionTypes
 * builds a fresh, read-only set of ScheduleSelection options from the
 * BRAVAFENScheduleSelectionType values on every read, with the schedule's current type checked.
 * CheckMessage rejects the page while the schedule's type is None.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Model = ZenleRix.ScheduleBOM.Model;

namespace ZenleRix.Interface.ScheduleBOM.ViewModel
{
    public class ScheduleSelectionPageViewModel : ScheduleWizardPageViewModelBase
    {
        #region Fields
        /// <summary>
        /// Keyed by group name; Groups exposes a copy of the keys, and the constructor starts it
        /// empty.
        /// </summary>
        private Dictionary<string, List<IntPtr>> _dicGroups;

        #endregion

        #region Constructors
        public ScheduleSelectionPageViewModel(Model.OFCSchedule objSchedule, ScheduleWizardRunMode eMode)
            : base(objSchedule, eMode)
        {
            // Create dictionary of groups
            _dicGroups = new Dictionary<string, List<IntPtr>>();
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Every enum value except None gets one option. The schedule's current type is checked,
        /// and for IsInGroup or IsNotInGroup it also has its group list enabled with all products
        /// selected. In Create mode the All option is checked as well. Example: in Create mode with
        /// the type still None, only All comes back checked.
        /// </summary>
        public ReadOnlyCollection<ScheduleSelection> ScheduleSelectionTypes
        {
            get
            {
                List<ScheduleSelection> lstScheduleSelection = new List<ScheduleSelection>();
                Model.BRAVAFENScheduleSelectionType[] selTypes = (Model.BRAVAFENScheduleSelectionType[])System.Enum.GetValues(typeof(Model.BRAVAFENScheduleSelectionType));
                foreach (Model.BRAVAFENScheduleSelectionType selType in selTypes)
                {
                    if (selType != Model.BRAVAFENScheduleSelectionType.None)
                    {
                        // We set the schedule so there isn't a recursion issue
                        if (Schedule.SelectionType != selType)
                        {
                            ScheduleSelection objSelection = new ScheduleSelection(Schedule, selType);
                            if (_eMode == ScheduleWizardRunMode.Create && selType == Model.BRAVAFENScheduleSelectionType.All)
                                objSelection.IsChecked = true;
                            lstScheduleSelection.Add(objSelection);
                        }
                        else // Hit the recursion case
                        {
                            ScheduleSelection selection = new ScheduleSelection(Schedule, Schedule.SelectionType);
                            selection.IsChecked = true;
                            if (Schedule.SelectionType == Model.BRAVAFENScheduleSelectionType.IsInGroup || Schedule.SelectionType == Model.BRAVAFENScheduleSelectionType.IsNotInGroup)
                            {
                                selection.EnableGroup = true;
                                selection.selectAllProducts();
                            }
                            lstScheduleSelection.Add(selection);
                        }
                    }
                }
                return new ReadOnlyCollection<ScheduleSelection>(lstScheduleSelection);
            }
        }
        public ObservableCollection<string> Groups
        {
            get
            {
                // A new collection on each read, so edits made to it don't reach _dicGroups.
                return new ObservableCollection<string>(_dicGroups.Keys.ToList());
            }
        }
        #endregion

        #region ScheduleWizardPageViewModelBase Overrides

        /// <summary>
        /// Page title taken from the resource strings.
        /// </summary>
        public override string DisplayName
        {
            get { return Properties.Resources.dlgBomSelectionTitle; }
        }

        /// <summary>
        /// Shows a notice and returns false while the schedule's selection type is None; any other
        /// type returns true.
        /// </summary>
        internal override bool CheckMessage()
        {
            if (Schedule.SelectionType == Model.BRAVAFENScheduleSelectionType.None)
            {
                MessageBox.Show(Properties.Resources.dlgBomInvalidSelectionMessage,
                    Properties.Resources.dlgBomInvalidSelectionCaption,
                    MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return false;
            }

            return true;
        }

        public override void Dispose()
        {
        }
        #endregion
    }
}
