/*
 * Hosts the group step of the schedule wizard as a WPF user control defined by its XAML.
 */
#region Using Directives

using System.Windows;
using System.Windows.Controls;
using ZenleRix.ScheduleBOM.Model;

#endregion

namespace ZenleRix.Interface.ScheduleBOM
{
    /// <summary>
    /// Interaction logic for ScheduleWizardGroupUC.xaml
    /// </summary>
    public partial class ScheduleWizardGroupUC : UserControl
    {
        #region Constructor

        public ScheduleWizardGroupUC()
        {
            // Builds the XAML-defined content; no other setup follows.
            InitializeComponent();
        }

        #endregion
    }
}
