using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using PELRIMEX.Core.Entities;
using PELRIMEX.Interface.Services;

namespace PELRIMEX.Interface.UI
{
    /// <summary>
    /// The content palette: a search box over the items of a ContentPaletteDataSource; double-click or
    /// Insert inserts the selected item. Modeless as the palette (one at a time, where the last one was);
    /// modal as the full insert dialog, which only returns the chosen item.
    /// </summary>
    public partial class ContentPaletteWindow : Window
    {
        #region Members
        /// <summary>
        /// This holds the single modeless palette and is null whenever none is open. Full insert
        /// windows are never stored here.
        /// </summary>
        private static ContentPaletteWindow _objPalette = null;

        private ContentPaletteDataSource _objDataSource;
        private bool _bIsFullInsert;
        private ILIBRARY_ITEM _objSelectedItem = null;
        #endregion

        #region Constructor
        public ContentPaletteWindow(ContentPaletteDataSource objDataSource, bool bIsFullInsert)
        {
            InitializeComponent();

            _objDataSource = objDataSource;
            _bIsFullInsert = bIsFullInsert;
            RefreshItems();
        }
        #endregion

        #region Methods - Internal
        internal static void ShowPalette(IntPtr hParent, ContentPaletteDataSource objDataSource)
        {
            if (_objPalette == null)
            {
                _objPalette = new ContentPaletteWindow(objDataSource, false);
                new WindowInteropHelper(_objPalette).Owner = hParent;

                // A stored position is read as left, top, width and height. When none is stored,
                // the window keeps its default placement.
                double[] arrPosition = ServiceRegistry.GetContentPalettePosition();
                if (arrPosition != null)
                {
                    _objPalette.WindowStartupLocation = WindowStartupLocation.Manual;
                    _objPalette.Left = arrPosition[0];
                    _objPalette.Top = arrPosition[1];
                    _objPalette.Width = arrPosition[2];
                    _objPalette.Height = arrPosition[3];
                }
            }
            else
            {
                // When a palette is already open, only its data source changes, and its list is
                // refreshed using the current search text.
                _objPalette._objDataSource = objDataSource;
                _objPalette.RefreshItems();
            }
            _objPalette.Show();
        }

        internal static void ActivatePalette()
        {
            if (_objPalette == null)
            {
                return;
            }

            _objPalette.Show();
            if (_objPalette.WindowState == WindowState.Minimized)
            {
                _objPalette.WindowState = WindowState.Normal;
            }
            _objPalette.Activate();
        }

        internal static ILIBRARY_ITEM ShowFullInsert(IntPtr hParent, ContentPaletteDataSource objDataSource)
        {
            ContentPaletteWindow objWindow = new ContentPaletteWindow(objDataSource, true);
            new WindowInteropHelper(objWindow).Owner = hParent;
            objWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            // Only an OK result (DialogResult true) yields the chosen item. Closing any other way
            // returns null.
            if (objWindow.ShowDialog() == true)
            {
                return objWindow._objSelectedItem;
            }
            return null;
        }
        #endregion

        #region Methods - Private
        private void RefreshItems()
        {
            // The search runs on whatever the box holds, including the initial text at
            // construction.
            lstItems.ItemsSource = _objDataSource.Search(txtSearch.Text);
        }

        private void InsertSelectedItem()
        {
            ILIBRARY_ITEM objItem = lstItems.SelectedItem as ILIBRARY_ITEM;
            if (objItem == null)
            {
                return;
            }

            // In the full insert dialog, choosing an item ends the dialog instead of inserting it.
            // The caller inserts the returned item.
            if (_bIsFullInsert)
            {
                _objSelectedItem = objItem;
                DialogResult = true;
            }
            else
            {
                _objDataSource.Insert(objItem);
            }
        }
        #endregion

        #region Event Handlers
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            RefreshItems();
        }

        private void txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                RefreshItems();
            }
        }

        private void btnInsert_Click(object sender, RoutedEventArgs e)
        {
            InsertSelectedItem();
        }

        private void lstItems_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            InsertSelectedItem();
        }

        /// <summary>
        /// Only the palette saves its placement. The full insert dialog is centered each time and
        /// stores nothing.
        /// </summary>
        private void Window_LocationChanged(object sender, EventArgs e)
        {
            if (!_bIsFullInsert)
            {
                WindowController.UpdateContentPalettePosition(Left, Top, ActualWidth, ActualHeight);
            }
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (!_bIsFullInsert)
            {
                WindowController.UpdateContentPalettePosition(Left, Top, ActualWidth, ActualHeight);
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            if (!_bIsFullInsert)
            {
                // Cleared so the next ShowPalette builds a new window instead of showing a closed
                // one.
                _objPalette = null;
                WindowController.OnPaletteClosed(_objDataSource);
            }
        }
        #endregion
    }
}
