/*
 * Lets the user edit several electrical kit projects at once. The constructor groups the given
 * projects under a case-insensitive key made of name, description and sorted product ids, so
 * identical kits share one GroupedKit row. Each GroupedKitItem in a row holds the matching product
 * from every project in that group. Edits to name, description, default height, potency display or
 * potency factor are written straight into every project or product of the group. After OK the
 * caller reads Kits and RemovedProducts; ProductRequiresPotencyConverter lets the view ask whether
 * an item's category needs a potency value.
 */
using PELRIMEX.Common.Interface;
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.Controller.Interface.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Interop;
using System.Globalization;
using PELRIMEX.Core.Entities;
using System.Windows.Input;

namespace PELRIMEX.Controller.Interface.UI.ElectricalKit
{
    /// <summary>
	/// Interaction logic for KitMultipleEditWindow.xaml
	/// </summary>
	public partial class KitMultipleEditWindow : Window
    {
        private const string CONST_S_DEFAULT_HEIGHT_FORMAT = "{0:N1}";

        /// <summary>
        /// Projects passed to the constructor; they are only read to build the groups, and the
        /// groups keep references to the same project objects.
        /// </summary>
        private List<IO.File.Data.PELRIMEXProject> _lstSelectedKits;

        /// <summary>
        /// Products dropped through the Remove button, collected for the caller; btnRemove_Click
        /// takes them out of the item list only and does not remove them from the projects.
        /// </summary>
        private List<IO.File.Data.PELRIMEXProduct> _lstRemovedProducts;

        /// <summary>
        /// Groups by GroupedKit.GetKey; its Values collection is both the ListView source and the
        /// source for the Kits property.
        /// </summary>
        private Dictionary<string, GroupedKit> _mapGroupedKits;

        protected KitMultipleEditWindow() : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The positioner is attached before InitializeComponent, and grouping runs before the
        /// window loads, so StartupInterface finds the dictionary filled.
        /// </summary>
        public KitMultipleEditWindow(List<IO.File.Data.PELRIMEXProject> lstSelectedKits)
        {
            DialogAutoPositioner.AttachPositionerToWindow(this);
            InitializeComponent();

            _lstSelectedKits = lstSelectedKits;
            InitializeAttributes();
        }

        private void InitializeAttributes()
        {
            // Keys are compared case-insensitively, so kits whose names, descriptions or product
            // ids differ only in letter case end up in one group.
            _mapGroupedKits = new Dictionary<string, GroupedKit>(StringComparer.InvariantCultureIgnoreCase);
            string sKey;
            // Each project goes to exactly one group; the first project added to a group becomes
            // that group's MainKit, which supplies the displayed name, description and height.
            foreach (IO.File.Data.PELRIMEXProject objProject in _lstSelectedKits)
            {
                sKey = GroupedKit.GetKey(objProject);
                if (!_mapGroupedKits.ContainsKey(sKey))
                {
                    _mapGroupedKits[sKey] = new GroupedKit(sKey);
                }

                _mapGroupedKits[sKey].AddKit(objProject);
            }

            // Starts empty for every dialog, so RemovedProducts reports only removals made in this
            // window.
            _lstRemovedProducts = new List<IO.File.Data.PELRIMEXProduct>();
        }

        /// <summary>
        /// Runs on Window_Loaded, after the constructor has filled the groups, so the list shows
        /// one row per distinct key.
        /// </summary>
        private void StartupInterface()
        {
            // Populates the ListView with items grouped by key
            this.lvwGroupedKits.ItemsSource = _mapGroupedKits.Values;
            // Focuses in the list
            lvwGroupedKits.Focus();

            // Selects the first element

            if (lvwGroupedKits.Items.Count > 0)
            {
                // With no kits the list stays empty and nothing is selected; btnAdd_Click and
                // btnRemove_Click then return early because SelectedItem is null.
                lvwGroupedKits.SelectedItem = lvwGroupedKits.Items[0];
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            StartupInterface();
        }

        /// <summary>
        /// Commits the potency display text of the row whose TextBox lost focus, found by walking
        /// up to the enclosing ListViewItem.
        /// </summary>
        private void txtPotenciaAparente_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox sourceTextBox = sender as TextBox;
            ListViewItem item = ControlHelper.FindAncestor<ListViewItem>(sourceTextBox);
            if (item == null)
            {
                return;
            }
            GroupedKitItem objItem = item.DataContext as GroupedKitItem;
            if (objItem == null)
            {
                return;
            }
            double dValue = 0;
            // Parses with the current culture; text that does not parse leaves 0, so "abc" becomes
            // 0 and is written back to every product of the item.
            double.TryParse(sourceTextBox.Text, out dValue);
            objItem.PotencyDisplay = dValue;
            // Rewrites the box with the parsed value, so "12,50" typed under a comma-decimal
            // culture shows as "12,5".
            sourceTextBox.Text = dValue.ToString();
        }

