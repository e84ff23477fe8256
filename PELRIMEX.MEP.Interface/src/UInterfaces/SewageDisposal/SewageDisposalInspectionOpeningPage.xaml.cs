/*
 * Code-behind for the inspection opening wizard page. Besides loading the XAML, it makes a text
 * box take keyboard focus and select its whole text when it captures the mouse or gains focus.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PELRIMEX.MEP.Interface.Calculation.SewageDisposal.Model;

namespace PELRIMEX.MEP.Interface.UInterfaces.SewageDisposal
{
    /// <summary>
    /// Interaction logic for SewageDisposalInspectionOpeningPage.xaml
    /// </summary>
    public partial class SewageDisposalInspectionOpeningPage : UserControl
    {  
        public SewageDisposalInspectionOpeningPage()
        {
            InitializeComponent();
        }

        private void TextBox_GotMouseCapture(object sender, MouseEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox != null)
            {
                Keyboard.Focus((IInputElement)textBox);
                textBox.SelectAll();
            }
        }

        /// <summary>
        /// Calling Keyboard.Focus here is repeated for an element that already has focus, and
        /// selecting all means a new entry overwrites the value.
        /// </summary>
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
