using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Common.Interface;
using PELRIMEX.Controller.Interface.Services;
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.Controller.Core.Entities;
using PELRIMEX.Core.Entities;


namespace PELRIMEX.Controller.Interface.UI.ElectricalKit
{
    public partial class ItemWindow : Window
    {
        private const string CONST_S_FILL_PARTNUMBER = "Por favor preencha o código do item";
        private const string CONST_S_FILL_PARTNUMBER_TITLE = "Código do Item";
        private const string CONST_S_FILL_DESCRIPTION = "Por favor preencha a descrição do item";
        private const string CONST_S_FILL_DESCRIPTION_TITLE = "Descrição do Item";
        private const string CONST_S_FILL_CATEGORY = "Por favor selecione uma categoria";
        private const string CONST_S_FILL_CATEGORY_TITLE = "Categoria";
        private const string CONST_S_FILL_CATEGORY_TYPE = "Por favor selecione um tipo de categoria";
        private const string CONST_S_FILL_CATEGORY_TYPE_TITLE = "Tipo de Categoria";
        private const string CONST_S_PN_ALREADY_EXISTS = "O código digitado ({0}) já existe na sua biblioteca.\n\nGostaria de substitui-lo?";
        private const string CONST_S_PN_ALREADY_EXISTS_TITLE = "Código Existente";
        private const string CONST_S_ERROR_SAVING = "Ocorreu um erro tentando salvar o item [{0}] na biblioteca local de elétrica. Tente novamente ou contate a equipe de suporte em suporte@empresa.example.\n\nMensagem: {1}";
        private const string CONST_S_ERROR_SAVING_TITLE = "Erro ao Adicionar";

        
        private PELRIMEX_PRODUCT _objItem;
        private PELRIMEX_PRODUCT _objOldItem;
        private string _sOldPartNumber;
        private ModelLibrary _objLibrary;
        private Category _objCategoryBase;
        private bool _bEditMode;


        
        /// <summary>
        /// Being here allows interface edit in VS XAML designer.
        /// </summary>
        internal ItemWindow()
        {
            InitializeComponent();
            _bEditMode = false;
        }


        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="objLibrary">The current electrical library</param>
        public ItemWindow(ModelLibrary objLibrary)
        {
            // The positioner is attached before InitializeComponent, which gives it the window
            // before any XAML-driven setup runs.
            DialogAutoPositioner.AttachPositionerToWindow(this);
            InitializeComponent();
            _objLibrary = objLibrary;
            _bEditMode = false;
        }


        /// <summary>
        /// Constructor that inform the current Category selected
        /// to the page.
        /// </summary>
        public ItemWindow(ModelLibrary objLibrary, Category objCategoryBase)
        {
            DialogAutoPositioner.AttachPositionerToWindow(this);
            InitializeComponent();
            _objLibrary = objLibrary;
            _objCategoryBase = objCategoryBase;
            _bEditMode = false;
        }


        /// <summary>
        /// Startup the interface for edit mode using a different constructor
        /// </summary>
        public ItemWindow(ModelLibrary objLibrary, ModelProduct objProduct)
        {
            // In edit mode the interface is filled here in the constructor. Window_Loaded skips
            // StartupInterface so the fields are not reset.
            DialogAutoPositioner.AttachPositionerToWindow(this);
            InitializeComponent();
            _bEditMode = true;
            _objLibrary = objLibrary;
            // _objCategoryBase becomes the product's own category, which the edit startup uses to
            // preselect both combos.
            _objCategoryBase = objProduct.Product.CategoryType;
            StartupInterfaceModeEdit(objProduct);
        }


        /// <summary>
        /// UD
        /// </summary>
        ~ItemWindow()
        {
        }



        /// <summary>
        /// Startup the fix categories
        /// </summary>
        private void StartupInterface()
        {
            cmbCategory.ItemsSource = ElectricalTypePack.GetParentCategories();

            if (_objCategoryBase != null)
            {
                // SelectedItem is matched by value against the boxed CategoryEnum list. An
                // unmatched value leaves the combo with no selection.
                cmbCategory.SelectedItem = ElectricalTypePack.GetCategoryEnum(_objCategoryBase.ParentIdentifier);
                // Setting the category raises SelectionChanged, which fills cmbCategoryType.
                // DoEvents lets that run before the type is selected; otherwise the type list may
                // still be the old one and the selection would not match.
                ControlHelper.DoEvents();
                cmbCategoryType.SelectedItem = ElectricalTypePack.GetCategoryType(_objCategoryBase);
            }

            txtDescricao.Focus();
        }


        /// <summary>
        /// Startup the interface for edit mode
        /// </summary>
        private void StartupInterfaceModeEdit(ModelProduct objProduct)
        {
            // These two copies start identical. _objItem is replaced in Save, while _objOldItem
            // keeps the original part number and category for EditElectricalItem.
            _objItem = new PELRIMEX_PRODUCT(objProduct.PartNumber, _objLibrary.Library);
            _objItem.Description = objProduct.Description;
            _objItem.CategoryType = objProduct.Product.CategoryType;
            _objOldItem = new PELRIMEX_PRODUCT(objProduct.PartNumber, _objLibrary.Library);
            _sOldPartNumber = objProduct.PartNumber;
            _objOldItem.Description = objProduct.Description;
            _objOldItem.CategoryType = objProduct.Product.CategoryType;
            cmbCategory.ItemsSource = ElectricalTypePack.GetParentCategories();

            if (_objCategoryBase != null)
            {
                cmbCategory.SelectedItem = ElectricalTypePack.GetCategoryEnum(_objCategoryBase.ParentIdentifier);
                ControlHelper.DoEvents();
                cmbCategoryType.SelectedItem = ElectricalTypePack.GetCategoryType(_objCategoryBase);
            }

            txtDescricao.Text = objProduct.Description;
            txtDescricao.Focus();
            // The code box is filled with the current part number, and the user may change it.
            txtCodigo.Text = objProduct.PartNumber;

            Title = "Edição de Itens";
        }


