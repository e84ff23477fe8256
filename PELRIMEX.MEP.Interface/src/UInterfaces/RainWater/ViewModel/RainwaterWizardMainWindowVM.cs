/*
 * A view model that drives a three-page rainwater wizard, where every page edits one
 * OFCRainwaterOutput. One constructor edits an existing output and the other builds a new output
 * from a calculation. Reading Pages builds the page list on first use, and both constructors do
 * this when they select page 0, so the mode and the output must be set before that line. Next
 * validates the current page through CheckMessage and then moves forward, or raises RequestClose
 * from the last page. Cancel sets the output to null before raising RequestClose, so
 * RainwaterOutput reads null after a cancel.
 */
using PELRIMEX.Common.Interface.General.Command;
using PELRIMEX.MEP.Interface.Calculation.Rainwater.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;

namespace PELRIMEX.MEP.Interface.UInterfaces.RainWater.ViewModel
{
    public class RainwaterWizardMainWindowVM : INotifyPropertyChanged
    {
        #region FIELDS

        RelayCommand _movePreviousCommand;
        RelayCommand _moveNextCommand;
        RelayCommand _cancelCommand;

        OFCRainwaterOutput _oRainwaterOutput;
        RainwaterRunMode _eMode;

        ReadOnlyCollection<RainwaterWizardPageBaseVM> _colPages;
        RainwaterWizardPageBaseVM _currentPage;

        #endregion // FIELDS

        #region CONSTRUCTOR

        public RainwaterWizardMainWindowVM(OFCRainwaterOutput oRainwaterOutput)
        {
			_eMode = RainwaterRunMode.EDIT;
			_oRainwaterOutput = oRainwaterOutput;
            // Reading Pages here builds the pages with _eMode and _oRainwaterOutput, which is why
            // both fields are assigned first.
            this.CurrentPage = this.Pages[0];
        }
		public RainwaterWizardMainWindowVM(OFCRainwaterCalc oRainwaterCalc)
		{
			_eMode = RainwaterRunMode.ADD;
			// In add mode the pages edit a new output made from the calculation rather than one
			// supplied by the caller.
			_oRainwaterOutput = new OFCRainwaterOutput(oRainwaterCalc);
			this.CurrentPage = this.Pages[0];
		}

        #endregion // CONSTRUCTOR

        #region MOVE PREVIOUS COMMAND

        public ICommand MovePreviousCommand
        {
            get
            {
                if (_movePreviousCommand == null)
                {
                    // The second delegate is the can-execute check, so Previous is disabled on the
                    // first page.
                    _movePreviousCommand = new RelayCommand(
                        () =>
                        {
                            this.MoveToPreviousPage();
                        },
                        () =>
                        {
                            return this.CanMoveToPreviousPage; 
                        });
                }

                return _movePreviousCommand;
            }
        }
        private Boolean CanMoveToPreviousPage
        {
            // This is false both for index 0 and for -1, which means no current page.
            get { return 0 < this.CurrentPageIndex; }
        }
        private void MoveToPreviousPage()
        {
            // The guard repeats the can-execute check, so calling this directly on the first page
            // does nothing.
            if (this.CanMoveToPreviousPage)
                this.CurrentPage = this.Pages[this.CurrentPageIndex - 1];
        }

        #endregion // MOVE PREVIOUS COMMAND

        #region MOVE NEXT COMMAND

        public ICommand MoveNextCommand
        {
            get
            {
                if (_moveNextCommand == null)
                {
                    // There is no can-execute delegate, so Next is always enabled, and the page's
                    // CheckMessage alone decides whether the wizard moves on.
                    _moveNextCommand = new RelayCommand(
                        () =>
                        {
                            this.MoveToNextPage();
                        });
                }

                return _moveNextCommand;
            }
        }

        private void MoveToNextPage()
        {
			// A page that fails validation shows its own error, and the wizard stays where it is.
			if (!this.CurrentPage.CheckMessage())
				return;

            // With three pages, index 0 goes to 1 and index 1 goes to 2. At index 2 (Count - 1)
            // RequestClose is raised instead.
            if (this.CurrentPageIndex < (this.Pages.Count - 1))
                this.CurrentPage = this.Pages[this.CurrentPageIndex + 1];
            else
                this.OnRequestClose(); // Last page is behaving as 'finish'
        }

        #endregion // MOVE NEXT COMMAND

        #region CANCEL COMMAND

