/*
 * Tree node for one location: it wraps a ModelLocation, forwards its identity and state, and
 * builds its children from the model's author view models followed by the root shared folder. When
 * the location path is readable, it relays model property changes, rebuilds its children when
 * AuthorsViewModel changes, and loads smart searches on a background worker. Selecting the node
 * records its number through ServiceRegistryCommon.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELRIMEX.Common.Interface.Classes;
using PELRIMEX.Core.Entities.Search;
using System.Collections.ObjectModel;
using PELRIMEX.Core.Services;
using PELRIMEX.Common.Interface.Services;

namespace PELRIMEX.Common.Interface.Models
{
    #region ViewModelLocation
    public class ViewModelLocation : TreeViewItemViewModel
    {
        #region Inner Attributes
        private ModelLocation _objLocation;
        private ObservableCollection<ISmartSearch> _lstSmartSearches;
        #endregion

        #region '  Constructors  '
        /// <summary>
        /// The base constructor gets no parent and the location's availability. Without read access
        /// the node neither listens to the model nor loads smart searches, so ChildrenSmartSearches
        /// stays null.
        /// </summary>
        public ViewModelLocation(PELRIMEX.Core.Entities.ILOCATION objLocation) : base(null, objLocation.IsAvailable)
        {
            _objLocation = new ModelLocation(objLocation);

            if (ServiceManager.Current.LocationServices.CheckReadAccess(objLocation.Path))
            {
                InitializeAttributes();
            }
        }

        /// <summary>
        /// Same as the constructor above, but it reuses an existing model instead of creating one.
        /// </summary>
        public ViewModelLocation(ModelLocation objLocation) : base(null, objLocation.IsAvailable)
        {
            _objLocation = objLocation;

            if (ServiceManager.Current.LocationServices.CheckReadAccess(objLocation.Path))
            {
                InitializeAttributes();
            }
        }
        #endregion

        #region Public Methods
        public string Number { get { return _objLocation.Number; } }
        public string Name { get { return _objLocation.Name; } }
        public string Path { get { return _objLocation.Path; } }
        public bool IsAvailable { get { return _objLocation.IsAvailable; } }
        public bool IsReadOnly { get { return _objLocation.IsReadOnly; } }
        public bool HasLibrariesInstalling { get { return _objLocation.HasLibrariesInstalling; } }
        public ModelLocation Location { get { return _objLocation; } }
        /// <summary>
        /// Filled asynchronously after construction, so it may still be empty when first read.
        /// </summary>
        public ObservableCollection<ISmartSearch> ChildrenSmartSearches { get { return _lstSmartSearches; } }

        /// <summary>
        /// Clears only the model's cached lists; the next LoadChildren reloads them through the
        /// model's getters.
        /// </summary>
        public override void DoClear()
        {
            _objLocation.Clear();
        }
        #endregion

        #region Inner Methods
        private void InitializeAttributes()
        {
            _objLocation.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(_objLocation_PropertyChanged);

            LoadSmartSearch();
        }

        /// <summary>
        /// Every model change is re-raised under the same name, after the children are rebuilt for
        /// AuthorsViewModel, so bindings to forwarded properties such as HasLibrariesInstalling
        /// update.
        /// </summary>
        private void _objLocation_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("AuthorsViewModel", StringComparison.InvariantCultureIgnoreCase))
            {
                LoadChildren();
            }

            this.FirePropertyChanged(e.PropertyName);
        }

        /// <summary>
        /// Authors come first, then the root shared folder; each source is copied with ToList
        /// before its items are added.
        /// </summary>
        protected override void LoadChildren()
        {
            this.Children.Clear();

            _objLocation.AuthorsViewModel.ToList().ForEach(delegate(ViewModelAuthor objAuthor)
            {
                this.Children.Add(objAuthor);
            });

            _objLocation.RootSharedFolder.ToList().ForEach(delegate(ViewModelRootSharedFolder objSharedFolder)
            {
                this.Children.Add(objSharedFolder);
            });
        }

        private void LoadSmartSearch()
        {
            this._lstSmartSearches = new ObservableCollection<ISmartSearch>();

            System.ComponentModel.BackgroundWorker objLoader = new System.ComponentModel.BackgroundWorker();
            objLoader.DoWork += objLoader_DoWork;
            objLoader.RunWorkerCompleted += objLoader_RunWorkerCompleted;
            objLoader.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on a worker thread and fills a local list, so the observable collection is only
        /// touched in RunWorkerCompleted.
        /// </summary>
        private void objLoader_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            List<ISmartSearch> lstSmartSearches = new List<ISmartSearch>();
            _objLocation.Manager.SmartSearchServices.LoadSmartSearches(lstSmartSearches);

            e.Result = lstSmartSearches;
        }

        /// <summary>
        /// Detaches both handlers so the finished worker no longer references this node. An error
        /// is logged and leaves the list empty; otherwise the results are appended in load order.
        /// </summary>
        private void objLoader_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            System.ComponentModel.BackgroundWorker objWorker = sender as System.ComponentModel.BackgroundWorker;
            if (objWorker != null)
            {
                objWorker.DoWork -= objLoader_DoWork;
                objWorker.RunWorkerCompleted -= objLoader_RunWorkerCompleted;
            }

            if (e.Error != null)
            {
                ServiceLogger.LogMessage(string.Format("*** ERROR trying to load the smart search list for the location {0} ({1}). See details below.", Name, Number));
                ServiceLogger.LogError(e.Error);
                return;
            }

            List<ISmartSearch> lstSmartSearches = e.Result as List<ISmartSearch>;
            lstSmartSearches.ForEach(delegate(ISmartSearch objSmartSearch)
            {
                this._lstSmartSearches.Add(objSmartSearch);
            });
        }

        /// <summary>
        /// Only selection is recorded; deselection is ignored.
        /// </summary>
        protected override void SelectedChanged(bool bNewValue)
        {
            if (!bNewValue) return;

            ServiceRegistryCommon.SetLastSelectedLocation(this.Number);
        }
        #endregion
    }
    #endregion
}
