/*
 * Backs the general page of the schedule wizard and exposes the schedule's category, table style,
 * auto-update flag, product-filter checkboxes and product selection. It listens to
 * ScheduleWizardService.CategoriesChanged to pull a newly chosen category into the schedule, and
 * Dispose removes that handler. CheckMessage uses a message box to report whether a category and a
 * non-empty filter are set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using PELRIMEX.Common.Interface.General.Command;
using ZenleRix.Interface.General.FriendlyEnumValues;
using ZenleRix.Interface.ScheduleBOM.Service;
using ZenleRix.Properties;
using ZenleRix.ScheduleBOM;
using ZenleRix.ScheduleBOM.Model;

namespace ZenleRix.Interface.ScheduleBOM.ViewModel
{
    public class ScheduleGeneralPageViewModel : ScheduleWizardPageViewModelBase
    {
        private RelayCommand _cmdSelectProducts;

        private List<string> _lstStyles;
        private ReadOnlyCollection<ScheduleFilterCheck> _lstStateFilter;

        public ScheduleGeneralPageViewModel(OFCSchedule objSchedule, ScheduleWizardRunMode eMode)
            : base(objSchedule, eMode)
        {
            // The handler is attached to a static event, so this page stays reachable from the
            // service until Dispose detaches it.
            ScheduleWizardService.CategoriesChanged += new EventHandler(setScheduleCategories);
            // One checkbox item is built for each enum value, and all of them share objSchedule,
            // so toggling any of them edits the same ScheduleProductFilter.
            BRAVAFENScheduleProductFilterView[] viewarr = (BRAVAFENScheduleProductFilterView[])Enum.GetValues(typeof(BRAVAFENScheduleProductFilterView));
            List<ScheduleFilterCheck> lst = new List<ScheduleFilterCheck>();
            foreach (BRAVAFENScheduleProductFilterView vi in viewarr)
            {
                lst.Add(new ScheduleFilterCheck(objSchedule, vi));
            }
            this._lstStateFilter = new ReadOnlyCollection<ScheduleFilterCheck>(lst);
        }

        public ReadOnlyCollection<ScheduleFilterCheck> ScheduleFilters
        {
            get
            {
                return this._lstStateFilter;
            }
        }

        public override string DisplayName
        {
            get
            {
                return Properties.Resources.dlgBomGeneralSettings;
            }
        }

        public string CurrentCategory
        {
            get
            {
                return this.Schedule.Category.Name;
            }
        }

        public ReadOnlyCollection<string> TableStyleEntries
        {
            get
            {
                // The styles are loaded once and cached; each get wraps the same list in a fresh
                // read-only view.
                if (_lstStyles == null)
                {
                    _lstStyles = BRAVAFENScheduleCADServices.LoadAllTableStyles();
                }
                return new ReadOnlyCollection<string>(_lstStyles);
            }
        }

        public string TableStyle
        {
            get
            {
                // When no style is stored, the getter picks a default and writes it into the
                // schedule: the MEP electrical style when the service reports electrical,
                // otherwise Standard.
                if (string.IsNullOrEmpty(this.Schedule.TableStyleKey))
                {
                    //default setting
                    int idx = -1;
                    if (ScheduleWizardService.IsMEPElectrical)
                    {
                        idx = TableStyleEntries.IndexOf("BRAVAFEN_MEP_ELEC_BOM");
                    }
                    else
                    {
                        idx = TableStyleEntries.IndexOf("Standard");
                    }

                    // If the default name is not in the loaded list, IndexOf returns -1 and the
                    // key stays empty.
                    if (idx >= 0 && idx < this.TableStyleEntries.Count)
                    {
                        this.Schedule.TableStyleKey = this.TableStyleEntries[idx];
                    }
                }
                return this.Schedule.TableStyleKey;
            }
            set
            {
                // A null value is ignored so the stored style is not wiped.
                if(value != null)
                    this.Schedule.TableStyleKey = value;
            }
        }

        public string ScheduleProductsMsg
        {
            get
            {
                string sMsg = string.Empty;
                try
                {
                    // A null Entities list means nothing was picked explicitly and is shown as
                    // "All". For example, 12 picked items in category X reads "12 available items
                    // for X category".
                    string nums = "All";
                    string name = this.Schedule.Category.Name;
                    if (Schedule.Entities != null)
                    {
                        nums = Schedule.Entities.Count.ToString();
                    }
                    sMsg = nums + " available items for " + name + " category";
                }
                catch (Exception)
                {
                    // Any exception, such as a missing category, yields an empty message.
                    sMsg = string.Empty;
                }
                return sMsg;
            }
        }

        public bool AutoUpdate
        {
            get
            {
                return this.Schedule.AutoUpdate;
            }
            set
            {
                this.Schedule.AutoUpdate = value;
            }
        }

        public ICommand SelectProducts
        {
            get
            {
                if (_cmdSelectProducts == null)
                {
                    // The command is created on the first get and reused after that.
                    _cmdSelectProducts = new RelayCommand(selectProducts, canSelectProducts);
                }
                return _cmdSelectProducts;
            }
        }

        private void selectProducts()
        {
            if (canSelectProducts())
            {
                // Replaces the picked entities with the selection returned by
                // BRAVAFENScheduleCADServices for this schedule.
                this.Schedule.Entities = BRAVAFENScheduleCADServices.SelectScheduleEntities(this.Schedule);
            }
        }

        private bool canSelectProducts()
        {
            return true;
        }

        /// <summary>
        /// used to setup current schedule category
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void setScheduleCategories(object sender, EventArgs e)
        {
            // The category is replaced only when it is missing, or its name differs or is empty. The
            // picked items belong to the old category, so they are discarded and the message refreshed.
            if (this.Schedule.Category == null || !ScheduleWizardService.Category.Name.Equals(this.Schedule.Category.Name) || string.IsNullOrEmpty(Schedule.Category.Name))
            {
                this.Schedule.Category = ScheduleWizardService.Category;
                OnPropertyChanged("CurrentCategory");
                // Clearing Entities makes ScheduleProductsMsg show "All" again.
                this.Schedule.Entities = null;
                OnPropertyChanged("ScheduleProductsMsg");
            }
        }

        internal override bool CheckMessage()
        {
            // The checks run in order and stop at the first failure, so at most one message box
            // appears.
            if (this.Schedule.Category == null)
            {
                MessageBox.Show("Please select one category", "Invalid Category", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return false;
            }
            if (this.Schedule.ScheduleProductFilter == BRAVAFENScheduleProductFilterView.Empty)
            {
                MessageBox.Show("Please select one state filter", "Invalid State Filter", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return false;
            }
            return true;
        }

        /// <summary>
        /// used to remove event deligator
        /// </summary>
        public override void Dispose()
        {
            // Removing a new delegate instance works because delegates with the same target and
            // method compare equal.
            ScheduleWizardService.CategoriesChanged -= new EventHandler(setScheduleCategories);
        }
    }
}
