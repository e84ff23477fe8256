/*
 * Code-behind for a user control whose text boxes select their full text when clicked or focused
 * by keyboard, so that typed input replaces the previous value.
 */
using System.Windows.Controls;
using System.Windows.Input;

// ReSharper disable once CheckNamespace
namespace PELRIMEX.MEP.Interface.UInterfaces.RainWater
{
    /// <summary>
    /// Interaction logic for UCSlantingSurface.xaml
    /// </summary>
    public partial class UCSlantingSurface
    {
        public UCSlantingSurface()
        {
            InitializeComponent();
        }

        private void TextBox_GotMouseCapture(object sender, MouseEventArgs e)
        {
            var textBox = sender as TextBox;

            if (textBox != null)
            {
                Keyboard.Focus(textBox);
                textBox.SelectAll();
            }
        }

        /// <summary>
        /// Keyboard focus, such as from Tab, produces the same whole-text selection as a click;
        /// non-TextBox senders are ignored.
        /// </summary>
        private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var textBox = sender as TextBox;

            if (textBox != null)
            {
                Keyboard.Focus(textBox);
                textBox.SelectAll();
            }
        }
    }
}