        public ICommand CancelCommand
        {
            get
            {
                if (_cancelCommand == null)
                {
                    _cancelCommand = new RelayCommand(
                        () =>
                        {
                            this.CancelOrder();
                        });
                }

                return _cancelCommand;
            }
        }        
        private void CancelOrder()
        {
            // The output is cleared before the event is raised, so any handler that reads
            // RainwaterOutput during close sees null.
            _oRainwaterOutput = null;
            this.OnRequestClose();
        }

        #endregion // CANCEL COMMAND

        public OFCRainwaterOutput RainwaterOutput
        {
            get { return _oRainwaterOutput; }
        }
        #region PAGES

        /// <summary>
        /// Returns the zero-based index of the current page, or -1 if the CurrentPage is null.
        /// </summary>
        private Int32 CurrentPageIndex
        {
            get
            {
                if (this.CurrentPage == null)
                    return -1;

                // IndexOf returns -1 for a page that is not in the list.
                return this.Pages.IndexOf(this.CurrentPage);
            }
        }
        /// <summary>
        /// Returns a read-only collection of view models for the various pages on the wizard.
        /// </summary>
        public ReadOnlyCollection<RainwaterWizardPageBaseVM> Pages
        {
            get
            {
                // This lazy creation happens on the first read, which is the first constructor's
                // assignment to CurrentPage.
                if (_colPages == null)
                    this.CreatePages();

                return _colPages;
            }
        }

        /// <summary>
        /// Gets/sets the page on the wizard that is currently displayed.
        /// </summary>
        public RainwaterWizardPageBaseVM CurrentPage
        {
            get { return _currentPage; }
            private set
            {
                // Setting the same page again changes nothing and raises no notifications.
                if (value == _currentPage)
                    return;

                // The old page's flag is cleared before the new page's flag is set, so only the
                // page being displayed carries IsCurrentPage.
                if (_currentPage != null)
                    _currentPage.IsCurrentPage = false;

                _currentPage = value;

                if (_currentPage != null)
                    _currentPage.IsCurrentPage = true;

                OnPropertyChanged("CurrentPage");
                // The button text depends on the page position, so it is refreshed with every page
                // change.
                OnPropertyChanged("NextBtnContent");
            }
        }

        /// <summary>
        /// Returns true if the user is currently on the last page in the wizard.
        /// </summary>
        public Boolean IsOnLastPage
        {
            get
            {
                // With three pages this is true only at index 2.
                return (this.CurrentPageIndex == this.Pages.Count - 1) ? true : false;
            }
        }

        public String NextBtnContent
        {
            get
            {
                if (this.IsOnLastPage)
                {
                    return Properties.Resources.txtRWFinish;
                }
                else
                {
                    return Properties.Resources.txtRWNext;
                }
            }
        }
        #endregion // PAGES

        #region PRIVATE HELPERS

        /// <summary>
        /// Creates the page view models used by this window.
        /// </summary>
        private void CreatePages()
        {
            List<RainwaterWizardPageBaseVM> list = new List<RainwaterWizardPageBaseVM>();
			// The order of this list is the order of the wizard, and every page receives the same
			// output instance, so values entered on one page are seen by the next.
			list.Add(new RainwaterWizardAreaPageVM(_eMode, this.RainwaterOutput));
			list.Add(new RainwaterWizardThroughputPageVM(_eMode, this.RainwaterOutput));
			list.Add(new RainwaterWizardGutterDefinitionPageVM(_eMode, this.RainwaterOutput));

			_colPages = new ReadOnlyCollection<RainwaterWizardPageBaseVM>(list);
        }

        #endregion // PRIVATE HELPERS

        #region Events
        public event EventHandler RequestClose;

        void OnRequestClose()
        {
            // Copying the event to a local first means a handler that unsubscribes between the
            // null check and the call cannot cause a null invocation.
            EventHandler handler = this.RequestClose;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raised when a property on this object has a new value.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises this object's PropertyChanged event.
        /// </summary>
        private void OnPropertyChanged(String propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                var e = new PropertyChangedEventArgs(propertyName);
                handler(this, e);
            }
        }

        /// <summary>
        /// This public counterpart of OnPropertyChanged lets code outside the class raise a change
        /// notification for any property name.
        /// </summary>
        public void FirePropertyChanged(String propertyName)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChangedEventArgs e = new PropertyChangedEventArgs(propertyName);
                this.PropertyChanged(this, e);
            }
        }

        #endregion // Events
    } // class RainwaterWizardMainWindowVM
}
