/*
 * Code-behind for a user control whose text boxes select their whole text when clicked or focused
 * from the keyboard, so typing replaces the current value instead of inserting into it.
 */
using System.Windows.Controls;
using System.Windows.Input;

// ReSharper disable once CheckNamespace
namespace PELRIMEX.MEP.Interface.UInterfaces.RainWater
{
    /// <summary>
    /// Interaction logic for UCFlatHorizontalSurface.xaml
    /// </summary>
    public partial class UCFlatHorizontalSurface
    {
        public UCFlatHorizontalSurface()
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
        /// Focus arriving by Tab or from code gets the same whole-text selection as a click.
        /// Non-TextBox senders are skipped.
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
