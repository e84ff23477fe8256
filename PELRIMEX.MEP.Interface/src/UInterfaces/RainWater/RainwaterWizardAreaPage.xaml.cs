/*
 * Code-behind for a wizard page whose text boxes select all their text when clicked or focused
 * from the keyboard, so a newly typed value replaces the old one.
 */
using System.Windows.Controls;
using System.Windows.Input;

// ReSharper disable once CheckNamespace
namespace PELRIMEX.MEP.Interface.UInterfaces.RainWater
{
    /// <summary>
    /// Interaction logic for RainwaterWizardAreaPage.xaml
    /// </summary>
     public partial class RainwaterWizardAreaPage
    {
        public RainwaterWizardAreaPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// On a click, focuses the box and selects its whole text. A sender that is not a TextBox
        /// is ignored because the as-cast yields null.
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
