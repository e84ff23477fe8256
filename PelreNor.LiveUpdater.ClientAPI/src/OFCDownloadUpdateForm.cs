/*
 * Shows a grid of update requests and runs them as a pipeline: each request is downloaded,
 * unpacked and then installed, one after another. The user either ticks which products to install
 * and presses Install, or the run starts by itself when the form is first shown. The nested
 * OFCUpdateManager holds one static run. A BackgroundWorker starts the first download, the request
 * events then drive every later step, and a 500 ms UI timer pushes stored progress to the grid.
 * Minimizing hides the form to a tray icon and caches each row's status and progress images so
 * they can be put back when the form is shown again. On close the form copies the manager's
 * results, clears its static state and reports the outcome as cancelled or finished.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using PelreNor.Utilities.Packager;
using System.Windows.Forms;
using System.Drawing;

namespace PelreNor.LiveUpdater.ClientAPI
{
    /// <summary>
    /// Modal update dialog. It implements IRestoreFromTray through Restore, so a caller can show it
    /// again after it was hidden to the tray and read the outcome of the run. The grid rows follow
    /// _lstUpdateRequests by index, and every row index passed in from the manager is also an index
    /// into that list.
    /// </summary>
    public class OFCDownloadUpdateForm : PelreNor.Windows.Controls.BasicForm, IRestoreFromTray
    {
        /// <summary>
        /// Static, so these two locks are shared by every instance of the form. They guard the two
        /// icon caches, which the minimize path, the restore path and every progress update all
        /// touch.
        /// </summary>
        private static readonly object _objStatusCacheLocker = new object();
        private static readonly object _objProgressCacheLocker = new object();

        #region Fields

        /// <summary>
        /// Bytes per megabyte. StartForm sets it to 1048576 and GetSizeFormatted divides by it, so
        /// it must be set before the grid is bound.
        /// </summary>
        private int SINGLE_UNIT_IN_BYTES;
        /// <summary>
        /// Per-row copies of the grid's status and progress images, kept by row index. They are
        /// filled when the form goes to the tray and on each progress or status change, then
        /// written back to the grid in OnShown.
        /// </summary>
        private List<Bitmap> _lstStatusIconsCache = new List<Bitmap>();
        private List<Bitmap> _lstProgressIconsCache = new List<Bitmap>();
        /// <summary>
        /// Created only on the first minimize. Until then it is null, so ChangeTrayMessage and the
        /// end-of-run balloon do nothing.
        /// </summary>
        private NotifyIcon _icoTray;
        /// <summary>
        /// The grid's DataSource. The manager takes this same list by reference, so removals made
        /// by CheckSelectedItems before a run starts decide what the manager downloads.
        /// </summary>
        private List<OFCUpdateRequest> _lstUpdateRequests;
        /// <summary>
        /// Product status keyed by ProductGUID. It is seeded in StartForm and refreshed in
        /// OnFormClosed. Two requests with the same GUID share one entry, and the later one in the
        /// list wins.
        /// </summary>
        private Dictionary<string, OFCUpdateRequestStatus> _mapStatusByNumber = new Dictionary<string, OFCUpdateRequestStatus>();
        private bool _bCanMinimize;
        /// <summary>
        /// When true, the pipeline does not install each download as it finishes. Instead
        /// MoveToNextDownload installs everything at the end and closes the form, and the
        /// end-of-install path skips the Close button unless the run was cancelled or had errors.
        /// </summary>
        private bool _bInstallAndCloseUponFinish;
        private bool _bAutoStartInstall;

        /// <summary>
        /// Set as the very last step of OnFormClosed, so IsClosed stays false while the finished or
        /// cancelled callbacks run.
        /// </summary>
        private bool _bIsClosed;

        /// <summary>
        /// Window position saved just before hiding to the tray, so a later ShowDialog can reopen
        /// the form where it was.
        /// </summary>
        private int _iXPositionBeforeMinimize;
        private int _iYPositionBeforeMinimize;
        /// <summary>
        /// Copies of the manager's results taken at close. They are needed because
        /// OFCUpdateManager.Dispose clears the static instance, after which its getters return 0 or
        /// false.
        /// </summary>
        private int _iSucessfulyInstalledLibraries;

        /// <summary>
        /// Set by CloseForm when the form closes before any run started, or copied from the
        /// manager's cancel flag in OnFormClosed.
        /// </summary>
        private bool _bCancelled;
        private bool _bHadErrors;

        private IContainer components;
        private PelreNor.Windows.Controls.OFCDataGridView dgProducts;
        private DataGridViewImageColumn dataGridViewImageColumn1;
        private DataGridViewProgressColumn dataGridViewProgressColumn1;
        private DataGridViewImageColumn colStatus;
        private DataGridViewCheckBoxColumn colInstallCheck;
        private DataGridViewTextBoxColumn colName;
        private DataGridViewTextBoxColumn colVersion;
        private DataGridViewTextBoxColumn colSize;
        private DataGridViewProgressColumn colProgress;
        private Label lblTitle;
        private Label lblSubtitle;
        private Button btnCloseOrStop;
        private Button btnInstall;

        #endregion

        #region Constructors

        /// <summary>
        /// InitializeComponent must run first, because StartForm binds the grid that it creates.
        /// The mode flags are stored after the binding, and the labels, button text and column
        /// visibility are then chosen from them.
        /// </summary>
        internal OFCDownloadUpdateForm(OFCUpdateRequest[] arrUpdateRequests, bool bAutoStartInstall, bool bInstallAndCloseUponFinish, bool bCanMinimize)
        {
            InitializeComponent();

            // Without this, an image cell with no value would draw the image column's default
            // placeholder instead of staying blank.
            this.colStatus.DefaultCellStyle.NullValue = null;

            this.StartForm(arrUpdateRequests);
            this._bAutoStartInstall = bAutoStartInstall;
            this._bInstallAndCloseUponFinish = bInstallAndCloseUponFinish;
            this._bCanMinimize = bCanMinimize;

            // Auto mode starts work on its own, so the button starts as Stop. In manual mode it
            // starts as Close until Install is pressed.
            if (this._bAutoStartInstall)
            {
                this.lblTitle.Text = Properties.Resources.msgNewContentTitle;
                this.lblSubtitle.Text = Properties.Resources.msgNewContentSubtitle;
                this.btnCloseOrStop.Text = Properties.Resources.btnStopText;
            }
            else
            {
                this.lblTitle.Text = Properties.Resources.msgUpdatingContentTitle;
                this.lblSubtitle.Text = Properties.Resources.msgUpdatingContentSubtitle;
                this.btnCloseOrStop.Text = Properties.Resources.btnCloseText;
            }

            this.Icon = Properties.Resources.icoLiveUpdater;
            // Hiding both boxes also blocks the tray path, because DoMinimizeToTray returns at
            // once when MinimizeBox is false.
            this.MinimizeBox = this._bCanMinimize;
            this.ControlBox = this._bCanMinimize;
            // Auto mode shows the status icon column. Manual mode shows the check boxes instead,
            // and ChangeDataGridState swaps them once a run begins.
            this.colStatus.Visible = this._bAutoStartInstall;
            this.colInstallCheck.Visible = !this._bAutoStartInstall;
        }

        /// <summary>
        /// Copies the array into a new list, so pruning rows never touches the caller's array. A
        /// null array makes AddRange throw.
        /// </summary>
        private void StartForm(OFCUpdateRequest[] arrUpdateRequests)
        {
            this.SINGLE_UNIT_IN_BYTES = 1048576;

            this._lstUpdateRequests = new List<OFCUpdateRequest>();
            this._lstUpdateRequests.AddRange(arrUpdateRequests);

            for (int i = 0; i < this._lstUpdateRequests.Count; i++)
            {
                OFCUpdateRequest objRequest = this._lstUpdateRequests[i];

                // Seeds the status map so a caller reading it before the run ends still gets each
                // product's starting status.
                this._mapStatusByNumber[objRequest.UpdateHeader.ProductGUID] = objRequest.Status;
            }

            this.FillProductsGrid();
        }

        /// <summary>
        /// Puts back any cached icons before showing; on the first show the caches are empty and
        /// nothing changes. It auto-starts only when no manager run exists or that run has not
        /// started, downloaded, installed or finished, so showing the form again after the tray
        /// does not start a second run. The window is then forced back to Normal, because it may
        /// have been hidden while minimized.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            this.FillGridWithStatusIconCache();
            this.FillGridWithProgressBarIconCache();

            base.OnShown(e);

            if (!OFCUpdateManager.IsInstalling &&
                !OFCUpdateManager.IsDownloading &&
                !OFCUpdateManager.IsFinished &&
                !OFCUpdateManager.AlreadyStarted &&
                 this._bAutoStartInstall)
            {
                OFCUpdateManager.StartRequest(this);
            }

            if (this.WindowState != FormWindowState.Normal)
            {
                this.WindowState = FormWindowState.Normal;
            }

            this.BringToFront();
        }

        private void FillProductsGrid()
        {
            // Turning off auto-generation keeps only the designer columns. Clearing the selection
            // and the current cell leaves no row highlighted after a rebind.
            this.dgProducts.AutoGenerateColumns = false;
            this.dgProducts.DataSource = this._lstUpdateRequests;
            this.dgProducts.ClearSelection();
            this.dgProducts.CurrentCell = null;
        }

        /// <summary>
        /// Runs from RowsAdded for each range of new rows, including every rebind. Every check box
        /// starts ticked. A Blocked product gets an unticked, read-only row with the blocker
        /// message in its progress cell. A HasWarning product keeps its tick but shows the warning.
        /// Only rows that are not blocked get their name, version and size filled.
        /// </summary>
        private void BoundRowData(int iFirstRowIndex, int iRowsCount)
        {
            // In manual mode the grid is opened for editing, but the text columns stay read-only,
            // so only the check boxes can change.
            if (!this._bAutoStartInstall)
            {
                this.dgProducts.ReadOnly = false;
                this.colName.ReadOnly = true;
                this.colVersion.ReadOnly = true;
                this.colSize.ReadOnly = true;
            }

            for (int i = 0; i < iRowsCount; i++)
            {
                DataGridViewRow dgRow = this.dgProducts.Rows[iFirstRowIndex + i];
                OFCUpdateRequest objRequest = (OFCUpdateRequest)dgRow.DataBoundItem;
                OFCPckgHeader objHeader = objRequest.UpdateHeader;
                DataGridViewCheckBoxCell chkInstallCheck = (DataGridViewCheckBoxCell)dgRow.Cells[this.colInstallCheck.Index];
                chkInstallCheck.Value = true;
                chkInstallCheck.ReadOnly = false;
                DataGridViewProgressCell cellProgress = (DataGridViewProgressCell)dgRow.Cells[this.colProgress.Index];

                OFCUserProductUpdateEligibilityResult updateEligibilityResult = objRequest.GetUpdateEligibility();

                if (updateEligibilityResult.Status == OFCUserProductUpdateEligibility.Blocked)
                {
                    dgRow.ReadOnly = true;
                    chkInstallCheck.ReadOnly = true;
                    chkInstallCheck.Value = false;
                    // The false argument makes the progress cell show just the message, without a
                    // percentage.
                    SetNewValues(cellProgress, 0, updateEligibilityResult.Message, false);
                }
                else
                {
                    if (updateEligibilityResult.Status == OFCUserProductUpdateEligibility.HasWarning)
                    {
                        SetNewValues(cellProgress, 0, updateEligibilityResult.Message, false);
                    }

                    dgRow.Cells[this.colName.Index].Value = objHeader.ProductName;
                    dgRow.Cells[this.colVersion.Index].Value = objHeader.VersionMajorCode;
                    dgRow.Cells[this.colSize.Index].Value = this.GetSizeFormatted(objHeader.GetFullSize());
                }
            }
        }

        /// <summary>
        /// Drops every unticked request from the list and returns how many are left; 0 means
        /// nothing should start. For example, with 4 rows and rows 0 and 2 unticked, lstToRemove is
        /// [0, 2]. Row 2 is removed first, then row 0, so the earlier index stays valid, and the
        /// method returns 2. If every row is unticked it returns 0 and the list is left unchanged.
        /// If none is unticked it returns the full count without rebinding.
        /// </summary>
        private int CheckSelectedItems()
        {
            List<int> lstToRemove = new List<int>();

            int iRowCount = this.dgProducts.Rows.Count;
            for (int i = 0; i < iRowCount; i++)
            {
                DataGridViewRow dgRow = this.dgProducts.Rows[i];
                OFCUpdateRequest objSelectedRequest = (OFCUpdateRequest)dgRow.DataBoundItem;
                DataGridViewCheckBoxCell chkInstallCheck = (DataGridViewCheckBoxCell)dgRow.Cells[this.colInstallCheck.Index];

                // FormattedValue is used because Value can be null for a cell never set, while
                // FormattedValue still yields a bool.
                if (!(bool)chkInstallCheck.FormattedValue)
                {
                    lstToRemove.Add(i);
                }
            }

            if (lstToRemove.Count == this._lstUpdateRequests.Count)
            {
                return 0;
            }

            if (lstToRemove.Count == 0)
            {
                return this._lstUpdateRequests.Count;
            }

            for (int i = lstToRemove.Count - 1; i > -1; i--)
            {
                this._lstUpdateRequests.RemoveAt(lstToRemove[i]);
            }

            // Setting DataSource to null first forces the grid to rebuild from the shortened list.
            // That fires RowsAdded again, so BoundRowData fills the remaining rows anew.
            this.dgProducts.DataSource = null;
            this.FillProductsGrid();

            return this._lstUpdateRequests.Count;
        }

        #endregion

        #region Form manipulation

        /// <summary>
        /// Runs on the UI thread through the manager's Invoke. Invoke waits, so the thread that
        /// reported the failure is blocked until the user answers. Yes reruns the same index. No
        /// counts as an error and moves on to the next request.
        /// </summary>
        private void CheckRetryDownload(int iCurrentDownloadIndex)
        {
            string sProductName = this._lstUpdateRequests[iCurrentDownloadIndex].UpdateHeader.ProductName;
            DialogResult dlgResult = MessageBox.Show(this,
                                                        string.Format(Properties.Resources.msgRetryDownloadFailedMessage, sProductName),
                                                        Properties.Resources.msgRetryDownloadFailedTitle,
                                                        MessageBoxButtons.YesNo,
                                                        MessageBoxIcon.Warning,
                                                        MessageBoxDefaultButton.Button1
                                                        );
            if (dlgResult == DialogResult.Yes)
            {
                OFCUpdateManager.RetryCurrentDownload();
            }
            else
            {
                OFCUpdateManager.SkipFailedDownload();
            }
        }

        /// <summary>
        /// Called from the timer tick. Progress is capped at 100 and only moves forward: with the
        /// cell at 40, a report of 35 is ignored and 60 is drawn. The 0/0 case still draws once, so
        /// the download text shows before any bytes arrive. Errors are only logged, so one bad row
        /// cannot stop the timer.
        /// </summary>
        private void DownloadProgressChanged(int iProgressPct, int iCurrentDownloadIndex)
        {
            try
            {
                DataGridViewProgressCell cellProgress = (DataGridViewProgressCell)this.dgProducts.Rows[iCurrentDownloadIndex].Cells[this.colProgress.Index];
                int iProgress = Math.Min(iProgressPct, 100);

                if (iProgress > cellProgress.ProgressValue)
                {
                    SetNewValues(cellProgress, iProgress, Properties.Resources.msgDownloadProgress);
                    this.ChangeTrayMessage(cellProgress.Text);
                }
                else if (cellProgress.ProgressValue == 0 && iProgress == 0)
                {
                    SetNewValues(cellProgress, iProgress, Properties.Resources.msgDownloadProgress);
                }
            }
            catch (Exception excError)
            {
                BRAVAFENLiveUpdaterDefaultInterface.LogError(excError);
            }
        }

        /// <summary>
        /// Same forward-only rule for the unpacking phase. It restarts from 0 because
        /// DownloadCompleted resets the stored percent and FillCompleteDownloadInfo sets the cell
        /// back to 0.
        /// </summary>
        private void UnpackingDownloadProgressChanged(int iProgressPct, int iCurrentDownloadIndex)
        {
            try
            {
                DataGridViewProgressCell cellProgress = (DataGridViewProgressCell)this.dgProducts.Rows[iCurrentDownloadIndex].Cells[this.colProgress.Index];
                int iProgress = Math.Min(iProgressPct, 100);

                if (iProgress > cellProgress.ProgressValue)
                {
                    SetNewValues(cellProgress, iProgress, Properties.Resources.msgDownloadFinishedUnpackingProgress);
                    this.ChangeTrayMessage(cellProgress.Text);
                }
                else if (cellProgress.ProgressValue == 0 && iProgress == 0)
                {
                    SetNewValues(cellProgress, iProgress, Properties.Resources.msgDownloadFinishedUnpackingProgress);
                }
            }
            catch (Exception excError)
            {
                BRAVAFENLiveUpdaterDefaultInterface.LogError(excError);
            }
        }

        /// <summary>
        /// Unlike download progress, install progress may move backwards, because each step can
        /// restart its own percent. A null step title falls back to the generic install text.
        /// Exceptions reach the manager's ReportInstallProgress, which logs them.
        /// </summary>
        private void InstallProgressChanged(string sStepTitle, int iProgressPct, int iCurrentInstallIndex)
        {
            DataGridViewProgressCell cellProgress = (DataGridViewProgressCell)this.dgProducts.Rows[iCurrentInstallIndex].Cells[this.colProgress.Index];
            int iProgress = Math.Min(iProgressPct, 100);

            if (sStepTitle != null)
            {
                SetNewValues(cellProgress, iProgress, sStepTitle);
            }
            else
            {
                SetNewValues(cellProgress, iProgress, Properties.Resources.msgInstallProgress);
            }

            this.ChangeTrayMessage(cellProgress.Text);
        }

        #endregion

        #region Functions

        /// <summary>
        /// Final state of the buttons. Hiding the control box also ends the tray option, because
        /// DoMinimizeToTray needs MinimizeBox to be true.
        /// </summary>
        private void ShowCloseButton()
        {
            this.btnInstall.Enabled = false;
            this.btnCloseOrStop.Enabled = true;
            this.btnCloseOrStop.Text = Properties.Resources.btnCloseText;
            this.MinimizeBox = false;
            this.ControlBox = false;
        }

        /// <summary>
        /// Stops a run in progress. If the form closes before any run started, it marks the form
        /// cancelled. The dialog result is OK when at least one library was installed, otherwise
        /// Cancel. Setting DialogResult on a form shown with ShowDialog closes it.
        /// </summary>
        private void CloseForm()
        {
            if (OFCUpdateManager.IsDownloading || OFCUpdateManager.IsInstalling)
            {
                OFCUpdateManager.StopAllRequests();
            }
            else if (!OFCUpdateManager.AlreadyStarted)
            {
                this._bCancelled = true;
            }

            if (OFCUpdateManager.SucessfulyInstalledLibraries > 0)
            {
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                this.DialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Marks the row as started. It also stores the progress icon in the status cache so a
        /// later restore from the tray shows it. The button becomes Stop, so the next click on it
        /// asks for confirmation instead of closing.
        /// </summary>
        private void FillStartRequestInfo(int iCurrentDownloadIndex)
        {
            DataGridViewProgressCell cellProgress = (DataGridViewProgressCell)this.dgProducts.Rows[iCurrentDownloadIndex].Cells[this.colProgress.Index];
            DataGridViewCell cellStatus = this.dgProducts[this.colStatus.Index, iCurrentDownloadIndex];
            cellStatus.Value = Properties.Resources.icoProgress;
            
            SetNewValues(cellProgress, 0, Properties.Resources.msgConnecting);

            this.UpdateStatusIconCache(iCurrentDownloadIndex, Properties.Resources.icoProgress);

            this.btnInstall.Enabled = false;
            this.btnCloseOrStop.Enabled = true;
            this.btnCloseOrStop.Text = Properties.Resources.btnStopText;

            this.ChangeTrayMessage(cellProgress.Text);
        }

        /// <summary>
        /// Marks every row that will not complete. If an install is running, its row gets "install
        /// stopped" and the rows after it get "download stopped". Otherwise marking starts at
        /// install index + 1, or at 0 when the download index is 0. For example, with 4 rows and
        /// row 1 installing, row 1 is install-stopped and rows 2–3 download-stopped. Progress
        /// values are kept as they were. It reads OFCUpdateManager.IsInstalling, which StopRequests
        /// clears only after this method returns.
        /// </summary>
        private void FillStopRequestInfo(int iCurrentDownloadIndex, int iCurrentInstallIndex)
        {
            int iStartingPoint = iCurrentInstallIndex + 1;
            if (OFCUpdateManager.IsInstalling)
            {
                DataGridViewCell cellStatus = this.dgProducts[this.colStatus.Index, iCurrentInstallIndex];
                cellStatus.Value = Properties.Resources.icoError;
                DataGridViewProgressCell cellProgress = (DataGridViewProgressCell)this.dgProducts[this.colProgress.Index, iCurrentInstallIndex];

                this.SetNewValues(cellProgress, cellProgress.ProgressValue, Properties.Resources.msgInstallStopped, false);
            }
            else if (iCurrentDownloadIndex == 0)
            {
                iStartingPoint = 0;
            }

            for (int i = iStartingPoint; i < this.dgProducts.Rows.Count; i++)
            {
                DataGridViewCell cellStatus = this.dgProducts[this.colStatus.Index, i];
                cellStatus.Value = Properties.Resources.icoError;
                DataGridViewProgressCell cellProgress = (DataGridViewProgressCell)this.dgProducts[this.colProgress.Index, i];
            
                this.SetNewValues(cellProgress, cellProgress.ProgressValue, Properties.Resources.msgDownloadStopped, false);
            }

            // Copies all status icons into the cache at once, since the loops above set them
            // without going through UpdateStatusIconCache.
            this.FillStatusIconCache();

            this.ChangeTrayMessage(Properties.Resources.msgInstallStopped);
            this.ShowCloseButton();
        }

        /// <summary>
        /// Marks every row from the current install index to the end as install-stopped and caches
        /// their icons.
        /// </summary>
        private void FillStopInstallationRequestInfo(int iCurrentInstallIndex)
        {
            this.ChangeTrayMessage(Properties.Resources.msgInstallStopped);

            for (int i = iCurrentInstallIndex; i < this.dgProducts.Rows.Count; i++)
            {
                DataGridViewCell cellStatus = this.dgProducts[this.colStatus.Index, i];
                cellStatus.Value = Properties.Resources.icoError;
                DataGridViewProgressCell cellProgress = (DataGridViewProgressCell)this.dgProducts[this.colProgress.Index, i];

                this.SetNewValues(cellProgress, cellProgress.ProgressValue, Properties.Resources.msgInstallStopped, false);
            }

            this.FillStatusIconCache();
        }

        /// <summary>
        /// Moves the row into the unpacking phase at 0%. Cancelled or failed requests keep whatever
        /// their rows already show.
        /// </summary>
        private void FillCompleteDownloadInfo(int iCurrentDownloadIndex)
        {
            if (this._bCancelled ||
                OFCUpdateManager.Cancelled ||
                this._lstUpdateRequests[iCurrentDownloadIndex].Status == OFCUpdateRequestStatus.Cancelled ||
                this._lstUpdateRequests[iCurrentDownloadIndex].Status == OFCUpdateRequestStatus.Cancelling)
            {
                return;
            }

            if (this._lstUpdateRequests[iCurrentDownloadIndex].Status == OFCUpdateRequestStatus.DownloadFailed)
            {
                return;
            }

            DataGridViewProgressCell cellProgress = (DataGridViewProgressCell)this.dgProducts[this.colProgress.Index, iCurrentDownloadIndex];

            this.SetNewValues(cellProgress, 0, Properties.Resources.msgDownloadFinishedUnpacking, false);

            this.ChangeTrayMessage(cellProgress.Text);
        }

        /// <summary>
        /// Keeps the progress the download reached and caches the error icon for restore.
        /// </summary>
        private void FillFailedDownloadInfo(int iCurrentDownloadIndex)
        {
            DataGridViewProgressCell cellProgress = (DataGridViewProgressCell)this.dgProducts[this.colProgress.Index, iCurrentDownloadIndex];

            DataGridViewCell cellStatus = this.dgProducts[this.colStatus.Index, iCurrentDownloadIndex];
            cellStatus.Value = Properties.Resources.icoError;

            this.SetNewValues(cellProgress, cellProgress.ProgressValue, Properties.Resources.msgDownloadFailed, false);

            this.UpdateStatusIconCache(iCurrentDownloadIndex, Properties.Resources.icoError);

            this.ChangeTrayMessage(cellProgress.Text);
        }

        /// <summary>
        /// Shows the row as done at 100%, unless the request was cancelled or its download failed.
        /// </summary>
        private void FillFinishRequestInfo(int iCurrentDownloadIndex)
        {
            if (this._bCancelled ||
                OFCUpdateManager.Cancelled ||
                this._lstUpdateRequests[iCurrentDownloadIndex].Status == OFCUpdateRequestStatus.Cancelled ||
                this._lstUpdateRequests[iCurrentDownloadIndex].Status == OFCUpdateRequestStatus.Cancelling)
            {
                return;
            }

            if (this._lstUpdateRequests[iCurrentDownloadIndex].Status == OFCUpdateRequestStatus.DownloadFailed)
            {
                return;
            }

            DataGridViewProgressCell cellProgress = (DataGridViewProgressCell)this.dgProducts[this.colProgress.Index, iCurrentDownloadIndex];

            this.SetNewValues(cellProgress, 100, Properties.Resources.msgRequestFinished, false);
            this.ChangeTrayMessage(cellProgress.Text);
        }

        /// <summary>
        /// The three-argument SetNewValues keeps the percentage visible during install, unlike the
        /// finished and failed states.
        /// </summary>
        private void FillStartInstallingRequestInfo(int iCurrentInstallIndex)
        {
            this.btnInstall.Enabled = false;
            this.btnCloseOrStop.Enabled = true;

            DataGridViewProgressCell cellProgress = (DataGridViewProgressCell)this.dgProducts[this.colProgress.Index, iCurrentInstallIndex];

            this.SetNewValues(cellProgress, 0, Properties.Resources.msgInstallStarting);
        }

        /// <summary>
        /// Shows the row as installed at 100% with the complete icon, unless the install was
        /// cancelled or failed.
        /// </summary>
        private void FillFinishInstallingRequestInfo(int iCurrentInstallIndex)
        {
            if (this._bCancelled ||
                OFCUpdateManager.Cancelled ||
                this._lstUpdateRequests[iCurrentInstallIndex].Status == OFCUpdateRequestStatus.Cancelled ||
                this._lstUpdateRequests[iCurrentInstallIndex].Status == OFCUpdateRequestStatus.Cancelling)
            {
                return;
            }

            if (this._lstUpdateRequests[iCurrentInstallIndex].Status == OFCUpdateRequestStatus.InstallationFailed)
            {
                return;
            }

            DataGridViewProgressCell cellProgress = (DataGridViewProgressCell)this.dgProducts[this.colProgress.Index, iCurrentInstallIndex];

            DataGridViewCell cellStatus = this.dgProducts[this.colStatus.Index, iCurrentInstallIndex];
            cellStatus.Value = Properties.Resources.icoComplete;

            this.SetNewValues(cellProgress, 100, Properties.Resources.msgInstallFinished, false);            
            this.UpdateStatusIconCache(iCurrentInstallIndex, Properties.Resources.icoComplete);
        }

        /// <summary>
        /// Keeps the progress the install reached, shows the error icon and caches it for restore.
        /// </summary>
        private void FillFailedInstallingRequestInfo(int iCurrentInstallIndex)
        {
            DataGridViewProgressCell cellProgress = (DataGridViewProgressCell)this.dgProducts[this.colProgress.Index, iCurrentInstallIndex];

            DataGridViewCell cellStatus = this.dgProducts[this.colStatus.Index, iCurrentInstallIndex];
            cellStatus.Value = Properties.Resources.icoError;

            this.SetNewValues(cellProgress, cellProgress.ProgressValue, Properties.Resources.msgInstallFailed, false);
            this.UpdateStatusIconCache(iCurrentInstallIndex, Properties.Resources.icoError);
            this.ChangeTrayMessage(cellProgress.Text);
        }

        /// <summary>
        /// Runs when the install index passes the last row. If the form will not close by itself,
        /// or the run was cancelled or had errors, it shows Close. When a tray icon exists it also
        /// shows a 5000 ms balloon, and clicking the balloon restores the form. Each call adds
        /// another BalloonTipClicked handler.
        /// </summary>
        private void FillAllInstallationRequestsCompleted()
        {
            if (!this._bInstallAndCloseUponFinish || OFCUpdateManager.Cancelled || OFCUpdateManager.HadErrors)
            {
                this.ShowCloseButton();

                this.ChangeTrayMessage(Properties.Resources.icoTray_BalloonTipText_ProcessFinished);

                if (this._icoTray != null)
                {
                    this._icoTray.BalloonTipClicked += new EventHandler(this._icoTray_BalloonTipClicked);
                    this._icoTray.ShowBalloonTip(5000, Properties.Resources.icoTray_BalloonTipTitle, Properties.Resources.icoTray_BalloonTipText_ProcessFinished, ToolTipIcon.Info);
                }
            }
        }

        /// <summary>
        /// Runs only while minimizing is allowed. The tray icon and its Restore menu are built once
        /// and reused. The status and progress images are cached before hiding, so OnShown can put
        /// them back. The host may handle the minimize itself by setting Handled; otherwise the
        /// form hides.
        /// </summary>
        private void DoMinimizeToTray()
        {
            if (!this.MinimizeBox)
                return;

            this._iXPositionBeforeMinimize = this.Location.X;
            this._iYPositionBeforeMinimize = this.Location.Y;

            if (this._icoTray == null)
            {
                this._icoTray = new NotifyIcon();
                this._icoTray.Icon = Properties.Resources.icoLiveUpdater;
                this._icoTray.MouseDoubleClick += new MouseEventHandler(_icoTray_MouseDoubleClick);

                MenuItem objRestoreItem = new MenuItem();
                objRestoreItem.Text = Properties.Resources.mnuiRestoreFromTray;
                objRestoreItem.Click += new EventHandler(objRestoreItem_Click);
                this._icoTray.ContextMenu = new ContextMenu(new MenuItem[] { objRestoreItem });
            }

            this._icoTray.BalloonTipTitle = Properties.Resources.icoTray_BalloonTipTitle;
            this._icoTray.BalloonTipText = Properties.Resources.icoTray_BalloonTipTextInitial;
            this._icoTray.Text = Properties.Resources.icoTray_BalloonTipTextInitial;

            this.FillStatusIconCache();
            this.FillProgressBarIconCache();

            TrayEventHandlerArgs objEventArgs = new TrayEventHandlerArgs(this);
            BRAVAFENLiveUpdaterDefaultInterface.MinimizeToTray(objEventArgs);

            if (!objEventArgs.Handled)
            {
                this.Hide();
            }

            this._icoTray.Visible = true;

            this._icoTray.ShowBalloonTip(5, Properties.Resources.icoTray_BalloonTipTitle, Properties.Resources.icoTray_BalloonTipTextInitial, ToolTipIcon.Info);
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// If the form is hidden, it is shown modally again at its saved position, and the call
        /// waits. A form still minimized and not yet closed returns -1 installed and not cancelled,
        /// marking a run still in progress. Otherwise it returns the final values taken in
        /// OnFormClosed, with the form's flags combined with the manager's.
        /// </summary>
        public UpdateProcessResult Restore(IWin32Window objOwner)
        {
            if (!this.Visible)
            {
                this.Location = new Point(this._iXPositionBeforeMinimize, this._iYPositionBeforeMinimize);
                this.StartPosition = FormStartPosition.Manual;

                this.ShowDialog(objOwner);
            }

            if (this.WindowState == FormWindowState.Minimized && !this.IsClosed)
            {
                return new UpdateProcessResult(this._mapStatusByNumber, -1, false, OFCUpdateManager.HadErrors);
            }

            return new UpdateProcessResult(this._mapStatusByNumber, this._iSucessfulyInstalledLibraries, OFCUpdateManager.Cancelled || this._bCancelled, OFCUpdateManager.HadErrors || this._bHadErrors);
        }

        /// <summary>
        /// Shared by the tray double-click, the balloon click and the Restore menu item. A visible
        /// form is only brought forward. Otherwise the host may take over through Handled; if it
        /// does not, the form reopens modally at the saved position.
        /// </summary>
        private void DoRestoreFromTray()
        {
            if (this.Visible)
            {
                this.BringToFront();
            }
            else
            {
                TrayEventHandlerArgs objEventArgs = new TrayEventHandlerArgs(this);
                BRAVAFENLiveUpdaterDefaultInterface.RestoreFromTray(objEventArgs);

                if (!objEventArgs.Handled)
                {
                    this.Location = new Point(this._iXPositionBeforeMinimize, this._iYPositionBeforeMinimize);
                    this.StartPosition = FormStartPosition.Manual;

                    this.ShowDialog(this.Owner);
                }
            }
        }

        /// <summary>
        /// No-op until the tray icon exists. NotifyIcon throws when the text exceeds its length
        /// limit; the callers that wrap this in try/catch only log that.
        /// </summary>
        public void ChangeTrayMessage(string sMessage)
        {
            if (this._icoTray != null)
            {
                this._icoTray.Text = sMessage;
            }
        }
        #endregion

        #region Form Events

        /// <summary>
        /// Handles FormClosed. The result snapshot is skipped while minimized. A close with no
        /// DialogResult, such as from the control box, or with Cancel when the manager was not
        /// cancelled, goes through CloseForm to stop any work. The manager's results are copied
        /// before OFCUpdateManager.Dispose clears them. Then the cancel or finish callback runs
        /// with the map and counts.
        /// </summary>
        private void OnFormClosed()
        {
            if (this.WindowState != FormWindowState.Minimized)
            {
                if (this.DialogResult == DialogResult.None)
                {
                    this.CloseForm();
                }
                else if (this.DialogResult == DialogResult.Cancel && !OFCUpdateManager.Cancelled)
                {
                    this.CloseForm();
                }

                // Current is null when no run ever started. A form already marked cancelled keeps
                // that, and is not reset by a manager that reports false.
                if (OFCUpdateManager.Current != null && !this._bCancelled)
                {
                    this._bCancelled = OFCUpdateManager.Cancelled;
                }

                this._bHadErrors = OFCUpdateManager.HadErrors;
                this._iSucessfulyInstalledLibraries = OFCUpdateManager.SucessfulyInstalledLibraries;

                for (int i = 0; i < this._lstUpdateRequests.Count; i++)
                {
                    OFCUpdateRequest objRequest = this._lstUpdateRequests[i];

                    this._mapStatusByNumber[objRequest.UpdateHeader.ProductGUID] = objRequest.Status;
                }

                // Clears the static run, worker and timer, so a new form can call StartRequest
                // again. StartRequest does nothing while the old worker is still set.
                OFCUpdateManager.Dispose();
            }

            if (this._icoTray != null)
            {
                // Hides the tray icon so it leaves the notification area once the form closes.
                this._icoTray.Visible = false;
            }

            if (OFCUpdateManager.Cancelled || this._bCancelled)
            {
                BRAVAFENLiveUpdaterDefaultInterface.CallUpdateCancelled(this._mapStatusByNumber, this._iSucessfulyInstalledLibraries, true, OFCUpdateManager.HadErrors || this._bHadErrors);
            }
            else
            {
                BRAVAFENLiveUpdaterDefaultInterface.CallUpdateFinished(this._mapStatusByNumber, this._iSucessfulyInstalledLibraries, false, OFCUpdateManager.HadErrors || this._bHadErrors);
            }

            this._bIsClosed = true;
        }

        /// <summary>
        /// Handles Resize. Minimizing sends the form to the tray. Any other resize during a
        /// download or install brings the form forward.
        /// </summary>
        private void FormResized()
        {
            if (FormWindowState.Minimized == this.WindowState)
            {
                this.DoMinimizeToTray();
            }
            else
            {
                if (OFCUpdateManager.IsDownloading || OFCUpdateManager.IsInstalling)
                {
                    this.BringToFront();
                }
            }
        }

        /// <summary>
        /// Copies each row's status image into the cache under its row index, so the cache matches
        /// the grid at the moment of hiding.
        /// </summary>
        private void FillStatusIconCache()
        {
            lock(_objStatusCacheLocker)
            {
                for (int i = 0; i < this.dgProducts.Rows.Count; i++)
                {
                    DataGridViewRow dgRow = this.dgProducts.Rows[i];
                    this.DoUpdateStatusIconCache(i, (Bitmap)dgRow.Cells[this.colStatus.Index].Value);
                }
            }
        }

        /// <summary>
        /// Copies each row's progress cell image into the progress cache in the same way.
        /// </summary>
        private void FillProgressBarIconCache()
        {
            lock (_objProgressCacheLocker)
            {
                for (int i = 0; i < this.dgProducts.Rows.Count; i++)
                {
                    DataGridViewRow dgRow = this.dgProducts.Rows[i];
                    this.DoUpdateProgressBarIconCache(i, (Bitmap)dgRow.Cells[this.colProgress.Index].Value);
                }
            }
        }
        
        /// <summary>
        /// Writes the cached status images back into the grid and empties the cache. Rows beyond
        /// the cache length throw ArgumentOutOfRangeException, which the empty catch absorbs, so
        /// those cells keep their current image. For example, with 3 rows and 2 cached images, row
        /// 2 is left as it is.
        /// </summary>
        private void FillGridWithStatusIconCache()
        {
            lock (_objStatusCacheLocker)
            {
                List<Bitmap> lstIcons = new List<Bitmap>(this._lstStatusIconsCache);
                this._lstStatusIconsCache.Clear();

                for (int i = 0; i < this.dgProducts.Rows.Count; i++)
                {
                    DataGridViewRow dgRow = this.dgProducts.Rows[i];

                    try
                    {
                        dgRow.Cells[this.colStatus.Index].Value = (Bitmap)lstIcons[i];
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Writes the cached progress images back. Bitmaps that DataGridViewProgressCell reports as
        /// disposed are skipped, and missing indexes are absorbed by the catch as in the status
        /// version.
        /// </summary>
        private void FillGridWithProgressBarIconCache()
        {
            lock (_objProgressCacheLocker)
            {
                List<Bitmap> lstIcons = new List<Bitmap>(this._lstProgressIconsCache);
                this._lstStatusIconsCache.Clear();

                for (int i = 0; i < this.dgProducts.Rows.Count; i++)
                {
                    DataGridViewProgressCell cellImage = (DataGridViewProgressCell)this.dgProducts[this.colProgress.Index, i];

                    try
                    {
                        if (!DataGridViewProgressCell.WasDisposed(lstIcons[i]))
                        {
                            cellImage.Value = (Bitmap)lstIcons[i];
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Locked entry point for one row. The Do... methods assume the caller already holds the
        /// matching lock.
        /// </summary>
        private void UpdateStatusIconCache(int iRowIndex, Bitmap bmpImage)
        {
            lock (_objStatusCacheLocker)
            {
                this.DoUpdateStatusIconCache(iRowIndex, bmpImage);
            }
        }

        /// <summary>
        /// Replaces an existing slot, or inserts when the row index equals the count, which appends
        /// it. For example, with 2 cached images, row 1 replaces and row 2 appends. Row 4 would
        /// throw ArgumentOutOfRangeException, so rows must be cached in order or after a full fill.
        /// </summary>
        private void DoUpdateStatusIconCache(int iRowIndex, Bitmap bmpImage)
        {
            if (iRowIndex < this._lstStatusIconsCache.Count)
            {
                this._lstStatusIconsCache[iRowIndex] = bmpImage;
            }
            else
            {
                this._lstStatusIconsCache.Insert(iRowIndex, bmpImage);
            }
        }

        /// <summary>
        /// Same replace-or-append rule as the status cache.
        /// </summary>
        private void DoUpdateProgressBarIconCache(int iRowIndex, Bitmap bmpImage)
        {
            if (iRowIndex < this._lstProgressIconsCache.Count)
            {
                this._lstProgressIconsCache[iRowIndex] = bmpImage;
            }
            else
            {
                this._lstProgressIconsCache.Insert(iRowIndex, bmpImage);
            }
        }

        #endregion

        #region Auxiliar

        /// <summary>
        /// Each overload forwards to the cell, then stores the cell's Value, the image the progress
        /// cell now holds, in the progress cache. This way a minimize at any moment keeps the
        /// latest progress picture.
        /// </summary>
        private void SetNewValues(DataGridViewProgressCell objCell, int iProgressValue)
        {
            objCell.SetNewValues(iProgressValue);

            lock(_objProgressCacheLocker)
            {
                DoUpdateProgressBarIconCache(objCell.RowIndex, (Bitmap)objCell.Value);
            }
        }

        private void SetNewValues(DataGridViewProgressCell objCell, int iProgressValue, string sProgressText)
        {
            objCell.SetNewValues(iProgressValue, sProgressText);

            lock (_objProgressCacheLocker)
            {
                DoUpdateProgressBarIconCache(objCell.RowIndex, (Bitmap)objCell.Value);
            }
        }

        private void SetNewValues(DataGridViewProgressCell objCell, int iProgressValue, string sProgressText, bool bShowPercentage)
        {
            objCell.SetNewValues(iProgressValue, sProgressText, bShowPercentage);
            
            lock (_objProgressCacheLocker)
            {
                DoUpdateProgressBarIconCache(objCell.RowIndex, (Bitmap)objCell.Value);
            }
        }


        /// <summary>
        /// Formats a whole percent, for example 42 becomes "42%".
        /// </summary>
        private string GetPercentageFormatter(int iPct)
        {
            return string.Format("{0}%", iPct);
        }

        /// <summary>
        /// Converts bytes to megabytes with two decimals, using the current culture's decimal
        /// separator. For example, 5,242,880 bytes gives "5.00 MB". The floor is 0.01, so 1,000
        /// bytes (0.00095) and 0 bytes both show "0.01 MB".
        /// </summary>
        private string GetSizeFormatted(int iBytes)
        {
            double dSize = iBytes;
            dSize = Math.Max(0.01, dSize / this.SINGLE_UNIT_IN_BYTES);

            return string.Format("{0:0.00} MB", dSize);
        }

        #endregion 

        #region Events

        /// <summary>
        /// The button's text decides its role, so every code path that changes the text also
        /// changes what a click does. Stop asks for confirmation, with No as the default, before
        /// stopping everything.
        /// </summary>
        private void btnCloseOrStop_Click(object sender, EventArgs e)
        {
            if (this.btnCloseOrStop.Text == Properties.Resources.btnCloseText)
            {
                this.CloseForm();
            }
            else
            {
                DialogResult dlgResult = MessageBox.Show(this,
                                                         Properties.Resources.msgStopUpdateInstallConfirmation,
                                                         Properties.Resources.nmMessageBoxTitle,
                                                         MessageBoxButtons.YesNo,
                                                         MessageBoxIcon.Question,
                                                         MessageBoxDefaultButton.Button2);
                if (dlgResult == DialogResult.Yes)
                {
                    OFCUpdateManager.StopAllRequests();
                }
            }
        }
        /// <summary>
        /// Prunes the unticked rows first. If nothing is left, no run starts and the form stays
        /// open.
        /// </summary>
        private void btnInstall_Click(object sender, EventArgs e)
        {
            if (this.CheckSelectedItems() > 0)
            {
                OFCUpdateManager.StartRequest(this);
            }
        }

        private void dgProducts_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // A click anywhere on a row flips its checkbox, not only on the box. Header clicks
            // have RowIndex -1 and are ignored, and so are read-only boxes (blocked products).
            // FormattedValue yields a bool even when Value is null.
            if (this.colInstallCheck.Visible & e.RowIndex > -1 && !this.dgProducts[this.colInstallCheck.Index, e.RowIndex].ReadOnly)
            {
                this.dgProducts[this.colInstallCheck.Index, e.RowIndex].Value = !(bool)this.dgProducts[this.colInstallCheck.Index, e.RowIndex].FormattedValue;
            }
        }

        /// <summary>
        /// Every bind or rebind of the DataSource passes through here, so row setup never has to be
        /// done by hand.
        /// </summary>
        private void dgProducts_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            this.BoundRowData(e.RowIndex, e.RowCount);
        }

        /// <summary>
        /// Clearing on each change keeps the grid without a highlighted row at all times.
        /// </summary>
        private void dgProducts_SelectionChanged(object sender, EventArgs e)
        {
            this.dgProducts.ClearSelection();
        }

        private void _icoTray_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            this.DoRestoreFromTray();
        }

        private void _icoTray_BalloonTipClicked(object sender, EventArgs e)
        {
            this.DoRestoreFromTray();
        }

        private void objRestoreItem_Click(object sender, EventArgs e)
        {
            this.DoRestoreFromTray();
        }

        /// <summary>
        /// Wired in InitializeComponent. All close handling lives in OnFormClosed.
        /// </summary>
        private void OFCDownloadUpdateForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            this.OnFormClosed();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
        }
        
        /// <summary>
        /// Wired in InitializeComponent. The minimize-to-tray decision is made in FormResized.
        /// </summary>
        private void OFCDownloadUpdateForm_Resize(object sender, EventArgs e)
        {
            this.FormResized();
        }

        #endregion

        #region Properties

        /// <summary>
        /// These values are final only after OnFormClosed. Before that they hold the starting
        /// statuses and a count of 0.
        /// </summary>
        public Dictionary<string, OFCUpdateRequestStatus> StatusByNumberMap
        {
            get { return this._mapStatusByNumber; }
        }

        public int SucessfulyInstalledLibraries
        {
            get {return this._iSucessfulyInstalledLibraries;}
        }

        public bool IsClosed
        {
            get { return this._bIsClosed; }
        }

        public bool Cancelled
        {
            get { return this._bCancelled; }
        }

        public bool HadErrors
        {
            get { return this._bHadErrors; }
        }

        #endregion

        #region Designer

        /// <summary>
        /// Disposes the designer component container, then lets the base form dispose itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The grid is read-only by default, allows no row adding, deleting or
        /// resizing, and selects one full row at a time. Its columns run status, check, name,
        /// version, size, progress, and the grid and form events are wired here. Texts and
        /// positions come from the form's resources. Install is the AcceptButton, so Enter presses
        /// it. ShowInTaskbar is false, so a minimized form is reachable only through the tray.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(OFCDownloadUpdateForm));
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
            this.dgProducts = new PelreNor.Windows.Controls.OFCDataGridView();
            this.colStatus = new DataGridViewImageColumn();
            this.colInstallCheck = new DataGridViewCheckBoxColumn();
            this.colName = new DataGridViewTextBoxColumn();
            this.colVersion = new DataGridViewTextBoxColumn();
            this.colSize = new DataGridViewTextBoxColumn();
            this.colProgress = new DataGridViewProgressColumn();
            this.dataGridViewImageColumn1 = new DataGridViewImageColumn();
            this.dataGridViewProgressColumn1 = new DataGridViewProgressColumn();
            this.lblTitle = new Label();
            this.lblSubtitle = new Label();
            this.btnCloseOrStop = new Button();
            this.btnInstall = new Button();
            ((ISupportInitialize)(this.dgProducts)).BeginInit();
            this.SuspendLayout();
            // 
            // dgProducts
            // 
            this.dgProducts.AllowUserToAddRows = false;
            this.dgProducts.AllowUserToDeleteRows = false;
            this.dgProducts.AllowUserToResizeRows = false;
            this.dgProducts.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dgProducts.BackgroundColor = SystemColors.Window;
            this.dgProducts.BorderStyle = BorderStyle.Fixed3D;
            this.dgProducts.CellBorderStyle = DataGridViewCellBorderStyle.None;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = SystemColors.Control;
            dataGridViewCellStyle1.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
            this.dgProducts.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgProducts.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgProducts.Columns.AddRange(new DataGridViewColumn[] {
            this.colStatus,
            this.colInstallCheck,
            this.colName,
            this.colVersion,
            this.colSize,
            this.colProgress});
            resources.ApplyResources(this.dgProducts, "dgProducts");
            this.dgProducts.MultiSelect = false;
            this.dgProducts.Name = "dgProducts";
            this.dgProducts.ReadOnly = true;
            this.dgProducts.RowHeadersVisible = false;
            this.dgProducts.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgProducts.RowsAdded += new DataGridViewRowsAddedEventHandler(this.dgProducts_RowsAdded);
            this.dgProducts.CellClick += new DataGridViewCellEventHandler(this.dgProducts_CellClick);
            this.dgProducts.SelectionChanged += new EventHandler(this.dgProducts_SelectionChanged);
            // 
            // colStatus
            // 
            this.colStatus.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.colStatus.DefaultCellStyle = dataGridViewCellStyle2;
            this.colStatus.FillWeight = 29.94924F;
            resources.ApplyResources(this.colStatus, "colStatus");
            this.colStatus.Name = "colStatus";
            this.colStatus.ReadOnly = true;
            this.colStatus.Resizable = DataGridViewTriState.False;
            // 
            // colInstallCheck
            // 
            this.colInstallCheck.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.colInstallCheck.DefaultCellStyle = dataGridViewCellStyle3;
            this.colInstallCheck.FillWeight = 29.94924F;
            resources.ApplyResources(this.colInstallCheck, "colInstallCheck");
            this.colInstallCheck.Name = "colInstallCheck";
            this.colInstallCheck.ReadOnly = true;
            this.colInstallCheck.Resizable = DataGridViewTriState.False;
            this.colInstallCheck.TrueValue = true;
            // 
            // colName
            // 
            this.colName.DataPropertyName = "UpdateHeader.ProductName";
            this.colName.FillWeight = 24.21365F;
            resources.ApplyResources(this.colName, "colName");
            this.colName.Name = "colName";
            this.colName.ReadOnly = true;
            // 
            // colVersion
            // 
            this.colVersion.DataPropertyName = "UpdateHeader.VersionMajorCode";
            this.colVersion.FillWeight = 8.474775F;
            resources.ApplyResources(this.colVersion, "colVersion");
            this.colVersion.Name = "colVersion";
            this.colVersion.ReadOnly = true;
            // 
            // colSize
            // 
            this.colSize.FillWeight = 8.474775F;
            resources.ApplyResources(this.colSize, "colSize");
            this.colSize.Name = "colSize";
            this.colSize.ReadOnly = true;
            // 
            // colProgress
            // 
            this.colProgress.FillWeight = 16F;
            resources.ApplyResources(this.colProgress, "colProgress");
            this.colProgress.Image = ((Image)(resources.GetObject("colProgress.Image")));
            this.colProgress.Name = "colProgress";
            this.colProgress.ReadOnly = true;
            // 
            // dataGridViewImageColumn1
            // 
            this.dataGridViewImageColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
            dataGridViewCellStyle4.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.dataGridViewImageColumn1.DefaultCellStyle = dataGridViewCellStyle4;
            this.dataGridViewImageColumn1.FillWeight = 29.94924F;
            resources.ApplyResources(this.dataGridViewImageColumn1, "dataGridViewImageColumn1");
            this.dataGridViewImageColumn1.Name = "dataGridViewImageColumn1";
            this.dataGridViewImageColumn1.Resizable = DataGridViewTriState.False;
            // 
            // dataGridViewProgressColumn1
            // 
            this.dataGridViewProgressColumn1.FillWeight = 20F;
            resources.ApplyResources(this.dataGridViewProgressColumn1, "dataGridViewProgressColumn1");
            this.dataGridViewProgressColumn1.Image = ((Image)(resources.GetObject("dataGridViewProgressColumn1.Image")));
            this.dataGridViewProgressColumn1.Name = "dataGridViewProgressColumn1";
            // 
            // lblTitle
            // 
            resources.ApplyResources(this.lblTitle, "lblTitle");
            this.lblTitle.Name = "lblTitle";
            // 
            // lblSubtitle
            // 
            resources.ApplyResources(this.lblSubtitle, "lblSubtitle");
            this.lblSubtitle.Name = "lblSubtitle";
            // 
            // btnCloseOrStop
            // 
            resources.ApplyResources(this.btnCloseOrStop, "btnCloseOrStop");
            this.btnCloseOrStop.Name = "btnCloseOrStop";
            this.btnCloseOrStop.UseVisualStyleBackColor = true;
            this.btnCloseOrStop.Click += new EventHandler(this.btnCloseOrStop_Click);
            // 
            // btnInstall
            // 
            resources.ApplyResources(this.btnInstall, "btnInstall");
            this.btnInstall.Name = "btnInstall";
            this.btnInstall.UseVisualStyleBackColor = true;
            this.btnInstall.Click += new EventHandler(this.btnInstall_Click);
            // 
            // OFCDownloadUpdateForm
            // 
            this.AcceptButton = this.btnInstall;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.btnInstall);
            this.Controls.Add(this.btnCloseOrStop);
            this.Controls.Add(this.lblSubtitle);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.dgProducts);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "OFCDownloadUpdateForm";
            this.ShowInTaskbar = false;
            this.FormClosed += new FormClosedEventHandler(this.OFCDownloadUpdateForm_FormClosed);
            this.Resize += new EventHandler(this.OFCDownloadUpdateForm_Resize);
            ((ISupportInitialize)(this.dgProducts)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        #region Nested Classes

        /// <summary>
        /// Delegate shapes used with Control.Invoke. They let the manager's lambdas receive row
        /// indexes and progress values as arguments.
        /// </summary>
        private delegate void IntDelegate(int iValue);
        private delegate void DoubleIntDelegate(int iValue, int iValue2);
        private delegate void InstallProgressDelegate(string sValue, int iValue, int iValue2);
        private delegate void VoidDelegate();

        /// <summary>
        /// Runs one update pipeline per process through the static _objCurrent. The form uses only
        /// the static members, and each instance keeps its run's state. Request events can arrive
        /// off the UI thread. Every change to the form goes through a helper that uses Invoke when
        /// InvokeRequired and calls the form directly otherwise, and any exception is logged.
        /// </summary>
        private class OFCUpdateManager
        {
            #region Fields

            private static OFCUpdateManager _objCurrent;
            /// <summary>
            /// Locks for the progress fields. The request event handlers write these fields, and
            /// the timer tick reads them.
            /// </summary>
            private static readonly object _objDownloadStepLocker = new object();
            private static readonly object _objInstallStepLocker = new object();

            /// <summary>
            /// A non-null worker means a run exists; StartRequest checks this to refuse a second
            /// run.
            /// </summary>
            private static BackgroundWorker _objWorker;
            /// <summary>
            /// A Windows Forms timer, so its ticks arrive on the UI thread that created it.
            /// </summary>
            private static Timer _objTimer;

            /// <summary>
            /// The last values the timer pushed to the grid. They start at int.MinValue, so the
            /// first real value always differs and gets shown.
            /// </summary>
            private static int _iCurrentDownloadProgressPct = int.MinValue;
            private static int _iCurrentInstallProgressPct = int.MinValue;
            private static string _sCurrentInstallStepTitle;

            private OFCDownloadUpdateForm _objForm;
            private List<OFCUpdateRequest> _lstUpdateRequests;

            /// <summary>
            /// The latest values reported by the requests. The timer compares them with the static
            /// copies above.
            /// </summary>
            private int _iDownloadProgressPct = int.MinValue;
            private int _iInstallProgressPct = int.MinValue;
            private int _iSucessfulyInstalledLibraries;
            /// <summary>
            /// The download index runs ahead. The install index trails it and waits while the row
            /// it would install next is still downloading.
            /// </summary>
            private int _iCurrentDownloadIndex;
            private int _iCurrentInstallIndex;
            private string _sInstallStepTitle;

            private bool _bCancelled;
            private bool _bHadErrors;

            /// <summary>
            /// True once the current download has finished and it is unpacking. It selects the
            /// unpacking text for progress, and on failure it decides between asking to retry and
            /// skipping.
            /// </summary>
            private bool _bIsDownloaded;
            private bool _bIsDownloading;
            private bool _bIsInstalling;
            private bool _bIsAlreadyStarted;
            private bool _bIsFinished;

            /// <summary>
            /// The handlers are kept in fields so that -= removes the very same delegate instances
            /// that += added.
            /// </summary>
            private OFCUpdateRequest.OFCUpdateRequestFinishedEventHandler _evFinishRequest;
            private OFCUpdateRequest.OFCUpdateRequestDownloadCompletedEventHandler _evDownloadCompleted;
            private OFCUpdateRequest.OFCUpdateRequestDownloadProgressChangedEventHandler _evProgressChanged;
            private OFCUpdateRequest.OFCUpdateRequestDownloadFailedEventHandler _evDownloadFailed;
            private OFCUpdateRequest.OFCUpdateRequestInstallPackageCompletedEventHandler _evInstallCompleted;
            private OFCUpdateRequest.OFCUpdateRequestInstallPackageProgressChangedEventHandler _evInstallProgressChanged;
            private OFCUpdateRequest.OFCUpdateRequestInstallPackageFailedEventHandler _evInstallFailed;

            private OFCUpdateRequest _objCurrentDownloadRequest;
            private OFCUpdateRequest _objCurrentInstallRequest;

            #endregion

            #region Constructors

            /// <summary>
            /// Shares the form's request list by reference and builds each event handler once.
            /// </summary>
            private OFCUpdateManager(OFCDownloadUpdateForm objForm)
            {
                this._objForm = objForm;
                this._lstUpdateRequests = this._objForm._lstUpdateRequests;
                
                this._evFinishRequest = new OFCUpdateRequest.OFCUpdateRequestFinishedEventHandler(Request_RequestFinished);
                this._evDownloadCompleted = new OFCUpdateRequest.OFCUpdateRequestDownloadCompletedEventHandler(Request_DownloadCompleted);
                this._evProgressChanged = new OFCUpdateRequest.OFCUpdateRequestDownloadProgressChangedEventHandler(Request_ProgressChanged);
                this._evDownloadFailed = new OFCUpdateRequest.OFCUpdateRequestDownloadFailedEventHandler(Request_DownloadFailed);
                this._evInstallCompleted = new OFCUpdateRequest.OFCUpdateRequestInstallPackageCompletedEventHandler(Request_OnInstallPackageCompleted);
                this._evInstallProgressChanged = new OFCUpdateRequest.OFCUpdateRequestInstallPackageProgressChangedEventHandler(Requestt_OnInstallPackageProgressChanged);
                this._evInstallFailed = new OFCUpdateRequest.OFCUpdateRequestInstallPackageFailedEventHandler(Request_OnInstallPackageFailed);
            }

            #endregion

            #region Static Functions

            /// <summary>
            /// Ignored while a worker exists. The worker's DoWork gets the form as its argument.
            /// The progress timer is created on the calling thread, so it must be the UI thread for
            /// the ticks to run there.
            /// </summary>
            public static void StartRequest(OFCDownloadUpdateForm objForm)
            {
                if (_objWorker != null)
                {
                    return;
                }

                _objWorker = new BackgroundWorker();
                _objWorker.DoWork += new DoWorkEventHandler(objWorker_DoWork);
                _objWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(objWorker_RunWorkerCompleted);
                _objWorker.RunWorkerAsync(objForm);

                _objTimer = new Timer();
                _objTimer.Interval = 500;
                _objTimer.Tick += new EventHandler(_objTimer_Tick);
                _objTimer.Start();
            }

            /// <summary>
            /// DoWork only starts the first download, and the request events drive every later
            /// step. So this logs only exceptions thrown while starting.
            /// </summary>
            private static void objWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
            {
                if (e.Error != null)
                {
                    BRAVAFENLiveUpdaterDefaultInterface.LogError(e.Error);
                }
            }

            /// <summary>
            /// Pushes download progress only when it changed, and install progress when either its
            /// title or its percent changed. This limits grid updates to one every 500 ms. Each
            /// part has its own try block, so a failure in one does not stop the other. The Is...
            /// checks test for null first, so ticks before DoWork creates the instance do nothing.
            /// </summary>
            private static void _objTimer_Tick(object sender, EventArgs e)
            {
                try
                {
                    lock (_objDownloadStepLocker)
                    {
                        if (IsDownloading && _iCurrentDownloadProgressPct != _objCurrent._iDownloadProgressPct)
                        {
                            _iCurrentDownloadProgressPct = _objCurrent._iDownloadProgressPct;
                            _objCurrent.ReportDownloadProgress();
                        }
                    }
                }
                catch (Exception excError)
                {
                    BRAVAFENLiveUpdaterDefaultInterface.LogError(excError);
                }

                try
                {
                    lock (_objInstallStepLocker)
                    {
                        if (IsInstalling)
                        {
                            if (_sCurrentInstallStepTitle != _objCurrent._sInstallStepTitle || _iCurrentInstallProgressPct != _objCurrent._iInstallProgressPct)
                            {
                                _sCurrentInstallStepTitle = _objCurrent._sInstallStepTitle;
                                _iCurrentInstallProgressPct = _objCurrent._iInstallProgressPct;

                                _objCurrent.ReportInstallProgress();
                            }
                        }
                    }
                }
                catch (Exception excError)
                {
                    BRAVAFENLiveUpdaterDefaultInterface.LogError(excError);
                }
            }

            /// <summary>
            /// The static getters answer false or 0 whenever no run exists.
            /// </summary>
            public static OFCUpdateManager Current
            {
                get { return _objCurrent; }
            }

            public static bool IsDownloading
            {
                get { return _objCurrent != null && _objCurrent._bIsDownloading; }
            }

            public static bool IsInstalling
            {
                get { return _objCurrent != null && _objCurrent._bIsInstalling; }
            }

            public static bool IsFinished
            {
                get { return _objCurrent != null && _objCurrent._bIsFinished; }
            }

            public static bool AlreadyStarted
            {
                get { return _objCurrent != null && _objCurrent._bIsAlreadyStarted; }
            }

            public static int SucessfulyInstalledLibraries
            {
                get { return _objCurrent == null ? 0 : _objCurrent._iSucessfulyInstalledLibraries; }
            }

            public static bool Cancelled
            {
                get { return _objCurrent != null && _objCurrent._bCancelled; }
                set { _objCurrent._bCancelled = true; }
            }

            public static bool HadErrors
            {
                get { return _objCurrent != null && _objCurrent._bHadErrors; }
            }

            /// <summary>
            /// These wrappers use _objCurrent directly, so they may be called only while a run
            /// exists.
            /// </summary>
            public static void RetryCurrentDownload()
            {
                _objCurrent.DoRetryCurrentDownload();
            }

            public static void SkipFailedDownload()
            {
                _objCurrent.DoSkipFailedDownload();
            }
            
            public static void StopAllRequests()
            {
                _objCurrent.StopRequests();
            }

            /// <summary>
            /// CancelAsync throws InvalidOperationException on a worker without cancellation
            /// support, which is the default and is not changed here. Both calls throw
            /// NullReferenceException when no run was started. The empty catches absorb these, and
            /// the finally blocks clear the fields in every case.
            /// </summary>
            public static void Dispose()
            {
                _objCurrent = null;

                try
                {
                    _objWorker.CancelAsync();
                }
                catch
                {
                }
                finally
                {
                    _objWorker = null;
                }

                try
                {
                    _objTimer.Stop();
                }
                catch
                {
                }
                finally
                {
                    _objTimer = null;
                }
            }

            /// <summary>
            /// Runs on a thread pool thread, which is why every form access from here on uses the
            /// Invoke helpers. Both indexes restart at 0, so a run always begins with the first
            /// remaining row.
            /// </summary>
            private static void objWorker_DoWork(object sender, DoWorkEventArgs e)
            {
                if (_objCurrent == null)
                {
                    _objCurrent = new OFCUpdateManager((OFCDownloadUpdateForm)e.Argument);
                }

                _objCurrent._iCurrentDownloadIndex = 0;
                _objCurrent._iCurrentInstallIndex = 0;

                _objCurrent.DoStartRequest();
            }

            #endregion

            #region Functions

            /// <summary>
            /// DownloadFailed clears _bIsDownloading before asking the user, so this check passes.
            /// The same index runs again and the events removed on failure are added back.
            /// </summary>
            private void DoRetryCurrentDownload()
            {
                if (!IsDownloading)
                {
                    this.DoStartRequest();
                }
            }

            /// <summary>
            /// Counts the skip as an error and moves on. If nothing is running afterwards and
            /// either index is on the last row, the Close button appears. For example, with 3
            /// requests, skipping a failure on row 2 starts nothing more, so Close is shown.
            /// </summary>
            private void DoSkipFailedDownload()
            {
                this._bHadErrors = true;
                this.MoveToNextDownload();

                if (!this._bIsInstalling && !this._bIsDownloading)
                {
                    if (this._iCurrentDownloadIndex == this._lstUpdateRequests.Count - 1 || this._iCurrentInstallIndex == this._lstUpdateRequests.Count - 1)
                    {
                        this.ShowCloseButton();
                    }
                }
            }

            /// <summary>
            /// The order matters. The flags are set first, so the timer and the form see a running
            /// download. The grid is switched to status view and the row is marked started. The
            /// handlers are added before StartDownload, so no early event is missed.
            /// </summary>
            private void DoStartRequest()
            {
                this._bIsAlreadyStarted = true;

                this.ChangeDataGridState();

                this._bIsDownloading = true;
                this._bIsDownloaded = false;

                this._objCurrentDownloadRequest = this._lstUpdateRequests[this._iCurrentDownloadIndex];

                this.FillStartRequestInfo();

                this._objCurrentDownloadRequest.OnRequestFinished += this._evFinishRequest;
                this._objCurrentDownloadRequest.OnDownloadCompleted += this._evDownloadCompleted;
                this._objCurrentDownloadRequest.OnDownloadFailed += this._evDownloadFailed;
                this._objCurrentDownloadRequest.OnDownloadProgressChanged += this._evProgressChanged;

                this._objCurrentDownloadRequest.StartDownload(1);
            }

            /// <summary>
            /// Locks the grid and swaps the check box column for the status column. From then on
            /// MoveToNextDownload treats every remaining row as selected.
            /// </summary>
            private void ChangeDataGridState()
            {
                try
                {
                    if (this._objForm.InvokeRequired)
                    {
                        this._objForm.Invoke(new VoidDelegate(() =>
                            {
                                this._objForm.dgProducts.ReadOnly = true;
                                this._objForm.colInstallCheck.Visible = false;
                                this._objForm.colStatus.Visible = true;
                            }
                        ));
                    }
                    else
                    {
                        this._objForm.dgProducts.ReadOnly = true;
                        this._objForm.colInstallCheck.Visible = false;
                        this._objForm.colStatus.Visible = true;
                    }
                }
                catch (Exception excError)
                {
                    BRAVAFENLiveUpdaterDefaultInterface.LogError(excError);
                }
            }

            /// <summary>
            /// Invoke waits until the form has handled the call, so the row shows "connecting"
            /// before the download starts.
            /// </summary>
            private void FillStartRequestInfo()
            {
                try
                {
                    if (this._objForm.InvokeRequired)
                    {
                        this._objForm.Invoke(new IntDelegate((iValue) =>
                        {
                            this._objForm.FillStartRequestInfo(iValue);
                        }
                        ), this._iCurrentDownloadIndex);
                    }
                    else
                    {
                        this._objForm.FillStartRequestInfo(this._iCurrentDownloadIndex);
                    }
                }
                catch (Exception excError)
                {
                    BRAVAFENLiveUpdaterDefaultInterface.LogError(excError);
                }
            }

            /// <summary>
            /// Removes the handlers before updating the row, so no later event from this request
            /// reaches the manager.
            /// </summary>
            private void FinishRequest()
            {
                this.DoRemoveDownloadEvents();

                this.FillFinishRequestInfo();
            }

            private void FillFinishRequestInfo()
            {
                try
                {
                    if (this._objForm.InvokeRequired)
                    {
                        this._objForm.Invoke(new IntDelegate((iValue) =>
                        {
                            this._objForm.FillFinishRequestInfo(iValue);
                        }
                        ), this._iCurrentDownloadIndex);
                    }
                    else
                    {
                        this._objForm.FillFinishRequestInfo(this._iCurrentDownloadIndex);
                    }
                }
                catch (Exception excError)
                {
                    BRAVAFENLiveUpdaterDefaultInterface.LogError(excError);
                }
            }

            /// <summary>
            /// The request raised these events; they are removed with the same stored delegates
            /// that DoStartRequest added.
            /// </summary>
            private void DoRemoveDownloadEvents()
            {
                this._objCurrentDownloadRequest.OnDownloadCompleted -= this._evDownloadCompleted;
                this._objCurrentDownloadRequest.OnDownloadProgressChanged -= this._evProgressChanged;
                this._objCurrentDownloadRequest.OnRequestFinished -= this._evFinishRequest;
                this._objCurrentDownloadRequest.OnDownloadFailed -= this._evDownloadFailed;
            }

            /// <summary>
            /// Claims the install slot, then skips any row whose request has not finished or whose
            /// download failed, moving straight on. Otherwise it adds the install handlers and
            /// starts an async install.
            /// </summary>
            private void StartRequestInstallation()
            {
                this._bIsInstalling = true;

                this._objCurrentInstallRequest = this._lstUpdateRequests[this._iCurrentInstallIndex];

                if (!this._objCurrentInstallRequest.IsRequestFinished || 
                    this._objCurrentInstallRequest.Status == OFCUpdateRequestStatus.DownloadFailed)
                {
                    this.MoveToNextInstall();
                    return;
                }

                this.FillStartInstallingRequestInfo();

                this._objCurrentInstallRequest.OnInstallPackageCompleted += this._evInstallCompleted;
                this._objCurrentInstallRequest.OnInstallPackageProgressChanged += this._evInstallProgressChanged;
                this._objCurrentInstallRequest.OnInstallPackageFailed += this._evInstallFailed;

                this._objCurrentInstallRequest.InstallPackageAsync();
            }

            private void FillStartInstallingRequestInfo()
            {
                try
                {
                    if (this._objForm.InvokeRequired)
                    {
                        this._objForm.Invoke(new IntDelegate((iValue) =>
                        {
                            this._objForm.FillStartInstallingRequestInfo(iValue);
                        }
                        ), this._iCurrentInstallIndex);
                    }
                    else
                    {
                        this._objForm.FillStartInstallingRequestInfo(this._iCurrentInstallIndex);
                    }
                }
                catch (Exception excError)
                {
                    BRAVAFENLiveUpdaterDefaultInterface.LogError(excError);
                }
            }

            /// <summary>
            /// Unsubscribes from the request, then shows the row as installed.
            /// </summary>
            private void FinishInstallationRequest()
            {
                this.DoRemoveInstallEvents();

                this.FillFinishInstallingRequestInfo();
            }

            private void FillFinishInstallingRequestInfo()
            {
                try
                {
                    if (this._objForm.InvokeRequired)
                    {
                        this._objForm.Invoke(new IntDelegate((iValue) =>
                        {
                            this._objForm.FillFinishInstallingRequestInfo(iValue);
                        }
                        ), this._iCurrentInstallIndex);
                    }
                    else
                    {
                        this._objForm.FillFinishInstallingRequestInfo(this._iCurrentInstallIndex);
                    }
                }
                catch (Exception excError)
                {
                    BRAVAFENLiveUpdaterDefaultInterface.LogError(excError);
                }
            }

            /// <summary>
            /// Unsubscribes from the request, then shows the row as failed.
            /// </summary>
            private void FinishInstallationFailedRequest()
            {
                this.DoRemoveInstallEvents();

                this.FillFailedInstallingRequestInfo();
            }

            private void FillFailedInstallingRequestInfo()
            {
                try
                {
                    if (this._objForm.InvokeRequired)
                    {
                        this._objForm.Invoke(new IntDelegate((iValue) =>
                        {
                            this._objForm.FillFailedInstallingRequestInfo(iValue);
                        }
                        ), this._iCurrentInstallIndex);
                    }
                    else
                    {
                        this._objForm.FillFailedInstallingRequestInfo(this._iCurrentInstallIndex);
                    }
                }
                catch (Exception excError)
                {
                    BRAVAFENLiveUpdaterDefaultInterface.LogError(excError);
                }
            }

            private void DoRemoveInstallEvents()
            {
                this._objCurrentInstallRequest.OnInstallPackageCompleted -= this._evInstallCompleted;
                this._objCurrentInstallRequest.OnInstallPackageProgressChanged -= this._evInstallProgressChanged;
                this._objCurrentInstallRequest.OnInstallPackageFailed -= this._evInstallFailed;
            }


            /// <summary>
            /// One download is done. If nothing is installing and installs are not deferred to the
            /// end, row 0 is installed directly, because the install index already starts at 0;
            /// other rows go through MoveToNextInstall. Then the next download starts. For example,
            /// row 0 finishes, so row 0 installs and row 1 downloads. If row 0's install ends
            /// first, MoveToNextInstall waits. When row 1 then finishes, install moves to row 1.
            /// </summary>
            private void RequestFinished()
            {
                this._bIsDownloading = false;

                this.FinishRequest();

                if (!this._bIsInstalling && !this._objForm._bInstallAndCloseUponFinish)
                {
                    if (this._iCurrentDownloadIndex == 0)
                    {
                        this.StartRequestInstallation();
                    }
                    else
                    {
                        this.MoveToNextInstall();
                    }
                }

                this.MoveToNextDownload();
            }

            /// <summary>
            /// Enters the unpacking phase. Resetting the stored percent to 0 makes the next tick
            /// differ from the last pushed value, so the unpacking text is drawn from 0.
            /// </summary>
            private void DownloadCompleted()
            {
                this._bIsDownloaded = true;

                try
                {
                    if (this._objForm.InvokeRequired)
                    {
                        this._objForm.Invoke(new IntDelegate((iValue) =>
                        {
                            this._objForm.FillCompleteDownloadInfo(iValue);
                        }
                        ), this._iCurrentDownloadIndex);
                    }
                    else
                    {
                        this._objForm.FillCompleteDownloadInfo(this._iCurrentDownloadIndex);
                    }
                }
                catch (Exception excError)
                {
                    BRAVAFENLiveUpdaterDefaultInterface.LogError(excError);
                }

                this._iDownloadProgressPct = 0;
            }

            /// <summary>
            /// A failure before the download completed asks the user whether to retry, and Invoke
            /// blocks until they answer. A failure during unpacking counts as an error and skips to
            /// the next request, with Close shown if nothing else is left to run.
            /// </summary>
            private void DownloadFailed(Exception excError) 
            {
                this._bIsDownloading = false;

                BRAVAFENLiveUpdaterDefaultInterface.LogError(excError);

                this.DoRemoveDownloadEvents();

                this.FillFailedDownloadInfo();

                if (!this._bIsDownloaded)
                {
                    CheckRetry();
                    return;
                }
                else
                {
                    this._bHadErrors = true;
                    this.MoveToNextDownload();

                    if (!this._bIsInstalling && !this._bIsDownloading)
                    {
                        if (this._iCurrentDownloadIndex == this._lstUpdateRequests.Count - 1 || this._iCurrentInstallIndex == this._lstUpdateRequests.Count - 1)
                        {
                            this.ShowCloseButton();
                        }
                    }
                }
            }

            private void CheckRetry()
            {
                try
                {
                    if (this._objForm.InvokeRequired)
                    {
                        this._objForm.Invoke(new IntDelegate((iValue) =>
                        {
                            this._objForm.CheckRetryDownload(iValue);
                        }
                        ), this._iCurrentDownloadIndex);
                    }
                    else
                    {
                        this._objForm.CheckRetryDownload(this._iCurrentDownloadIndex);
                    }
                }
                catch (Exception excError)
                {
                    BRAVAFENLiveUpdaterDefaultInterface.LogError(excError);
                }
            }

            private void FillFailedDownloadInfo()
            {
                try
                {
                    if (this._objForm.InvokeRequired)
                    {
                        this._objForm.Invoke(new IntDelegate((iValue) =>
                        {
                            this._objForm.FillFailedDownloadInfo(iValue);
                        }
                        ), this._iCurrentDownloadIndex);
                    }
                    else
                    {
                        this._objForm.FillFailedDownloadInfo(this._iCurrentDownloadIndex);
                    }
                }
                catch (Exception excError)
                {
                    BRAVAFENLiveUpdaterDefaultInterface.LogError(excError);
                }
            }

            private void ShowCloseButton()
            {
                try
                {
                    if (this._objForm.InvokeRequired)
                    {
                        this._objForm.Invoke(new VoidDelegate(() =>
                        {
                            this._objForm.ShowCloseButton();
                        }
                        ));
                    }
                    else
                    {
                        this._objForm.ShowCloseButton();
                    }
                }
                catch (Exception excError)
                {
                    BRAVAFENLiveUpdaterDefaultInterface.LogError(excError);
                }
            }

            /// <summary>
            /// Counts the success before unsubscribing, so SucessfulyInstalledLibraries includes it
            /// when the next install starts.
            /// </summary>
            private void InstallCompleted()
            {
                this._bIsInstalling = false;
                this._iSucessfulyInstalledLibraries++;

                this.FinishInstallationRequest();
                this.MoveToNextInstall();
            }

            /// <summary>
            /// When installs are deferred to the end, the chain is not advanced here. Close appears
            /// when nothing is running and either index is on the last row.
            /// </summary>
            private void InstallFailed(Exception excError)
            {
                this._bHadErrors = true;

                this._bIsInstalling = false;

                BRAVAFENLiveUpdaterDefaultInterface.LogError(excError);

                this.FinishInstallationFailedRequest();

                if (!this._objForm._bInstallAndCloseUponFinish)
                {
                    MoveToNextInstall();
                }

                if (!this._bIsInstalling && !this._bIsDownloading)
                {
                    if (this._iCurrentDownloadIndex == this._lstUpdateRequests.Count - 1 || this._iCurrentInstallIndex == this._lstUpdateRequests.Count - 1)
                    {
                        this.ShowCloseButton();
                    }
                }
            }

            /// <summary>
            /// A cancel stops the chain. Otherwise the index advances and the progress values
            /// reset. Once a run starts the check box column is hidden, so the next download always
            /// starts; while it is visible, an unticked row is skipped by recursion. On the last
            /// row only manual, install-at-end mode goes on to AllRequestsCompleted.
            /// </summary>
            private void MoveToNextDownload()
            {
                if (this._bCancelled)
                {
                    return;
                }

                if (this._iCurrentDownloadIndex < this._lstUpdateRequests.Count - 1)
                {
                    _iCurrentDownloadProgressPct = 0;
                    this._iDownloadProgressPct = 0;
                    this._iCurrentDownloadIndex++;

                    DataGridViewCheckBoxCell chkInstallCheck = (DataGridViewCheckBoxCell)this._objForm.dgProducts[this._objForm.colInstallCheck.Index, this._iCurrentInstallIndex];

                    if (!this._objForm.colInstallCheck.Visible || (bool)chkInstallCheck.FormattedValue)
                    {
                        this.DoStartRequest();
                    }
                    else
                    {
                        MoveToNextDownload();
                    }
                }
                else if(!this._objForm._bAutoStartInstall && this._objForm._bInstallAndCloseUponFinish)
                {
                    this.AllRequestsCompleted();
                }
            }

            /// <summary>
            /// Returns without advancing while the next row to install is the one still
            /// downloading. RequestFinished calls this again once that download ends. Progress
            /// values reset so the previous row's values are not pushed onto the new one. Past the
            /// last row the run is marked finished.
            /// </summary>
            private void MoveToNextInstall()
            {
                if (this._bCancelled)
                {
                    return;
                }

                if (this._iCurrentDownloadIndex == (this._iCurrentInstallIndex + 1) && this._bIsDownloading)
                {
                    return;
                }

                if (this._iCurrentInstallIndex < this._lstUpdateRequests.Count - 1)
                {
                    _sCurrentInstallStepTitle = null;
                    _iCurrentInstallProgressPct = 0;
                    this._iInstallProgressPct = 0;
                    this._sInstallStepTitle = null;

                    this._iCurrentInstallIndex++;
                    this.StartRequestInstallation();
                }
                else
                {
                    this.AllInstallationRequestsCompleted();
                }
            }

            /// <summary>
            /// Installs every request in list order with InstallPackage, then closes the form. It
            /// runs on the thread that raised the last RequestFinished.
            /// </summary>
            private void AllRequestsCompleted()
            {
                foreach (OFCUpdateRequest objRequest in this._lstUpdateRequests)
                {
                    objRequest.InstallPackage();
                }

                this.CloseForm();
            }

            private void CloseForm()
            {
                try
                {
                    if (this._objForm.InvokeRequired)
                    {
                        this._objForm.Invoke(new VoidDelegate(() => 
                        { 
                            this._objForm.CloseForm(); 
                        }));
                    }
                    else
                    {
                        this._objForm.CloseForm();
                    }
                }
                catch (Exception excError)
                {
                    BRAVAFENLiveUpdaterDefaultInterface.LogError(excError);
                }
            }

            /// <summary>
            /// Setting this flag keeps OnShown from starting the run again when the form is
            /// restored.
            /// </summary>
            private void AllInstallationRequestsCompleted()
            {
                this._bIsFinished = true;
                this.FillAllInstallationRequestsCompleted();
            }

            private void FillAllInstallationRequestsCompleted()
            {
                try
                {
                    if (this._objForm.InvokeRequired)
                    {
                        this._objForm.Invoke(new VoidDelegate(() =>
                            {
                                this._objForm.FillAllInstallationRequestsCompleted();
                            }
                        ));
                    }
                    else
                    {
                        this._objForm.FillAllInstallationRequestsCompleted();
                    }
                }
                catch (Exception excError)
                {
                    BRAVAFENLiveUpdaterDefaultInterface.LogError(excError);
                }
            }

            /// <summary>
            /// The cancel flag is set first, so any Move... call still in flight stops chaining.
            /// The running flags are cleared only after the form has marked the rows, because
            /// FillStopRequestInfo reads IsInstalling to decide which rows count as
            /// install-stopped.
            /// </summary>
            private void StopRequests()
            {
                this._bCancelled = true;

                if (this._bIsDownloading && this._objCurrentDownloadRequest != null)
                {
                    this._objCurrentDownloadRequest.CancelDownload();
                }

                if (this._bIsInstalling && this._objCurrentInstallRequest != null)
                {
                    this._objCurrentInstallRequest.CancelInstall();
                }

                this.FillStopRequestInfo();

                this._bIsDownloading = false;
                this._bIsInstalling = false;
            }

            private void FillStopRequestInfo()
            {
                try
                {
                    if (this._objForm.InvokeRequired)
                    {
                        this._objForm.Invoke(new DoubleIntDelegate((iValue1, iValue2) =>
                        {
                            this._objForm.FillStopRequestInfo(iValue1, iValue2);
                        }
                        ), this._iCurrentDownloadIndex, this._iCurrentInstallIndex);
                    }
                    else
                    {
                        this._objForm.FillStopRequestInfo(this._iCurrentDownloadIndex, this._iCurrentInstallIndex);
                    }
                }
                catch (Exception excError)
                {
                    BRAVAFENLiveUpdaterDefaultInterface.LogError(excError);
                }
            }

            #endregion

            #region Events

            private void Request_DownloadCompleted(OFCUpdateRequest objSender)
            {
                this.DownloadCompleted();
            }

            private void Request_DownloadFailed(OFCUpdateRequest objSender, Exception excError) 
            {
                this.DownloadFailed(excError);
            }

            private void Request_RequestFinished(OFCUpdateRequest objSender)
            {
                this.RequestFinished();
            }

            /// <summary>
            /// Only stores the value under the lock. The timer decides when to draw it, which
            /// limits grid updates however often the request reports progress.
            /// </summary>
            private void Request_ProgressChanged(OFCUpdateRequest objSender, int iProgressPct)
            {
                lock (_objDownloadStepLocker)
                {
                    this._iDownloadProgressPct = iProgressPct;
                }
            }

            /// <summary>
            /// Called from the timer tick on the UI thread. It picks unpacking or download text by
            /// _bIsDownloaded.
            /// </summary>
            private void ReportDownloadProgress()
            {
                if (this._bIsDownloaded)
                {
                    try
                    {
                        if (this._objForm.InvokeRequired)
                        {
                            this._objForm.Invoke(new DoubleIntDelegate((iDownloadProgressPct, iCurrentDownloadIndex) =>
                            {
                                this._objForm.UnpackingDownloadProgressChanged(iDownloadProgressPct, iCurrentDownloadIndex);
                            }
                            ), this._iDownloadProgressPct, this._iCurrentDownloadIndex);
                        }
                        else
                        {
                            this._objForm.UnpackingDownloadProgressChanged(this._iDownloadProgressPct, this._iCurrentDownloadIndex);
                        }
                    }
                    catch (Exception excError)
                    {
                        BRAVAFENLiveUpdaterDefaultInterface.LogError(excError);
                    }
                }
                else
                {
                    try
                    {
                        if (this._objForm.InvokeRequired)
                        {
                            this._objForm.Invoke(new DoubleIntDelegate((iDownloadProgressPct, iCurrentDownloadIndex) =>
                            {
                                this._objForm.DownloadProgressChanged(iDownloadProgressPct, iCurrentDownloadIndex);
                            }
                            ), this._iDownloadProgressPct, this._iCurrentDownloadIndex);
                        }
                        else
                        {
                            this._objForm.DownloadProgressChanged(this._iDownloadProgressPct, this._iCurrentDownloadIndex);
                        }
                    }
                    catch (Exception excError)
                    {
                        BRAVAFENLiveUpdaterDefaultInterface.LogError(excError);
                    }
                }
            }

            /// <summary>
            /// A null title keeps the previous step title, so only the percent changes on the grid.
            /// </summary>
            private void Requestt_OnInstallPackageProgressChanged(OFCUpdateRequest objSender, string sStepTitle, int iProgressPct)
            {
                lock (_objInstallStepLocker)
                {
                    if (sStepTitle != null)
                    {
                        this._sInstallStepTitle = sStepTitle;
                    }
                    this._iInstallProgressPct = iProgressPct;
                }
            }

            /// <summary>
            /// Called from the timer tick on the UI thread. It sends the stored title, percent and
            /// install row to the form.
            /// </summary>
            private void ReportInstallProgress()
            {
                try
                {
                    if (this._objForm.InvokeRequired)
                    {
                        this._objForm.Invoke(new InstallProgressDelegate((sInstallStepTitle, iInstallProgressPct, iCurrentInstallIndex) =>
                        {
                            this._objForm.InstallProgressChanged(sInstallStepTitle, iInstallProgressPct, iCurrentInstallIndex);
                        }
                        ), this._sInstallStepTitle, this._iInstallProgressPct, this._iCurrentInstallIndex);
                    }
                    else
                    {
                        this._objForm.InstallProgressChanged(this._sInstallStepTitle, this._iInstallProgressPct, this._iCurrentInstallIndex);
                    }
                }
                catch (Exception excError)
                {
                    BRAVAFENLiveUpdaterDefaultInterface.LogError(excError);
                }
            }

            private void Request_OnInstallPackageCompleted(OFCUpdateRequest objSender)
            {
                this.InstallCompleted();
            }

            private void Request_OnInstallPackageFailed(OFCUpdateRequest objSender, Exception excError)
            {
                this.InstallFailed(excError);
            }

            #endregion
        }

        #endregion
    }
}
