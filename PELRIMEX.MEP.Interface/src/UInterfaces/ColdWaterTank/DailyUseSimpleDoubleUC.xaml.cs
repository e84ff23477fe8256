/*
 * Code-behind for a WPF user control that loads its XAML and selects all of a text box's text
 * whenever the box is clicked or tabbed into, so typing overwrites it.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace PELRIMEX.MEP.Interface.UInterfaces.ColdWaterTank
{
    /// <summary>
    /// DailyUseSimpleDoubleUC.xaml 的交互逻辑
    /// </summary>
    public partial class DailyUseSimpleDoubleUC : UserControl
    {
        public DailyUseSimpleDoubleUC()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Both handlers do the same steps: the cast guards against a non-TextBox sender, then
        /// focus is set and all text is selected.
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
