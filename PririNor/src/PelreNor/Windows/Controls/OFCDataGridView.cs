namespace PelreNor.Windows.Controls
{
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>
    /// The grid used in the products' windows. Its windows fill each bound row from RowsAdded,
    /// so the rows a data source brings raise RowsAdded once the binding is complete, in case the
    /// underlying grid has not raised it for them (Mono's does not).
    /// </summary>
    public class OFCDataGridView : DataGridView
    {
        private bool _bRowsAddedSinceBinding;

        public OFCDataGridView()
        {
        }

        protected override void OnRowsAdded(DataGridViewRowsAddedEventArgs e)
        {
            _bRowsAddedSinceBinding = true;
            base.OnRowsAdded(e);
        }

        protected override void OnDataBindingComplete(DataGridViewBindingCompleteEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.Reset && !_bRowsAddedSinceBinding && this.Rows.Count > 0)
            {
                this.OnRowsAdded(new DataGridViewRowsAddedEventArgs(0, this.Rows.Count));
            }
            _bRowsAddedSinceBinding = false;
            base.OnDataBindingComplete(e);
        }
    }
}
