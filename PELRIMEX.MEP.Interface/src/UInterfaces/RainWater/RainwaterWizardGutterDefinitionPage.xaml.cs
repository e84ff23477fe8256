/*
 * Code-behind for a rainwater wizard page that selects all of a TextBox's text when it gets mouse
 * capture or keyboard focus, so typing replaces the whole value.
 */
using System.Windows.Controls;
using System.Windows.Input;

namespace PELRIMEX.MEP.Interface.UInterfaces.RainWater
{
    /// <summary>
    /// Lógica de interacción para RainwaterWizardGutterDefinitionPage.xaml
    /// </summary>
    public partial class RainwaterWizardGutterDefinitionPage : UserControl
    {
        public RainwaterWizardGutterDefinitionPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// On a click, focus is moved to the box before SelectAll is called.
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
        /// Covers focus arriving from the keyboard, such as tabbing in; senders that are not
        /// TextBox are ignored.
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
