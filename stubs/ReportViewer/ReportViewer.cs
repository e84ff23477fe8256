// Stand-in for the WinForms report viewer: a control over a local report. RefreshReport shows the
// rows of the first data source in a grid instead of rendering the report's layout.
using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;

namespace Microsoft.Reporting.WinForms
{
    public enum ProcessingMode
    {
        Local
    }

    public enum ZoomMode
    {
        FullPage
    }

    public class ReportErrorEventArgs : EventArgs
    {
        public ReportErrorEventArgs(Exception objException)
        {
            Exception = objException;
        }

        public Exception Exception { get; private set; }
    }

    public delegate void ReportErrorEventHandler(object sender, ReportErrorEventArgs e);

    public class ReportViewer : UserControl
    {
        private readonly DataGridView _dgvRows;

        public ReportViewer()
        {
            _dgvRows = new DataGridView();
            _dgvRows.Dock = DockStyle.Fill;
            _dgvRows.ReadOnly = true;
            _dgvRows.AllowUserToAddRows = false;
            Controls.Add(_dgvRows);
            Reset();
        }

        public LocalReport LocalReport { get; private set; }

        public ProcessingMode ProcessingMode { get; set; }

        public ZoomMode ZoomMode { get; set; }

        public bool DocumentMapCollapsed { get; set; }

        public event ReportErrorEventHandler ReportError;

        /// <summary>
        /// Back to an empty local report.
        /// </summary>
        public void Reset()
        {
            LocalReport = new LocalReport();
            _dgvRows.DataSource = null;
        }

        /// <summary>
        /// Shows the first data source's rows; an error is reported through ReportError.
        /// </summary>
        public void RefreshReport()
        {
            try
            {
                LocalReport.GetParameters();
                object objValue = LocalReport.DataSources.Count > 0 ? LocalReport.DataSources[0].Value : null;
                // A data source may be any IEnumerable; the grid binds to a list of its items.
                _dgvRows.DataSource = objValue is IEnumerable && !(objValue is IList) ? new ArrayList(((IEnumerable)objValue).Cast<object>().ToList()) : objValue;
            }
            catch (Exception objException)
            {
                if (ReportError != null)
                {
                    ReportError(this, new ReportErrorEventArgs(objException));
                }
            }
        }

        public void Clear()
        {
            _dgvRows.DataSource = null;
        }
    }
}
