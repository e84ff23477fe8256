/*
 * Code-behind for the project data wizard page. It loads the XAML and, through two identical
 * handlers, focuses a text box and selects its entire contents on mouse capture or keyboard focus.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PELRIMEX.MEP.Interface.Calculation.SewageDisposal.Model;

namespace PELRIMEX.MEP.Interface.UInterfaces.SewageDisposal
{
    /// <summary>
    /// Interaction logic for SewageDisposalProjectDataPage.xaml
    /// </summary>
    public partial class SewageDisposalProjectDataPage : UserControl
    {   
        public SewageDisposalProjectDataPage()
        {
            InitializeComponent();
        }

        private void TextBox_GotMouseCapture(object sender, MouseEventArgs e)
        {
            // A sender that is not a TextBox gives null here, so the handler then does nothing.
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
