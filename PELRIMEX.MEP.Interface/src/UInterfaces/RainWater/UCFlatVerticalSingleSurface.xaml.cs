/*
 * Code-behind for a user control whose text boxes select all of their text on a click or on
 * keyboard focus, so that a typed value overwrites the old one.
 */
using System.Windows.Controls;
using System.Windows.Input;

// ReSharper disable once CheckNamespace
namespace PELRIMEX.MEP.Interface.UInterfaces.RainWater
{
    /// <summary>
    /// Interaction logic for UCFlatVerticalSingleSurface.xaml
    /// </summary>
    public partial class UCFlatVerticalSingleSurface
    {
        public UCFlatVerticalSingleSurface()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Mouse capture from a click focuses the box and selects everything; senders that are not
        /// a TextBox are ignored.
        /// </summary>
        private void TextBox_GotMouseCapture(object sender, MouseEventArgs e)
        {
            var textBox = sender as TextBox;

            if (textBox != null)
            {
                Keyboard.Focus(textBox);
                textBox.SelectAll();
            }
        }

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
