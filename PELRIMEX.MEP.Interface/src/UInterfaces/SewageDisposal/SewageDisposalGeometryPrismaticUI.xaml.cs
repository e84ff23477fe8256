/*
 * Code-behind for the prismatic geometry input control. Its two handlers give a text box keyboard
 * focus and select all of its text, on mouse capture or on keyboard focus, so that typing replaces
 * the old value.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PELRIMEX.MEP.Interface.Calculation.SewageDisposal.Model;

namespace PELRIMEX.MEP.Interface.UInterfaces.SewageDisposal
{
    /// <summary>
    /// Interaction logic for SewageDisposalGeometryPrismaticUI.xaml
    /// </summary>
    public partial class SewageDisposalGeometryPrismaticUI : UserControl
    {
        public SewageDisposalGeometryPrismaticUI()
        {
            InitializeComponent();
        }

        private void TextBox_GotMouseCapture(object sender, MouseEventArgs e)
        {
            // The cast yields null for a sender that is not a TextBox, and the check then makes
            // the handler do nothing.
            TextBox textBox = sender as TextBox;
            if (textBox != null)
            {
                Keyboard.Focus((IInputElement)textBox);
                textBox.SelectAll();
            }
        }

        private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox != null)
            {
                Keyboard.Focus((IInputElement)textBox);
                textBox.SelectAll();
            }
        }
    }
}
