/*
 * Modal picker that lists products of a chosen category and collects copies of the ones the user
 * selects. Picking a parent category fills the subtype combo; picking a subtype loads products
 * through ServiceMEP into an unfiltered list mirrored into AvailableItems, which the search box
 * filters on Enter. Confirming clones each selected product into SelectedItems, first asking
 * through the power dialog for values stamped on every copy when the category requires them. The
 * lists are created only in Window_Loaded, so the handlers depend on the window having loaded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Collections.ObjectModel;
using System.Windows.Media.Animation;

using PELRIMEX.IO.File;
using PELRIMEX.IO.File.Data;
using PELRIMEX.Controller.Interface.Services;
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.Controller.Core.Entities;
using PELRIMEX.Core.Entities;
using PELRIMEX.Common.Interface;
using PELRIMEX.Controller.Core.DAO;

namespace PELRIMEX.Controller.Interface.UI.ElectricalKit
{
	/// <summary>
	/// Interaction logic for SelectItemsWindow.xaml
	/// </summary>
	public partial class SelectItemsWindow : Window, INotifyPropertyChanged
	{
		#region Constants

		private const String CONST_S_FILL_NAME				= "Por favor preencha a descrição abreviada do kit";
		private const String CONST_S_FILL_NAME_TITLE		= "Descrição Abreviada";

		private const String CONST_S_FILL_DESCRIPTION		= "Por favor preencha a descrição completa do kit";
		private const String CONST_S_FILL_DESCRIPTION_TITLE	= "Descrição Completa";

		private const String CONST_S_FILL_DEFAULT_HEIGHT		= "Por favor preencha a alturação padrão utilizando apenas números";
		private const String CONST_S_FILL_DEFAULT_HEIGHT_TITLE	= "Altura Padrão";

		private const String CONST_S_SELECT_ITEMS			= "Por favor selecione um ou mais itens para compor o seu kit";
		private const String CONST_S_SELECT_ITEMS_TITLE		= "Itens do Kit";

		private const String CONST_S_TYPICAL_ALREADY_EXISTS			= "Um kit com a descrição abreviada ({0}) já existe na sua biblioteca.\n\nGostaria de substitui-lo?";
		private const String CONST_S_TYPICAL_ALREADY_EXISTS_TITLE	= "Kit Existente";

		private const String CONST_S_SELECT_ATLEAST_DWG			= "Por favor selecione pelo menos um arquivo DWG (ABNT, ANSI, personalizado) para representar este kit.";
		private const String CONST_S_SELECT_ATLEAST_DWG_TITLE	= "Simbologia do Kit";

		private const String CONST_S_ERROR_SAVING			= "Ocorreu um erro tentando salvar o kit [{0}] na biblioteca local de elétrica. Tente novamente ou contate a equipe de suporte em suporte@helpdesk.example.\n\nMensagem: {1}";
		private const String CONST_S_ERROR_SAVING_TITLE		= "Erro ao Adicionar";

		private const String CONST_S_CANNOT_SET_POTENCY_DISPLAY			= "Não foi possível gravar o valor da Potência Aparente neste produto. Por favor tente novamente ou contate o suporte em suporte@helpdesk.example";
		private const String CONST_S_CANNOT_SET_POTENCY_DISPLAY_TITLE	= "Potência Aparente";

		private const String CONST_S_CANNOT_SET_POTENCY_FACTOR			= "Não foi possível gravar o valor do Fator de Potência neste produto. Por favor tente novamente ou contate o suporte em suporte@helpdesk.example";
		private const String CONST_S_CANNOT_SET_POTENCY_FACTOR_TITLE	= "Fator de Potência";

		private const String CONST_S_SELECT_FILE		= "Selecione o arquivo DWG";
		private const String CONST_S_DWG_FILTER			= "Arquivos DWG|*.dwg|Todos arquivos|*.*";

		private const String CONST_S_DEFAULT_HEIGHT_FORMAT	= "{0:N1}";

		private const double CONST_D_DEFAULT_HEIGHT_DEFAULT	= 0.00;

		#endregion

		#region Class members

		/// <summary>
		/// _lstOriginalItems keeps every product of the current category, _lstAvailableItems is the
		/// search-filtered subset shown to the user, and _lstSelectedItems receives the cloned
		/// picks returned to the caller.
		/// </summary>
		ModelLibrary	_objLibrary;

		List<ModelProduct>					_lstOriginalItems;
		ObservableCollection<ModelProduct>	_lstAvailableItems;
		ObservableCollection<ModelProduct>	_lstSelectedItems;

		#endregion

		#region Constructor and destructor

		/// <summary>
		/// Leaves _objLibrary null and skips the dialog positioner.
		/// </summary>
		internal SelectItemsWindow()
		{
			InitializeComponent();			
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public SelectItemsWindow( ModelLibrary objLibrary )
		{
			DialogAutoPositioner.AttachPositionerToWindow(this);
			InitializeComponent();
		
			_objLibrary	= objLibrary;
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Creates the three collections, replacing any earlier instances, and loads the parent
		/// categories into cmbCategory.
		/// </summary>
		private void StartupInterface()
		{
			cmbCategory.ItemsSource = ElectricalTypePack.GetParentCategories();

			_lstOriginalItems		= new List<ModelProduct>();
			_lstAvailableItems		= new ObservableCollection<ModelProduct>();
			_lstSelectedItems		= new ObservableCollection<ModelProduct>();
		}

		private void FillItemsFromCategory( Category objCategory )
		{
			// Clearing first, including the search text, means a new category always starts with
			// the full, unfiltered product list.
			ClearAvailableItems();

			List<ModelProduct>	lstProducts	= new List< ModelProduct>();

			ServiceMEP.FillProductsFromCategory( lstProducts, objCategory );

			foreach ( ModelProduct objItem in lstProducts )
			{
				_lstOriginalItems.Add( objItem );
				_lstAvailableItems.Add( objItem );
			}

			// The collections are assigned only in Window_Loaded, so announcing the property lets
			// anything that read AvailableItems earlier, while it was still null, pick up the
			// current instance.
			FirePropertyChanged( "AvailableItems" );
		}

		private void ClearAvailableItems()
		{
			_lstOriginalItems.Clear();
			_lstAvailableItems.Clear();
			txtBuscar.Text	= string.Empty;
		}

		private void FilterItemsFromCategory( string sCriteria )
		{
			// Rebuilds the visible list from _lstOriginalItems, which filtering never changes; an
			// empty criterion restores every product, e.g. after the user clears the box and
			// presses Enter.
			_lstAvailableItems.Clear();

			if ( string.IsNullOrEmpty( sCriteria ) )
			{
				_lstOriginalItems.ForEach( objItem =>
					{
						_lstAvailableItems.Add( objItem );
					});

				return;
			}

			IEnumerable<ModelProduct>	queryItems;

			queryItems	= _lstOriginalItems.Where( objItem => IsMatch( objItem, sCriteria ) );

			foreach ( ModelProduct objItem in queryItems )
			{
				_lstAvailableItems.Add( objItem );
			}
		}

		/// <summary>
		/// Returns null when no parent category or no subtype is selected; the subtype item is
		/// taken as a plain Enum because its enum type depends on the chosen parent.
		/// </summary>
		private Category GetSelectedCategory()
		{
			if ( cmbCategory.SelectedIndex < 0) return null;

			CategoryEnum	parentCategory	= (CategoryEnum)cmbCategory.SelectedItem;
			Enum			categoryType	= (Enum)cmbCategoryType.SelectedItem;

			if( categoryType != null )
				return ElectricalTypePack.GetCategory( parentCategory, categoryType );
			else 
				return null;
		}

		private bool IsMatch( ModelProduct objProduct, string sCriteria )
		{
			if ( string.IsNullOrEmpty( sCriteria ) ) return true;

			// Case-insensitive substring test on part number or description: the criterion "ab"
			// matches part number "XAB-10".
			return	objProduct.PartNumber.ToLowerInvariant().IndexOf( sCriteria.ToLowerInvariant() ) > -1
				||	objProduct.Description.ToLowerInvariant().IndexOf( sCriteria.ToLowerInvariant() ) > -1;
		}
		

		private void DoAddSelectedItems()
		{
			if ( lvwAvailableItems.SelectedItems.Count == 0 ) return;

			// Defaults 0 and 1 seed the power dialog, which writes the user's values back through
			// the ref parameters; cancelling it returns before any item is added.
			double	dPotencyDisplay		= 0.000;
			double	dPotencyFactor		= 1.000;
			bool	bExtendedProperties	= Category.MEP.Electrical.CategoryRequiresPotency( GetSelectedCategory() );

			if ( bExtendedProperties && !WindowUIController.RunPotencyWindow( new WindowInteropHelper( this ).Handle, ref dPotencyDisplay, ref dPotencyFactor ) ) return;

			// Clone items to ensure they won't be treated as if the original items had been changed
			foreach ( ModelProduct objItem in lvwAvailableItems.SelectedItems )
			{
				ModelProduct objProduct = Clone( objItem );

				// The same two values go on every selected copy. If a property cannot be set the
				// method stops there: copies added earlier in the loop stay in _lstSelectedItems
				// and SelectedItems is not announced.
				if ( bExtendedProperties )
				{
					if ( !objProduct.AddExtendedProperty( "KIT_POTENCY_DISPLAY", dPotencyDisplay ) )
					{
						MessageBox.Show( CONST_S_CANNOT_SET_POTENCY_DISPLAY, CONST_S_CANNOT_SET_POTENCY_DISPLAY_TITLE, MessageBoxButton.OK, MessageBoxImage.Information );
						return;
					}

					if ( !objProduct.AddExtendedProperty( "KIT_POTENCY_FACTOR", dPotencyFactor ) )
					{
						MessageBox.Show( CONST_S_CANNOT_SET_POTENCY_FACTOR, CONST_S_CANNOT_SET_POTENCY_FACTOR_TITLE, MessageBoxButton.OK, MessageBoxImage.Information );
						return;
					}
				}

				_lstSelectedItems.Add( objProduct );
			}

			FirePropertyChanged( "SelectedItems" );
		}

		/// <summary>
		/// A new PELRIMEX_PRODUCT with the same part number, library and category type backs the
		/// copy, so extended properties written later go on the copy and not on the listed item.
		/// </summary>
		private ModelProduct Clone( ModelProduct objOriginal )
		{
			PELRIMEX_PRODUCT	objProduct	= new PELRIMEX_PRODUCT( objOriginal.PartNumber, objOriginal.Library );
			objProduct.CategoryType	= objOriginal.Product.CategoryType;

			return objOriginal.Clone( objProduct );
		}

		#endregion

		#region Public properties

		public ObservableCollection<ModelProduct> AvailableItems
		{
			get { return _lstAvailableItems; }
		}

		public ObservableCollection<ModelProduct> SelectedItems
		{
			get { return _lstSelectedItems; }
		}

		#endregion

		#region Events handler

		private void Window_Loaded( object sender, RoutedEventArgs e )
		{
			StartupInterface();
		}

		private void cmbCategory_SelectionChanged( object sender, SelectionChangedEventArgs e )
		{
			CategoryEnum parentCategory	= (CategoryEnum)cmbCategory.SelectedItem;
			// Replacing the subtype source clears its selection, which can raise
			// cmbCategoryType_SelectionChanged with no item; GetSelectedCategory then returns null
			// and nothing loads.
			cmbCategoryType.ItemsSource	= ElectricalTypePack.GetCategoryTypes( parentCategory );
			ClearAvailableItems();
		}

		private void cmbCategoryType_SelectionChanged( object sender, SelectionChangedEventArgs e )
		{
			Category objType = GetSelectedCategory();
			if ( objType != null )
				FillItemsFromCategory( objType );
		}

		private void btnCreateItem_Click( object sender, RoutedEventArgs e )
		{
			Category					objCategory					= GetSelectedCategory();
			WindowInteropHelper			winInteropHelper			= new WindowInteropHelper( this );

			if ( WindowUIController.RunCreateElectricalItemWindow( winInteropHelper.Handle, _objLibrary, objCategory ) )
			{
				// Reloads the category on success so the new item appears; the reload also clears
				// the search text.
				FillItemsFromCategory( objCategory );
			}
		}

		private void lvwAvailableItems_MouseDoubleClick( object sender, MouseButtonEventArgs e )
		{
			ListViewItem	lvwItem	= ControlHelper.FindAncestor<ListViewItem>( e.OriginalSource as DependencyObject );

			// Was the event triggered within a value in the row and not in the header?
			if ( lvwItem == null ) return;

			// Adds every row currently selected, not just the clicked one, then closes with a true
			// result.
			DoAddSelectedItems();
			DialogResult	= true;
			Close();
		}

		private void txtBuscar_GotFocus( object sender, RoutedEventArgs e )
		{
			// While the search box has focus OK is not the default button, so Enter runs the
			// filter instead of closing the dialog.
			btnOk.IsDefault	= false;
		}

		private void txtBuscar_LostFocus( object sender, RoutedEventArgs e )
		{
			btnOk.IsDefault	= true;
		}

		private void txtBuscar_KeyUp( object sender, KeyEventArgs e )
		{
			if ( e.Key == Key.Return )
				FilterItemsFromCategory( txtBuscar.Text );

			// Every key release is marked handled, not only Enter.
			e.Handled	= true;
		}

		private void btnOk_Click( object sender, RoutedEventArgs e )
		{			
			// The dialog closes with a true result even when nothing was added, for example with
			// no selection or a cancelled power dialog, so callers can receive an empty list.
			DoAddSelectedItems();
			DialogResult	= true;
			Close();
		}

		private void btnCancel_Click( object sender, RoutedEventArgs e )
		{
			DialogResult	= false;
			Close();
		}

		#endregion
		#region Implementation of interfaces

		public event PropertyChangedEventHandler PropertyChanged;

		#endregion

		#region Public methods

		public void FirePropertyChanged( string sPropertyName )
		{
			if ( PropertyChanged != null ) PropertyChanged( this, new PropertyChangedEventArgs( sPropertyName ) );
		}

		#endregion
	}
}
