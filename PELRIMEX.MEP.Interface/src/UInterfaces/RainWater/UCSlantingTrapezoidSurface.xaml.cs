/*
 * Code-behind for a user control whose text boxes select all their text on a click or on keyboard
 * focus, so that a new entry replaces the old value.
 */
using System.Windows.Controls;
using System.Windows.Input;

// ReSharper disable once CheckNamespace
namespace PELRIMEX.MEP.Interface.UInterfaces.RainWater
{
    /// <summary>
    /// Interaction logic for UCSlantingTrapezoidSurface.xaml
    /// </summary>
    public partial class UCSlantingTrapezoidSurface
    {
        public UCSlantingTrapezoidSurface()
        {
            InitializeComponent();
        }

        /// <summary>
        /// On mouse capture from a click, focuses the box and selects its whole content. Senders
        /// that are not a TextBox are skipped.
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
