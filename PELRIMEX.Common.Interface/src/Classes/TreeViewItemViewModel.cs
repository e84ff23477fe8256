/*
 * Base view model for a lazily loaded tree node. A node created with lazy loading holds one shared
 * placeholder child, so the tree shows an expander. Expanding the node while the placeholder is
 * its only child removes the placeholder and calls the overridable LoadChildren on the UI
 * dispatcher. Refresh and Clear put a node back into the placeholder state and expand it again,
 * which loads the children anew. A selection change calls SelectedChanged on a background worker
 * while the wait cursor is shown.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Threading;
using System.Windows.Input;
using System.Windows;
using System.Threading;

namespace PELRIMEX.Common.Interface.Classes
{
    public class TreeViewItemViewModel : INotifyPropertyChanged
    {
        private readonly ObservableCollection<TreeViewItemViewModel> _lstChildren;
        private TreeViewItemViewModel _objParent;
        private bool _bIsExpanded;
        private bool _bIsSelected;

        /// <summary>
        /// Captured once, from whichever thread first uses this type; every node hands child
        /// loading to this dispatcher.
        /// </summary>
        private static readonly Dispatcher _objDispatcherUI = Dispatcher.CurrentDispatcher;
        /// <summary>
        /// One placeholder is shared by all nodes. It is built with the parameterless constructor,
        /// so its own child list is null.
        /// </summary>
        private static readonly TreeViewItemViewModel _objDummyChild = new TreeViewItemViewModel();

        protected TreeViewItemViewModel(TreeViewItemViewModel objParent, bool bLazyLoadChildren)
        {
            _objParent = objParent;

            _lstChildren = new ObservableCollection<TreeViewItemViewModel>();
            if (bLazyLoadChildren)
            {
                _lstChildren.Add(_objDummyChild);
            }
        }
        protected TreeViewItemViewModel()
        {
        }

        //Refreshes the current list of children
        public void Refresh()
        {
            // DoRefresh runs before Clear, so a subclass can update its data before the children
            // are reloaded.
            DoRefresh();
            Clear();
        }
        //Refreshes the current list of children
        public virtual void DoRefresh()
        {
        }

        //Clears the current list of children
        public void Clear()
        {
            // The node is collapsed first and expanded again at the end. On that last set the
            // placeholder is the only child, so the setter reloads through LoadChildren, unless
            // DoClear added children of its own.
            IsExpanded = false;
            _lstChildren.Clear();
            _lstChildren.Add(_objDummyChild);
            DoClear();
            IsExpanded = true;
        }
        public virtual void DoClear()
        {
        }

        void StartLoadChildren()
        {
            // Off the UI thread the call is re-run on the dispatcher with a blocking Invoke, so
            // the Children collection only changes on that thread.
            if (DispatcherUI.CheckAccess())
            {
                // The placeholder is removed before loading so it never sits among real children;
                // the finally block restores the cursor even when LoadChildren throws.
                Children.Remove(_objDummyChild);
                
                Mouse.OverrideCursor = Cursors.AppStarting;
                try
                {
                    LoadChildren();
                    FirePropertyChanged("Children");
                }
                finally
                {
                    Mouse.OverrideCursor = null;
                }
            }
            else
            {
                DispatcherUI.Invoke(new Services.VoidDelegate(() => { StartLoadChildren(); }));
            }
        }
        protected static Dispatcher DispatcherUI
        {
            get
            {
                return _objDispatcherUI;
            }
        }
        public ObservableCollection<TreeViewItemViewModel> Children
        {
            get
            {
                return _lstChildren;
            }
        }
        public bool HasDummyChild
        {
            get
            {
                // True only when the shared placeholder is the sole child. A lazy node that loaded
                // zero children has an empty list, so this is false and it does not load again
                // until Clear puts the placeholder back.
                return Children.Count == 1 && Children[0] == _objDummyChild;
            }
        }
        public bool IsExpanded
        {
            get
            {
                return _bIsExpanded;
            }
            set
            {
                if (value != _bIsExpanded)
                {
                    _bIsExpanded = value;
                    FirePropertyChanged("IsExpanded");
                }

                //fire the LoadChildren method
                if (this.HasDummyChild)
                {
                    if (value)
                    {
                        this.StartLoadChildren();
                    }
                }
            }
        }

        public bool IsSelected
        {
            get
            {
                return _bIsSelected;
            }
            set
            {
                if (value != _bIsSelected)
                {
                    _bIsSelected = value;
                    // The worker calls SelectedChanged on a thread pool thread before this
                    // PropertyChanged is raised, so overrides run off the UI thread.
                    SelectedChangedAsync(value);
                    FirePropertyChanged("IsSelected");
                }
            }
        }
        protected void SelectedChangedAsync(bool bNewValue)
        {
            //only change the cursor if we are on an STA thread
            if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA)
            {
                Mouse.OverrideCursor = Cursors.AppStarting;
            }
            System.ComponentModel.BackgroundWorker objSelectedChangedWorker = new System.ComponentModel.BackgroundWorker();

            objSelectedChangedWorker.DoWork += objSelectedChangedWorker_DoWork;
            objSelectedChangedWorker.RunWorkerCompleted += objSelectedChangedWorker_RunWorkerCompleted;
            objSelectedChangedWorker.RunWorkerAsync(bNewValue);
        }
        protected void objSelectedChangedWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            this.SelectedChanged((bool)e.Argument);
        }
        protected virtual void SelectedChanged(bool bNewValue)
        {
        }
        protected void objSelectedChangedWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            System.ComponentModel.BackgroundWorker objSelectedChangedWorker = (System.ComponentModel.BackgroundWorker)sender;
            objSelectedChangedWorker.DoWork -= objSelectedChangedWorker_DoWork;
            // Detaching both handlers leaves the finished worker with no reference to this node.
            // The cursor is reset only on an STA thread, matching where it was set.
            objSelectedChangedWorker.RunWorkerCompleted -= objSelectedChangedWorker_RunWorkerCompleted;
            if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA)
            {
                Mouse.OverrideCursor = null;
            }
        }


        protected virtual void LoadChildren()
        {
            //No children to load.
        }
        public virtual TreeViewItemViewModel Parent
        {
            get
            {
                return _objParent;
            }
            set
            {
                if (_objParent == value)
                {
                    return;
                }
                // Moves this node from the old parent's Children to the new one's. Passing a
                // parent to the constructor does not add the node to that parent's list.
                if (_objParent != null)
                {
                    _objParent.Children.Remove(this);
                }
                _objParent = value;
                if (_objParent != null)
                {
                    _objParent.Children.Add(this);
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void FirePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

    }
}
