/*
 * Builds an electrical kit from library products in a WPF dialog and saves it to the library as a
 * typical. Choosing a category and then a category type loads that category's products into an
 * unfiltered list and a visible list, and the search box filters the visible list from the
 * unfiltered one. Adding clones each chosen product into the kit list, storing power and power
 * factor when the category requires them. OK validates the form, reuses the number of a same-named
 * kit or creates a GUID, then builds the typical with a project, a default height and DWG symbols.
 * The collections are created on Loaded, so the lists stay null until the window has loaded.
 */
namespace PELRIMEX.Controller.Interface.UI.ElectricalKit
{
    #region References

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using PELRIMEX.Common.Interface.Services;
    using PELRIMEX.Common.Interface;
    using PELRIMEX.Common.Interface.Models;
    using PELRIMEX.Controller.Core.Entities;
    using PELRIMEX.Controller.Interface.Services;
    using PELRIMEX.Core;
    using PELRIMEX.Core.Entities;
    using Microsoft.Win32;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Controls;
    using System.Windows.Interop;
    using PELRIMEX.IO.File.Data;
    #endregion

    /// <summary>
    /// Interaction logic for KitWindow.xaml
    /// </summary>
    public partial class KitWindow : Window, INotifyPropertyChanged
    {
        #region Constants

        private const string CONST_S_REMOVE = "Essa ação removerá os itens selecionados de sua biblioteca, deseja continuar?";
        private const string CONST_S_REMOVE_TITLE = "Remoção de Itens";
        private const string CONST_S_FILL_NAME = "Por favor preencha a descrição abreviada do kit";
        private const string CONST_S_FILL_NAME_TITLE = "Descrição Abreviada";
        private const string CONST_S_FILL_DESCRIPTION = "Por favor preencha a descrição completa do kit";
        private const string CONST_S_FILL_DESCRIPTION_TITLE = "Descrição Completa";
        private const string CONST_S_FILL_DEFAULT_HEIGHT = "Por favor preencha a alturação padrão utilizando apenas números";
        private const string CONST_S_FILL_DEFAULT_HEIGHT_TITLE = "Altura Padrão";
        private const string CONST_S_SELECT_ITEMS = "Por favor selecione um ou mais itens para compor o seu kit";
        private const string CONST_S_SELECT_ITEMS_TITLE = "Itens do Kit";
        private const string CONST_S_TYPICAL_ALREADY_EXISTS = "Um kit com a descrição abreviada ({0}) já existe na sua biblioteca.\n\nGostaria de substitui-lo?";
        private const string CONST_S_TYPICAL_ALREADY_EXISTS_TITLE = "Kit Existente";
        private const string CONST_S_SELECT_ATLEAST_DWG = "Por favor selecione pelo menos um arquivo DWG (ABNT, ANSI, personalizado) para representar este kit.";
        private const string CONST_S_SELECT_ATLEAST_DWG_TITLE = "Simbologia do Kit";
        private const string CONST_S_ERROR_SAVING = "Ocorreu um erro tentando salvar o kit [{0}] na biblioteca local de elétrica. Tente novamente ou contate a equipe de suporte em suporte@helpdesk.example.\n\nMensagem: {1}";
        private const string CONST_S_ERROR_SAVING_TITLE = "Erro ao Adicionar";
        private const string CONST_S_CANNOT_SET_POTENCY_DISPLAY = "Não foi possível gravar o valor da Potência Aparente neste produto. Por favor tente novamente ou contate o suporte em suporte@helpdesk.example";
        private const string CONST_S_CANNOT_SET_POTENCY_DISPLAY_TITLE = "Potência Aparente";
        private const string CONST_S_CANNOT_SET_POTENCY_FACTOR = "Não foi possível gravar o valor do Fator de Potência neste produto. Por favor tente novamente ou contate o suporte em suporte@helpdesk.example";
        private const string CONST_S_CANNOT_SET_POTENCY_FACTOR_TITLE = "Fator de Potência";
        private const string CONST_S_SELECT_FILE = "Selecione o arquivo DWG";
        private const string CONST_S_DWG_FILTER = "Arquivos DWG|*.dwg|Todos arquivos|*.*";
        private const string CONST_S_DEFAULT_HEIGHT_FORMAT = "{0:N1}";
        private const double CONST_D_DEFAULT_HEIGHT_DEFAULT = 0.0;

