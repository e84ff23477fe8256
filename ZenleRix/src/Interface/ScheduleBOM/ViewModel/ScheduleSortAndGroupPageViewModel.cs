/*
 * View model for the wizard page where the user names the schedule and sets its group and sort
 * fields. It reads and writes the shared schedule directly: group fields are shown sorted by
 * ShowName, and sort fields are shown in their stored order. MoveUp and MoveDown swap the selected
 * sort field with its neighbour and store a new list. CheckMessage validates the name and rejects
 * duplicates before the wizard moves on. The constructor subscribes to the schedule's
 * PropertyChanged event and Dispose unsubscribes, so Dispose must run once the page is finished
 * with.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using ZenleRix.ScheduleBOM.Model;
using System.Windows.Input;
using PELRIMEX.Common.Interface.General.Command;
using System.ComponentModel;
namespace ZenleRix.Interface.ScheduleBOM.ViewModel
{
	/// <summary>
	/// Class which is the View Model of the Xaml Page which allow to define the 
	/// Sort and group definition of the Current Schedule 
	/// </summary>
	public class ScheduleSortAndGroupPageViewModel : ScheduleWizardPageViewModelBase
	{
		/// <summary>
		/// Selected entry of the sort list, which MoveUp and MoveDown act on; setting it raises no
		/// change notification of its own.
		/// </summary>
		private OFCScheduleField _oCurrentSortBy = null;

		private RelayCommand _cmdMoveUp;
		private RelayCommand _cmdMoveDown;
		private List<string> _lstCurrentScheduleNames;

		public ScheduleSortAndGroupPageViewModel(OFCSchedule objSchedule , ScheduleWizardRunMode eMode, List<string> lstCurrentScheduleNames) : 
			base(objSchedule , eMode )
		{
			// Subscribes so the page can relay the schedule's "Name" changes; Dispose removes this
			// handler, and the wizard disposes every page when it closes.
			this.Schedule.PropertyChanged += new PropertyChangedEventHandler(loadFieldsGroupAndSort);
			this._lstCurrentScheduleNames = lstCurrentScheduleNames;
		}

		

		/// <summary>
		/// Gets the group fields.
		/// </summary>
		/// <value>The fields.</value>
		public ReadOnlyCollection<OFCScheduleField> ScheduleGroupFields
		{
			get
			{
				// Builds a fresh copy sorted alphabetically by ShowName on every read, so the
				// displayed order never follows the stored order and the list can't be edited
				// through it.
				return new ReadOnlyCollection<OFCScheduleField>(this.Schedule.GroupFields.OrderBy(x =>
						x.ShowName).ToList<OFCScheduleField>());
			}
			set
			{
				// Copies the incoming items into a new list rather than keeping the caller's
				// collection.
				this.Schedule.GroupFields = new List<OFCScheduleField>(value);
			}
		}

		public OFCScheduleField CurrentSortBy
		{
			get
			{
				return _oCurrentSortBy;
			}
			set
			{
				this._oCurrentSortBy = value;
			}
		}

		/// <summary>
		/// Gets the sort fields.
		/// </summary>
		/// <value>The fields.</value>
		public ReadOnlyCollection<OFCScheduleField> ScheduleSortFields
		{
			get
			{
				// Wraps the stored list in its stored order, which MoveUp and MoveDown rearrange.
				return new ReadOnlyCollection<OFCScheduleField>(this.Schedule.SortFields);
			}
			set
			{
				this.Schedule.SortFields = new List<OFCScheduleField>(value);
			}
		}

		/// <summary>
		/// Gets or sets the name of the schedule.
		/// </summary>
		/// <value>The name of the schedule.</value>
		public string ScheduleName
		{
			get
			{
				return this.Schedule.Name;
			}
			set
			{
				// The comparison ignores case, so renaming "Pipes" to "PIPES" returns here and
				// stores neither the new casing nor the user-defined flag.
				if(this.Schedule.Name.Equals(value,StringComparison.InvariantCultureIgnoreCase))	
					return;
				this.Schedule.Name = value;
				// Marks the name as chosen by the user whenever it actually changes.
				this.Schedule.UserHasDefinedName = true;
			}
		}

		public ICommand MoveUp
		{
			get
			{
				if (_cmdMoveUp == null)
				{
					_cmdMoveUp = new RelayCommand(
						() => this.moveUp(),
						() => this.canMoveUp()
						);
				}
				return _cmdMoveUp;
			}
		}

		private void moveUp()
		{
			if (!canMoveUp()) return;
			// Works on a copy and then assigns a new list, so the next read of ScheduleSortFields
			// wraps the reordered items; for example, [A, B, C] with C selected gives index 2 and
			// becomes [A, C, B].
			List<OFCScheduleField> lstTemp = new List<OFCScheduleField>(this.Schedule.SortFields);
			int iIndex = lstTemp.IndexOf(CurrentSortBy);
			lstTemp[iIndex] = lstTemp[iIndex - 1];
			lstTemp[iIndex - 1] = CurrentSortBy;
			this.Schedule.SortFields = lstTemp;
			// Without this notification the view keeps showing the old order.
			OnPropertyChanged("ScheduleSortFields");
		}

		private bool canMoveUp()
		{
			// Disabled when nothing is selected, when the list is empty, or when the selection is
			// already first.
			return (this.CurrentSortBy != null &&
					this.Schedule.SortFields.Count > 0 &&
					CurrentSortBy != this.Schedule.SortFields.ElementAt(0));
		}

		public ICommand MoveDown
		{
			get
			{
				if (_cmdMoveDown == null)
				{
					_cmdMoveDown = new RelayCommand(
						() => this.moveDown(),
						() => this.canMoveDown()
						);
				}
				return _cmdMoveDown;
			}
		}

		private void moveDown()
		{
			if (!canMoveDown()) return;
			List<OFCScheduleField> lstTemp = new List<OFCScheduleField>(this.Schedule.SortFields);
			// Mirror of moveUp: [A, B, C] with A selected gives index 0 and becomes [B, A, C].
			int iIndex = lstTemp.IndexOf(CurrentSortBy);
			lstTemp[iIndex] = lstTemp[iIndex + 1];
			lstTemp[iIndex + 1] = CurrentSortBy;
			this.Schedule.SortFields = lstTemp;
			OnPropertyChanged("ScheduleSortFields");
		}

		private bool canMoveDown()
		{
			// Disabled when nothing is selected, when the list is empty, or when the selection is
			// already last.
			return (this.CurrentSortBy != null &&
					this.Schedule.SortFields.Count > 0 &&
					CurrentSortBy != this.Schedule.SortFields.ElementAt(this.Schedule.SortFields.Count - 1));
		}

		/// <summary>
		/// Runs when the wizard's Next command fires on this page; the wizard advances or closes
		/// only if this returns true.
		/// </summary>
		internal override bool CheckMessage()
		{
			// IsValidName accepts one or more letters, digits, spaces, hyphens or underscores, so
			// "Pipe List-2" passes and "Pipe/List" or an empty name fails.
			if (!OFCSchedule.IsValidName(this.Schedule.Name))
			{
				MessageBox.Show(
					string.Format(ZenleRix.Properties.Resources.dlgBomNotValidScheduleName,
						this.Schedule.Name),
					ZenleRix.Properties.Resources.dlgBomNotValidScheduleNameCaption,
					MessageBoxButton.OK,
					MessageBoxImage.Asterisk);
				return false;
			}

			// Rejects a name that is already in the list given at construction, ignoring case, so
			// "pipes" clashes with "Pipes"; the first match shows a message and stops the check.
			foreach (string sName in _lstCurrentScheduleNames)
			{
				if (sName.Equals(this.Schedule.Name, StringComparison.InvariantCultureIgnoreCase))
				{
					MessageBox.Show(
						string.Format(ZenleRix.Properties.Resources.dlgBomScheduleSameName,
							this.Schedule.Name),
						ZenleRix.Properties.Resources.dlgBomNotValidScheduleNameCaption,
						MessageBoxButton.OK,
						MessageBoxImage.Asterisk);
					return false;
				}
			}
			return true;
		}

		public override string DisplayName
		{
			get
			{
				return Properties.Resources.dlgBomSortGroup; 
			}
		}

		public override void Dispose()
		{
			this.Schedule.PropertyChanged -= new PropertyChangedEventHandler(loadFieldsGroupAndSort);
		}

		/// <summary>
		/// Handles the PropertyChanged event of the sortAndGroupFields control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="arg">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
		private void loadFieldsGroupAndSort(object sender, PropertyChangedEventArgs arg)
		{

			// Only "Name" changes are relayed; they are raised again as this page's ScheduleName
			// so that bound views refresh.
			if (arg.PropertyName.Equals("Name", StringComparison.InvariantCultureIgnoreCase))
			{
				OnPropertyChanged("ScheduleName");
			}
		}
	}
}
