using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Autodesk.AutoCAD.DatabaseServices;
using PELRIMEX.Common.Interface;
using ZenleRix.Interface.General.DragDrop;
using ZenleRix.Interface.General.DragDrop.Utilities;
using ZenleRix.Interface.MEP.Electrical.Circuit.ViewModel;
using ZenleRix.MEP.Electrical.Model;

namespace ZenleRix.Interface.MEP.Electrical.Circuit
{
    /// <summary>
    /// Interaction logic for ElectricalPanelManager.xaml: the panels and their circuits, edited
    /// through ElectricalPanelManagerVM. A circuit is moved to another panel by dragging its row
    /// header onto the panel. After ShowDialog the caller reads HighlightEntities, which the
    /// Highlight command fills before it closes the dialog.
    /// </summary>
    public partial class ElectricalPanelManager : Window
    {
        #region Fields

        private readonly ElectricalPanelManagerVM _objPanelManagerViewModel;
        private ObjectIdCollection _colHighlightEntities;
        private Point _ptDragStart;
        private bool _bDragFromRowHeader;
        private bool _bClosedByViewModel;

        #endregion

        #region Constructors

        /// <summary>
        /// lstPanels must hold at least one panel. "0" in sHideCircuitColumns hides the circuit
        /// commands; "0" in sHideSizingColumns hides the sizing commands and columns.
        /// </summary>
        public ElectricalPanelManager(IList<OFCElectricalPanel> lstPanels, string sHideCircuitColumns, string sHideSizingColumns)
        {
            _colHighlightEntities = new ObjectIdCollection();

            _objPanelManagerViewModel = new ElectricalPanelManagerVM(lstPanels, sHideCircuitColumns, sHideSizingColumns, this);
            _objPanelManagerViewModel.RequestClose += OnViewModelRequestClose;
            this.DataContext = _objPanelManagerViewModel;

            this.Language = System.Windows.Markup.XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag);
            DialogAutoPositioner.AttachPositionerToWindow(this);

            this.InitializeComponent();

            // Grid columns are not in the visual tree, so the view model's sizing settings are
            // applied to them here.
            colInstallationMethod.Width = _objPanelManagerViewModel.InstallationMethodWidth;
            colWireSection.Visibility = _objPanelManagerViewModel.SizingCommandVisibility;
            colMainCurrentProtection.Visibility = _objPanelManagerViewModel.SizingCommandVisibility;
            colSecondaryCurrentProtection.Visibility = _objPanelManagerViewModel.SizingCommandVisibility;
            colIc.Visibility = _objPanelManagerViewModel.SizingCommandVisibility;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The panel and the circuit items to highlight in the drawing once the dialog is closed.
        /// </summary>
        public ObjectIdCollection HighlightEntities
        {
            get { return _colHighlightEntities; }
            set { _colHighlightEntities = value; }
        }

        #endregion

        #region Event Handlers

        private void OnViewModelRequestClose(object sender, EventArgs e)
        {
            _bClosedByViewModel = true;
            this.Close();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        /// <summary>
        /// However the dialog closes, the view model lets go of the panels and circuits as its
        /// Close command does.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            _objPanelManagerViewModel.RequestClose -= OnViewModelRequestClose;
            if (!_bClosedByViewModel)
            {
                _objPanelManagerViewModel.CloseCommand.Execute(null);
            }
        }

        private void dgCircuits_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var objSource = e.OriginalSource as DependencyObject;
            _bDragFromRowHeader = objSource is DataGridRowHeader || (objSource != null && objSource.GetVisualAncestor<DataGridRowHeader>() != null);
            _ptDragStart = e.GetPosition(null);
        }

        /// <summary>
        /// Dragging a row header starts the drag of the selected circuit, its panel's circuits
        /// being the source collection.
        /// </summary>
        private void dgCircuits_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (!_bDragFromRowHeader || e.LeftButton != MouseButtonState.Pressed || _objPanelManagerViewModel.SelectedPanelCircuit == null)
                return;

            Vector vDistance = e.GetPosition(null) - _ptDragStart;
            if (Math.Abs(vDistance.X) < SystemParameters.MinimumHorizontalDragDistance &&
                Math.Abs(vDistance.Y) < SystemParameters.MinimumVerticalDragDistance)
                return;

            _bDragFromRowHeader = false;
            var objDragInfo = new DragInfo(new object[] { _objPanelManagerViewModel.SelectedPanelCircuit }, _objPanelManagerViewModel.SelectedPanel.Circuits);
            new DefaultDragHandler().StartDrag(objDragInfo);
            System.Windows.DragDrop.DoDragDrop(dgCircuits, objDragInfo, objDragInfo.Effects);
        }

        private void lstPanels_DragOver(object sender, DragEventArgs e)
        {
            DropInfo objDropInfo = GetDropInfo(e);
            e.Effects = DragDropEffects.None;
            if (objDropInfo != null)
            {
                ((IDropTarget)_objPanelManagerViewModel).DragOver(objDropInfo);
                e.Effects = objDropInfo.Effects;
            }
            e.Handled = true;
        }

        private void lstPanels_Drop(object sender, DragEventArgs e)
        {
            DropInfo objDropInfo = GetDropInfo(e);
            if (objDropInfo != null)
            {
                ((IDropTarget)_objPanelManagerViewModel).DragOver(objDropInfo);
                if (objDropInfo.Effects != DragDropEffects.None)
                    ((IDropTarget)_objPanelManagerViewModel).Drop(objDropInfo);
            }
            e.Handled = true;
        }

        /// <summary>
        /// The dragged data over the panel under the pointer; null for anything else.
        /// </summary>
        private static DropInfo GetDropInfo(DragEventArgs e)
        {
            var objDragInfo = e.Data.GetData(typeof(DragInfo)) as DragInfo;
            var objTarget = e.OriginalSource as FrameworkElement;
            if (objDragInfo == null || objTarget == null || !(objTarget.DataContext is OFCElectricalPanel))
                return null;

            return new DropInfo(objDragInfo.Data, objTarget.DataContext, objDragInfo);
        }

        #endregion
    }
}