        #endregion

        #region Fields

        /// <summary>
        /// Library the dialog works in: its products are refreshed and edited, kits are saved and
        /// items deleted through it, and its number decides whether an item may be removed or
        /// edited.
        /// </summary>
        ModelLibrary _objLibrary;
        /// <summary>
        /// Visible product list, rebuilt from _lstOriginalItems on every search so filtering never
        /// loses products.
        /// </summary>
        ObservableCollection<ModelProduct> _lstAvailableItems;
        /// <summary>
        /// Kit entries; each is a clone, so one product can appear several times with its own power
        /// values.
        /// </summary>
        ObservableCollection<ModelProduct> _lstSelectedItems;
        List<ModelProduct> _lstOriginalItems;
        /// <summary>
        /// Typical built by Save and exposed through Kit; null until a save has been attempted.
        /// </summary>
        PELRIMEX_LIBRARY_TYPICAL _objKit;
        /// <summary>
        /// Kit number chosen by ValidateAndSave and read by Save, which must run after it.
        /// </summary>
        string _sNumber;
        /// <summary>
        /// Full DWG paths, null or empty when no file was picked; only the file name is shown in
        /// the text boxes.
        /// </summary>
        string _sABNTFilename;
        string _sANSIFilename;
        string _sCustomFilename;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Parameterless constructor loads the XAML only and leaves _objLibrary unset.
        /// </summary>
        internal KitWindow()
        {
            InitializeComponent();
        }

