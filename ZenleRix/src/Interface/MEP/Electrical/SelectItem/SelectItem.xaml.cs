using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using ZenleRix.MEP.Electrical.Model;

namespace ZenleRix.Interface.MEP.Electrical.SelectItem
{
    /// <summary>
    /// Interaction logic for SelectItem.xaml
    /// </summary>
    public partial class SelectItem: Window
    {
        /// <summary>
        /// Each kit component is wrapped with a check flag; all start checked.
        /// </summary>
        private ObservableCollection<CheckedListItem<OFCElectricalComponent>> _lstItems;

        public SelectItem(OFCElectricalKit oKit)
        {
            // Must run before the list is built, because the XAML controls exist only after it.
            InitializeComponent();

            _lstItems = new ObservableCollection<CheckedListItem<OFCElectricalComponent>>();
            foreach (OFCElectricalComponent item in oKit.Components)
                _lstItems.Add(new CheckedListItem<OFCElectricalComponent>(item, true));
                
            
            //Define a própria janela como contexto de dados
            this.DataContext = this;

            //Direcionando a Dialog
            PELRIMEX.Common.Interface.DialogAutoPositioner.AttachPositionerToWindow((Window)this);

            //Dependency Property para  alterar idioma
            this.Language = XmlLanguage.GetLanguage(
                CultureInfo.CurrentCulture.IetfLanguageTag);
        }

        /// <summary>
        /// Lista de objetos a serem apresentados no checked combobox
        /// </summary>
        public  ObservableCollection<CheckedListItem<OFCElectricalComponent>> Items
        {
            get { return _lstItems; }
            set { _lstItems = value; }
        }

        /// <summary>
        /// Lista dos objetos que o usuário escolheu no combobox
        /// </summary>
        public IList<CheckedListItem<OFCElectricalComponent>> CheckedItems
        {
            get
            {
                // Builds a new list on every read, so later check changes do not show in a list
                // already returned.
                var checkedItems = this._lstItems.Where(x => x.IsChecked);
                return checkedItems.ToList();

            }
        }



        private void btnOK_Click(object sender, RoutedEventArgs e)
        {

            // Setting DialogResult also closes the modal window; Cancel relies on IsCancel
            // instead.
            this.DialogResult = true;
        }


    }
}
