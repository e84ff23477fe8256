namespace PELRIMEX.MEP.Interface.UInterfaces.SewageDisposal
{
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// Interação lógica para SewageDisposalGeometryCylindricalUI.xaml
    /// </summary>
    public partial class SewageDisposalGeometryCylindricalUI : UserControl
    {
        public SewageDisposalGeometryCylindricalUI()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Méthod to select the text in the textbox.
        /// </summary>
        /// <param name="sender">System.Object</param>
        /// <param name="e">MouseEventArgs</param>
        private void TextBox_GotMouseCapture(object sender, MouseEventArgs e)
        {
            // All five text boxes share this handler, and a sender of another type is ignored.
            TextBox textBox = sender as TextBox;
            if (textBox != null)
            {
                // Set the focus to the textbox and select all text
                Keyboard.Focus(textBox);
                // Selecting on mouse capture as well as on focus keeps a click from replacing the
                // selection with a caret, so typing overwrites the whole value.
                textBox.SelectAll();
            }
        }

        /// <summary>
        /// Método para selecionar o texto da textbox
        /// </summary>
        /// <param name="sender">System.Object</param>
        /// <param name="e">KeyboardFocusChangedEventArgs</param>
        private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox != null)
            {
                // Set the focus to the textbox and select all text
                Keyboard.Focus(textBox);
                textBox.SelectAll();
            }
        }
    }
}
