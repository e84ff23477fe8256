/*
 * Grid image column whose cells come from a DataGridViewProgressCell template set in its
 * constructor.
 */
using System.Windows.Forms;

namespace ZenleRix
{
	public class OFCDataGridViewProgressColumn : DataGridViewImageColumn
	{
		public OFCDataGridViewProgressColumn()
		{
			this.CellTemplate = new DataGridViewProgressCell();
		}
	}
}
