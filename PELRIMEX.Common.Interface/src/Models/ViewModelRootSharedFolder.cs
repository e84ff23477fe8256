/*
 * Acts as the tree node that groups a location's shared folders, sitting under a
 * ViewModelLocation. Its children are rebuilt from the visible root folders returned by the
 * location's shared folder services, each wrapped in a ViewModelSharedFolder. A new root folder
 * can also be created, appended, selected and put into editing mode.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using PELRIMEX.Common.Interface.Classes;
using PELRIMEX.Common.Interface.Services;

namespace PELRIMEX.Common.Interface.Models
{
    public class ViewModelRootSharedFolder : TreeViewItemViewModel
    {

        public ViewModelRootSharedFolder(ViewModelLocation objParent)
            : base(objParent, true)
        {
        }

        public void AddNewSharedFolder()
        {
            IsExpanded = true;

            ModelSharedFolder objModelSharedFolder = null;
            ViewModelSharedFolder objViewModelSharedFolder = null;

            ViewModelLocation objViewModelLocation = Parent as ViewModelLocation;

            // Parent must be a ViewModelLocation. The new folder gets the fixed name
            // "SharedFolder" with no parent folder, and the cast requires the service to return a
            // ModelSharedFolder.
            objModelSharedFolder = (ModelSharedFolder)objViewModelLocation.Location.Manager.SharedFolderServices.CreateNewSharedFolder("SharedFolder");
            objViewModelSharedFolder = new ViewModelSharedFolder(this, objModelSharedFolder);
            Children.Add(objViewModelSharedFolder);
            objViewModelSharedFolder.IsSelected = true;
            objViewModelSharedFolder.IsEditing = true;
        }

        #region Privates.

        /// <summary>
        /// Load the hierarchy of the ModelSharedFolder
        /// -Load first all needed ModelSharedFolder
        /// -Convert these items into their respective ViewModel type with their corresponding Data (ModelSharedFolder)
        /// </summary>
        private void LoadSharedFolderViewModel()
        {
            ViewModelLocation objViewModelLocation = Parent as ViewModelLocation;
            ObservableCollection<PELRIMEX.Core.Entities.ISharedFolder> lstSharedFolders = new ObservableCollection<PELRIMEX.Core.Entities.ISharedFolder>();

            objViewModelLocation.Location.Manager.SharedFolderServices.LoadVisibleRootFolders(lstSharedFolders);

            lstSharedFolders.ToList().
                ForEach(objSharedFolder => Children.Add(new ViewModelSharedFolder(this, objSharedFolder as ModelSharedFolder)));
        }

        /// <summary>
        /// Clears first so that reloading does not duplicate nodes, then raises a change for
        /// Children.
        /// </summary>
        protected override void LoadChildren()
        {
            Children.Clear();
            LoadSharedFolderViewModel();
            FirePropertyChanged("Children");
        }

        #endregion
        #region Public Properties.

        public string Name
        {
            // Fixed label, not taken from any model.
            get { return "Shared Folders"; }
        }
        #endregion
    }
}
