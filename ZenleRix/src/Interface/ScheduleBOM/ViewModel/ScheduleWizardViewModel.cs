/*
 * Drives the schedule wizard: it builds five page view models on first use, all sharing one
 * schedule instance, and moves between them with Previous and Next commands. Next asks the current
 * page's CheckMessage to validate, then either advances or, on the last page, closes. Cancel
 * clears the schedule and then closes. Closing disposes every page before raising RequestClose.
 * Page switches go through the CurrentPage setter, which updates each page's IsCurrentPage flag
 * and raises the change notifications.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using ZenleRix.ScheduleBOM.Model;
using PELRIMEX.Common.Interface.General.Command;
namespace ZenleRix.Interface.ScheduleBOM.ViewModel
{
	public class ScheduleWizardViewModel : INotifyPropertyChanged
	{

		#region Fields

		private RelayCommand _cancelCommand;
		private OFCSchedule _objSchedule;
		private ScheduleWizardPageViewModelBase _currentPage;

		private RelayCommand _moveNextCommand;
		private RelayCommand _movePreviousCommand;

		private ReadOnlyCollection<ScheduleWizardPageViewModelBase> _pages;

		private List<string> _lstCurrentScheduleNames;

		/// <summary>
		/// Passed to every page the wizard creates.
		/// </summary>
		internal readonly ScheduleWizardRunMode _eMode;
		#endregion // Fields

		#region Constructor

		public ScheduleWizardViewModel(List<string> lstScheduleName, ScheduleWizardRunMode mode)
		{
			this._eMode = mode;
			this._lstCurrentScheduleNames = lstScheduleName;
			this._objSchedule = new OFCSchedule();
			// Reading Pages builds the pages from this.Schedule, so the schedule field must be set
			// before this line; the wizard then starts on the first page.
			this.CurrentPage = this.Pages[0];
		}

		public ScheduleWizardViewModel(OFCSchedule oSchedule, List<string> lstScheduleName, ScheduleWizardRunMode mode)
		{
			this._eMode = mode;
			this._lstCurrentScheduleNames = lstScheduleName;
			this._objSchedule = oSchedule;
			this.CurrentPage = this.Pages[0];
		}

		#endregion // Constructor

		#region WindowCommands

		public ICommand CancelCommand
		{
			get
			{
				if (_cancelCommand == null)
				{
					_cancelCommand = new RelayCommand(() => this.CancelOrder());
				}
				return _cancelCommand;
			}
		}

		private void CancelOrder()
		{
			// Clearing the schedule before closing means Schedule reads null after a cancel,
			// unlike after finishing from the last page.
			this._objSchedule = null;
			this.OnRequestClose();
		}

		#endregion

		#region Command Move Previous

		public ICommand MovePreviousCommand
		{
			get
			{
				if (_movePreviousCommand == null)
				{
					_movePreviousCommand = new RelayCommand(
						() => this.MoveToPreviousPage(),
						() => this.CanMoveToPreviousPage
						);
				}
				return _movePreviousCommand;
			}
		}

		private bool CanMoveToPreviousPage
		{
			get
			{
				// An index of -1 (no page) or 0 (first page) disables Previous.
				return 0 < this.CurrentPageIndex;
			}
		}

		/// <summary>
		/// Call Move to previous Page
		/// </summary>
		private void MoveToPreviousPage()
		{
			if (this.CanMoveToPreviousPage)
			{

				this.CurrentPage = this.Pages[this.CurrentPageIndex - 1];
			}
		}

		#endregion

		#region Command Move Next

		public ICommand MoveNextCommand
		{
			get
			{
				if (_moveNextCommand == null)
				{
					_moveNextCommand = new RelayCommand(
						() => this.MoveToNextPage(),
						() => this.CanMoveToNextPage
						);
				}
				return _moveNextCommand;
			}
		}

		private bool CanMoveToNextPage
		{
			get
			{
				// Only requires a page to exist; the page's own validation runs when the command
				// executes.
				return null != this.CurrentPage;
			}
		}

		private void MoveToNextPage()
		{
			if (!CanMoveToNextPage) return;
			// If CheckMessage fails, the wizard stays on the current page.
			if (!this.CurrentPage.CheckMessage()) return;
			// With five pages, indexes 0 to 3 advance to the next page; at index 4, Next finishes
			// and closes the wizard instead.
			if (this.CurrentPageIndex < this.Pages.Count - 1)
			{
				this.CurrentPage = this.Pages[this.CurrentPageIndex + 1];
			}
			else
			{
				this.OnRequestClose();
			}
		}

		#endregion

		#region Schedule Properties

		/// <summary>
		/// Gets or sets the schedule.
		/// </summary>
		/// <value>The schedule.</value>
		public OFCSchedule Schedule
		{
			get
			{
				return _objSchedule;
			}
			set
			{
				this._objSchedule = value;
			}
		}

		#endregion

		#region CurrentPage

		/// <summary>
		/// Gets/sets the page where the selected prospect is ordered.
		/// </summary>
		public ScheduleWizardPageViewModelBase CurrentPage
		{
			get
			{
				return _currentPage;
			}
			private set
			{

				// Assigning the page that is already current raises no notifications.
				if (value == this._currentPage)
					return;

				// Clears the old page's flag before setting the new one, so only the new page
				// stays flagged as current.
				if (_currentPage != null)
					_currentPage.IsCurrentPage = false;

				this._currentPage = value;

				if (_currentPage != null)
					_currentPage.IsCurrentPage = true;

				OnPropertyChanged("CurrentPage");
				// IsOnLastPage is computed from CurrentPage, so it is announced again with every
				// page change.
				OnPropertyChanged("IsOnLastPage");
			}
		}

		/// <summary>
		/// Gets wether the current page is the last one.
		/// </summary>
		public bool IsOnLastPage
		{
			get
			{
				return this.CurrentPageIndex == this.Pages.Count - 1;
			}
		}

		/// <summary>
		/// Returns a read-only list of view models, one for each page in the order container.
		/// </summary>
		public ReadOnlyCollection<ScheduleWizardPageViewModelBase> Pages
		{
			get
			{
				// Pages are built once, on first read, and reused after that.
				if (this._pages == null)
					this.CreatePages();

				return this._pages;
			}
		}

		#endregion // CurrentPage


		#region Events

		public event EventHandler RequestClose;

		#endregion // Events

		#region Private Helpers

		void CreatePages()
		{
			// All five pages receive this same schedule instance, so edits made on any page are
			// visible to the others.
			ScheduleGeneralPageViewModel General = new ScheduleGeneralPageViewModel(this.Schedule, this._eMode);

			ScheduleKeynotePageViewModel Keynote = new ScheduleKeynotePageViewModel(this.Schedule, this._eMode);

			ScheduleSelectionPageViewModel Selection = new ScheduleSelectionPageViewModel(this.Schedule, this._eMode);

			ScheduleFieldsPageViewModel Fields = new ScheduleFieldsPageViewModel(this.Schedule, this._eMode);

			ScheduleSortAndGroupPageViewModel Sorting = new ScheduleSortAndGroupPageViewModel(this.Schedule, this._eMode,
				this._lstCurrentScheduleNames);

			List<ScheduleWizardPageViewModelBase> pages = new List<ScheduleWizardPageViewModelBase>();
			pages.Add(General);
			pages.Add(Keynote);
			pages.Add(Selection);
			pages.Add(Fields);
			pages.Add(Sorting);
			// List order is navigation order; the sort-and-group page is last, so its name check
			// runs before the wizard closes.
			this._pages = new ReadOnlyCollection<ScheduleWizardPageViewModelBase>(pages);
		}

		private int CurrentPageIndex
		{
			get
			{
				if (this.CurrentPage == null)
					return -1;

				// IndexOf finds the page's position, giving 0 to 4 for pages in the list.
				return this.Pages.IndexOf(this.CurrentPage);
			}
		}

		private void OnRequestClose()
		{
			// Disposes every page before notifying listeners, so pages that subscribe to the
			// schedule, such as the sort-and-group page, detach before the window closes.
			foreach (ScheduleWizardPageViewModelBase page in _pages)
				page.Dispose();

			EventHandler handler = this.RequestClose;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		#endregion // Private Helpers

		public event PropertyChangedEventHandler PropertyChanged;
		private void OnPropertyChanged(string propertyName)
		{
			// Copies the handler to a local so that an unsubscribe between the null check and the
			// call cannot leave it null.
			var handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
