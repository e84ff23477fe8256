/*
 * Code-behind for a WPF user control that builds its XAML content and makes any text box select
 * its whole text on click or on keyboard focus.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace PELRIMEX.MEP.Interface.UInterfaces.ColdWaterTank
{
    /// <summary>
    /// DailyUseManualCalcUC.xaml 的交互逻辑
    /// </summary>
    public partial class DailyUseManualCalcUC : UserControl
    {
        public DailyUseManualCalcUC()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Forcing keyboard focus before SelectAll makes a click on an unfocused box end with the
        /// box focused and its text fully highlighted.
        /// </summary>
        private void TextBox_GotMouseCapture(object sender, MouseEventArgs e)
        {
            var textbox = sender as TextBox;
            if (textbox == null) return;
            Keyboard.Focus(textbox);
            textbox.SelectAll();
        }

        private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var textbox = sender as TextBox;
            if (textbox == null) return;
            Keyboard.Focus(textbox);
            textbox.SelectAll();
        }
    }
}
