/*
 * Code-behind for a WPF dialog that shows the schedules held by a ScheduleMainViewModel and the
 * items of the selected schedule in a GridView whose columns are rebuilt each time the selection
 * changes. The window tracks one inline rename at a time through two fields: F2 starts an edit,
 * and Return or loss of focus commits it through a validation step. Escape restores the old name.
 * User column drags and header clicks are passed to the view model. On closing, the window cancels
 * pending work unless a result was already set, and stores the selected schedule's name so the
 * next parameterless open can select it again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Data;
using Autodesk.AutoCAD.DatabaseServices;

using ZenleRix.Interface.ScheduleBOM.ViewModel;
using ZenleRix.Interface.ScheduleBOM.Service;
using ZenleRix.ScheduleBOM.Model;

namespace ZenleRix.Interface.ScheduleBOM
{
    // ScheduleMainWindow.xaml 的交互逻辑
    public partial class ScheduleMainWindow : Window
    {
        /// <summary>
        /// Both constructors create this view model and set it as DataContext before
        /// InitializeComponent, so the XAML bindings find it when they are first evaluated.
        /// </summary>
        private readonly ScheduleMainViewModel _objScheduleMainWindowViewModel;
        #region Instance variables
        /// <summary>
        /// The schedule being renamed and its name at the moment the edit began. The old name is
        /// used to restore the name on Escape or failed validation, and as the lookup key passed to
        /// RenameSchedule.
        /// </summary>
        private OFCSchedule _objScheduleBeingEdited;
        private string _sOldScheduleName;
        #endregion

        #region Initialisation / Destruction
        public ScheduleMainWindow()
        {
            _objScheduleMainWindowViewModel = new ScheduleMainViewModel();
            _objScheduleMainWindowViewModel.RequestClose += new EventHandler(OnViewModelRequestClose);
            DataContext = _objScheduleMainWindowViewModel;
            PELRIMEX.Common.Interface.DialogAutoPositioner.AttachPositionerToWindow(this);

            InitializeComponent();

            //显示最近一次的schedule
            SetSelectedSchedule();
            // The GridView exists only after InitializeComponent, so the column-move subscription
            // has to come after it.
            if (lstCurrentScheduleView.View is GridView gridView)
            {
                gridView.Columns.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(gridView_CollectionChanged);
            }
        }

        /// <summary>
        /// Used when blocks were selected beforehand: the default schedule is selected and the
        /// given objects are added to it, instead of restoring the last used schedule.
        /// </summary>
        public ScheduleMainWindow(ObjectIdCollection lstSelectedObjectIds)
        {
            _objScheduleMainWindowViewModel = new ScheduleMainViewModel(lstSelectedObjectIds);
            _objScheduleMainWindowViewModel.RequestClose += new EventHandler(OnViewModelRequestClose);
            DataContext = _objScheduleMainWindowViewModel;
            PELRIMEX.Common.Interface.DialogAutoPositioner.AttachPositionerToWindow(this);

            InitializeComponent();

            //首次创建Schedule时选中默认Schedule并添加块
            _objScheduleMainWindowViewModel.SelectedSchedule = _objScheduleMainWindowViewModel.DefaultSchedule;
            _objScheduleMainWindowViewModel.UpdateItems(lstSelectedObjectIds);
            if (lstCurrentScheduleView.View is GridView gridView)
            {
                gridView.Columns.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(gridView_CollectionChanged);
            }
        }

        ~ScheduleMainWindow()
        {
        }
        #endregion

        #region Methods
        /// <summary>
        /// IsEditing is cleared before validation, so the edit ends whether or not the name is
        /// accepted. The comparison ignores case, so changing "Doors" to "DOORS" is neither renamed
        /// in the view model nor marked as user-defined.
        /// </summary>
        private void ApproveAndCommitChanges()
        {
            if (_objScheduleBeingEdited == null || !_objScheduleBeingEdited.IsEditing) return;

            // Commit the edit
            _objScheduleBeingEdited.IsEditing = false;

            if (!ConsistNameAndMessage())
            {
                _objScheduleBeingEdited.Name = _sOldScheduleName;
                return;
            }

            if (!_sOldScheduleName.Equals(_objScheduleBeingEdited.Name, StringComparison.InvariantCultureIgnoreCase))
            {
                _objScheduleMainWindowViewModel.RenameSchedule(_sOldScheduleName, _objScheduleBeingEdited.Name);
                _objScheduleBeingEdited.UserHasDefinedName = true;
            }
        }

        /// <summary>
        /// Returns false for a missing edit, an invalid name or a duplicate, and shows a message
        /// box for the last two.
        /// </summary>
        private bool ConsistNameAndMessage()
        {
            if (_objScheduleBeingEdited == null) return false;

            // Validate schedule name
            if (!OFCSchedule.IsValidName(_objScheduleBeingEdited.Name))
            {
                MessageBox.Show(string.Format(Properties.Resources.dlgBomNotValidScheduleName, _objScheduleBeingEdited.Name),
                    Properties.Resources.dlgBomNotValidScheduleNameCaption,
                    MessageBoxButton.OK, MessageBoxImage.Information);
                return false;
            }

            // The edited schedule already carries its new name inside Schedules, so it always
            // matches itself. A count above one means another schedule also uses the name,
            // ignoring case: renaming "A" to "b" while "B" exists gives two matches.
            var schedulesWithSameName =
                _objScheduleMainWindowViewModel.Schedules.Where(
                    objSchedule =>
                        objSchedule.Name.Equals(_objScheduleBeingEdited.Name, StringComparison.InvariantCultureIgnoreCase));

            if (schedulesWithSameName.Count() > 1)
            {
                MessageBox.Show(string.Format(Properties.Resources.dlgBomScheduleSameName, _objScheduleBeingEdited.Name),
                 Properties.Resources.dlgBomNotValidScheduleNameCaption,
                 MessageBoxButton.OK, MessageBoxImage.Information);
                return false;
            }
            return true;
        }

        private void StartNameEdit(OFCSchedule objScheduleBeingEdited)
        {
            _objScheduleBeingEdited = objScheduleBeingEdited;
            // The old name is captured before IsEditing is set, so a later restore brings back the
            // name as it was when F2 was pressed.
            _sOldScheduleName = string.Copy(objScheduleBeingEdited.Name);
            _objScheduleBeingEdited.IsEditing = true;
        }

        private void FormatColumns(OFCSchedule objSchedule)
        {
            // Calls made before the window is loaded do nothing; Window_Loaded builds the columns
            // once loading is complete.
            if (!IsLoaded) return;
            var g = (GridView)lstCurrentScheduleView.View;
            // Clearing raises a Reset change, not a Move, so gridView_CollectionChanged does not
            // report it as a reorder.
            g.Columns.Clear();
            OFCScheduleField.CreateBlockPreviewField();

            List<OFCScheduleField> l = objSchedule.NonHierarchicalGroupFields.FindAll(x => x.CanShow);

            foreach (OFCScheduleField item in l)
            {
                var col = new GridViewColumn
                {
                    Header = item.ShowName
                };
                // The "Qt.Factor" field binds to the row's QtFactorView property. Any other field
                // indexes FieldsAndValues by its name, so a field "Width" binds to
                // FieldsAndValues[Width]. Only fields with CanShow get a column.
                if (item.Name.CompareTo("Qt.Factor") == 0)
                {
                    col.DisplayMemberBinding = new Binding("QtFactorView");
                }
                else
                {
                    col.DisplayMemberBinding = new Binding("FieldsAndValues[" + item.Name + "]");
                }
                g.Columns.Add(col);
            }
        }

        private void SetSelectedSchedule()
        {
            //获取上次关闭dialog时选择的schedule
            var schName = string.Empty;
            ScheduleWizardService.getLastScheduleSelName(ref schName);
            // The match here is case-sensitive, unlike the rename checks. When no schedule has the
            // stored name, the default schedule is selected.
            var lastSelSchedules = _objScheduleMainWindowViewModel.Schedules.Where(x=>x.Name.Equals(schName));
            if(lastSelSchedules.Count() > 0)
            {
                _objScheduleMainWindowViewModel.SelectedSchedule = lastSelSchedules.First();
            }
            else
            {
                _objScheduleMainWindowViewModel.SelectedSchedule = _objScheduleMainWindowViewModel.DefaultSchedule;
            }
        }
        #endregion

        #region Event Handlers
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            var selectedSchedule = _objScheduleMainWindowViewModel.SelectedSchedule;
            if (selectedSchedule != null) FormatColumns(selectedSchedule);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Runs for every way of closing, including the title bar and Escape, so pending
            // changes are cancelled unless a dialog result was already set.
            if (_objScheduleMainWindowViewModel.CancelCommand.CanExecute(null))
            {
                if (!DialogResult.HasValue)  //避免点击OK按钮后还再执行Cancel操作
                {
                    _objScheduleMainWindowViewModel.CancelCommand.Execute(null);
                }
            }
            // Removing a new delegate works because delegates compare equal when they have the
            // same target and method.
            _objScheduleMainWindowViewModel.RequestClose -= new EventHandler(OnViewModelRequestClose);

            //保存关闭dialog前最后一次选择的schedule
            ScheduleWizardService.setLastScheduleSelName(_objScheduleMainWindowViewModel.SelectedSchedule.Name);

            try
            {
                if (lstCurrentScheduleView.View is GridView gridView)
                {
                    gridView.Columns.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(gridView_CollectionChanged);
                }
            }
            catch { }
        }

        /// <summary>
        /// PreviewKeyDown tunnels to the window before the focused control sees the key. Escape
        /// therefore closes the window, except in an editable txtScheduleName box, where
        /// txtScheduleName_KeyUp uses Escape to cancel the rename.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Escape) return;

            var currentTextbox = Keyboard.FocusedElement as TextBox;
            if (currentTextbox == null)
            {
                Close();
                return;
            }

            if (!currentTextbox.Name.Equals("txtScheduleName", StringComparison.InvariantCultureIgnoreCase) || currentTextbox.IsReadOnly)
                Close();
        }

        /// <summary>
        /// Switching schedules ends any edit by clearing its flag only. The name is neither
        /// validated nor restored, and the edited schedule stays referenced until the next
        /// StartNameEdit.
        /// </summary>
        private void OnScheduleSelectionChanged(Object sender, SelectionChangedEventArgs e)
        {
            // Refresh datagrid columns
            var selectedSchedule = _objScheduleMainWindowViewModel.SelectedSchedule;
            if (selectedSchedule != null)
            {
                FormatColumns(selectedSchedule);
            }

            // Terminate any existing edits
            if (_objScheduleBeingEdited != null) _objScheduleBeingEdited.IsEditing = false;
        }

        private void OnSelectedScheduleDoubleClick(Object sender, MouseButtonEventArgs e)
        {
            var sel = lstSchedules.SelectedItem as OFCSchedule;
            // The default schedule cannot be edited, so double-clicking it does nothing.
            if (sel == null || sel.IsDefault) return;

            _objScheduleMainWindowViewModel.editSchedule();
        }

        private void txtScheduleName_LostFocus(object sender, RoutedEventArgs e)
        {
            ApproveAndCommitChanges();
        }

        private void txtScheduleName_GotFocus(object sender, RoutedEventArgs e)
        {
            var txtblock = (TextBox)sender;
            var objectSchedule = txtblock.DataContext as OFCSchedule;
            // Focusing a name box makes its schedule the selected one, so the item grid follows
            // the row being renamed.
            _objScheduleMainWindowViewModel.SelectedSchedule = objectSchedule;
        }

        private void txtScheduleName_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return && e.Key != Key.Escape) return;
            if (_objScheduleBeingEdited == null || !_objScheduleBeingEdited.IsEditing) return;
            if (e.Key == Key.Return)
            {
                var currentTextbox = (TextBox)sender;
                // Return only copies the text into Name. Validation and renaming happen in
                // ApproveAndCommitChanges, which runs when the box loses focus or when the
                // schedule list handles Return.
                _objScheduleBeingEdited.Name = currentTextbox.Text;
            }
            else if (e.Key == Key.Escape)
            {
                // Terminate the edit
                _objScheduleBeingEdited.IsEditing = false;
                _objScheduleBeingEdited.Name = _sOldScheduleName;
                // Marking Escape handled keeps this key press from reaching later handlers of the
                // same routed event.
                e.Handled = true;
            }
        }

        private void OnSchedulesKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.F2 && e.Key != Key.Return && e.Key != Key.Escape) return;

            var sel = _objScheduleMainWindowViewModel.SelectedSchedule;
            // All three keys are ignored for the default schedule or when nothing is selected, so
            // neither can be renamed from the keyboard.
            if (sel == null || sel.IsDefault) return;

            switch (e.Key)
            {
                case Key.Return:
                    ApproveAndCommitChanges();
                    break;
                case Key.Escape:
                    if (_objScheduleBeingEdited != null)
                    {
                        _objScheduleBeingEdited.IsEditing = false;
                        _objScheduleBeingEdited.Name = _sOldScheduleName;
                    }
                    break;
                case Key.F2:
                    StartNameEdit(sel);
                    break;
            }
            // Each of F2, Return and Escape is marked handled once it reaches the switch, whether
            // or not an edit was in progress.
            e.Handled = true;
        }

        void OnViewModelRequestClose(object sender, EventArgs e)
        {
        }

        private void SortClick(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is GridViewColumnHeader column &&
                column.Column != null)
            {
                // The header text is the field's ShowName, so the view model receives the display
                // name, not the field name.
                _objScheduleMainWindowViewModel.SetCurrentScheduleNewSortField(column.Column.Header.ToString());
            }
        }

        private void gridView_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only Move actions are reported, which is what a user header drag produces. The
            // indices count only the shown columns: dragging the third column to the front reports
            // 2 and 0.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Move)
            {
                _objScheduleMainWindowViewModel.SetCurrentScheduleNewColumnsOrder(e.OldStartingIndex, e.NewStartingIndex);
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // The button runs Cancel without closing the window here, whereas btnCancel_Click also
            // calls Close.
            var scheduleMainViewModel = (ScheduleMainViewModel)DataContext;
            if (scheduleMainViewModel.CancelCommand.CanExecute(null))
                scheduleMainViewModel.CancelCommand.Execute(null);
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (_objScheduleMainWindowViewModel.CancelCommand.CanExecute(null))
            {
                _objScheduleMainWindowViewModel.CancelCommand.Execute(null);
                Close();
            }
        }
        #endregion
    }
}
