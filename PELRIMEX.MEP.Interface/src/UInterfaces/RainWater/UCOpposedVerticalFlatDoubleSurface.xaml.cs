/*
 * Code-behind for a user control whose text boxes highlight their full content when clicked or
 * when they receive keyboard focus, so that new input replaces the existing value.
 */
using System.Windows.Controls;
using System.Windows.Input;

// ReSharper disable once CheckNamespace
namespace PELRIMEX.MEP.Interface.UInterfaces.RainWater
{
    /// <summary>
    /// Interaction logic for UCOpposedVerticalFlatDoubleSurface.xaml
    /// </summary>
    public partial class UCOpposedVerticalFlatDoubleSurface
    {
        public UCOpposedVerticalFlatDoubleSurface()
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
        /// Keyboard focus, for example from tabbing, leads to the same full selection as a click.
        /// Senders that are not TextBox do nothing.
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
