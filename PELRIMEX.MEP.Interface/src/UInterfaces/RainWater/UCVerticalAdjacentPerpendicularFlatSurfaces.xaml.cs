/*
 * Code-behind for a rainwater control that makes its text boxes select their whole content on
 * click or on focus, so a new value overwrites the old one.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace PELRIMEX.MEP.Interface.UInterfaces.RainWater
{
    /// <summary>
    /// Lógica de interacción para UCVerticalAdjacentPerpendicularFlatSurfaces.xaml
    /// </summary>
    public partial class UCVerticalAdjacentPerpendicularFlatSurfaces : UserControl
    {
        public UCVerticalAdjacentPerpendicularFlatSurfaces()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Mouse capture comes with a click; focus is forced to the box and all its text is
        /// selected.
        /// </summary>
        private void TextBox_GotMouseCapture(object sender, MouseEventArgs e)
        {
            var tb = sender as TextBox;
            if (tb != null)
            {
                Keyboard.Focus(tb);
                tb.SelectAll();
            }
        }

        /// <summary>
        /// Same selection when focus arrives without the mouse; a sender that is not a TextBox does
        /// nothing.
        /// </summary>
        private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var tb = sender as TextBox;
            if (tb != null)
            {
                Keyboard.Focus(tb);
                tb.SelectAll();
            }
        }
    }
}