        /// <summary>
        /// Validate the data and save the new item
        /// </summary>
        private bool ValidateAndSave()
        {
            // Checks run in form order and stop at the first failure, which also receives focus. A
            // value of whitespace alone passes these checks.
            if (string.IsNullOrEmpty(txtDescricao.Text))
            {
                MessageBox.Show(CONST_S_FILL_DESCRIPTION, CONST_S_FILL_DESCRIPTION_TITLE, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                txtDescricao.Focus();
                return false;
            }


            if (string.IsNullOrEmpty(txtCodigo.Text))
            {
                MessageBox.Show(CONST_S_FILL_PARTNUMBER, CONST_S_FILL_PARTNUMBER_TITLE, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                txtCodigo.Focus();
                return false;
            }


            if (cmbCategory.SelectedIndex < 0)
            {
                MessageBox.Show(CONST_S_FILL_CATEGORY, CONST_S_FILL_CATEGORY_TITLE, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                cmbCategory.Focus();
                return false;
            }

            if (cmbCategoryType.SelectedIndex < 0)
            {
                MessageBox.Show(CONST_S_FILL_CATEGORY_TYPE, CONST_S_FILL_CATEGORY_TYPE_TITLE, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                cmbCategoryType.Focus();
                return false;
            }


            // Search model library for this item again
            ModelProduct objModelProduct = ServiceCache.SearchProduct(_objLibrary.Author.Number, _objLibrary.Number, txtCodigo.Text);
            // The duplicate prompt appears when adding, or in edit mode when the match is a
            // different item. An edited item that finds itself asks no confirmation.
            if (objModelProduct != null && (EditMode == false || objModelProduct.PartNumber != _sOldPartNumber))
            {
                string sMessage = string.Format(CONST_S_PN_ALREADY_EXISTS, txtCodigo.Text);
                if (MessageBox.Show(sMessage, CONST_S_PN_ALREADY_EXISTS_TITLE, 
                    MessageBoxButton.YesNo, MessageBoxImage.Asterisk) != MessageBoxResult.Yes)
                {
                    txtCodigo.Focus();
                    return false;
                }
            }


            return Save();
        }


        /// <summary>
        /// Save the form data into a new PELRIMEX_PRODUCT object
        /// No validations must be done, because they are expected to be ready.
        /// </summary>
        private bool Save()
        {
            // Fill the PELRIMEX_PRODUCT object
            _objItem = new PELRIMEX_PRODUCT(txtCodigo.Text, _objLibrary.Library);
            _objItem.Description = txtDescricao.Text;
            // Both casts assume validation already confirmed selections. A null SelectedItem would
            // throw here.
            CategoryEnum enumCategory = (CategoryEnum)cmbCategory.SelectedItem;
            Enum enumCategoryType = (Enum)cmbCategoryType.SelectedItem;
            _objItem.CategoryType = ElectricalTypePack.GetCategory(enumCategory, enumCategoryType);


            try
            {
                // The edit path passes the old item so the library can locate and replace the
                // original entry, including when the part number was changed.
                if (EditMode)
                {
                    ServiceMEP.EditElectricalItem(_objLibrary, _objItem, _objOldItem);
                }
                else
                {
                    ServiceMEP.SaveElectricalItem(_objLibrary, _objItem);
                }


                return true;
            }
            catch (Exception ex)
            {
                ServiceLogger.LogMessage(string.Format("*** ERROR trying to add a new electrial item to the local library. See details below."));
                ServiceLogger.LogError(ex);
                MessageBox.Show(string.Format(CONST_S_ERROR_SAVING, txtCodigo.Text, ex.Message),
                    CONST_S_ERROR_SAVING_TITLE, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return false;
            }
        }
                

        /// <summary>
        /// Detect when window loads
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Edit mode already populated the controls in its constructor.
            if (!EditMode)
            {
                StartupInterface();
            }
        }

        
        /// <summary>
        /// Based on the specific category, get its related categories
        /// </summary>
        private void cmbCategory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Expected an item differente from NONE, because you do not insert new
            // Project category types.
            CategoryEnum enumCategory = (CategoryEnum)cmbCategory.SelectedItem;
            cmbCategoryType.ItemsSource = ElectricalTypePack.GetCategoryTypes(enumCategory);
        }


        /// <summary>
        /// CONFIG - Processar o botão ok
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // The dialog closes only after a successful save, so DialogResult true always means
            // the item was stored.
            if (ValidateAndSave() == false)
            {
                return;
            }
            
            DialogResult = true;
            Close();
        }


        /// <summary>
        /// CONFIG - Processar o botão cancel
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }


        /// <summary>
        /// Return the item being created
        /// </summary>
        public PELRIMEX_PRODUCT Item
        {
            get { return _objItem; }
        }


        /// <summary>
        /// Indicate if this window is to be used in edit mode
        /// or not
        /// </summary>
        public bool EditMode
        {
            get { return _bEditMode; }
            set { _bEditMode = value; }
        }
    }
}
