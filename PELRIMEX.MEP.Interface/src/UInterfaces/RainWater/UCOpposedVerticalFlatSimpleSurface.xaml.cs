/*
 * Code-behind for a user control whose text boxes select their entire text whenever they are
 * clicked or gain keyboard focus, so that the user overwrites the old value by typing.
 */
using System.Windows.Controls;
using System.Windows.Input;

// ReSharper disable once CheckNamespace
namespace PELRIMEX.MEP.Interface.UInterfaces.RainWater
{
    /// <summary>
    /// Interaction logic for UCOpposedVerticalFlatSimpleSurface.xaml
    /// </summary>
    public partial class UCOpposedVerticalFlatSimpleSurface
    {
        public UCOpposedVerticalFlatSimpleSurface()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A click that captures the mouse focuses the box and selects all its text; the as-cast
        /// makes other senders a no-op.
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