        public KitWindow(ModelLibrary objLibrary)
            : base()
        {
            // The positioner is attached before InitializeComponent runs.
            DialogAutoPositioner.AttachPositionerToWindow(this);
            InitializeComponent();
            _objLibrary = objLibrary;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs from Window_Loaded; every list operation relies on the three collections it creates
        /// here.
        /// </summary>
        private void StartupInterface()
        {
            cmbCategory.ItemsSource = ElectricalTypePack.GetParentCategories();
            _lstOriginalItems = new List<ModelProduct>();
            _lstAvailableItems = new ObservableCollection<ModelProduct>();
            _lstSelectedItems = new ObservableCollection<ModelProduct>();
            txtCodigo.Focus();
            // Shows zero with one decimal in the current culture, such as 0.0 or 0,0 depending on
            // the decimal separator.
            txtAlturaPadrao.Text = string.Format(CONST_S_DEFAULT_HEIGHT_FORMAT, CONST_D_DEFAULT_HEIGHT_DEFAULT);
        }

        /// <summary>
        /// Replaces the product lists with the products of the given category, refreshing the
        /// library's category products first so newly created or edited items appear.
        /// </summary>
        private void FillItemsFromCategory(Category objCategory)
        {
            // Clearing first keeps products from accumulating across reloads and also empties the
            // search box, so the visible list matches the full unfiltered list.
            ClearAvailableItems();
            _objLibrary.RefreshCategoryProducts();
            List<ModelProduct> lstProducts = new List<ModelProduct>();
            ServiceMEP.FillProductsFromCategory(lstProducts, objCategory);
            foreach (ModelProduct objProduct in lstProducts)
            {
                // Each product goes into both lists: the original list is the source for later
                // filtering.
                _lstOriginalItems.Add(objProduct);
                _lstAvailableItems.Add(objProduct);
            }
            FirePropertyChanged("AvailableItems");
        }

        /// <summary>
        /// Lists and search text are reset together so a search never applies to products from a
        /// previous category.
        /// </summary>
        private void ClearAvailableItems()
        {
            _lstOriginalItems.Clear();
            _lstAvailableItems.Clear();
            txtBuscar.Text = string.Empty;
        }

        /// <summary>
        /// Rebuilds the visible list from the unfiltered list; empty or null criteria restore every
        /// product.
        /// </summary>
        private void FilterItemsFromCategory(string sCriteria)
        {
            _lstAvailableItems.Clear();
            if (string.IsNullOrEmpty(sCriteria))
            {
                _lstOriginalItems.ForEach(objItem => { _lstAvailableItems.Add(objItem); });
                return;
            }
            // Keeps products whose part number or description contains the criteria, ignoring
            // case; for example "ab" matches part number "XAB-10".
            IEnumerable<ModelProduct> result = _lstOriginalItems.Where(objItem => IsMatch(objItem, sCriteria));
            foreach (ModelProduct objProduct in result)
            {
                _lstAvailableItems.Add(objProduct);
            }
        }

        /// <summary>
        /// Returns null when no category is selected or no type is selected, since
        /// ElectricalTypePack.GetCategory needs both.
        /// </summary>
        private Category GetSelectedCategory()
        {
            if (cmbCategory.SelectedIndex < 0)
            {
                return null;
            }
            // Category items come from ElectricalTypePack.GetParentCategories and are cast back to
            // CategoryEnum.
            CategoryEnum eCategory = (CategoryEnum)cmbCategory.SelectedItem;
            Enum eCategoryType = (Enum)cmbCategoryType.SelectedItem;
            return eCategoryType == null ? null : ElectricalTypePack.GetCategory(eCategory, eCategoryType);
        }

        /// <summary>
        /// A cancelled dialog clears both the stored path and the shown name, so cancelling also
        /// removes a symbol picked earlier.
        /// </summary>
        private void DoSelectANSIFile()
        {
            _sANSIFilename = SelectFile();
            if (string.IsNullOrEmpty(_sANSIFilename))
            {
                txtBlocoANSI.Text = string.Empty;
                return;
            }
            txtBlocoANSI.Text = Path.GetFileName(_sANSIFilename);
        }

        /// <summary>
        /// Same pattern as the ANSI pick, for the ABNT symbol.
        /// </summary>
        private void DoSelectABNTFile()
        {
            _sABNTFilename = SelectFile();
            if (string.IsNullOrEmpty(_sABNTFilename))
            {
                txtBlocoABNT.Text = string.Empty;
                return;
            }
            txtBlocoABNT.Text = Path.GetFileName(_sABNTFilename);
        }

        /// <summary>
        /// Same pattern as the ANSI pick, for the custom symbol.
        /// </summary>
        private void DoSelectCustomFile()
        {
            _sCustomFilename = SelectFile();
            if (string.IsNullOrEmpty(_sCustomFilename))
            {
                txtBlocoCustom.Text = string.Empty;
                return;
            }
            txtBlocoCustom.Text = Path.GetFileName(_sCustomFilename);
        }

        /// <summary>
        /// Case-insensitive substring test on part number or description; for example "cab" matches
        /// the description "Cable 2x1.5". Both sides go through ToLowerInvariant.
        /// </summary>
        private bool IsMatch(ModelProduct objProduct, string sCriteria)
        {
            if (string.IsNullOrEmpty(sCriteria))
            {
                return true;
            }
            return objProduct.PartNumber.ToLowerInvariant().IndexOf(sCriteria.ToLowerInvariant()) > -1
                || objProduct.Description.ToLowerInvariant().IndexOf(sCriteria.ToLowerInvariant()) > -1;
        }

        /// <summary>
        /// Appends clones of every product selected in the available list to the kit, attaching
        /// power values first when the selected category requires them.
        /// </summary>
        private void DoAddSelectedItems()
        {
            if (lvwAvailableItems.SelectedItems.Count == 0)
            {
                return;
            }

            // Defaults of 0 and 1 are only stored when the category requires power; the power
            // window may overwrite them through the ref arguments.
            double dPotencyDisplay, dPowerFactor;
            dPotencyDisplay = 0;
            dPowerFactor = 1;

            bool IsElectricalCategory = Category.MEP.Electrical.CategoryRequiresPotency(GetSelectedCategory());
            if (IsElectricalCategory)
            {
                // Cancelling the power window aborts the whole add, so no entry is appended.
                if (!WindowUIController.RunPotencyWindow(new WindowInteropHelper(this).Handle, ref dPotencyDisplay, ref dPowerFactor))
                {
                    return;
                }
            }
            foreach (object objItem in lvwAvailableItems.SelectedItems)
            {
                // Cloning gives every kit entry its own product, so the stored power values of one
                // entry do not affect another entry of the same product.
                ModelProduct objProduct = Clone((ModelProduct)objItem);
                if (IsElectricalCategory)
                {
                    // If a property cannot be stored, a message is shown and the loop stops;
                    // entries added earlier in the same loop stay in the kit.
                    if (!objProduct.AddExtendedProperty("KIT_POTENCY_DISPLAY", dPotencyDisplay))
                    {
                        MessageBox.Show(CONST_S_CANNOT_SET_POTENCY_DISPLAY, CONST_S_CANNOT_SET_POTENCY_DISPLAY_TITLE, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        return;
                    }
                    if (!objProduct.AddExtendedProperty("KIT_POTENCY_FACTOR", dPowerFactor))
                    {
                        MessageBox.Show(CONST_S_CANNOT_SET_POTENCY_FACTOR, CONST_S_CANNOT_SET_POTENCY_FACTOR_TITLE, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        return;
                    }
                }
                _lstSelectedItems.Add(objProduct);
            }

          
            FirePropertyChanged(nameof(SelectedItems));
        }

        /// <summary>
        /// Builds a new PELRIMEX_PRODUCT with the original's part number, library and category type
        /// and passes it to ModelProduct.Clone to produce the new entry.
        /// </summary>
        private ModelProduct Clone(ModelProduct objOriginal)
        {
            PELRIMEX_PRODUCT product = new PELRIMEX_PRODUCT(objOriginal.PartNumber, objOriginal.Library)
            {
                CategoryType = objOriginal.Product.CategoryType
            };
            return objOriginal.Clone(product);
        }

        /// <summary>
        /// Removes the kit entries selected in the kit list view.
        /// </summary>
        private void DoRemoveSelectedItems()
        {
            if (lvwSelectedItems.SelectedItems.Count == 0)
            {
                return;
            }
            // Matches are collected first and removed afterwards, because removing items from the
            // bound collection also changes the list view's SelectedItems while it is being
            // enumerated.
            List<ModelProduct> lstToRemove = new List<ModelProduct>();
            foreach (ModelProduct objProduct in lvwSelectedItems.SelectedItems)
            {
                // The list view shows the kit entries themselves, so each is matched by reference,
                // keeping clones of the same product apart.
                ModelProduct objResult = _lstSelectedItems.FirstOrDefault(objItem => ReferenceEquals(objItem, objProduct));
                if (objResult != null)
                {
                    lstToRemove.Add(objResult);
                }
            }
            lstToRemove.ForEach(objItem => { _lstSelectedItems.Remove(objItem); });
        }

        /// <summary>
        /// Checks in order the short name, a numeric height, the full description, at least one
        /// item, an existing kit and at least one DWG; the first failure shows a message, focuses
        /// the field where there is one, and returns false without saving.
        /// </summary>
        private bool ValidateAndSave()
        {
            if (string.IsNullOrEmpty(txtCodigo.Text))
            {
                MessageBox.Show(CONST_S_FILL_NAME, CONST_S_FILL_NAME_TITLE, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                txtCodigo.Focus();
                return false;
            }
            double dHeight;
            // double.TryParse reads with the current culture, the same one
            // txtAlturaPadrao_LostFocus uses to format the text.
            if (string.IsNullOrEmpty(txtAlturaPadrao.Text) || !double.TryParse(txtAlturaPadrao.Text, out dHeight))
            {
                MessageBox.Show(CONST_S_FILL_DEFAULT_HEIGHT, CONST_S_FILL_DEFAULT_HEIGHT_TITLE, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                txtAlturaPadrao.Focus();
                return false;
            }
            if (string.IsNullOrEmpty(txtDescricao.Text))
            {
                MessageBox.Show(CONST_S_FILL_DESCRIPTION, CONST_S_FILL_DESCRIPTION_TITLE, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                txtDescricao.Focus();
                return false;
            }
            if (_lstSelectedItems.Count == 0)
            {
                MessageBox.Show(CONST_S_SELECT_ITEMS, CONST_S_SELECT_ITEMS_TITLE, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return false;
            }
            // The lookup is by short name within this library and its author.
            ModelLibraryTypical objKit = ServiceTypical.GetLibraryTypicalByName(txtCodigo.Text, _objLibrary.Number, _objLibrary.Author.Number);
            if (objKit != null)
            {
                if (MessageBox.Show(string.Format(CONST_S_TYPICAL_ALREADY_EXISTS, txtCodigo.Text), CONST_S_TYPICAL_ALREADY_EXISTS_TITLE, MessageBoxButton.YesNo, MessageBoxImage.Asterisk) != MessageBoxResult.Yes)
                {
                    txtCodigo.Focus();
                    return false;
                }
                // Confirming replacement reuses the existing kit's number, so the save targets
                // that kit; declining keeps the dialog open.
                _sNumber = objKit.Number;
            }
            else
            {
                // A name with no match gets a new GUID string as its number.
                _sNumber = Guid.NewGuid().ToString();
            }
            // The DWG check comes after the replacement prompt, so a confirmed replacement can
            // still be stopped here.
            if (string.IsNullOrEmpty(_sABNTFilename)
                && string.IsNullOrEmpty(_sANSIFilename)
                && string.IsNullOrEmpty(_sCustomFilename))
            {
                MessageBox.Show(CONST_S_SELECT_ATLEAST_DWG, CONST_S_SELECT_ATLEAST_DWG_TITLE, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return false;
            }
            return Save();
        }

        /// <summary>
        /// Builds the typical and its project with the same number, name and description, adds one
        /// converted product per kit entry, stores the default height and attaches the chosen
        /// symbols, then saves through ServiceMEP.
        /// </summary>
        private bool Save()
        {
            _objKit = new PELRIMEX_LIBRARY_TYPICAL(_objLibrary.Library)
            {
                Number = _sNumber,
                Name = txtCodigo.Text,
                Description = txtDescricao.Text
            };
            PELRIMEXProject objProject = new PELRIMEXProject
            {
                Number = _sNumber,
                Name = txtCodigo.Text,
                Description = txtDescricao.Text
            };
            foreach (ModelProduct objModel in _lstSelectedItems)
            {
                PELRIMEXProduct objProduct = objModel.ToPELRIMEXProduct();
                objProject.AddProduct(objProduct);
            }
            _objKit.Project = objProject;
            // Parsing here relies on ValidateAndSave having already accepted this text.
            _objKit.ExtendedProperties["KIT_DEFAULT_HEIGHT"] = double.Parse(txtAlturaPadrao.Text);
            // Symbols are added in the order Custom, ANSI, ABNT, and only for paths that were
            // picked.
            if (!string.IsNullOrEmpty(_sCustomFilename))
            {
                _objKit.Graphics.AddDWG2D(_sCustomFilename, "Custom");
            }
            if (!string.IsNullOrEmpty(_sANSIFilename))
            {
                _objKit.Graphics.AddDWG2D(_sANSIFilename, "ANSI");
            }
            if (!string.IsNullOrEmpty(_sABNTFilename))
            {
                _objKit.Graphics.AddDWG2D(_sABNTFilename, "ABNT");
            }
            // The try covers only SaveElectricalKit: a failure there is logged, shown with the kit
            // name and message, and returns false so the dialog stays open.
            try
            {
                ServiceMEP.SaveElectricalKit(_objLibrary, _objKit);
                return true;
            }
            catch (Exception objException)
            {
                ServiceLogger.LogMessage(string.Format("*** ERROR trying to add a new electrial kit to the local library. See details below."));
                ServiceLogger.LogError(objException);
                MessageBox.Show(string.Format(CONST_S_ERROR_SAVING, txtCodigo.Text, objException.Message), CONST_S_ERROR_SAVING_TITLE, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return false;
            }
        }

        /// <summary>
        /// Shows the DWG file dialog owned by this window and returns the full path, or null when
        /// the user cancels.
        /// </summary>
        private string SelectFile()
        {
            OpenFileDialog objOpenFileDialog = new OpenFileDialog()
            {
                Title = CONST_S_SELECT_FILE,
                Filter = CONST_S_DWG_FILTER
            };
            if (!objOpenFileDialog.ShowDialog(this).Value)
            {
                return null;
            }
            return objOpenFileDialog.FileName;
        }

        #endregion

        #region Methods: Event Handling

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            StartupInterface();
        }

        private void txtAlturaPadrao_LostFocus(object sender, RoutedEventArgs e)
        {
            double dResult = 0;
            // Input is read with the current culture, the same one used to format it. Anything that
            // does not parse, such as "abc", is replaced by zero shown with one decimal.
            if (double.TryParse(txtAlturaPadrao.Text, NumberStyles.Any, CultureInfo.CurrentCulture.NumberFormat, out dResult))
            {
                // The value is reformatted with one decimal, so "2.36" (with "." as decimal
                // separator) becomes "2.4"; NumberStyles.Any also accepts thousands separators and
                // currency symbols.
                txtAlturaPadrao.Text = string.Format(CONST_S_DEFAULT_HEIGHT_FORMAT, dResult);
                return;
            }
            txtAlturaPadrao.Text = string.Format(CONST_S_DEFAULT_HEIGHT_FORMAT, 0);
        }

        /// <summary>
        /// A new category refreshes the type choices and empties the product lists until a type is
        /// picked.
        /// </summary>
        private void cmbCategory_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            CategoryEnum eCategory = (CategoryEnum)cmbCategory.SelectedItem;
            cmbCategoryType.ItemsSource = ElectricalTypePack.GetCategoryTypes(eCategory);
            ClearAvailableItems();
        }

        /// <summary>
        /// Products load only once both category and type resolve to a Category.
        /// </summary>
        private void cmbCategoryType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            Category objCategory = GetSelectedCategory();
            if (objCategory != null)
            {
                FillItemsFromCategory(objCategory);
            }
        }

        /// <summary>
        /// Opens the create-item window for the selected category and reloads that category's
        /// products when it reports success.
        /// </summary>
        private void btnCreateItem_Click(object sender, RoutedEventArgs e)
        {
            var objCategory = GetSelectedCategory();
            WindowInteropHelper wih = new WindowInteropHelper(this);
            if (WindowUIController.RunCreateElectricalItemWindow(wih.Handle, _objLibrary, objCategory))
            {
                FillItemsFromCategory(objCategory);
            }
        }

        /// <summary>
        /// Deletes the selected available products from the library after confirmation, together
        /// with every kit entry made from them.
        /// </summary>
        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult eResult = MessageBox.Show(CONST_S_REMOVE, CONST_S_REMOVE_TITLE, MessageBoxButton.YesNo, MessageBoxImage.Exclamation);
            // Only a No answer aborts; the dialog offers no other way out.
            if (eResult == MessageBoxResult.No)
            {
                return;
            }
            List<ModelProduct> lstToDelete = new List<ModelProduct>();
            List<ModelProduct> lstRemoved = new List<ModelProduct>();
            foreach (ModelProduct product in lvwAvailableItems.SelectedItems)
            {
                lstToDelete.Add(product);

                // Kit entries are matched by part number, library number and author number, so
                // every clone of a deleted product is dropped.
                List<ModelProduct> lstResult = _lstSelectedItems.ToList().FindAll(objItem => objItem.PartNumber.Equals(product.PartNumber)
                                                                                          && objItem.Library.Number.Equals(product.Library.Number)
                                                                                          && objItem.Author.Number.Equals(product.Author.Number));

                if (lstResult != null)
                {
                    lstRemoved.AddRange(lstResult);
                }
            }

            // Kit entries are removed after the loop rather than while iterating the list view's
            // selection.
            lstRemoved.ForEach(objItem => { _lstSelectedItems.Remove(objItem); });

            foreach (ModelProduct objProduct in lstToDelete)
            {
                _lstAvailableItems.Remove(objProduct);
                _lstOriginalItems.Remove(objProduct);
                // Each product is dropped from both product lists before ServiceMEP deletes it
                // from the library.
                ServiceMEP.RemoveElectricalItem(_objLibrary, objProduct.Product as IEDITABLE_PRODUCT);
            }
            
            FirePropertyChanged(nameof(SelectedItems));
            FirePropertyChanged(nameof(AvailableItems));
        }

        /// <summary>
        /// Select-all check box: clears the selection of the list view that contains it, then, when
        /// checked, selects every item of that view.
        /// </summary>
        private void chkAll_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox objCheckBox = sender as CheckBox;
            ListView objSourceView = ControlHelper.FindAncestor<ListView>(objCheckBox);
            if (objSourceView == null)
            {
                return;
            }
            objSourceView.SelectedItems.Clear();
            if (objCheckBox.IsChecked.Value)
            {
                foreach (ModelProduct objProduct in objSourceView.ItemsSource)
                {
                    objSourceView.SelectedItems.Add(objProduct);
                }
            }
            // CanRemove and CanEdit are computed from the list view selection, so they are
            // announced explicitly for bindings to re-read them.
            FirePropertyChanged("CanRemove");
            FirePropertyChanged("CanEdit");
        }

        /// <summary>
        /// While the search box has focus, OK is not the default button, so Return runs the search
        /// instead of saving the kit.
        /// </summary>
        private void txtBuscar_GotFocus(object sender, RoutedEventArgs e)
        {
            btnOk.IsDefault = false;
        }

        private void txtBuscar_LostFocus(object sender, RoutedEventArgs e)
        {
            btnOk.IsDefault = true;
        }

        /// <summary>
        /// Filtering runs only on Return; every key-up here is marked handled.
        /// </summary>
        private void txtBuscar_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                FilterItemsFromCategory(txtBuscar.Text);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Clicks outside a row, such as on a header or empty space, have no ListViewItem ancestor
        /// and are ignored; a double-click on a row adds the whole selection, not only that row.
        /// </summary>
        private void lvwAvailableItems_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ListViewItem lvwItem = ControlHelper.FindAncestor<ListViewItem>(e.OriginalSource as DependencyObject);
            if (lvwItem == null)
            {
                return;
            }
            DoAddSelectedItems();
        }

        /// <summary>
        /// Delete removes the selected kit entries.
        /// </summary>
        private void lvwSelectedItems_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                DoRemoveSelectedItems();
            }
        }

        private void btnAddItem_Click(object sender, RoutedEventArgs e)
        {
            DoAddSelectedItems();
        }

        private void btnRemoveItem_Click(object sender, RoutedEventArgs e)
        {
            DoRemoveSelectedItems();
        }

        /// <summary>
        /// DialogResult becomes true only after a successful save, so a caller seeing true can read
        /// Kit.
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            if (!ValidateAndSave())
            {
                return;
            }
            DialogResult = true;
            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void btnSelectANSI_Click(object sender, RoutedEventArgs e)
        {
            DoSelectANSIFile();
        }

        private void btnSelectABNT_Click(object sender, RoutedEventArgs e)
        {
            DoSelectABNTFile();
        }

        private void btnSelectCustom_Click(object sender, RoutedEventArgs e)
        {
            DoSelectCustomFile();
        }

        private void lvwAvailableItems_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            FirePropertyChanged("CanRemove");
            FirePropertyChanged("CanEdit");
        }

