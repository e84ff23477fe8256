/*
 * Loads a proposal from an XCD file in the background and lets the user pick a report definition
 * to preview with that data. The constructor starts a background worker that reads the XCD against
 * a template from the reports directory while a wait dialog runs. When the worker finishes, the
 * wait dialog closes and any error is shown. On load, the list fills with the directory's report
 * files, the first one is selected and, when it is the only one, it is previewed at once and the
 * dialog closes. OK and double-click open the viewer for the selection and keep the dialog open
 * afterwards.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using PririNor.SGV.Framework.Actions;
using PririNor.SGV.Framework.Responses;
using ZenleRix.Classes;
using ZenleRix.Properties;

namespace ZenleRix
{
	/// <summary>
	/// Dialog that lists the available reports.
	/// </summary>
	public partial class OFCDSelectReport : OFCBaseForm
	{

    #region Properties

        /// <summary>
        /// Set before the worker starts and read on the worker thread, which deletes that file when
        /// it finishes.
        /// </summary>
        private string _sXCDFileName;

        /// <summary>
        /// Set while the load runs and cleared by the completion handler after the wait dialog is
        /// killed.
        /// </summary>
        private WaitThreadDialog _objThreadDialog = null;
        
        // XCD that is being used
        private BRAVAFEN_REPORT_IMPORT _objProposalImport = null;

        /// <summary>
        /// Both the report list and the XCD template are taken from this directory.
        /// </summary>
        private string _sReportsDiretory = null;

    #endregion

    #region Constructor
//--------------------------------------------------------------------------------------
        public  OFCDSelectReport(string sXCDFileName, string sReportsDirectory, string sCultureName) : base(sCultureName)
//--------------------------------------------------------------------------------------
		{
		    // Required for Windows Form Designer support
            InitializeComponent();

            // Created empty here and filled by the worker, then handed to every report viewer.
            _objProposalImport = new BRAVAFEN_REPORT_IMPORT();

            // Set directories
			_sReportsDiretory = sReportsDirectory;

            // Load data from XCD
            LoadProposalImport(sXCDFileName);
        }
    #endregion

    #region Public Methods and events

//--------------------------------------------------------------------------------------
		private void SelectReport_Load(object sender, System.EventArgs e)
//--------------------------------------------------------------------------------------
        {
            lvReports.Items.Clear();

            // Shows the assembly version of this form's own type.
            lblVersion.Text = GetType().Assembly.GetName().Version.ToString();

            try
            {
                // The pattern matches names whose extension starts with .rdl; any exception here,
                // such as a missing directory, falls to the catch below.
                string[] arrReports = System.IO.Directory.GetFiles(_sReportsDiretory, "*.rdl*");
                
                foreach (string fileName in arrReports)
                {
                    lvReports.Items.Add(Path.GetFileName(fileName));
                }

                if (lvReports.Items.Count > 0)
                {
                    // Selecting the first entry lets OK work without a click.
                    lvReports.SelectedIndices.Add(0);
                }

                // A single report skips the choice: it is previewed and the OK result closes the
                // dialog after the viewer returns.
                if (lvReports.Items.Count == 1)
                {
                    PreviewSelectedReport();
                    this.DialogResult = DialogResult.OK;
                }
            }
            catch
            {
                // An empty directory raises nothing, so this message only appears when listing
                // fails.
                MessageBox.Show(Resources.msgNoReportsFound, Resources.nmReports, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
		}
#endregion

    #region Private Methods

        //--------------------------------------------------------------------------------------
        private void LoadProposalImport(string sXCDFileName)
        //--------------------------------------------------------------------------------------
        {
            _sXCDFileName = sXCDFileName;

            BackgroundWorker _objThreadWorker = new BackgroundWorker();

            _objThreadWorker.DoWork += DoLoadProposalImport;
            _objThreadWorker.RunWorkerCompleted += LoadProposalImportCompleted;

            _objThreadDialog = new WaitThreadDialog();
            // The wait dialog starts after the worker, and the completion handler stops it.
            _objThreadWorker.RunWorkerAsync();
            _objThreadDialog.StartDialogThread();
        }

        //--------------------------------------------------------------------------------------
        private void DoLoadProposalImport(object sender, DoWorkEventArgs e)
        //--------------------------------------------------------------------------------------
        {
            // Reads the XCD
            System.IO.FileStream objFileStream = new FileStream(_sXCDFileName, FileMode.Open, FileAccess.Read);

            // The stream is opened before the try, so an open failure leaves the XCD file
            // undeleted.
            try
            {
                // The action receives the proposal object to fill, the open XCD stream and the
                // template path.
                object[] arrParms = new object[] { _objProposalImport, objFileStream, Path.Combine(GetReportsDirectory(), "XCDTemplate.xml") };

                SGVIActionResponse objActionResponse = null;

                SGVAAction objAction = SGVActionFactory.LoadFromXCD;
                objActionResponse = objAction.Execute(arrParms);
                
                try
                {
                    // Any exception from checking the response is rethrown with the read-error
                    // text; BackgroundWorker passes it to the completion handler as e.Error.
                    objActionResponse.ReportErrorMessage();
                }
                catch(Exception e2)
                {
                    throw new Exception(string.Format(Resources.msgReadXCDError, e2.Message));
                }
            }
            finally
            {
                // Close the stream
                objFileStream.Close();

                // Delete the xCD file
                File.Delete(_sXCDFileName);
            }
        }

        //--------------------------------------------------------------------------------------
        private void LoadProposalImportCompleted(object sender, RunWorkerCompletedEventArgs e)
        //--------------------------------------------------------------------------------------
        {
            BackgroundWorker _objThreadWorker = sender as BackgroundWorker;

            // Unhooks both handlers so the worker holds no reference to this form.
            _objThreadWorker.DoWork -= DoLoadProposalImport;
            _objThreadWorker.RunWorkerCompleted -= LoadProposalImportCompleted;

            if (_objThreadDialog != null)
            {
                _objThreadDialog.KillDialogThread();
                _objThreadDialog = null;
            }

            // Errors thrown in DoLoadProposalImport arrive here instead of being raised on the
            // worker thread.
            if (e.Error != null)
            {
                MessageBox.Show(e.Error.Message, Resources.msgTitleError, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        //--------------------------------------------------------------------------------------
        private string GetReportsDirectory()
        //--------------------------------------------------------------------------------------
        {
            return _sReportsDiretory;
        }

        //--------------------------------------------------------------------------------------
        private void PreviewSelectedReport()
        //--------------------------------------------------------------------------------------
        {
            // Callers keep a selection: Load selects index 0, and btnOk_Click returns when nothing
            // is selected.
            string sRDLFileName = Path.Combine(GetReportsDirectory(), lvReports.SelectedItems[0].Text);

            //Call the report preview dialog
            using (BRAVAFENReportViewer objReportViewer = new BRAVAFENReportViewer(_objProposalImport, sRDLFileName, CultureName))
            {
                // Modal, and the using block disposes the viewer once it closes.
                objReportViewer.ShowDialog();
            }
        }
    #endregion

    #region Events
//--------------------------------------------------------------------------------------
		private void btnOk_Click(object sender, System.EventArgs e)
//--------------------------------------------------------------------------------------
		{
			// None keeps the dialog open after the preview, so another report can be chosen.
			this.DialogResult = DialogResult.None;
			
            if( lvReports.SelectedItems.Count == 0)
			{                
                MessageBox.Show(Resources.msgSelectReport, Resources.nmReports, MessageBoxButtons.OK, MessageBoxIcon.Information);				
				return;
			}

            PreviewSelectedReport();
		}
		
//--------------------------------------------------------------------------------------
		private void btnCancel_Click(object sender, System.EventArgs e)
//--------------------------------------------------------------------------------------
		{
			// Cancel closes the dialog through an OK result.
			this.DialogResult = DialogResult.OK;
		}

//--------------------------------------------------------------------------------------
		private void lvReports_DoubleClick(object sender, System.EventArgs e)
//--------------------------------------------------------------------------------------
		{
			// A double-click follows the same path as OK, including the empty-selection message.
			btnOk_Click(sender, e);
		}

//--------------------------------------------------------------------------------------
		private void lvReports_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
//--------------------------------------------------------------------------------------
		{
            using (StringFormat sfColumn = new StringFormat())
            {
                // Maps the header alignment onto StringFormat, so Right becomes Far and any other
                // value falls back to Near.
                switch (e.Header.TextAlign)
                {
                    case HorizontalAlignment.Center:
                        sfColumn.Alignment = StringAlignment.Center;
                        break;
                    case HorizontalAlignment.Right:
                        sfColumn.Alignment = StringAlignment.Far;
                        break;
                    default:    // Corresponds to HorizontalAlignment.Left
                        sfColumn.Alignment = StringAlignment.Near;
                        break;
                }

                // Owner drawing paints the whole header, so the background is filled first.
                e.Graphics.FillRectangle(new SolidBrush(SystemColors.Window), e.Bounds);

                using (Font columnFont = new Font("Segoe UI", 12, FontStyle.Regular))
                {
                    e.Graphics.DrawString(e.Header.Text, columnFont, new SolidBrush(SystemColors.ControlText), e.Bounds, sfColumn);
                }

                ControlPaint.DrawBorder(e.Graphics, e.Bounds, SystemColors.ActiveBorder, ButtonBorderStyle.Solid);
            }
        }

        //--------------------------------------------------------------------------------------
        private void lvReports_DrawItem(object sender, DrawListViewItemEventArgs e)
        //--------------------------------------------------------------------------------------
        {
            if ((e.Item != null) && e.Item.Selected)
            {
                // An alpha of 76 out of 255 gives the highlight about 30% opacity over the list
                // background.
                Color colorSelected = Color.FromArgb(76, SystemColors.MenuHighlight);

                e.Graphics.FillRectangle(new SolidBrush(colorSelected), e.Bounds);

                ControlPaint.DrawBorder(e.Graphics, e.Bounds, SystemColors.ActiveBorder, ButtonBorderStyle.Solid);

                e.DrawText();
            }
            else
            {
                e.DrawBackground();

                // A border in the window colour blends into the background, so unselected rows
                // look borderless.
                ControlPaint.DrawBorder(e.Graphics, e.Bounds, SystemColors.Window, ButtonBorderStyle.Solid);

                e.DrawText();
            }
        }
    #endregion
    }
}
