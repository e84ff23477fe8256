/*
 * Tree node for one author whose children are the author model's library view models. The children
 * are rebuilt whenever the model announces LibrariesViewModel, and refresh and clear requests are
 * passed to the model. Selecting the node stores the location and author numbers through
 * ServiceRegistryCommon. Removal calls the author services through the parent location and then
 * removes the matching node from the tree by author number.
 */
using PELRIMEX.Common.Interface.Classes;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core;
using PELRIMEX.Core.Entities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;

namespace PELRIMEX.Common.Interface.Models
{
    public class ViewModelAuthor : TreeViewItemViewModel
    {
        #region ATTRIBUTES

        private ModelAuthor _objAuthor;

        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// Builds the author tree item
        /// </summary>
        /// <param name="objParent"></param>
        public ViewModelAuthor(ViewModelLocation objParent, ModelAuthor objAuthor)
            : base(objParent, true)
        {
            _objAuthor = objAuthor;
            // Listening here lets a library added to the model rebuild this node's children.
            _objAuthor.PropertyChanged += new PropertyChangedEventHandler(objAuthor_PropertyChanged);
        }

        #endregion

        #region EVENT HANDLERS

        private void objAuthor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName.Equals("LibrariesViewModel", StringComparison.InvariantCultureIgnoreCase))
            {
                LoadChildren();
            }
        }

        #endregion

        #region PUBLIC METHODS

        public void ShowInWindowsExplorer()
        {
            // Opens the author's folder path through the operating system's default handler for
            // it.
            Process.Start(_objAuthor.Path);
        }

        /// <summary>
        /// Remove the author
        /// </summary>
        public void RemoveAuthor()
        {
            (Parent as ViewModelLocation).Location.Manager.AuthorServices.RemoveAuthor(Author.Author); //Call the service to remove in the database
            // The parent is passed as the search root, so the node is found among its own siblings
            // or inside nested shared-folder roots.
            RefreshAuthorFromDelete(Parent, this); //Remove from the UI
        }

        /// <summary>
        /// Based in the selected author we refresh the UI so that
        /// we can remove him from the TreeView
        /// </summary>
        /// <param name="objParent"></param>
        /// <param name="objAuthorRemove"></param>
        private void RefreshAuthorFromDelete(TreeViewItemViewModel objParent, ViewModelAuthor objAuthorRemove)
        {
            ObservableCollection<TreeViewItemViewModel> lstChildren = objParent.Children;
            if (lstChildren.Count == 0)
            {
                return;
            }
            foreach (TreeViewItemViewModel objAncestor in lstChildren)
            {
                ViewModelAuthor objAuthor = objAncestor as ViewModelAuthor;
                if (objAuthor != null)
                {
                    if (objAuthor.Number.Equals(objAuthorRemove.Number, StringComparison.InvariantCultureIgnoreCase))
                    {
                        lstChildren.Remove(objAuthor); //update the interface
                        return;
                    }
                    else
                    {
                        RefreshAuthorFromDelete(objAncestor, objAuthorRemove);
                    }
                }
                else if (objAncestor is ViewModelRootSharedFolder)
                {
                    RefreshAuthorFromDelete(objAncestor, objAuthorRemove);
                }
            }
        }

        #endregion

        #region INHERITED METHODS

        public override void DoRefresh()
        {
            _objAuthor.Refresh();
        }

        public override void DoClear()
        {
            _objAuthor.Clear();
        }

        /// <summary>
        /// Children are replaced in full; reading LibrariesViewModel loads the library models and
        /// view models on first use.
        /// </summary>
        protected override void LoadChildren()
        {
            Children.Clear();
            _objAuthor.LibrariesViewModel.ToList().ForEach(objLibrary =>
            {
                Children.Add(objLibrary);
            });
        }

        #endregion

        #region EVENT HANDLERS

        protected override void SelectedChanged(bool bNewValue)
        {
            // Deselection is ignored, so the last selected author stays recorded.
            if (bNewValue == false) //Only watches when the value is true
            {
                return;
            }
            ServiceRegistryCommon.SetLastSelectedLocation(_objAuthor.Location.Number);
            ServiceRegistryCommon.SetLastSelectedAuthor(this.Number);
        }

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Gets the author object
        /// </summary>
        public ModelAuthor Author
        {
            get
            {
                return _objAuthor;
            }
        }

        /// <summary>
        /// Gets the author's manufacturer code
        /// </summary>
        public string ManufacturerCode
        {
            get
            {
                return _objAuthor.ManufacturerCode;
            }
        }

        /// <summary>
        /// Gets the author number
        /// </summary>
        public string Number
        {
            get
            {
                return _objAuthor.Number;
            }
        }

        /// <summary>
        /// Gets the author name
        /// </summary>
        public string Name
        {
            get
            {
                return _objAuthor.Name;
            }
        }

        #endregion
    }
}
