/*
 * Code-behind for a WPF user control that loads its XAML and, for text boxes, selects the whole
 * text on click or on focus so that typed input replaces the old value.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace PELRIMEX.MEP.Interface.UInterfaces.ColdWaterTank
{
    /// <summary>
    /// DailyUseSlaughterhouseUC.xaml 的交互逻辑
    /// </summary>
    public partial class DailyUseSlaughterhouseUC : UserControl
    {
        public DailyUseSlaughterhouseUC()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A click gives the box mouse capture. Focusing it and then calling SelectAll leaves all
        /// of its text selected, and a non-TextBox sender is ignored.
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