        /// <summary>
        /// Opens the edit window for the selected available product; a null result means nothing
        /// was saved.
        /// </summary>
        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            ModelProduct selectedProd = lvwAvailableItems.SelectedItem as ModelProduct;
            ModelProduct objSelProduct = _lstSelectedItems.FirstOrDefault(objItem => objItem.PartNumber.Equals(selectedProd.PartNumber)
                                                                                  && objItem.Library.Number.Equals(selectedProd.Library.Number)
                                                                                  && objItem.Author.Number.Equals(selectedProd.Author.Number));
            Category category = selectedProd.Product.CategoryType;
            WindowInteropHelper wih = new WindowInteropHelper(this);
            PELRIMEX_PRODUCT objProduct = WindowUIController.RunEditElectricalItemWindow(wih.Handle, _objLibrary, selectedProd);
            if (objProduct != null)  // Means user saved new product
            {
                // Reloads the category read before editing, then finds the edited product among
                // the reloaded products by part number, library number and library author number.
                FillItemsFromCategory(category);
                ModelProduct objResult = _lstAvailableItems.FirstOrDefault(objItem => objItem.PartNumber.Equals(objProduct.PartNumber)
                                                                                   && objItem.Library.Number.Equals(objProduct.Library.Number)
                                                                                   && objItem.Library.Author.Number.Equals(objProduct.Library.Author.Number));
                if (objResult == null)
                {
                    // If the reloaded list lacks it, the product is looked up directly among the
                    // library's products for its category type.
                    objResult = _objLibrary.GetProductsFromCategory(objProduct.CategoryType).FirstOrDefault(objItem => objItem.PartNumber.Equals(objProduct.PartNumber)
                                                                                                      && objItem.Library.Number.Equals(objProduct.Library.Number)
                                                                                                      && objItem.Library.Author.Number.Equals(objProduct.Library.Author.Number));
                }
                // Kit entries are found with the pre-edit product's values, so entries still match
                // when the edit changed the part number.
                List<ModelProduct> lstToUpdate = _lstSelectedItems.ToList().FindAll(x => x.PartNumber.Equals(selectedProd.PartNumber) && x.Library.Number.Equals(selectedProd.Library.Number) && x.Library.Author.Number.Equals(selectedProd.Author.Number));
                if (objResult != null)
                {
                    foreach (ModelProduct objResultResult in lstToUpdate)
                    {
                        int lIndex = _lstSelectedItems.IndexOf(objResultResult);
                        // The index check skips entries no longer in the list.
                        if (lIndex != -1 && _lstSelectedItems.Count > lIndex)
                        {
                            // Like an add, each entry gets its own clone of the edited product,
                            // keeping the power and power factor the entry was given.
                            ModelProduct objEntry = Clone(objResult);
                            foreach (string sProperty in new string[] { "KIT_POTENCY_DISPLAY", "KIT_POTENCY_FACTOR" })
                            {
                                object objValue = objResultResult.GetExtendedProperty(sProperty);
                                if (objValue != null)
                                {
                                    // GetExtendedProperty returns an object, so each value is
                                    // converted back to double before it is stored on the new
                                    // clone.
                                    objEntry.AddExtendedProperty(sProperty, Convert.ToDouble(objValue));
                                }
                            }
                            _lstSelectedItems[lIndex] = objEntry;
                        }
                    }
                }
            }
            FirePropertyChanged(nameof(SelectedItems));
        }

