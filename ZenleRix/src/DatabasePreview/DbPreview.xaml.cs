/*
 * Hosts an AutoCAD database preview in a WPF user control by forwarding zoom, style and database
 * calls to a DbPreviewCtrl bound to _panelView. The control is created in the constructor but
 * attached only by InitDrawingControl or RestartPreview. Most operations end with refreshView so
 * the preview redraws.
 */
using System.Windows; 
using System.Windows.Controls; 
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
using DatabasePreview.PreviewControl;

namespace DatabasePreview 
{
    public partial class DbPreview : UserControl
    {
        #region Variables
        private DbPreviewCtrl _prevCtrl;
        #endregion

        #region Constructors
        public DbPreview()
        {
            InitializeComponent();

            _prevCtrl = new DbPreviewCtrl();
        }
        #endregion

        #region Methods
        public void InitDrawingControl()
        {
            _prevCtrl.Init(_panelView);
            ChangeViewStyleTo(VisualStyleType.Basic);
        }

        /**refreshView()
         * Allow external access to the refreshView() function in the class DbPreviewCtrl
         */
        public void refreshView()
        {
            _prevCtrl.refreshView();
        }

        /**ZoomExtents()
         * Zoom the preview view to the extents of the database
         */
        public void ZoomExtents()
        {
            if (_prevCtrl.pView != null)
            {
                // Extents are recomputed before they are read, so the zoom fits the current
                // geometry.
                _prevCtrl.pDB.UpdateExt(false);
                _prevCtrl.pView.ZoomExtents(_prevCtrl.pDB.Extmin, _prevCtrl.pDB.Extmax);
                refreshView();
            }
        }

        public void ZoomWindow()
        {
            // Only sets a flag on the control; no zoom happens here.
            _prevCtrl._bZooming = true;
        }

        public void ZoomFactor(double factor)
        {
            if (_prevCtrl.pView != null)
            {
                _prevCtrl.pView.Zoom(factor);
                refreshView();
            }
        }

        public void SetDB(Database db)
        {
            // Setting the database redraws at once without zooming; ZoomExtents fits the view to
            // it.
            _prevCtrl.pDB = db;
            refreshView();
        }

        public Database GetDB()
        {
            return _prevCtrl.pDB;
        }

        public void ChangeViewStyleTo(VisualStyleType vs)
        {
            _prevCtrl.pView.VisualStyle = new VisualStyle(vs);
            refreshView();
        }
        #endregion

        #region events
        private void DbPreview_Unloaded(object sender, RoutedEventArgs e)
        {
            _prevCtrl.Dispose();
        }

        internal void RestartPreview()
        {
            // The old control is disposed before a new one is bound to the same panel and reset to
            // the Basic style.
            _prevCtrl.Dispose();
            _prevCtrl = new DbPreviewCtrl();
            _prevCtrl.Init(_panelView);
            ChangeViewStyleTo(VisualStyleType.Basic);
        }
        #endregion
    }
}
