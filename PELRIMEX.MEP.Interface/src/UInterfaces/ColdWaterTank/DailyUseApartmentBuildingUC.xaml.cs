/*
 * Code-behind for a WPF user control that loads its XAML and selects all of a text box's text when
 * it is clicked or focused, so new input replaces the old value.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace PELRIMEX.MEP.Interface.UInterfaces.ColdWaterTank
{
    /// <summary>
    /// DailyUseApartmentBuildingUC.xaml 的交互逻辑
    /// </summary>
    public partial class DailyUseApartmentBuildingUC : UserControl
    {
        public DailyUseApartmentBuildingUC()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This runs when a click gives the text box mouse capture. A sender that is not a TextBox
        /// is ignored.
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
