using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PELRIMEX.MEP.Interface.UInterfaces.SewageDisposal
{
    /// <summary>
    /// Interaction logic for ConsumptionEvictionsContributionUC.xaml
    /// </summary>
    public partial class ConsumptionEvictionsContributionUC : UserControl
    {
        /// <summary>
        /// Método construtor padrão
        /// </summary>
        public ConsumptionEvictionsContributionUC()
        {
            InitializeComponent();
        }
        /// <summary>
        /// QUANDO A CAIXA DE TEXTO RECEBE FOCO, OS CARACTERES ATUAIS SÃO SELECIONADOS
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void TextBox_GotMouseCapture(object sender, MouseEventArgs e)
        {
            TextBox txtBox = sender as TextBox;
            if (txtBox != null)
            {
                Keyboard.Focus(txtBox);
                txtBox.SelectAll();
            }
        }
        /// <summary>
        /// QUANDO A CAIXA DE TEXTO RECEBE FOCO DO TECLADO, OS CARACTERES ATUAIS SÃO SELECIONADOS
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextBox txtBox = sender as TextBox;
            if (txtBox != null)
            {
                Keyboard.Focus(txtBox);
                txtBox.SelectAll();
            }
        }
    }
}
