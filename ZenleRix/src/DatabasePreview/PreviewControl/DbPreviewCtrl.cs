using System;
using System.Drawing;
using System.Windows.Forms;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsSystem;

namespace DatabasePreview.PreviewControl
{
    /// <summary>
    /// The drawing preview that DbPreview hosts: a view of the model space of pDB on the CAD program's
    /// graphics system, rendered off screen and painted into the WinForms panel it was initialized with.
    /// </summary>
    public class DbPreviewCtrl : IDisposable
    {
        #region Variables
        public Database pDB;
        public Autodesk.AutoCAD.GraphicsSystem.View pView;
        /// <summary>
        /// Set by DbPreview.ZoomWindow: the next rectangle dragged on the panel zooms the view to it.
        /// </summary>
        public bool _bZooming;

        private Device _pDevice;
        private Model _pModel;
        private Panel _panelView;
        private Point _ptZoomStart;
        #endregion

        #region Methods
        public void Init(Panel panelView)
        {
            _panelView = panelView;

            Manager gsm = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.GraphicsManager;
            KernelDescriptor desc = new KernelDescriptor();
            desc.addRequirement(Autodesk.AutoCAD.UniqueString.Intern("3D Drawing"));
            GraphicsKernel kernel = Manager.AcquireGraphicsKernel(desc);
            _pDevice = gsm.CreateAutoCADOffScreenDevice(kernel);
            _pModel = gsm.CreateAutoCADModel(kernel);
            // The device and model hold the kernel from here on.
            Manager.ReleaseGraphicsKernel(kernel);

            _pDevice.OnSize(_panelView.ClientSize);
            pView = new Autodesk.AutoCAD.GraphicsSystem.View();
            _pDevice.Add(pView);

            _panelView.Resize += panelView_Resize;
            _panelView.MouseDown += panelView_MouseDown;
            _panelView.MouseUp += panelView_MouseUp;
        }

        /// <summary>
        /// Puts the model space of pDB (nothing when it is null) in the view and paints the view's picture
        /// into the panel.
        /// </summary>
        public void refreshView()
        {
            if (pView == null)
                return;

            pView.EraseAll();
            if (pDB != null)
            {
                using (Transaction trans = pDB.TransactionManager.StartTransaction())
                {
                    BlockTable blockTable = trans.GetObject(pDB.BlockTableId, OpenMode.ForRead) as BlockTable;
                    pView.Add(trans.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForRead), _pModel);
                    trans.Commit();
                }
            }
            _pDevice.Update();

            Image imgOld = _panelView.BackgroundImage;
            _panelView.BackgroundImage = pView.GetSnapshot(new Rectangle(0, 0, _panelView.ClientSize.Width, _panelView.ClientSize.Height));
            if (imgOld != null)
                imgOld.Dispose();
        }

        public void Dispose()
        {
            if (pView == null)
                return;

            _panelView.Resize -= panelView_Resize;
            _panelView.MouseDown -= panelView_MouseDown;
            _panelView.MouseUp -= panelView_MouseUp;

            _pDevice.Erase(pView);
            pView.Dispose();
            _pModel.Dispose();
            _pDevice.Dispose();
            pView = null;
        }
        #endregion

        #region events
        private void panelView_Resize(object sender, EventArgs e)
        {
            _pDevice.OnSize(_panelView.ClientSize);
            refreshView();
        }

        private void panelView_MouseDown(object sender, MouseEventArgs e)
        {
            _ptZoomStart = e.Location;
        }

        /// <summary>
        /// Ends a window zoom: the view is enlarged so that the dragged rectangle fills the panel.
        /// </summary>
        private void panelView_MouseUp(object sender, MouseEventArgs e)
        {
            int iWidth = Math.Abs(e.X - _ptZoomStart.X);
            int iHeight = Math.Abs(e.Y - _ptZoomStart.Y);
            if (!_bZooming || iWidth == 0 || iHeight == 0)
                return;

            _bZooming = false;
            pView.Zoom(Math.Min((double)_panelView.ClientSize.Width / iWidth, (double)_panelView.ClientSize.Height / iHeight));
            refreshView();
        }
        #endregion
    }
}
