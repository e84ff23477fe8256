/*
 * Shows a local report file in a report viewer, filling its parameters and its first data source
 * from the imported item set passed to the constructor. The constructor builds the viewer control
 * and stores the inputs. The form's Load event then starts a background worker that sets the
 * report path, parameters and data source, while a wait dialog runs on its own thread. When the
 * worker ends, the completion handler either logs and shows the error or refreshes the viewer, and
 * then stops the wait dialog. Depending on the parameters the report declares, the rows are either
 * every imported item as is, or items grouped by parent and by complete key with their quantities
 * counted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.Reporting.WinForms;

using PELRIMEX.Common.Interface;
using PELRIMEX.Common.Interface.Services;
using ZenleRix.Classes;

namespace ZenleRix
{
    /// <summary>
    /// Reporting. Presentation class for BRAVAFEN Reports.
    /// </summary>
    public class BRAVAFENReportViewer : OFCBaseForm
    {
        # region Constants

        /// <summary>
        /// The {0} placeholder receives the worker exception's Message in the completion handler.
        /// </summary>
        private const string CONST_S_ERROR_DISPLAYING_REPORT = "There was an unexpected error trying to display the selected report. Please try again or contact the product support team at support@helpdesk.example.\n\nError message: {0}";
        private const string CONST_S_ERROR_DISPLAYING_REPORT_CAPTION = "Error Displaying Report";

        #endregion

        #region Fields

        /// <summary>
        /// Source of both the parameter values (Generator, Count) and the report rows; it is read
        /// on the worker thread.
        /// </summary>
        private BRAVAFEN_REPORT_IMPORT _objProposalImport;
        private string _sReportFullFileName;
        /// <summary>
        /// Created anew by each LoadReport call and stopped by the completion handler.
        /// </summary>
        private WaitThreadDialog _objMarquee;
        private ReportViewer _rvJournalViewer;
        private System.ComponentModel.IContainer components;

        #endregion

        #region Constructor

        public BRAVAFENReportViewer(BRAVAFEN_REPORT_IMPORT objProposalImport, string sReportFullFileName, string sCultureName) : base(sCultureName)
        {
            // Hooked up before InitializeComponent runs, so it is in place before any designer
            // settings are applied.
            DialogAutoPositioner.AttachPositionerToForm(this);

            InitializeComponent();

            var resources = new System.ComponentModel.ComponentResourceManager(typeof(BRAVAFENReportViewer));

            // The viewer is built here in code rather than in InitializeComponent, and its layout
            // comes from the "rvJournalViewer" resource entries. Nothing is loaded yet; loading
            // waits for the Load event.
            this._rvJournalViewer = new ReportViewer();
            resources.ApplyResources(this._rvJournalViewer, "rvJournalViewer");
            this._rvJournalViewer.DocumentMapCollapsed = true;
            this._rvJournalViewer.Name = "rvJournalViewer";
            this._rvJournalViewer.ZoomMode = Microsoft.Reporting.WinForms.ZoomMode.FullPage;
            this._rvJournalViewer.ReportError += new Microsoft.Reporting.WinForms.ReportErrorEventHandler(this.rvJournalViewer_ReportError);
            this._rvJournalViewer.Parent = this;
            
            this.Controls.Add(this._rvJournalViewer);

            _objProposalImport = objProposalImport;
            _sReportFullFileName = sReportFullFileName;
        }

        #endregion

        #region Finalizer

        /// <summary>
        /// Disposes the viewer and the container only on an explicit Dispose, not during
        /// finalization. InitializeComponent never assigns components, so the null check lets it be
        /// skipped.
        /// </summary>
        protected override void Dispose(bool bDisposing)
        {                      
            if (bDisposing)
            {
                if (_rvJournalViewer != null)
                {
                    _rvJournalViewer.Dispose();
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(bDisposing);
        }

        #endregion

        #region Methods

        private void LoadReport()
        {

            // Reset drops any earlier report definition, so the path, parameters and data sources
            // set by DoLoadReport start from a clean state.
            _rvJournalViewer.Reset();

            //Load Local Mode
            _rvJournalViewer.ProcessingMode = ProcessingMode.Local;

            System.ComponentModel.BackgroundWorker objLoader = new System.ComponentModel.BackgroundWorker();

            objLoader.DoWork += new DoWorkEventHandler(objLoader_DoWork);
            objLoader.RunWorkerCompleted += new RunWorkerCompletedEventHandler(objLoader_RunWorkerCompleted);

            // The worker starts before the wait dialog exists. LoadReport runs on the UI thread
            // from the Load handler, so the completion event is posted back to that thread and can
            // only run after _objMarquee below has been assigned.
            objLoader.RunWorkerAsync();

            _objMarquee = new WaitThreadDialog();
            _objMarquee.StartDialogThread();
        }

        private void objLoader_DoWork(object sender, DoWorkEventArgs e)
        {
            DoLoadReport();
        }

        private void objLoader_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Unhooking both handlers lets the worker object drop its references to this form.
            BackgroundWorker objLoader = (sender as BackgroundWorker);
            objLoader.DoWork -= new DoWorkEventHandler(objLoader_DoWork);
            objLoader.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(objLoader_RunWorkerCompleted);

            // An exception thrown inside DoLoadReport arrives here as e.Error. An exception it
            // catches itself (GetParameters, GetDataSourceNames) leaves e.Error null, so the
            // report is refreshed anyway.
            if (e.Error != null)
            {
                ServiceLogger.LogMessage(
                    String.Format("**** ERROR trying to display the report {0}. See details below.", _sReportFullFileName));
                ServiceLogger.LogError(e.Error);
                MessageBox.Show(
                    String.Format(CONST_S_ERROR_DISPLAYING_REPORT, e.Error.Message),
                    CONST_S_ERROR_DISPLAYING_REPORT_CAPTION,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }
            else
            {
                // Renders the report with whatever path, parameters and data source DoLoadReport
                // managed to set.
                this._rvJournalViewer.RefreshReport();
            }
            _objMarquee.KillDialogThread();
        }

        private void DoLoadReport()
        {
            // These two flags are set only by the report's declared parameter names and later
            // select how GetReportDataSource builds the rows.
            int iDataSourceType = 0;
            int iGroupTieldQuantityByFamily = 0;
            ArrayList arrReportParameterCollection = new ArrayList();

            Cursor.Current = Cursors.WaitCursor;
            try
            {
                _rvJournalViewer.LocalReport.ReportPath = GetReportFullFileName();
                _rvJournalViewer.LocalReport.EnableHyperlinks = true;
                _rvJournalViewer.LocalReport.EnableExternalImages = true;

                ReportParameterInfoCollection rpicReportParametersCollection = null;
                try
                {
                    rpicReportParametersCollection = _rvJournalViewer.LocalReport.GetParameters();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                    // Returning here skips both the parameter and the data source setup. The
                    // finally block still restores the cursor.
                    return;
                }

                // Only Generator and TotalOfItems receive values. GroupingFamily and
                // GroupTieldQuantity act as switches, and any other declared parameter keeps its
                // report default.
                foreach (ReportParameterInfo rpiReportParameterInfo in rpicReportParametersCollection)
                {
                    switch (rpiReportParameterInfo.Name)
                    {                        
                        case "GroupingFamily":
                            {
                                iDataSourceType = 1;
                                break;
                            }
                        case "Generator":
                            {
                                ReportParameter rpReportParameter = new ReportParameter(rpiReportParameterInfo.Name, _objProposalImport.Generator);
                                arrReportParameterCollection.Add(rpReportParameter);
                                break;
                            }
                        case "TotalOfItems":
                            {
                                ReportParameter rpReportParameter = new ReportParameter(rpiReportParameterInfo.Name, _objProposalImport.Count);
                                arrReportParameterCollection.Add(rpReportParameter);
                                break;
                            }
                        case "GroupTieldQuantity":
                            {
                                iGroupTieldQuantityByFamily = 1;
                                break;
                            }
                    }
                }

                // SetParameters is called only when at least one value was collected, and the
                // ArrayList is copied into the typed array it requires.
                if (arrReportParameterCollection.Count > 0)
                {
                    ReportParameter[] rpParameters = new ReportParameter[arrReportParameterCollection.Count];

                    for (int iIndex = 0; iIndex < arrReportParameterCollection.Count; iIndex++)
                    {
                        rpParameters[iIndex] = (ReportParameter)arrReportParameterCollection[iIndex];
                    }

                    _rvJournalViewer.LocalReport.SetParameters(rpParameters);

                }
                IList<string> hashReportDataSourceNames = null;
                try
                {
                    hashReportDataSourceNames = _rvJournalViewer.LocalReport.GetDataSourceNames();
                }
                catch
                {                   
                    return;
                }

                // Only the first data source the report declares is bound; every other declared
                // source is left without data.
                if (hashReportDataSourceNames.Count > 0)
                {
                    ReportDataSource sourceName = new ReportDataSource();
                    sourceName.Name = hashReportDataSourceNames[0];
                    sourceName.Value = GetReportDataSource(iDataSourceType, iGroupTieldQuantityByFamily);
                    // The existing sources are cleared so a rebinding replaces the earlier entry
                    // instead of adding a duplicate one.
                    _rvJournalViewer.LocalReport.DataSources.Clear();
                    _rvJournalViewer.LocalReport.DataSources.Add(sourceName);
                }
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }    
        }
        
        /// <summary>
        /// Type 1 returns the grouped list. Any other value returns every imported item in input
        /// order, unchanged.
        /// </summary>
        private object GetReportDataSource(int iDataSourceType, int iGroupTieldQuantityByFamily)
        {
            BRAVAFENReportItemList reportItemList = new BRAVAFENReportItemList();

            if (iDataSourceType == 1)
            {
                reportItemList = GetGroupingFamilyDataSource(iGroupTieldQuantityByFamily);
            }
            else
            {
                foreach (BRAVAFEN_REPORT_IMPORT_ITEM oISItem in _objProposalImport.ReportItems)
                {
                    reportItemList.Add(oISItem);
                }
            }

            return reportItemList;
        }

        private BRAVAFENReportItemList GetGroupingFamilyDataSource(int iGroupTieldQuantityByFamily)
        {
            BRAVAFEN_REPORT_IMPORT_ITEM dItem01;
            BRAVAFEN_REPORT_IMPORT_ITEM dItem02 = null;
            BRAVAFEN_REPORT_IMPORT_ITEM copyItem;
            BRAVAFEN_REPORT_IMPORT_ITEM iTItem;
            String sCompleteItemKey;
            BRAVAFENReportItemList reportItemList = new BRAVAFENReportItemList();

            Hashtable hashGroupedItems = new Hashtable();
            Hashtable hashGroupedSimpleItems = new Hashtable();

            hashGroupedItems.Clear();
            hashGroupedSimpleItems.Clear();

            // A child is attached to its parent only if the parent came earlier in ReportItems.
            // Otherwise the child is stored under its own ItemID as a group of its own, and is not
            // copied. A repeated ItemID makes Hashtable.Add throw, which reaches the completion
            // handler as e.Error.
            foreach (BRAVAFEN_REPORT_IMPORT_ITEM oITItem in _objProposalImport.ReportItems)
            {
                if (oITItem.ParentID != "")
                {
                    dItem02 = (BRAVAFEN_REPORT_IMPORT_ITEM)hashGroupedItems[oITItem.ParentID];
                    if (dItem02 == null)
                    {
                        hashGroupedItems.Add(oITItem.ItemID, oITItem);
                        continue;
                    }
                    dItem02.AddTiedItem(oITItem);
                    continue;
                }
                // Top-level items are copied, so the tied items attached below go onto the copy
                // rather than onto the imported object.
                copyItem = oITItem.Copy();
                hashGroupedItems.Add(copyItem.ItemID, copyItem);
            }

            // Entries whose complete key matches are merged into the first one seen: each further
            // match adds one to its Quantity. For example, three matching items, the first with
            // Quantity 1, leave a single entry with Quantity 3. Hashtable enumeration order is
            // unspecified, so the row order does not follow the input.
            foreach (DictionaryEntry desGroupedItem in hashGroupedItems)
            {
                iTItem = (BRAVAFEN_REPORT_IMPORT_ITEM)desGroupedItem.Value;
                sCompleteItemKey = iTItem.GetCompleteItemKey();
                if (hashGroupedSimpleItems[sCompleteItemKey] != null)
                {
                    ((BRAVAFEN_REPORT_IMPORT_ITEM)hashGroupedSimpleItems[sCompleteItemKey]).Quantity++;
                }
                else
                {
                    hashGroupedSimpleItems.Add(sCompleteItemKey, iTItem);
                }
            }

            foreach (DictionaryEntry desGroupedSimpleItem in hashGroupedSimpleItems)
            {
                // With the GroupTieldQuantity switch on, each tied item's quantity is scaled by
                // its merged parent's quantity. For example, a parent merged to 3 with a tied item
                // of quantity 2 gives 6.
                if (iGroupTieldQuantityByFamily >= 1)
                {
                    BRAVAFEN_REPORT_IMPORT_ITEM item = (BRAVAFEN_REPORT_IMPORT_ITEM)desGroupedSimpleItem.Value;

                    foreach (BRAVAFEN_REPORT_IMPORT_ITEM auxTiedItem in item.GetAuxTieldList)
                    {
                        auxTiedItem.Quantity = auxTiedItem.Quantity * item.Quantity;
                    }
                    reportItemList.AddItems(item);
                }
                else
                {
                    dItem01 = (BRAVAFEN_REPORT_IMPORT_ITEM)desGroupedSimpleItem.Value;
                    reportItemList.AddItems(dItem01);
                }  
            }
            return reportItemList;
        }

        /// <summary>
        /// Returns the path stored by the constructor unchanged.
        /// </summary>
        private string GetReportFullFileName()
        {
            return _sReportFullFileName;
        }

        #endregion
        
        #region Handlers

        /// <summary>
        /// Loading waits for the Load event, so the form and its viewer exist before the worker
        /// touches them.
        /// </summary>
        private void BRAVAFENReportViewer_Load(object sender, EventArgs e)
        {
            LoadReport();     
        }

        private void BRAVAFENReportViewer_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                // The viewer is removed and cleared, and its ReportError handler unhooked, when
                // the form closes. Any exception is shown as a warning instead of escaping the
                // close.
                this.Controls.Remove(_rvJournalViewer);
                _rvJournalViewer.Clear();

                _rvJournalViewer.ReportError -= new Microsoft.Reporting.WinForms.ReportErrorEventHandler(rvJournalViewer_ReportError);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Report viewer unexpected exception: " + ex.ToString(), 
                    "Unexpected Exception",
                    MessageBoxButtons.OK, 
                    MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Only logs the error. e.Handled is left unset, so the viewer still shows its own error
        /// message.
        /// </summary>
        private void rvJournalViewer_ReportError(object sender, Microsoft.Reporting.WinForms.ReportErrorEventArgs e)
        {
            ServiceLogger.LogMessage(
                    "WARNING: the report system has catch an unexpected error. See details below.");
            ServiceLogger.LogError(e.Exception);
        }

        #endregion

        #region Designer

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BRAVAFENReportViewer));
            this.SuspendLayout();
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.MinimizeBox = false;
            this.Name = "BRAVAFENReportViewer";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.BRAVAFENReportViewer_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.BRAVAFENReportViewer_FormClosed);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
