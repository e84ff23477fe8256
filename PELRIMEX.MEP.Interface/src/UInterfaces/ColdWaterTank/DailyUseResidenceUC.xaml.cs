/*
 * Code-behind for a WPF user control whose only logic, beyond loading the XAML, is selecting all
 * text in a text box that gets mouse capture or keyboard focus.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace PELRIMEX.MEP.Interface.UInterfaces.ColdWaterTank
{
    /// <summary>
    /// DailyUseResidenceUC.xaml 的交互逻辑
    /// </summary>
    public partial class DailyUseResidenceUC : UserControl
    {
        public DailyUseResidenceUC()
        {
            InitializeComponent();
        }

        private void TextBox_GotMouseCapture(object sender, MouseEventArgs e)
        {
            var textbox = sender as TextBox;
            if (textbox == null) return;
            Keyboard.Focus(textbox);
            textbox.SelectAll();
        }

        /// <summary>
        /// A null result from the "as" cast means the sender was not a TextBox, and nothing is
        /// changed.
        /// </summary>
        private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var textbox = sender as TextBox;
            if (textbox == null) return;
            Keyboard.Focus(textbox);
            textbox.SelectAll();
        }
    }
}
