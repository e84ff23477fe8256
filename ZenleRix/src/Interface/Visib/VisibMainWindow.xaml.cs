/*
 * Lets the user manage visibility settings ("visibs") in a WPF window: rename them, pick the
 * current one, edit their per-item layer and text style, and save the changes to the drawing when
 * the window closes. At construction, the visib whose id is stored on the current viewport becomes
 * both selected and current. Renaming goes through three steps that share the edited visib and its
 * old name: StartNameEdit, then the key and focus handlers, then ApproveAndCommitChanges. Per-item
 * changes reach other selected items through the static OnVisibItemModified event. When the view
 * model asks to close, every modified visib is saved and modified items of the current visib push
 * their layer to entity classes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Autodesk.AutoCAD.DatabaseServices;
using ZenleRix.Dictionary;
using ZenleRix.Interface.AutoCAD;
using ZenleRix.Interface.Visib.ViewModel;
using ZenleRix.Visib.Model;
using MessageBox = System.Windows.MessageBox;
using System.Collections.Specialized;


namespace ZenleRix.Interface.Visib
{
    /// <summary>
    /// Interaction logic for VisibMainWindow.xaml
    /// </summary>
    public partial class VisibMainWindow
    {
        #region Delegates
        /// <summary>
        /// Static, so a subscriber receives clicks from every open VisibMainWindow; the window
        /// passes itself so the handler can tell which one raised it.
        /// </summary>
        public delegate void SelectOverride(VisibMainWindow wd, ObjectId idCurrentVisib);
        public static event SelectOverride OnCurrentClicked;
        #endregion Delegates

        #region Members
        private readonly VisibMainViewModel _objVisibMainWindowViewModel;
        /// <summary>
        /// Visib whose name is being edited; it stays set after the edit ends, so handlers also
        /// check its IsEditing flag.
        /// </summary>
        private OFCVisib _objVisibBeingEdited;
        /// <summary>
        /// Name captured when the edit started; restored on Escape or when validation fails.
        /// </summary>
        private string _sOldVisibName;
        #endregion Members
        #region Properties
        public VisibMainViewModel VisibModel
        {
            get { return _objVisibMainWindowViewModel; }
        }
        #endregion Properties
        #region Constructors

        public VisibMainWindow()
        {
            _objVisibMainWindowViewModel = new VisibMainViewModel();
            InitializeAttributes();
        }


        public VisibMainWindow(bool bISBtnOverrideEnable)
        {
            _objVisibMainWindowViewModel = new VisibMainViewModel();
            InitializeAttributes();
            // Set after InitializeAttributes because btnSelect exists only once
            // InitializeComponent has run.
            btnSelect.IsEnabled = bISBtnOverrideEnable;
        }
        
        private void InitializeAttributes()
        {
            // Works on the view model only, so it can run before the XAML controls are created.
            SetSelectedVisib();
           
            _objVisibMainWindowViewModel.RequestClose += OnViewModelRequestClose;

            DataContext = _objVisibMainWindowViewModel;
            
            //DIALOG AUTO POSI ATTACH TO CURRENT APP PROCESSOR&INIT ATTR&COM
            PELRIMEX.Common.Interface.DialogAutoPositioner.AttachPositionerToWindow(this);
            InitializeComponent();


            // Named controls such as lstCurrentVisibView are available only after
            // InitializeComponent.
            var gridView = lstCurrentVisibView.View as GridView;
            if (gridView != null)
                gridView.Columns.CollectionChanged += gridView_CollectionChanged;

            // Static event, so the handler must be removed in Window_Closed or the window stays
            // referenced after it closes.
            OFCVisibItem.OnVisibItemModified += OnVisibItemModified;
        }
        #endregion Constructors
        #region Public Methods
        public void OnVisibItemModified(OFCVisibItem sender, string sPropName)
        {
            // Unhooked while changes are copied to other items, so that any event those setters
            // raise does not re-enter this method; it is re-hooked at the end.
            OFCVisibItem.OnVisibItemModified -= OnVisibItemModified;
            // A layer change on a special item spreads to every visib: each one looks up the layer
            // with the same LID in its own layer list and assigns it to its item with the same
            // VisibName. Visibs with no matching layer are skipped.
            if (sPropName == "oAcadLayer" && sender.IsEspecial)
            {
                foreach (OFCVisib visib in _objVisibMainWindowViewModel.Visibs)
                {
                    IEnumerable<AcadLayer>  lst = visib.ListAcadLayers.Where(l => l.LID == sender.oAcadLayer.LID);
                    if (lst == null || lst.Count() <= 0)
                        continue;

                    visib.Items[sender.VisibName].oAcadLayer = lst.First();
                }
            }
            // Copies the changed property to every other item selected in the grid, so editing one
            // row of a multi-selection edits all of them.
            foreach (OFCVisibItem visibItem in lstCurrentVisibView.SelectedItems)
            {
                if (visibItem == sender)
                    continue;

                if (sPropName == "IsVisbItemEnabled")
                    visibItem.SetIsVisbItemEnabled(sender.IsVisbItemEnabled);
                else if (sPropName == "oAcadLayer")
                    visibItem.SetoAcadLayer(sender.oAcadLayer);
                else if (sPropName == "oAcadTextStyle")
                    visibItem.SetoAcadTextStyle(sender.oAcadTextStyle);
            }
            OFCVisibItem.OnVisibItemModified += OnVisibItemModified;
        }
        #endregion Public Methods

        #region Private Voids
        /// <summary>
        /// Ends an edit. It leaves editing mode first, so a later LostFocus or Return does nothing.
        /// A name that fails validation is reverted. A name that differs only in case (e.g. "Plan"
        /// to "PLAN") skips RenameVisib but still marks the visib modified.
        /// </summary>
        private void ApproveAndCommitChanges()
        {
            if (_objVisibBeingEdited == null || !_objVisibBeingEdited.IsEditing)
                return;
            _objVisibBeingEdited.IsEditing = false;

            if (!ConsistNameAndMessage())
            {
                _objVisibBeingEdited.Name = _sOldVisibName;
                return;
            }
            if (!_sOldVisibName.Equals(_objVisibBeingEdited.Name, StringComparison.InvariantCultureIgnoreCase))
                _objVisibMainWindowViewModel.RenameVisib(_sOldVisibName, _objVisibBeingEdited.Name);
            _objVisibBeingEdited.IsModified = true;
        }

        private bool ConsistNameAndMessage()  // It verifies if the visib's name has valid characteres and checks out, if already exists a visib with the same name.
        {
            // if we have no visib being edited, return false
            if (_objVisibBeingEdited == null)
                return false;

            // valid name
            if (!OFCVisib.IsValidName(_objVisibBeingEdited.Name))
            {
                MessageBox.Show(string.Format("\"{0}\" is not a valid Visib name.\nPlease, choose another name.",
                            _objVisibBeingEdited.Name), "Invalid Name", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return false;
            }
            
            // checking for a visib with the same name
            IEnumerable<OFCVisib> lst = _objVisibMainWindowViewModel.Visibs.Where(objSchedule => objSchedule.Name.Equals(_objVisibBeingEdited.Name, StringComparison.InvariantCultureIgnoreCase));
            // The edited visib is itself in Visibs and matches its own name, so only a second
            // case-insensitive match means a duplicate.
            if (lst.Count() > 1)
            {
                MessageBox.Show(string.Format("There is another Visib with the name \"{0}\".\nPlease, choose another name.", _objVisibBeingEdited.Name),
                    "Invalid Name", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return false;
            }
            return true;
        }

        private void StartNameEdit(OFCVisib objVisibBeingEdited)
        {
            // "puting" data on the dialog
            this._objVisibBeingEdited = objVisibBeingEdited;
            // Kept so Escape or a failed validation can restore the name.
            this._sOldVisibName = string.Copy(objVisibBeingEdited.Name);
            this._objVisibBeingEdited.IsEditing = true;
        }

        private void SetSelectedVisib()
        {
            // If no visib matches the viewport's stored id, DefaultVisib is used, and its id is
            // then written back to the viewport.
            ObjectId idVisibCurrentVp = BRAVAFENDictionaryUtils.GetVisibIdFromCurrentViewport();
            
            IEnumerable<OFCVisib> visibs = _objVisibMainWindowViewModel.Visibs.Where(x => x.NODObjId == idVisibCurrentVp);

            _objVisibMainWindowViewModel.SelectedVisib = visibs.Count() > 0 ? visibs.First() : _objVisibMainWindowViewModel.DefaultVisib;
            _objVisibMainWindowViewModel.SelectedVisib.IsCurrent = true;
            _objVisibMainWindowViewModel.CurrentVisib = _objVisibMainWindowViewModel.SelectedVisib;
            BRAVAFENDictionaryUtils.SaveVisibIdToActiveViewport(_objVisibMainWindowViewModel.CurrentVisib);
        }
        #endregion Private Voids

        #region Event Handlers
        /// <summary>
        /// Escape closes the window unless focus is in an editable txtVisibName box. In that case
        /// the window stays open and the box's KeyUp handler cancels the edit instead. This handler
        /// is a Preview (tunnelling) event, so it runs before that KeyUp.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Escape)
                return;
            var txtBox = Keyboard.FocusedElement as TextBox;
            if (txtBox == null)
            {
                Close();
                return;
            }
            if (txtBox.Name.Equals("txtVisibName", StringComparison.InvariantCultureIgnoreCase) &&
                !txtBox.IsReadOnly)
                return;
            Close();
        }

        /// <summary>
        /// Ends editing without validation, rename or restoring the old name.
        /// </summary>
        private void OnVisibSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_objVisibBeingEdited != null)
            {
                _objVisibBeingEdited.IsEditing = false;
            }
        }

        private void OnSelectedVisibDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var objSelectedVisib = lstVisibs.SelectedItem as OFCVisib;
            if (objSelectedVisib == null || objSelectedVisib.IsDefault)
                return;  // the default visib can't be renamed
            StartNameEdit(objSelectedVisib);
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            var objSelectedVisib = lstVisibs.SelectedItem as OFCVisib;
            if (objSelectedVisib == null)
                return; // no visib is selected
            
          StartNameEdit(objSelectedVisib);
        }
        private void txtVisibName_LostFocus(object sender, RoutedEventArgs e)
        {
            ApproveAndCommitChanges();
        }
        /// <summary>
        /// Makes the row whose name box got focus the selected visib, so OnVisibsKeyUp acts on that
        /// same visib.
        /// </summary>
        private void txtVisibName_GotFocus(object sender, RoutedEventArgs e)
        {
            var txtBox = sender as TextBox;
            var objVisib = txtBox.DataContext as OFCVisib;
            _objVisibMainWindowViewModel.SelectedVisib = objVisib;
        }
        // This event handler is attached individualy to each textbox for visib's name
        private void txtVisibName_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return && e.Key != Key.Escape)
                return;
            if (_objVisibBeingEdited == null || !_objVisibBeingEdited.IsEditing)
                return;

            // Return copies the typed text into Name but leaves editing on and the event
            // unhandled, so a KeyUp handler further up the tree, such as OnVisibsKeyUp, still
            // receives it. Validation happens only in ApproveAndCommitChanges.
            if (e.Key == Key.Return)
            {
                var txtBox = sender as TextBox;
                _objVisibBeingEdited.Name = txtBox.Text;
                _objVisibBeingEdited.IsModified = true;
            }
            else if (e.Key == Key.Escape)
            {
                _objVisibBeingEdited.IsEditing = false;
                _objVisibBeingEdited.Name = _sOldVisibName;
                // Marking it handled stops the key from bubbling on, so the Escape branch in
                // OnVisibsKeyUp does not run a second time.
                e.Handled = true;  // no more processing
            }
        }
        // This event is attached to the whole list visib names, ie, every visib have it, but we just handle the selected one
        private void OnVisibsKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.F2 && e.Key != Key.Return && e.Key != Key.Escape)
                return;

            var objSelVisib = _objVisibMainWindowViewModel.SelectedVisib;
            if (objSelVisib == null || objSelVisib.IsDefault)
                return;  // no visib is selected or it's the default one.
            // F2 starts an edit, Escape restores the old name, and Return validates and commits.
            switch (e.Key)
            {
                case Key.F2:
                    StartNameEdit(objSelVisib);
                    break;
                case Key.Escape:
                    if (_objVisibBeingEdited != null)
                    {
                        _objVisibBeingEdited.IsEditing = false;
                        _objVisibBeingEdited.Name = _sOldVisibName;
                    }
                    break;
                case Key.Return:
                    ApproveAndCommitChanges();
                    break;
            }
            // Handled for all three keys even when no edit was in progress.
            e.Handled = true;
        }

        private void OnViewModelRequestClose(object sender, EventArgs e)
        {
            // Indexed loop because the ref argument needs a local variable, not a foreach
            // iteration variable.
            for (int i = 0; i < _objVisibMainWindowViewModel.Visibs.Count; i++)
            {
                var visib = _objVisibMainWindowViewModel.Visibs[i];
                if (visib.IsModified)
                    OFCVisibCADServices.SaveVisibDictionary(ref visib, true);
            }

            // Only the current visib's items are applied to the drawing. Each of the four item
            // names maps to one entity class, and only modified items push their layer to it.
            foreach (OFCVisibItem _objVisibiItem in _objVisibMainWindowViewModel.CurrentVisib.Items.Values )
            {
                if (_objVisibiItem.VisibName == "LIGHT_ENTITY" && _objVisibiItem.IsModified)
                    OFCVisibCADServices.SetLayerByClassName("GrSyMEPElecLight", _objVisibiItem.oAcadLayer.LID);

                else if (_objVisibiItem.VisibName == "SWITCH_ENTITY" && _objVisibiItem.IsModified)
                    OFCVisibCADServices.SetLayerByClassName("GrSyMEPElecSwitch", _objVisibiItem.oAcadLayer.LID);

                else if (_objVisibiItem.VisibName == "OUTLET_ENTITY" && _objVisibiItem.IsModified)
                    OFCVisibCADServices.SetLayerByClassName("GrSyMEPElecPowerOutlet", _objVisibiItem.oAcadLayer.LID);

                else if (_objVisibiItem.VisibName == "PANEL_ENTITY" && _objVisibiItem.IsModified)
                    OFCVisibCADServices.SetLayerByClassName("GrSyMEPElecPanel", _objVisibiItem.oAcadLayer.LID);
            }
            
            // Closes only after all saving is done; btnClose goes through CancelCommand instead of
            // calling Close itself.
            Close();
        }

        private void SortClick(object sender, RoutedEventArgs e)
        {
            //Retrieving Header that was clicked
            var header = e.OriginalSource as GridViewColumnHeader;
            if (header != null)
            {
                var column = header.Column;
            }
        }

        // Could not call this method by the event attachment method, so it's called by the constructor
        private void gridView_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }

        #endregion Event Handlers

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                _objVisibMainWindowViewModel.RequestClose -= OnViewModelRequestClose;
                OFCVisibItem.OnVisibItemModified -= OnVisibItemModified;

                GridView gridView = lstCurrentVisibView.View as GridView;
                if (gridView != null)
                    gridView.Columns.CollectionChanged -= gridView_CollectionChanged;
            }
            catch
            {
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            VisibMainViewModel _objModel = (VisibMainViewModel)DataContext;
            // Closing is left to the view model's command; this window closes only if that command
            // leads to RequestClose or an external Close.
            if (_objModel.CancelCommand.CanExecute(null))
                _objModel.CancelCommand.Execute(null);
        }

        private void btnCurrent_Click(object sender, RoutedEventArgs e)
        {
            OFCVisib objSelVisib = _objVisibMainWindowViewModel.SelectedVisib;
            if (objSelVisib == null)
                return;
            // Leaves exactly one visib flagged as current, or none if the selected one is not in
            // Visibs.
            foreach (OFCVisib vis in _objVisibMainWindowViewModel.Visibs)
                vis.IsCurrent = (vis == objSelVisib);
            BRAVAFENDictionaryUtils.SaveVisibIdToActiveViewport(objSelVisib);
            // CurrentVisib decides which items OnViewModelRequestClose pushes to the entity class
            // layers.
            _objVisibMainWindowViewModel.CurrentVisib = objSelVisib;
        }

        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            // No subscribers means the click does nothing.
            if (OnCurrentClicked == null)
                return;
            OnCurrentClicked(this, _objVisibMainWindowViewModel.SelectedVisib.NODObjId);
        }

        private void btnAll_Click(object sender, RoutedEventArgs e)
        {
            lstCurrentVisibView.SelectAll();
        }

        private void btnNone_Click(object sender, RoutedEventArgs e)
        {
            lstCurrentVisibView.UnselectAll();
        }

        /// <summary>
        /// Toggles each row, so selected rows become unselected and the rest become selected.
        /// </summary>
        private void btnInvert_Click(object sender, RoutedEventArgs e)
        {
            var lv = lstCurrentVisibView;
            foreach (var item in lstCurrentVisibView.Items)
            {
                if (lv.SelectedItems.Contains(item))
                    lv.SelectedItems.Remove(item);
                else
                    lv.SelectedItems.Add(item);
            }
        }

        /// <summary>
        /// Gives each selected item the drawing's current layer, looked up by ObjectId in the
        /// item's own layer list; items without a match are left unchanged.
        /// </summary>
        private void btnDefaultLayer_Click(object sender, RoutedEventArgs e)
        {
            ObjectId idCurrentLayer = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.Clayer;
            foreach (OFCVisibItem visItem in lstCurrentVisibView.SelectedItems)
            {
                AcadLayer oAcadLayer = visItem.ListAcadLayers.Where(l => l.LID == idCurrentLayer).FirstOrDefault();
                if (oAcadLayer != null)
                    visItem.oAcadLayer = visItem.ListAcadLayers.Where(l => l.LID == idCurrentLayer).First();
            }
        }

        /// <summary>
        /// Same as btnDefaultLayer_Click, but it uses the drawing's current text style, matched by
        /// TID.
        /// </summary>
        private void btnDefaultTextStyle_Click(object sender, RoutedEventArgs e)
        {
            ObjectId idCurrentTextStyle = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.Textstyle;
            foreach (OFCVisibItem visItem in lstCurrentVisibView.SelectedItems)
            {
                AcadTextStyle oAcadTextStyle = visItem.LstTextStyles.Where(t => t.TID == idCurrentTextStyle).FirstOrDefault();
                if (oAcadTextStyle != null)
                    visItem.oAcadTextStyle = visItem.LstTextStyles.Where(t => t.TID == idCurrentTextStyle).First();
            }
        }

        private void btnDuplicate_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
