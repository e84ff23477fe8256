using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using PELRIMEX.Common.Interface.General.Command;
using ZenleRix.Visib.Model;
using PELRIMEX.Common.Interface.Services;
using Autodesk.AutoCAD.ApplicationServices.Core;
using AutoCADApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using ZenleRix.Properties;
using System.Windows;

namespace ZenleRix.Interface.Visib.ViewModel
{
    /// <summary>
    /// ViewModel of the MainViewModel Class
    /// </summary>
    public class VisibMainViewModel: System.ComponentModel.INotifyPropertyChanged
    {
        #region Methods, Attributes & Properties

        /// <summary>
        /// Property Changed Event
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// bRet is filled in by the subscriber. True means the removal goes ahead.
        /// </summary>
        public delegate void RemoveVisibOverride(out bool bRet);

        public const string DEFAULT_VISIB_NAME = "Default";

        #region Attributes
        #region Commands
        /// <summary>
        /// Cancel Command
        /// </summary>
        private RelayCommand _cancelCommand;

        /// <summary>
        /// DefaultVisib
        /// </summary>
        private OFCVisib _oDefaultVisib;

        /// <summary>
        /// SelectedVisib
        /// </summary>
        private OFCVisib _oSelectedVisib;

        /// <summary>
        /// CurrentVisib
        /// </summary>
        private OFCVisib _oCurrentVisib;

        /// <summary>
        /// Visibs List
        /// </summary>
        private ObservableCollection<OFCVisib> _lstVisibs;

        /// <summary>
        /// Add Visib Command
        /// </summary>
        private RelayCommand _cmdAddVisib;

        /// <summary>
        /// Delete Visib Command
        /// </summary>
        private RelayCommand _cmdRemoveVisib;

        /// <summary>
        /// Edit Visib Command
        /// </summary>
        private RelayCommand _cmdEditVisib;

        /// <summary>
        /// Duplicate Visib Command
        /// </summary>
        private RelayCommand _cmdDuplicateVisib;
        #endregion // Commands

        /// <summary>
        /// This event is called before a Visib is removed to ask if it should be removed.
        /// </summary>

        static RemoveVisibOverride RemoveVisibOverrideEvent;

