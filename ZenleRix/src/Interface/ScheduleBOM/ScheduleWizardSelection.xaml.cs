/*
 * Shows a wizard page that holds one OFCSchedule and exposes it through Schedule. The
 * parameterless constructor creates a new schedule, while the other constructor keeps the one it
 * is given.
 */
using System.Windows;
using System.Windows.Controls;
using ZenleRix.ScheduleBOM.Model;

namespace ZenleRix.Interface.ScheduleBOM
{
    /// <summary>
    /// Interaction logic for ScheduleWizardSelection.xaml
    /// </summary>
    public partial class ScheduleWizardSelection : UserControl
    {
        private OFCSchedule _objSchedule = null;
        
        public ScheduleWizardSelection()
        {
            InitializeComponent();
            _objSchedule = new OFCSchedule();
        }
        /// <summary>
        /// The given schedule is stored as is, so Schedule returns that same instance, even if it
        /// is null.
        /// </summary>
        public ScheduleWizardSelection(OFCSchedule objSchedule)
        {
            InitializeComponent();
            _objSchedule = objSchedule;
        }

        /// <summary>
        /// The schedule this page works on.
        /// </summary>
        public OFCSchedule Schedule
        {
            get { return _objSchedule; }
        }

    }
}
