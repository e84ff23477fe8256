/*
 * Tree node for one library under an author node. Its children are the library's product
 * classification view models, taken from ModelLibrary when the base class asks the node to load
 * them. Refresh and clear are forwarded to the model. Removal deletes the library through the
 * location's library services and then walks the tree to drop the matching node, removing the
 * author when it held only that library. Selecting the node records the location, author and
 * library numbers through ServiceRegistryCommon.
 */
using PELRIMEX.Common.Interface.Classes;
using System.IO;
using System.Collections.Generic;
using PELRIMEX.Common.Interface.Services;
using System.Collections.ObjectModel;
using System.Linq;
using PELRIMEX.Core.Entities;
using System.Diagnostics;

namespace PELRIMEX.Common.Interface.Models
{
    public class ViewModelLibrary : TreeViewItemViewModel
    {
        #region Variables

        /// <summary>
        /// The Library model instance.
        /// </summary>
        private ModelLibrary _objLibrary;

        /// <summary>
        /// Just installed (server)
        /// </summary>
        private bool _bJustInstalled;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewModelLibrary" /> class.
        /// </summary>
        public ViewModelLibrary(ViewModelAuthor objParent, ModelLibrary objLibrary) : base(objParent, true)
        {
            _objLibrary = objLibrary;
            _bJustInstalled = false;
        }

        #endregion

        #region Commanding Methods

        public void ShowInWindowsExplorer()
        {
            // Starts the library folder path with the shell, which opens the folder in the default
            // file viewer.
            Process.Start(_objLibrary.Path);
        }

        /// <summary>
        /// Goes up two levels to the location node to reach its manager. The library is deleted
        /// through the services first, and then the tree is updated starting from the parent node.
        /// </summary>
        public void RemoveLibrary()
        {
            (Parent.Parent as ViewModelLocation).Location.Manager.LibraryServices.RemoveLibrary(this.Library.Library);
            RefreshLibraryFromDelete(Parent, this);
        }

        /// <summary>
        /// Libraries are matched by Number without case. If the parent has only one child and it
        /// matches, the child is removed and the author node is removed too, since it would
        /// otherwise be empty. A lone shared-folder child is not searched. With several children,
        /// the first match is removed; non-matching libraries and shared folders are searched
        /// recursively.
        /// </summary>
        private void RefreshLibraryFromDelete(TreeViewItemViewModel objParent, ViewModelLibrary objLibraryToRemove)
        {
            ObservableCollection<TreeViewItemViewModel> lstChildren = objParent.Children;

            if (lstChildren.Count == 0)
            {
                return;
            }

            if (lstChildren.Count == 1) // When there is only one element
            {
                ViewModelLibrary objLibrary = lstChildren[0] as ViewModelLibrary;
                if (objLibrary != null && objLibrary.Number.Equals(objLibraryToRemove.Number, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    lstChildren.Remove(objLibrary);

                    ViewModelAuthor objAuthor = objParent as ViewModelAuthor;
                    objAuthor.RemoveAuthor();
                }

                return;
            }

            foreach (TreeViewItemViewModel objChild in lstChildren)
            {
                ViewModelLibrary objLibrary = objChild as ViewModelLibrary;
                if (objLibrary != null) // Detected child is a library
                {
                    // If this is the right library
                    if (objLibrary.Number.Equals(objLibraryToRemove.Number, System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        lstChildren.Remove(objLibrary);
                        // Returning right after Remove keeps the foreach from moving on over a
                        // collection that has just changed.
                        return;
                    }
                    // If it is not, continue the loop on this child only
                    RefreshLibraryFromDelete(objChild, objLibraryToRemove);
                }
                else if (objChild is ViewModelRootSharedFolder) // Detected a shared folder
                {
                    RefreshLibraryFromDelete(objChild, objLibraryToRemove);
                }
            }
        }
        
        #endregion

        #region Event Functions


        #endregion

        #region Functions

        public override void DoRefresh()
        {
            _objLibrary.Refresh();
        }

        public override void DoClear()
        {
            // Drops the model's classification lists and this library's product cache, so the next
            // LoadChildren rebuilds everything from the services.
            _objLibrary.Clear();
        }

        protected override void LoadChildren()
        {
            // Clearing first keeps repeated loads from adding the same classifications twice.
            base.Children.Clear();

            // The view models come from the model's lazy list, so the same instances are reused
            // until the model is cleared.
            List<ViewModelProductClassification> lstProductClassification = _objLibrary.ProductClassificationsViewModel.ToList();

            lstProductClassification.ForEach(objProductClassification => base.Children.Add(objProductClassification));
        }

        protected override void SelectedChanged(bool bNewValue)
        {
            // Only selection is recorded; deselection leaves the saved values unchanged.
            if (bNewValue)
            {
                // Trace the Last selected ID
                ServiceRegistryCommon.SetLastSelectedLocation(_objLibrary.Location.Number);
                ServiceRegistryCommon.SetLastSelectedAuthor(_objLibrary.Author.Number);
                ServiceRegistryCommon.SetLastSelectedLibrary(this.Number);
            }
        }

        #endregion

        #region Getters / Setters

        public ModelLibrary Library
        {
            get
            {
                return _objLibrary;
            }
        }

        public string CatalogCode
        {
            get
            {
                return _objLibrary.CatalogCode;
            }
        }

        public string Number
        {
            get
            {
                return _objLibrary.Number;
            }
        }
        public string Name
        {
            get
            {
                return _objLibrary.Name;
            }
        }

        public bool JustInstalled
        {
            get
            {
                return _bJustInstalled;
            }
            // The flag starts false and changes only through this setter, which raises change
            // notification so bound views update.
            set
            {
                _bJustInstalled = value;
                FirePropertyChanged("JustInstalled");
            }
        }

        public string Version
        {
            get
            {
                return _objLibrary.Library.Version;
            }
        }
        #endregion
    }
}