        /// <summary>
        /// Handler that is fired before a Visib is removed;
        /// </summary>
        public static event RemoveVisibOverride onRemoveVisibOverride
        {
            add
            {
                // The backing field is static, so subscriptions are shared by every instance of
                // this view model. A handler added once stays in place until it is removed
                // explicitly.
                RemoveVisibOverride handler = RemoveVisibOverrideEvent;
                RemoveVisibOverride assumed;

                do
                {
                    assumed = handler;

                    // Add the event handler.
                    RemoveVisibOverride replace = (RemoveVisibOverride)System.Delegate.Combine(assumed, value);

                    // This is a lock-free add. If another thread swapped the static delegate
                    // between the read and the exchange, CompareExchange returns the newer value
                    // and the loop retries against it. This way no subscription is lost.
                    handler = System.Threading.Interlocked.CompareExchange<RemoveVisibOverride>(ref RemoveVisibOverrideEvent, replace, assumed);

                } while (handler != assumed);
            }
            remove
            {
                RemoveVisibOverride handler = RemoveVisibOverrideEvent;
                RemoveVisibOverride assumed;

                do
                {
                    assumed = handler;
                    // Remove the event handler.
                    RemoveVisibOverride replace = (RemoveVisibOverride)System.Delegate.Remove(assumed, value);
                    // Same retry loop as add. Delegate.Remove returns null once the last handler
                    // is gone, which turns the null check in removeVisib back on.
                    handler = System.Threading.Interlocked.CompareExchange<RemoveVisibOverride>(ref RemoveVisibOverrideEvent, replace, assumed);
                } while (handler != assumed);
            }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// Main Constructor
        /// </summary>
        public VisibMainViewModel() 
        {
            InitializeAttributes();
        }
        #endregion // Constructors

        #region Methods
        /// <summary>
        /// Initialize Visibs and Commands Events
        /// </summary>
        private void InitializeAttributes()
        {
            //Iniciating the List of Visibs
            _lstVisibs = new ObservableCollection<ZenleRix.Visib.Model.OFCVisib>();

            //Load Visibs from Autocad
            loadVisibs();

            //Add Visib Command
            _cmdAddVisib = new RelayCommand(
         new Action(addVisib), new Func<bool>(canAddVisib));

            //Remove Visib Command
            _cmdRemoveVisib = new RelayCommand(
            new Action(removeVisib), new Func<bool>(canRemoveVisib));

            _cancelCommand = new PELRIMEX.Common.Interface.General.Command.RelayCommand(
                () => { CancelOrder(); });

            //Edit Visib Command
            _cmdEditVisib = new RelayCommand(new Action(editVisib), new Func<bool>(canEditVisib));

            //Duplicate Visib Command
            _cmdDuplicateVisib = new RelayCommand(new Action(duplicateVisib), new Func<bool>(canDuplicateVisib));
        }
        #endregion // Methods

        #region Properties
        /// <summary>
        /// Visibs List Property
        /// </summary>
        public ObservableCollection<ZenleRix.Visib.Model.OFCVisib> Visibs
        {
            get { return _lstVisibs; }
            set { _lstVisibs = value; }
        }

        /// <summary>
        /// Gets the List of Visibs Items To be Visualized
        /// </summary>
        public System.Windows.Data.CollectionView SelectedVisibNHItems
        {
            get
            {
                try
                {
                    System.Windows.Data.CollectionView RetList = null;

                    //Get elements from the selected Visib
                    if (SelectedVisib != null)
                    {
                        // GetDefaultView is called on a new list built on every get. That gives a
                        // new view each time, so the grouping added below is never applied twice
                        // to the same view.
                        RetList = System.Windows.Data.CollectionViewSource.GetDefaultView(
                            SelectedVisib.Items.Values.ToList<OFCVisibItem>()) as System.Windows.Data.CollectionView;

                        var GroupDescription = new System.Windows.Data.PropertyGroupDescription("CategoryName");

                        // The grouping key is a property name resolved by WPF through reflection
                        // at runtime. Renaming CategoryName on the item type would quietly stop
                        // the grouping.
                        RetList.GroupDescriptions.Add(GroupDescription);
                    }
                    return RetList;
                }
                catch (Exception e)
                {

                    // Only reached when the selection is not null, because a null selection
                    // returns before any call that can throw. That makes reading its Name here
                    // safe from that cause.
                    ServiceLogger.LogMessage(string.Format("*** ERROR trying to return the SelectedVisibNHItems for the Visib {0}. See " +
                        "details below.", SelectedVisib.Name));

                    //Error caputre log
                    ServiceLogger.LogError(e);

                    return null;
                }
            }
        }

        /// <summary>
        /// Selected Visib Property
        /// </summary>
        public ZenleRix.Visib.Model.OFCVisib SelectedVisib
        {
            get { return _oSelectedVisib; }
            set
            {
                if (_oSelectedVisib != value)
                {
                    _oSelectedVisib = value;
                    OnPropertyChanged("SelectedVisib");
                    // The items view is computed on demand, so it must be announced again every
                    // time the selection changes. Otherwise the grouped list keeps showing the
                    // previous setup.
                    OnPropertyChanged("SelectedVisibNHItems");
                }
            }
        }

        /// <summary>
        /// Default Visib Property
        /// </summary>
        public ZenleRix.Visib.Model.OFCVisib DefaultVisib
        {
            get { return _oDefaultVisib; }
            set
            {
                if (_oDefaultVisib != value)
                {
                    _oDefaultVisib = value;
                }
            }
        }

        /// <summary>
        /// Current Visib Property
        /// </summary>
        public ZenleRix.Visib.Model.OFCVisib CurrentVisib
        {
            get { return _oCurrentVisib; }
            set
            {
                if (_oCurrentVisib != value)
                {
                    _oCurrentVisib = value;
                }
            }
        }
        #endregion

        #region Commands

        #region Add Visib Command
        /// <summary>
        /// Get Add Visib  Command
        /// </summary>
        public ICommand AddVisib
        {
            get { return _cmdAddVisib; }
        }
        /// <summary>
        /// Add Visib
        /// </summary>
        private void addVisib()
        {
            if (canAddVisib())
            {
                //Get the Names of all Visibs
                List<string> Names = new List<string>();

                foreach (OFCVisib vs in Visibs)
                {
                    Names.Add(String.Copy(vs.Name));
                }

                bool bIsCreate = false;

                //Create a Name for the New Visib
                for (int i = 1; i <= 999999999; i++)
                {
                    string sName = ZenleRix.Properties.Resources.txtDefaultVisib + i;

                    if (!Names.Contains(sName))
                    {
                        bool bRet = false;

                        OFCVisib oNewVisib = OFCVisibCADServices.CreateVisib(sName, false, ref bRet);

                        // The setup is marked modified before saving so the save below writes it
                        // to the drawing.
                        oNewVisib.IsModified = true;

                        // The setup is added to the bound list before it is selected. That way the
                        // selection refers to an item the list already contains.
                        Visibs.Add(oNewVisib);

                        OFCVisibCADServices.SaveVisibDictionary(ref oNewVisib, true);

                        SelectedVisib = oNewVisib;

                        bIsCreate = true;

                        break;
                    }
                }
                if (!bIsCreate)
                {
                    System.Windows.MessageBox.Show("An error ocurred while trying to create the Visib.", "Duplicate Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }
        /// <summary>
        /// Check if it is possible to Add Visib
        /// </summary>
        /// <returns></returns>
        private bool canAddVisib()
        {
            return true;
        }
        #endregion // Add Visib Command

        #region Remove Visibs Command

        /// <summary>
        /// Get Remove Visibs  Command
        /// </summary>
        public ICommand RemoveVisib
        {
            get { return _cmdRemoveVisib; }
        }

        /// <summary>
        /// Remove Visibs
        /// </summary>
        private void removeVisib()
        {
            if (canRemoveVisib())
            {
                // Removal needs a confirmation handler. With no subscriber, or if every subscriber
                // leaves bRet false, nothing is removed. With several subscribers, bRet holds only
                // what the last one invoked wrote.
                if (RemoveVisibOverrideEvent != null)
                {
                    bool bRet = false;

                    // The delegate is invoked as a multicast, so each handler writes the same out
                    // parameter in turn.
                    RemoveVisibOverrideEvent(out bRet);

                    if (bRet)
                    {
                        // Read before IsCurrent is cleared below, because that line overwrites it.
                        // Without this copy the current setup could not be handed on to the new
                        // selection.
                        bool bIsCurrent = SelectedVisib.IsCurrent;

                        //remove the visualization of objets
                        SelectedVisib.IsCurrent = false;

                        //Remove the selected Visib from Autocad
                        OFCVisibCADServices.RemoveVisibDictionary(SelectedVisib.Name);

                        //Remove Selected Visib from list
                        Visibs.Remove(SelectedVisib);

                        // Removing always leaves at least the default setup, which can't itself be
                        // removed, so the list is never empty here. Selection moves to the last
                        // entry in the list, not to a neighbour of the removed one. If the removed
                        // setup was the current one, that entry becomes current in its place.
                        SelectedVisib = Visibs[Visibs.Count - 1];

                        if (bIsCurrent)
                        {
                            SelectedVisib.IsCurrent = true;
                            CurrentVisib = SelectedVisib;
                        }
                    } 
                }
            }
        }

        /// <summary>
        /// Check if you can remove a Visib from the list
        /// </summary>
        /// <returns></returns>
        private bool canRemoveVisib()
        {
            // The default setup is protected because of how object references compare. The
            // instance held in DefaultVisib can never be removed or edited.
            return ((SelectedVisib != null) && SelectedVisib != DefaultVisib);
        }
        #endregion // Remove Visibs Command

        #region Cancel Command

        /// <summary>
        /// Request Close Event handlers
        /// </summary>
        private EventHandler RequestCloseEvent;

        public event EventHandler RequestClose
        {
            add
            {
                // Same lock-free compare-and-retry subscription as the static removal event, here
                // per instance.
                var handler = RequestCloseEvent;
                EventHandler assumed;

                do
                {
                    assumed = handler;

                    // Add the event handler.
                    var replace = (EventHandler)System.Delegate.Combine(assumed, value);

                    handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref RequestCloseEvent, replace, assumed);

                } while (handler != assumed);
            }
            remove
            {
                var handler = RequestCloseEvent;
                EventHandler assumed;

                do
                {
                    assumed = handler;
                    // Remove the event handler.
                    var replace = (EventHandler)System.Delegate.Remove(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref RequestCloseEvent, replace, assumed);
                } while (handler != assumed);
            }
        }

        public ICommand CancelCommand
        {
            get { return _cancelCommand; }
        }

        private void CancelOrder()
        {
            // The trailing space submits the command line. Regeneration is queued and runs after
            // this command returns, so it happens after the dialog has closed.
            AutoCADApp.DocumentManager.MdiActiveDocument.SendStringToExecute("_REGEN ", false, false, false);

            this.OnRequestClose();
        }   

        private void OnRequestClose()
        {
            // The delegate is copied to a local first, so a handler removed on another thread
            // can't make the invocation null between the check and the call.
            var handler = this.RequestCloseEvent;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        #endregion // Cancel Command

        #region Edit Visib Command

        /// <summary>
        /// Get Edit Visibs  Command
        /// </summary>
        public ICommand EditVisib
        {
            get { return _cmdEditVisib; }
        }

        /// <summary>
        /// Edit Visibs
        /// </summary>
        public void editVisib()
        {
         
        }

        /// <summary>
        /// Check if you can edit a Visib from the list
        /// </summary>
        /// <returns></returns>
        private bool canEditVisib()
        {
            return ((SelectedVisib != null) && SelectedVisib != DefaultVisib); 
        }
        #endregion // Edit Visib Command

        #region Duplicate Visib Command
        /// <summary>
        /// Get visibility duplicate element
        /// </summary>
        public ICommand DuplicateVisib
        {
            get { return _cmdDuplicateVisib; }
        }

        /// <summary>
        /// Duplicate the selected visibility
        /// </summary>
        public void duplicateVisib()
        {
            if (canDuplicateVisib())
            {
                //Get the Names of all Visibs
                List<string> Names = new List<string>();

                foreach (OFCVisib vs in Visibs)
                {
                    Names.Add(String.Copy(vs.Name));
                }

                bool bIsCreate = false;

                //Create a Name for the New Visib
                for (int i = 1; i <= 999999999; i++)
                {
                    string sName = ZenleRix.Properties.Resources.txtDefaultVisib + i;

                    if (!Names.Contains(sName))
                    {
                        // The copy takes all of its content from the selection. Then it is made
                        // non-default and given a fresh name, so duplicating the default gives an
                        // ordinary setup that can be removed.
                        OFCVisib oNewVisib = OFCVisib.Copy(SelectedVisib);

                        oNewVisib.IsDefault = false;

                        oNewVisib.IsModified = true;

                        oNewVisib.Name = sName;
 
                        Visibs.Add(oNewVisib);

                        OFCVisibCADServices.SaveVisibDictionary(ref oNewVisib, true);

                        SelectedVisib = oNewVisib;

                        bIsCreate = true;

                        break;
                    }
                }
                if (!bIsCreate)
                {
                    System.Windows.MessageBox.Show("An error ocurred while trying to duplicate the Visib.", "Duplicate Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Check if you can duplicate a Visib from the list
        /// </summary>
        /// <returns></returns>
        private bool canDuplicateVisib()
        {
            return !(SelectedVisib == null);
        }
        #endregion // Duplicate Visib Command
        #endregion // Commands

        #region Rename Visib
        public void RenameVisib(string sOldName, string sNewName)
        {
            // Only the drawing dictionary is renamed. The in-memory OFCVisib name and the list are
            // left unchanged.
            OFCVisibCADServices.RenameDictionary(sOldName, sNewName);
        }
        #endregion // Rename Visib
        #region Load Visibs
        /// <summary>
        /// Load saved visibilities
        /// </summary>
        private void loadVisibs()
        {
            //Get All visibilities
            ZenleRix.Visib.Model.OFCVisib[] aVisibs = OFCVisibCADServices.LoadVisibs();

            //get/create Default Visib
            var responseVisibesFilter = aVisibs.Where(x => x.Name.Equals(DEFAULT_VISIB_NAME));
            // Only an exact, case-sensitive match on "Default" counts as the default. If no saved
            // setup matches, one is created.
            _oDefaultVisib = responseVisibesFilter.FirstOrDefault();

            if (_oDefaultVisib == null)
            {
                _oDefaultVisib = OFCVisibCADServices.CreateDefaultVisib();
            }

            // The default setup always goes at index 0. Every other setup keeps the order
            // LoadVisibs returned, and the loop below skips the default name.
            _oDefaultVisib.IsDefault = true;

            //Add Visib to list
            _lstVisibs.Add(DefaultVisib);

            //Add Visibs to list
            foreach (ZenleRix.Visib.Model.OFCVisib vm in aVisibs)
            {
                if (!vm.Name.Equals(DEFAULT_VISIB_NAME))
                {
                    _lstVisibs.Add(vm);
                }
            }
        }
        #endregion // Load Visibs

        /// <summary>
        /// PropertyChanged Event
        /// </summary>
        /// <param name="propertyName">Property Name</param>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
