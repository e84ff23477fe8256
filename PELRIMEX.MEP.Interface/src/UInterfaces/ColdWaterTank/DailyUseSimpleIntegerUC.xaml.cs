/*
 * Code-behind for a WPF user control that builds its XAML layout and makes text boxes select their
 * full content on mouse capture or keyboard focus, ready to be overwritten.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace PELRIMEX.MEP.Interface.UInterfaces.ColdWaterTank
{
    /// <summary>
    /// DailyUseSimpleIntegerUC.xaml 的交互逻辑
    /// </summary>
    public partial class DailyUseSimpleIntegerUC : UserControl
    {
        public DailyUseSimpleIntegerUC()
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
        /// This covers focus that arrives without a click, for example by Tab. Senders that are not
        /// a TextBox are skipped.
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
