/*
 * Hosts the schedule wizard as a dialog. Each constructor clears the shared ScheduleWizardService
 * state, builds a view model in add or edit mode and binds it as DataContext. The view model's
 * close request becomes the DialogResult, and Result hands back the schedule it produced.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using ZenleRix.Interface.ScheduleBOM.Service;
using ZenleRix.Interface.ScheduleBOM.ViewModel;
using ZenleRix.ScheduleBOM.Model;

namespace ZenleRix.Interface.ScheduleBOM
{
    /// <summary>
    /// Interaction logic for ScheduleWizarMainWindow.xaml
    /// </summary>
    public partial class ScheduleWizarMainWindow : Window
    {
        private readonly ScheduleWizardViewModel _objxScheduleWizardViewModel;
        public ScheduleWizarMainWindow(List<string> lstScheduleName)
        {
            // The service is static and shared, so it is reset first to keep state from an earlier
            // wizard run out of this one.
            ScheduleWizardService.reset();
            InitializeComponent();
            _objxScheduleWizardViewModel = new ScheduleWizardViewModel(lstScheduleName, ScheduleWizardRunMode.ADD);
            _objxScheduleWizardViewModel.RequestClose += OnViewModelRequestClose;
            this.DataContext = _objxScheduleWizardViewModel;
        }

        public ScheduleWizarMainWindow(OFCSchedule oSchedule, List<string> lstScheduleName)
        {
            ScheduleWizardService.reset();
            // In edit mode the service category is seeded from the schedule being edited, after
            // the reset has cleared it.
            ScheduleWizardService.Category = oSchedule.Category;
            InitializeComponent();
            _objxScheduleWizardViewModel = new ScheduleWizardViewModel(oSchedule, lstScheduleName, ScheduleWizardRunMode.EDIT);
            _objxScheduleWizardViewModel.RequestClose += OnViewModelRequestClose;
            this.DataContext = _objxScheduleWizardViewModel;
        }

        public OFCSchedule Result
        {
            get
            {
                return _objxScheduleWizardViewModel.Schedule;
            }
        }

        private void OnViewModelRequestClose(object sender, System.EventArgs e)
        {
            // Setting DialogResult closes the dialog; it is true only when the view model produced
            // a schedule, false otherwise.
            this.DialogResult = Result != null;
        }


        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // A close that did not come through RequestClose leaves DialogResult unset, so the
            // view model's cancel logic runs here when it is allowed.
            if (_objxScheduleWizardViewModel.CancelCommand.CanExecute(null))
            {
                if (!this.DialogResult.HasValue)
                {
                    _objxScheduleWizardViewModel.CancelCommand.Execute(null);
                }
            }

            // Detaches the handler so the view model no longer refers back to this window.
            _objxScheduleWizardViewModel.RequestClose -= OnViewModelRequestClose;
        }
    }
}
