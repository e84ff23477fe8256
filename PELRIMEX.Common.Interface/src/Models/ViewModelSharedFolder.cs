/*
 * Wraps one ModelSharedFolder as a tree node whose children are its subfolders followed by its
 * shared smart searches. Building a node loads its children at once, and each child folder node
 * does the same, so building one node loads the whole subtree below it. Actions call the
 * location's shared folder services first and then patch Children to match. Selection changes are
 * recorded with ServiceRegistryCommon as the last selected location and folder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using PELRIMEX.Common.Interface.Classes;
using PELRIMEX.Common.Interface.Services;

namespace PELRIMEX.Common.Interface.Models
{
    public class ViewModelSharedFolder : TreeViewItemViewModel
    {
        private ModelSharedFolder _objSharedFolder;

        private bool _bIsEditing;

        public ViewModelSharedFolder(TreeViewItemViewModel objParent, ModelSharedFolder objSharedFolder)
            : base(objParent, true)
        {
            _objSharedFolder = objSharedFolder;
            // A model change named LibrariesViewModel, compared ignoring case, reloads the
            // children; other property names are ignored.
            _objSharedFolder.PropertyChanged += new PropertyChangedEventHandler(objSharedFolder_PropertyChanged);

            _bIsEditing = false;

            // Runs in the constructor, so the folder's subfolders and smart searches are fetched
            // as soon as the node is built.
            LoadChildren();
        }

        private void objSharedFolder_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("LibrariesViewModel",
                StringComparison.InvariantCultureIgnoreCase))
            {
                LoadChildren();
                return;
            }
        }

        public void AddNewSharedFolder()
        {
            ModelSharedFolder objModelSharedFolder = null;
            ViewModelSharedFolder objViewModelSharedFolder = null;

            // Uses the last selected location rather than the folder's own location, and creates
            // the new folder under this one.
            objModelSharedFolder = (ModelSharedFolder)ServiceCache.GetLastSelectedLocation().Location.Manager.SharedFolderServices.CreateNewSharedFolder("SharedFolder",
                SharedFolder);

            objViewModelSharedFolder = new ViewModelSharedFolder(this, objModelSharedFolder);
            Children.Add(objViewModelSharedFolder);

            IsExpanded = true;
            objViewModelSharedFolder.IsSelected = true;
            objViewModelSharedFolder.IsEditing = true;
        }

        public void Rename()
        {
            IsEditing = true;
            IsSelected = true;
        }

        public void RemoveSharedFolder()
        {
            ServiceCache.GetLastSelectedLocation().Location.Manager.SharedFolderServices.RemoveFolder(SharedFolder);

            Parent.Children.Remove(this);
        }

        public void AddItemLibrary(IList<AModelProductGraphic> lstProductGraphic)
        {
            ViewModelLocation objViewModelLocation = ServiceCache.GetLocationViewModel(SharedFolder.Location.Number);
            // An item already in the folder raises ItemAlreadyAddedToFolderException, which is
            // skipped so the rest of the list is still added; any other exception stops the loop.
            foreach (AModelProductGraphic objProductGraphic in lstProductGraphic)
            {
                try
                {
                    objViewModelLocation.Location.Manager.SharedFolderServices.AddItem(SharedFolder, objProductGraphic.ProductOwner.LibraryItem);
                }
                catch (PELRIMEX.Core.Errors.ItemAlreadyAddedToFolderException)
                {
                }
            }
        }

        public void CopySmartSearch(PELRIMEX.Core.Entities.Search.ISmartSearch objSmartSearch)
        {
            ViewModelLocation objViewModelLocation = ServiceCache.GetLocationViewModel(SharedFolder.Location.Number);
            var objSharedSmartSearch = objViewModelLocation.Location.Manager.SharedFolderServices.CopySearchToFolder(SharedFolder, objSmartSearch);

            // The returned search is wrapped and appended here instead of reloading all children.
            Children.Add(new ViewModelSharedSmartSearch(this,
                objSharedSmartSearch as ModelSharedSmartSearch));
            IsExpanded = true;
        }

        public void MoveSmartSearch(PELRIMEX.Core.Entities.ISharedSmartSearch objSharedSearch, PELRIMEX.Core.Entities.ISharedFolder objFolderSource, PELRIMEX.Core.Entities.ISharedFolder objFolderDestination)
        {
            ViewModelLocation objViewModelLocation = ServiceCache.GetLocationViewModel(SharedFolder.Location.Number);
            // Only the service call and the expansion happen here; this method leaves Children
            // unchanged.
            objViewModelLocation.Location.Manager.SharedFolderServices.MoveSearch(objSharedSearch, objFolderSource, objFolderDestination);

            IsExpanded = true;
        }

        public void RemoveSmartSearch(ViewModelSharedSmartSearch objSharedSmartSearchModel)
        {
            ViewModelLocation objViewModelLocation = ServiceCache.GetLocationViewModel(SharedFolder.Location.Number);
            objViewModelLocation.Location.Manager.SharedFolderServices.RemoveSearch(SharedFolder, objSharedSmartSearchModel.SharedSmartSearch);
            Children.Remove(objSharedSmartSearchModel);
        }

        public void PostSharedSmartSearch(ViewModelSharedSmartSearch objSharedSmartSearchModel, PELRIMEX.Core.Entities.Search.ISmartSearch objSmartSearch)
        {
            // The copy is appended before the old entry is removed, so both sit in Children for a
            // moment.
            CopySmartSearch(objSmartSearch);
            RemoveSmartSearch(objSharedSmartSearchModel);
        }

        /// <summary>
        /// Clears the loaded data.
        /// Clear process will regenerate a new fresh data.
        /// </summary>
        public override void DoClear()
        {
            SharedFolder.Clear();
        }

        /// <summary>
        /// Refreshes the loaded data.
        /// Refresh process will use the loaded data.
        /// </summary>
        public override void DoRefresh()
        {
            // Children are rebuilt from the model's cached subfolders and searches, then the model
            // regroups its graphic lists.
            LoadChildren();
            SharedFolder.Refresh();
        }

        #region Privates.

        protected override void LoadChildren()
        {
            // Cleared first so that repeated loads don't duplicate nodes.
            Children.Clear();

            _objSharedFolder.SharedFolders.ToList()
                .ForEach(objSharedFolder => Children.Add(new ViewModelSharedFolder(this, objSharedFolder)));

            _objSharedFolder.SharedSmartSearches.ToList()
                .ForEach(objSharedSmartSearch => Children.Add(new ViewModelSharedSmartSearch(this, objSharedSmartSearch as ModelSharedSmartSearch)));
        }

        /// <summary>
        /// On deselection only the stored folder is cleared. On selection it walks up the parents
        /// to the ViewModelRootSharedFolder, whose parent must be a ViewModelLocation. A node with
        /// no such ancestor reaches a null parent and throws.
        /// </summary>
        protected override void SelectedChanged(bool bNewValue)
        {
            if (!bNewValue)
            {
                ServiceRegistryCommon.SetLastSelectedSharedFolder(String.Empty);
                return;
            }

            TreeViewItemViewModel objParent = Parent;
            while (!(objParent is ViewModelRootSharedFolder))
            {
                objParent = objParent.Parent;
            }

            ServiceRegistryCommon.SetLastSelectedLocation((objParent.Parent as ViewModelLocation).Number);
            ServiceRegistryCommon.SetLastSelectedSharedFolder(Number);
        }
        #endregion
        #region Public Properties.

        public ModelSharedFolder SharedFolder
        {
            get
            {
                return _objSharedFolder;
            }
        }

        public string Name
        {
            get
            {
                return _objSharedFolder.Name;
            }
            set
            {
                _objSharedFolder.Name = value;
            }
        }

        /// <summary>
        /// Raises IsEditing on every set, even when the value is unchanged.
        /// </summary>
        public bool IsEditing
        {
            get { return _bIsEditing; }
            set
            {
                _bIsEditing = value;
                FirePropertyChanged("IsEditing");
            }
        }

        public string Number
        {
            get
            {
                return _objSharedFolder.Number;
            }
        }
        #endregion
    }
}