        #endregion

        #region Properties

        /// <summary>
        /// Binding source for the available list; null until the window has loaded.
        /// </summary>
        public ObservableCollection<ModelProduct> AvailableItems
        {
            get { return _lstAvailableItems; }
        }

        /// <summary>
        /// Binding source for the kit entries; null until the window has loaded.
        /// </summary>
        public ObservableCollection<ModelProduct> SelectedItems
        {
            get { return _lstSelectedItems; }
        }

        /// <summary>
        /// Typical built by the last Save call; the caller reads it after the dialog returns true.
        /// </summary>
        public PELRIMEX_LIBRARY_TYPICAL Kit
        {
            get { return _objKit; }
        }

        /// <summary>
        /// True when something is selected and the primary selected item belongs to this library;
        /// only that first item's library is compared.
        /// </summary>
        public bool CanRemove
        {
            get
            {
                return ((lvwAvailableItems.SelectedItems.Count > 0)
                    && (_objLibrary.Number.Equals(((ModelProduct)lvwAvailableItems.SelectedItem).Library.Number)));
            }
        }

        /// <summary>
        /// Editing needs exactly one selected product from this library.
        /// </summary>
        public bool CanEdit
        {
            get
            {
                return lvwAvailableItems.SelectedItems.Count == 1 && _objLibrary.Number.Equals(((ModelProduct)lvwAvailableItems.SelectedItem).Library.Number);
            }
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when a handler is attached.
        /// </summary>
        public void FirePropertyChanged(string sPropertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(sPropertyName));
            }
        }

        #endregion
    }
}