        /// <summary>
        /// Commits the potency factor, limited to the range 0 to 1.
        /// </summary>
        private void txtFatorPotencia_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox sourceTextBox = sender as TextBox;
            ListViewItem item = ControlHelper.FindAncestor<ListViewItem>(sourceTextBox);
            if (item == null)
            {
                return;
            }
            GroupedKitItem objItem = item.DataContext as GroupedKitItem;
            if (objItem == null)
            {
                return;
            }

            double dValue = 1;
            // When parsing fails TryParse sets the result to 0, which lies inside the range and is
            // kept.
            double.TryParse(sourceTextBox.Text, out dValue);

            // Values outside 0 to 1 become 1, for example 1.2 or -0.3 are stored as 1.
            if (dValue < 0 || dValue > 1)
            {
                dValue = 1;
            }

            objItem.PotencyFactor = dValue;
            sourceTextBox.Text = dValue.ToString();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Handles the header check box: every item in the enclosing ListView's source takes the
        /// box's state, and Remove is enabled when at least one item ends up selected, that is when
        /// the box is checked and the list is not empty.
        /// </summary>
        private void chkAll_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox sourceCheckBox = sender as CheckBox;

            ListView listView = ControlHelper.FindAncestor<ListView>(sourceCheckBox);
            if (listView == null)
            {
                return;
            }

            bool bCanRemove = false;

            foreach (GroupedKitItem objItem in listView.ItemsSource)
            {
                objItem.IsSelected = sourceCheckBox.IsChecked.Value;

                if (objItem.IsSelected)
                {
                    bCanRemove = true;
                }
            }

            this.CanRemove = bCanRemove;
        }

        /// <summary>
        /// Handles an item check box by rescanning all items of the enclosing ListView, so Remove
        /// is enabled while any item is selected and disabled when the last one is cleared.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox sourceCheckBox = sender as CheckBox;

            ListView listView = ControlHelper.FindAncestor<ListView>(sourceCheckBox);
            if (listView == null)
            {
                return;
            }

            bool bCanRemove = false;

            foreach (GroupedKitItem objItem in listView.ItemsSource)
            {
                if (objItem.IsSelected)
                {
                    bCanRemove = true;
                }
            }

