#region Using Directives

using System;
using System.Windows;
using System.Windows.Controls;
using ZenleRix.Interface.ScheduleBOM.Data;
using ZenleRix.Interface.ScheduleBOM.Service;
using ZenleRix.ScheduleBOM.Model;

#endregion

namespace ZenleRix.Interface.ScheduleBOM
{
    /// <summary>
    /// Interaction logic for ScheduleWizardGeneralUC.xaml
    /// </summary>
    public partial class ScheduleWizardGeneralUC : UserControl
    {
        #region Constructor

        public ScheduleWizardGeneralUC()
        {
            // The tree is filled after InitializeComponent because treeCategory only exists once
            // the XAML has loaded.
            InitializeComponent();

            //TreeView settings
            initializeTree();
        }

        #endregion

        #region Event Handlers

        /**************************************************************************//**
         * This function is an event handler function, when the TreeViewItem is 
         * selected in the category tree.
         * 
         *****************************************************************************/

        private void SelectedTreeViewItem(object sender, RoutedEventArgs e)
        {
            TreeViewItem oTreeViewItem = sender as TreeViewItem;

            if (oTreeViewItem != null)
            {
                // Every branch is re-walked so that only the currently selected item ends up bold
                // and all the others go back to normal.
                foreach (TreeViewItem oChildTreeViewItem in treeCategory.Items)
                {
                    updateTreeFontWeights(oChildTreeViewItem);
                }

                // The stored category is written only from an item that is itself selected.
                if (oTreeViewItem.IsSelected)
                {
                    setServiceCategory(oTreeViewItem);
                }
            }
        }

        #endregion

        #region Private Function

        /**************************************************************************//**
         * This function initializes the treeview with nested children categories. 
         * 
         * @return void
         *****************************************************************************/

        private void initializeTree()
        {
            // The root must be added before selectDefaultCategory, which reads Items[0].
            treeCategory.Items.Add(XMLDataReader.CategoryAsTreeViewItem(SelectedTreeViewItem));
            selectDefaultCategory();
        }

        /**************************************************************************//**
         * This function updated the font weight of the treeview items.
         * 
         * @param treeViewItem: - TreeViewItem - Current TreeViewItem. 
         * @return void
         *****************************************************************************/

        private void updateTreeFontWeights(TreeViewItem treeViewItem)
        {
            // recursive call
            foreach (TreeViewItem oChildTreeViewItem in treeViewItem.Items)
            {
                updateTreeFontWeights(oChildTreeViewItem);
            }
            
            if (treeViewItem.IsSelected)
            {
                treeViewItem.FontWeight = FontWeights.Bold;
            }
            else
            {
                treeViewItem.FontWeight = FontWeights.Normal;
            }
        }

        /// <summary>
        /// Selects a node in a BOM tree, recursively according to its header
        /// </summary>
        /// <param name="treeViewItem">Item being checked for the node</param>
        /// <param name="header">Header to search for in the BOM tree</param>
        private void selectByHeader(TreeViewItem treeViewItem, string header)
        {
            // Depth-first search. A matching node's children are not searched. If several headers
            // match, the last one visited stays selected, since the TreeView keeps a single
            // selection. If nothing matches, nothing is selected. A null Header throws.
            if (header.CompareTo(treeViewItem.Header.ToString()) == 0)
            {
                treeViewItem.IsSelected = true;
            }
            else
            {
                foreach (TreeViewItem oChildTreeViewItem in treeViewItem.Items)
                {
                    selectByHeader(oChildTreeViewItem, header);
                }
            }
        }

        private void selectDefaultCategory()
        {
            OFCScheduleCategory category = null;
            // initializeTree adds exactly one root item, so index 0 is the root.
            TreeViewItem tree = treeCategory.Items[0] as TreeViewItem;
            // Category must be non-null here. An empty stored name falls back to selecting the
            // root.
            if (!String.IsNullOrEmpty(ScheduleWizardService.Category.Name))
            {
                category = ScheduleWizardService.Category;
                selectByHeader(tree, category.Name);
            }
            else
            {
                tree.IsSelected = true;
            }
        }

        private void setServiceCategory(TreeViewItem oTreeViewItem)
        {
            if (oTreeViewItem == null)
            {
                return;
            }

            // The category is rebuilt from the header text, so headers must be names
            // CreateCategoryFromName accepts. selectByHeader relies on that same text.
            var category = XMLDataReader.CreateCategoryFromName(oTreeViewItem.Header.ToString());

            ScheduleWizardService.Category = category;
        }
        #endregion
    }
}
