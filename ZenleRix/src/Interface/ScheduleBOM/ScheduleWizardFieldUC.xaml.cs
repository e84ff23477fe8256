/*
 * Hosts the field step of the schedule wizard as a WPF user control and registers it with the
 * drag-and-drop system as a drop target.
 */
#region Using Directives

using System.Windows;
using System.Windows.Controls;
using ZenleRix.Interface.General.DragDrop;
using ZenleRix.ScheduleBOM.Model;

#endregion

namespace ZenleRix.Interface.ScheduleBOM
{
    /// <summary>
    /// Interaction logic for ScheduleWizardFieldUC.xaml
    /// </summary>
    public partial class ScheduleWizardFieldUC : UserControl, IDropTarget
    {
        #region Constructor

        public ScheduleWizardFieldUC()
        {
            // Loads the XAML layout, which must happen before any named element is used.
            InitializeComponent();
        }

        #endregion

        #region Drag and Drop

        /// <summary>
        /// Handlers for IDropTarget take no action on the drop info.
        /// </summary>
        public void DragOver(DropInfo dropInfo)
        {
        }

        public void Drop(DropInfo dropInfo)
        {
        }

        #endregion
    }
}