            this.CanRemove = bCanRemove;
        }

        /// <summary>
        /// Determines whether the Remove button is enabled
        /// </summary>
        public bool CanRemove
        {
            set
            {
                btnRemove.IsEnabled = value;
            }
        }

        /// <summary>
        /// The changed kits
        /// </summary>
        public List<IO.File.Data.PELRIMEXProject> Kits
        {
            // Flattens the groups back into one list; the projects are the same objects given to
            // the constructor, carrying every name, description, height, potency and added product
            // changed here.
            get
            {
                List<IO.File.Data.PELRIMEXProject> lstKits = new List<IO.File.Data.PELRIMEXProject>();
                foreach (GroupedKit objItem in _mapGroupedKits.Values)
                {
                    lstKits.AddRange(objItem.Kits);
                }
                return lstKits;
            }
        }

        /// <summary>
        /// Retrieves the removed products
        /// </summary>
        public List<IO.File.Data.PELRIMEXProduct> RemovedProducts
        {
            get
            {
                return _lstRemovedProducts;
            }
        }

        /// <summary>
        /// Removes the checked items of the selected group only; items are gathered first so the
        /// ObservableCollection is not changed while it is being enumerated.
        /// </summary>
        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            GroupedKit objKit = lvwGroupedKits.SelectedItem as GroupedKit;
            if (objKit == null)
            {
                return;
            }

            List<GroupedKitItem> lstItemsToDelete = new List<GroupedKitItem>();
            foreach (GroupedKitItem objItem in objKit.Items)
            {
                if (objItem.IsSelected)
                {
                    lstItemsToDelete.Add(objItem);
                }
            }

            foreach (GroupedKitItem objItem in lstItemsToDelete)
            {
                // Every product of an item is reported, one per project of the group, so the
                // caller can delete them from each project.
                _lstRemovedProducts.AddRange(objItem.Products);
                objKit.Items.Remove(objItem);
            }
        }

        /// <summary>
        /// Lets the user pick products from the electrical library and adds each one to every
        /// project of the selected group.
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            WindowInteropHelper objWin32Window = new WindowInteropHelper(this);

            List<ModelProduct> lstItems = WindowUIController.RunSelectItemsWindow(objWin32Window.Handle, ServiceMEP.GetElectricalLibrary());
            // A null result ends the handler before anything is created, leaving all groups as
            // they were.
            if (lstItems == null)
            {
                return;
            }

            if (lvwGroupedKits.Items.Count <= 0)
            {
                return;
            }

            GroupedKit objKit = lvwGroupedKits.SelectedItem as GroupedKit;
            if (objKit == null)
            {
                return;
            }

            GroupedKitItem objItem;
            IO.File.Data.PELRIMEXProduct objProduct;
            double d;
            object oTemp;
            IO.File.Data.PELRIMEXProductProperty objProperty;


            foreach (ModelProduct objPartFamily in lstItems)
            {
                // One item per chosen library product; it will hold one newly created product for
                // each project of the group.
                objItem = new GroupedKitItem(objKit);

                foreach (IO.File.Data.PELRIMEXProject objProject in objKit.Kits)
                {
                    // A new Guid per product gives each project its own product id, even though
                    // all of them share part number, library, author and category.
                    objProduct = new IO.File.Data.PELRIMEXProduct(objPartFamily.Product.PartNumber, Guid.NewGuid().ToString(), objPartFamily.Product.Library.Number, objPartFamily.Product.Library.Author.Number, objPartFamily.Product.CategoryType.Name);
                    objProduct.Description = objPartFamily.Description;
                    // The first product added makes the item read potency values from it; it has
                    // no properties yet, so both start at 0 until set below.
                    objItem.AddProduct(objProduct);

                    objItem.Description = objPartFamily.Description;

                    d = 0;
                    oTemp = objPartFamily.GetExtendedProperty("KIT_POTENCY_DISPLAY");

                    // The property is copied only when its value parses as a number; the item's
                    // setter then writes that value to every product already in the item.
                    if (oTemp != null && double.TryParse(oTemp.ToString(), out d))
                    {
                        objProperty = new IO.File.Data.PELRIMEXProductProperty("KIT_POTENCY_DISPLAY");
                        objProperty.Value = oTemp.ToString();
                        objProduct.AddProperty(objProperty);

                        objItem.PotencyDisplay = d;
                    }

                    oTemp = objPartFamily.GetExtendedProperty("KIT_POTENCY_FACTOR");

                    if (oTemp != null && double.TryParse(oTemp.ToString(), out d))
                    {
                        IO.File.Data.PELRIMEXProductProperty objOldProperty = new IO.File.Data.PELRIMEXProductProperty("KIT_POTENCY_FACTOR");
                        objOldProperty.Value = oTemp.ToString();
                        objProduct.AddProperty(objOldProperty);

                        objItem.PotencyFactor = d;
                    }

                    // The product is added to the project here, so Kits carries it to the caller.
                    objProject.AddProduct(objProduct);
                }

                objKit.Items.Add(objItem);
            }

            // The group object is already the one stored under its key, so this assignment leaves
            // the dictionary pointing at the same instance.
            if (_mapGroupedKits.ContainsKey(objKit.Key))
            {
                _mapGroupedKits[objKit.Key] = objKit;
            }
        }

        #region GroupedKit class

        /// <summary>
        /// One row of the list, standing for all projects that share a key; reads come from the
        /// main kit and writes go to every kit.
        /// </summary>
        internal class GroupedKit : INotifyPropertyChanged
        {
            private string _sKey;

            private IO.File.Data.PELRIMEXProject _objMainKit;

            private List<IO.File.Data.PELRIMEXProject> _lstKits;

            private System.Collections.ObjectModel.ObservableCollection<GroupedKitItem> _lstGroupedItems;

            private string _sItemNames;

            /// <summary>
            /// Null until the height has been read from the main kit; a null value makes the getter
            /// look again.
            /// </summary>
            private double? _dDefaultHeight;

            /// <summary>
            /// Retrieves the key for a project
            /// </summary>
            /// <param name="objProject"></param>
            /// <returns></returns>
            public static string GetKey(IO.File.Data.PELRIMEXProject objProject)
            {
                string sProductKey = String.Empty;
                if (objProject.Products.Count > 0)
                {
                    // Products are ordered by part number so the same set of products gives the
                    // same key regardless of stored order.
                    foreach (IO.File.Data.PELRIMEXProduct objProduct in objProject.Products.OrderBy(objItem => objItem.ProductPartNumber))
                    {
                        sProductKey += objProduct.Id;
                    }
                }

                // Identical kits share a key made of name, description and the concatenated
                // product ids, for example name "K1", description "Socket" and ids "a"
                // and "b" give "K1Socketab". The dictionary compares keys ignoring case, so
                // "k1socketab" joins the same group.
                return String.Format("{0}{1}{2}", objProject.Name, objProject.Description, sProductKey);
            }

            public GroupedKit(string sKey)
            {
                _sKey = sKey;
                _lstKits = new List<IO.File.Data.PELRIMEXProject>();
                _lstGroupedItems = new System.Collections.ObjectModel.ObservableCollection<GroupedKitItem>();
            }

            /// <summary>
            /// Insert a kit in the group
            /// </summary>
            /// <param name="objProject"></param>
            public void AddKit(IO.File.Data.PELRIMEXProject objProject)
            {
                if (_lstKits.Count == 0)
                {
                    _objMainKit = objProject;
                }

                _lstKits.Add(objProject);
            }

            /// <summary>
            /// Builds one GroupedKitItem per product of the main kit, pairing the j-th product (by
            /// part number order) of every kit in the group; this needs each kit to hold at least
            /// as many products as the main kit.
            /// </summary>
            private void BuildItemList()
            {
                // _sItemNames acts as the built flag, so the list is built at most once; Items
                // stays empty until ItemNames has been read.
                if (_sItemNames != null)
                {
                    return;
                }

                List<string> lstNames = new List<string>();

                for (int j = 0; j < _objMainKit.Products.Count; j++)
                {
                    GroupedKitItem objGroupedItem = new GroupedKitItem(this);
                    IO.File.Data.PELRIMEXProduct objTempProduct;


                    foreach (IO.File.Data.PELRIMEXProject objProject in _lstKits)
                    {
                        objTempProduct = objProject.Products.OrderBy(objItem => objItem.ProductPartNumber).ElementAt(j);
                        objGroupedItem.AddProduct(objTempProduct);
                    }

                    _lstGroupedItems.Add(objGroupedItem);
                    lstNames.Add(objGroupedItem.Description);
                }

                // Descriptions joined by ", ", for example products "Socket" and "Switch" give
                // "Socket, Switch".
                _sItemNames = String.Join(", ", lstNames.ToArray());
            }

            #region Properties

            /// <summary>
            /// The name of the kit
            /// </summary>
            public string Name
            {
                get
                {
                    return _objMainKit.Name;
                }
                set
                {
                    SetName(value);
                }
            }

            /// <summary>
            /// The description of the kit
            /// </summary>
            public string Description
            {
                get
                {
                    return _objMainKit.Description;
                }
                set
                {
                    SetDescription(value);
                }
            }

            /// <summary>
            /// Reads KIT_DEFAULT_HEIGHT from the main kit using invariant number format; when the
            /// kit has no such property the cache stays null.
            /// </summary>
            private void FillDefaultHeight()
            {
                if (_dDefaultHeight != null)
                {
                    return;
                }

                if (_objMainKit.ExtendedProperties.Contains("KIT_DEFAULT_HEIGHT"))
                {
                    _dDefaultHeight = Convert.ToDouble(_objMainKit.ExtendedProperties["KIT_DEFAULT_HEIGHT"], NumberFormatInfo.InvariantInfo);
                }
            }

            /// <summary>
            /// The default height
            /// </summary>
            public double DefaultHeight
            {
                get
                {
                    FillDefaultHeight();

                    // A kit without KIT_DEFAULT_HEIGHT reports 0.
                    return _dDefaultHeight.GetValueOrDefault();
                }
                set
                {
                    SetDefaultHeight(value);
                }
            }

            /// <summary>
            /// The quantity of kits
            /// </summary>
            public int Quantity
            {
                // Counts the projects in the group, for example three identical kits give 3.
                get
                {
                    return _lstKits.Count;
                }
            }

            /// <summary>
            /// The item names
            /// </summary>
            public string ItemNames
            {
                get
                {
                    BuildItemList();
                    return _sItemNames;
                }
            }

            public System.Collections.ObjectModel.ObservableCollection<GroupedKitItem> Items
            {
                get
                {
                    return _lstGroupedItems;
                }
            }

            public IO.File.Data.PELRIMEXProject MainKit
            {
                get
                {
                    return _objMainKit;
                }
            }

            public string Key
            {
                get
                {
                    return _sKey;
                }
            }

            public List<IO.File.Data.PELRIMEXProject> Kits
            {
                get
                {
                    return _lstKits;
                }
            }
            #endregion

            #region Property Changers
            /// <summary>
            /// Renames every project of the group, then notifies bindings; Name then reads the main
            /// kit, which received the same value.
            /// </summary>
            private void SetName(string sValue)
            {
                _lstKits.ForEach(objKit =>
                {
                    objKit.Name = sValue;
                });
                FirePropertyChanged("Name");
            }

            private void SetDescription(string sValue)
            {
                _lstKits.ForEach(objKit =>
                {
                    objKit.Description = sValue;
                });
                FirePropertyChanged("Description");
            }

            /// <summary>
            /// Stores the value as a double in every kit's extended properties and updates the
            /// cache, so the getter does not read it back.
            /// </summary>
            private void SetDefaultHeight(double dValue)
            {
                _lstKits.ForEach(objKit =>
                {
                    objKit.ExtendedProperties["KIT_DEFAULT_HEIGHT"] = dValue;
                });
                _dDefaultHeight = dValue;
                FirePropertyChanged("DefaultHeight");
            }
            #endregion

            #region INotifyPropertyChanged
            public event PropertyChangedEventHandler PropertyChanged;

            public void FirePropertyChanged(string sPropertyName)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(sPropertyName));
                }
            }
            #endregion
        }
        #endregion

        #region GroupedKitItem
        /// <summary>
        /// One product line inside a group: it binds to the first product added and writes each
        /// change to all products it holds.
        /// </summary>
        internal class GroupedKitItem : INotifyPropertyChanged
        {
            private GroupedKit _objKitOwner;

            private List<IO.File.Data.PELRIMEXProduct> _lstProducts;

            private IO.File.Data.PELRIMEXProduct _objMainProduct;

            /// <summary>
            /// Cached values read from the main product when it is added, and replaced by the
            /// setters.
            /// </summary>
            private double _dPotencyDisplay, _dPotencyFactor;

            private bool _bIsSelected;

            public GroupedKitItem(GroupedKit objKitOwner)
            {
                _objKitOwner = objKitOwner;
                _lstProducts = new List<IO.File.Data.PELRIMEXProduct>();
            }


            /// <summary>
            /// Insert a product in the group
            /// </summary>
            /// <param name="objProduct"></param>
            public void AddProduct(IO.File.Data.PELRIMEXProduct objProduct)
            {
                // The first product becomes the main product and supplies the starting potency
                // values; later products only receive writes.
                if (_lstProducts.Count == 0)
                {
                    _objMainProduct = objProduct;
                    _dPotencyDisplay = GetPropertyValue("KIT_POTENCY_DISPLAY");
                    _dPotencyFactor = GetPropertyValue("KIT_POTENCY_FACTOR");
                }

                _lstProducts.Add(objProduct);
            }

            /// <summary>
            /// Reads a product property as an invariant number that may carry an exponent, for
            /// example "1.5E3" gives 1500; a missing property or unreadable text gives 0.
            /// </summary>
            private double GetPropertyValue(string sExtendedProperty)
            {
                var objProperty = _objMainProduct.GetProperty(sExtendedProperty);
                if (objProperty == null)
                {
                    return 0;
                }

                double dValue = 0;

                double.TryParse(objProperty.Value, NumberStyles.Number | NumberStyles.AllowExponent, NumberFormatInfo.InvariantInfo, out dValue);

                return dValue;
            }

            #region Properties
            /// <summary>
            /// The product's part number
            /// </summary>
            public string PartNumber
            {
                get
                {
                    return _objMainProduct.ProductPartNumber;
                }
            }

            public Category Category
            {
                get
                {
                    return _objMainProduct.Category;
                }
            }

            /// <summary>
            /// The product's description
            /// </summary>
            public string Description
            {
                get
                {
                    return _objMainProduct.Description;
                }
                set
                {
                    SetDescription(value);
                }
            }

            /// <summary>
            /// The product's potency
            /// </summary>
            public double PotencyDisplay
            {
                get
                {
                    return _dPotencyDisplay;
                }
                set
                {
                    SetPotencyDisplay(value);
                }
            }

            /// <summary>
            /// The product's potency factor
            /// </summary>
            public double PotencyFactor
            {
                get
                {
                    return _dPotencyFactor;
                }
                set
                {
                    SetPotencyFactor(value);
                }
            }

            /// <summary>
            /// Selection state for the Remove button; it is not written to any product.
            /// </summary>
            public bool IsSelected
            {
                get
                {
                    return _bIsSelected;
                }
                set
                {
                    _bIsSelected = value;
                    FirePropertyChanged("IsSelected");
                }
            }

            /// <summary>
            /// The main product in the group
            /// </summary>
            public IO.File.Data.PELRIMEXProduct MainProduct
            {
                get
                {
                    return _objMainProduct;
                }
                set
                {
                    _objMainProduct = value;
                }
            }

            public List<IO.File.Data.PELRIMEXProduct> Products
            {
                get
                {
                    return _lstProducts;
                }
            }
            #endregion

            #region Property changers
            private void SetDescription(string sValue)
            {
                _lstProducts.ForEach(objItem =>
                {
                    objItem.Description = sValue;
                });
                FirePropertyChanged("Description");
            }

            /// <summary>
            /// Values are stored as invariant text, for example 2.5 becomes "2.5" under any
            /// culture, matching how GetPropertyValue reads them.
            /// </summary>
            private void SetPotencyDisplay(double dValue)
            {
                // Products that do not carry the property yet receive it, so every product stores
                // the displayed value.
                foreach (IO.File.Data.PELRIMEXProduct objProduct in _lstProducts)
                {
                    var objProperty = objProduct.GetProperty("KIT_POTENCY_DISPLAY");
                    if (objProperty == null)
                    {
                        objProperty = new IO.File.Data.PELRIMEXProductProperty("KIT_POTENCY_DISPLAY");
                        objProduct.AddProperty(objProperty);
                    }
                    if (objProperty != null)
                    {
                        objProperty.Value = dValue.ToString(NumberFormatInfo.InvariantInfo);
                    }
                }
                _dPotencyDisplay = dValue;
                FirePropertyChanged("PotencyDisplay");
            }

            /// <summary>
            /// Works like SetPotencyDisplay for KIT_POTENCY_FACTOR; the 0 to 1 limit is applied by
            /// the text box handler, not here.
            /// </summary>
            private void SetPotencyFactor(double dValue)
            {
                foreach (IO.File.Data.PELRIMEXProduct objProduct in _lstProducts)
                {
                    var objProperty = objProduct.GetProperty("KIT_POTENCY_FACTOR");
                    if (objProperty == null)
                    {
                        objProperty = new IO.File.Data.PELRIMEXProductProperty("KIT_POTENCY_FACTOR");
                        objProduct.AddProperty(objProperty);
                    }
                    if (objProperty != null)
                    {
                        objProperty.Value = dValue.ToString(NumberFormatInfo.InvariantInfo);
                    }
                }
                _dPotencyFactor = dValue;
                FirePropertyChanged("PotencyFactor");
            }
            #endregion

            #region INotifyPropertyChanged Members

            public event PropertyChangedEventHandler PropertyChanged;

            public void FirePropertyChanged(string sPropertyName)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(sPropertyName));
                }
            }
            #endregion
        }

        #endregion
    }

    /// <summary>
    /// One-way converter for the view that tells whether an item's category requires a potency
    /// value.
    /// </summary>
    public class ProductRequiresPotencyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var groupedItem = value as KitMultipleEditWindow.GroupedKitItem;
            if (groupedItem == null)
            {
                // Anything other than a GroupedKitItem gives null rather than a boolean.
                return null;
            }

            return Category.MEP.Electrical.CategoryRequiresPotency(groupedItem.Category);
        }

        /// <summary>
        /// Converting back is not supported, so the binding must not write values back.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
