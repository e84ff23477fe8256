/*
 * Code-behind for a user control whose text boxes select their whole content when clicked or
 * focused by keyboard, so that typing overwrites the current value.
 */
using System.Windows.Controls;
using System.Windows.Input;

// ReSharper disable once CheckNamespace
namespace PELRIMEX.MEP.Interface.UInterfaces.RainWater
{
    /// <summary>
    /// Interaction logic for UCSlantingTriangularSurface.xaml
    /// </summary>
    public partial class UCSlantingTriangularSurface
    {
        public UCSlantingTriangularSurface()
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
        /// Keyboard focus, for example from tabbing in, gives the same full selection as a click;
        /// the as-cast ignores other senders.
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
