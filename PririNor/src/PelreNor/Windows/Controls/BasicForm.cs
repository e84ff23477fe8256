namespace PelreNor.Windows.Controls
{
    using System.Windows.Forms;

    /// <summary>
    /// Base class of the products' windows.
    /// </summary>
    public class BasicForm : Form
    {
        public BasicForm()
        {
        }
    }
}
