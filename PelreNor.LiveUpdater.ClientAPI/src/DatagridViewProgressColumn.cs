/*
 * Grid column whose cells are progress cells, with the progress cell's empty image shown by
 * default.
 */
using System.Windows.Forms;

namespace PelreNor.LiveUpdater.ClientAPI
{
    class DataGridViewProgressColumn : DataGridViewImageColumn
    {
        public DataGridViewProgressColumn()
        {
            // New rows clone this template, so each cell in the column is a progress cell.
            CellTemplate = new DataGridViewProgressCell();
            Image = DataGridViewProgressCell.emptyImage;
        }
    }
}
