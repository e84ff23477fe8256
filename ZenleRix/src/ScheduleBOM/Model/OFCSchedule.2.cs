using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.RegularExpressions;
using PELRIMEX.MEP.Model;

namespace ZenleRix.ScheduleBOM.Model
{
	/// <summary>
	/// Class which define the behavior of the Schedule Object
	/// </summary>
	public class OFCSchedule : INotifyPropertyChanged
	{
		#region Fields

		// Collection of the headers rows displayed in the schedule given in the order they are displayed
		// (from the FirstHeaderRow to the LastHeaderRow) even if some of them may be empty
		private List <OFCScheduleHeader> _headerRows;
		private int _firstHeaderRow;
		private int _lastHeaderRow;
		private int _firstSelectedHeaderRow;
		private int _lastSelectedHeaderRow;

		//name of the schedule
		private string _name;
		private bool _namedByUser;

		// Default Description
		private string _description = string.Empty;
		// Default layer displayed
		private string _layer;
		// Default focus on which phase
		private string _phase;
		// Default fields Groupe criteria
		private List<OFCScheduleField> _groupFields;
		// Default fields Sort criteria
		private List<OFCScheduleField> _sortFields;
		// Selects only Fab Items
		private bool _bSelectOnlyFabItems;
		// Header information Date Last Saved
		private DateTime _dateLastSaved;
		// Head styles
		private OFCHeaderStyle _oHeaderStyle;
		// Header information Import Date
		private DateTime _dateImported;
		// Show Extra-Length in Brackets
		private bool _bShowExtraLengthInParenthesis;
		// Default is to show fractional measurements
		private bool _bHasMetricNotations;
		// Default is to inch as metric unit of measurement
		private OFCUnitOfMeasurement _eUnitOfMeasurement;

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="OFCSchedule"/> class.
		/// </summary>
		public OFCSchedule(string szName)
		{
			// One slot per header row, all starting null. Rows are addressed by index, so the list
			// length must stay NumberOfHeaderRows.
			_headerRows = new List<OFCScheduleHeader>(
				new OFCScheduleHeader[OFCScheduleHeader.NumberOfHeaderRows]);
			FirstHeaderRow = 1;
			LastHeaderRow = OFCScheduleHeader.FOOTER_ROW;
			_groupFields = new List<OFCScheduleField>();
			_sortFields = new List<OFCScheduleField>();
			_oHeaderStyle = OFCHeaderStyle.DefaultHeaderStyle;
			_name = szName;
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="OFCSchedule"/> class.
		/// </summary>
		public OFCSchedule()
		{
			// Same setup as the named constructor, except Name stays null until set; IsValidName
			// rejects null.
			_headerRows = new List<OFCScheduleHeader>(
				new OFCScheduleHeader[OFCScheduleHeader.NumberOfHeaderRows]);
			FirstHeaderRow = 1;
			LastHeaderRow = OFCScheduleHeader.FOOTER_ROW;
			_groupFields = new List<OFCScheduleField>();
			_sortFields = new List<OFCScheduleField>();
			_oHeaderStyle = OFCHeaderStyle.DefaultHeaderStyle;
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the name of the schedule.
		/// </summary>
		/// <value>The name of the schedule.</value>
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether [user has defined name].
		/// </summary>
		/// <value><c>true</c> if [user has defined name]; otherwise, <c>false</c>.</value>
		public bool UserHasDefinedName
		{
			get
			{
				return _namedByUser;
			}
			set
			{
				_namedByUser = value;
			}
		}

		/// <summary>
		/// Gets/ sets the user defined description for this schedule 
		/// </summary>
		public string Description
		{
			get
			{
				return _description;
			}
			set
			{
				this._description = value;
			}
		}

		/// <summary>
		/// Gets or sets the layer option.
		/// </summary>
		/// <value>The layer option.</value>
		public string LayerOption
		{
			get
			{
				return _layer;
			}
			set
			{
				_layer = value;
			}
		}

		/// <summary>
		/// Gets the title of the schedule body
		/// </summary>
		public string ScheduleBodyTitle
		{
			get
			{
				return OFCScheduleHeader.BODY_TITLE;
			}
		}

		/// <summary>
		/// Gets or sets the last saved date.
		/// </summary>
		/// <value>The last saved date.</value>
		public DateTime LastSavedDate
		{
			get
			{
				return this._dateLastSaved;
			}
			set
			{
				this._dateLastSaved = value;
			}
		}

		/// <summary>
		/// Gets or sets the import date.
		/// </summary>
		/// <value>The import date.</value>
		public DateTime ImportDate
		{
			get
			{
				return this._dateImported;
			}
			set
			{
				this._dateImported = value;
			}
		}

		/// <summary>
		/// Gets or sets the group fields.
		/// </summary>
		/// <value>The group fields.</value>
		public List<OFCScheduleField> GroupFields
		{
			// Returns the live list. The sort and group page replaces the list rather than editing
			// it in place.
			get
			{
				return this._groupFields;
			}
			set
			{
				this._groupFields = value;
			}
		}

		/// <summary>
		/// Gets or sets the sort fields.
		/// </summary>
		/// <value>The sort fields.</value>
		public List<OFCScheduleField> SortFields
		{
			get
			{
				return this._sortFields;
			}
			set
			{
				this._sortFields = value;
			}
		}

		/// <summary>
		/// Gets all the fields.
		/// </summary>
		/// <value>All the fields.</value>
		public IEnumerable<OFCScheduleField> AllFields
		{
			get
			{
				// Yields the fields of each header row in row order, then in the order each row
				// enumerates them.
				foreach (OFCScheduleHeader header in this._headerRows)
				{
					if (header == null)
						continue;
					foreach (OFCScheduleField field in header)
						yield return field; 
				}
			}
		}

		/// <summary>
		/// Gets or sets the unit of measurement.
		/// </summary>
		/// <value>The unit of measurement.</value>
		public OFCUnitOfMeasurement UnitOfMeasurement
		{
			get
			{
				return _eUnitOfMeasurement;
			}
			set
			{
				_eUnitOfMeasurement = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether [select only fab items].
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [select only fab items]; otherwise, <c>false</c>.
		/// </value>
		public bool SelectOnlyFabItems
		{
			get
			{
				return _bSelectOnlyFabItems;
			}
			set
			{
				this._bSelectOnlyFabItems = value;
			}
		}

		/// <summary>
		/// Gets or sets the phase.
		/// </summary>
		/// <value>The phase.</value>
		public string Phase
		{
			get
			{
				return _phase;
			}
			set
			{
				this._phase = value;
			}
		}

		/// <summary>
		/// Gets/sets the header style for the current schedule
		/// </summary>
		public OFCHeaderStyle HeaderStyle
		{
			get
			{
				return this._oHeaderStyle;
			}
			set
			{
				this._oHeaderStyle = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether [show has metric notations].
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [show has metric notations]; otherwise, <c>false</c>.
		/// </value>
		public bool HasMetricNotations
		{
			get
			{
				return this._bHasMetricNotations;
			}
			set
			{
				this._bHasMetricNotations = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether [show extra length in parenthesis].
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [show extra length in parenthesis]; otherwise, <c>false</c>.
		/// </value>
		public bool ShowExtraLengthInParenthesis
		{
			get
			{
				return this._bShowExtraLengthInParenthesis;
			}
			set
			{
				this._bShowExtraLengthInParenthesis = value;
			}
		}

		/// <summary>
		/// Gets or sets the first selected header row.
		/// </summary>
		/// <value>The first selected header row.</value>
		public int FirstSelectedHeaderRow
		{
			get
			{
				return this._firstSelectedHeaderRow;
			}
			set
			{
				this._firstSelectedHeaderRow = value;
			}
		}

		/// <summary>
		/// Gets or sets the last selected header row.
		/// </summary>
		/// <value>The last selected header row.</value>
		public int LastSelectedHeaderRow
		{
			get
			{
				return this._lastSelectedHeaderRow;
			}
			set
			{
				this._lastSelectedHeaderRow = value;
			}
		}

		/// <summary>
		/// Gets or sets the last header row.
		/// </summary>
		/// <value>The last header row.</value>
		public int LastHeaderRow
		{
			get
			{
				return this._lastHeaderRow;
			}
			set
			{
				this._lastHeaderRow = value;
			}
		}

		/// <summary>
		/// Gets or sets the first header row.
		/// </summary>
		/// <value>The first header row.</value>
		public int FirstHeaderRow
		{
			get
			{
				return this._firstHeaderRow;
			}
			set
			{
				this._firstHeaderRow = value;
			}
		}

		/// <summary>
		/// Gets the number of columns
		/// </summary>
		public int NumberOfColumns
		{
			get
			{
				// Starts at 1 and adds one for each field assigned in header row index 2. For
				// example, two assigned fields give 3.
				int iNumberOfColumns = 1;
				if (this._headerRows[2] == null)
					return iNumberOfColumns;
				foreach (OFCScheduleField header in this._headerRows[2])
				{
					if (header.AssignedToRow)
						iNumberOfColumns++;
				}
				return iNumberOfColumns;
			}
		}

		/// <summary>
		/// Gets the number of header row.
		/// </summary>
		/// <value>The number of header row.</value>
		public int NumberOfHeaderRow
		{
			get
			{
				// Inclusive count. For example, First = 1 and Last = 4 gives 4.
				return (this.LastHeaderRow - this.FirstHeaderRow + 1);
			}
		}

		/// <summary>
		/// Gets the number of header selected rows.
		/// </summary>
		/// <value>The number of header selected rows.</value>
		public int NumberOfHeaderSelectedRows
		{
			get
			{
				// Inclusive count, with the same arithmetic as NumberOfHeaderRow.
				return (this.LastSelectedHeaderRow - this.FirstSelectedHeaderRow + 1);
			}
		}

		/// <summary>
		/// Gets the header rows.
		/// </summary>
		/// <value>The header rows.</value>
		public IList<OFCScheduleHeader> HeaderRows
		{
			get
			{
				// Callers cannot add or remove rows, but the wrapper tracks the live list.
				return _headerRows.AsReadOnly();
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Fires the PropertyChanged event
		/// </summary>
		/// <param name="sPropertyName">The property name of the property which changed event should be fired</param>
		private void OnPropertyChanged(string sPropertyName)
		{

			PropertyChangedEventHandler handler = this.PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs((string)sPropertyName));
			}
		}

		#endregion

		#region INotifyPropertyChanged Interface

		/// <summary>
		/// Raised when the PropertyChanged event is Occurred
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		#endregion

		#region Static methods

		/// <summary>
		/// Determines whether [is valid name] [the specified s name].
		/// </summary>
		/// <param name="sName">Name of the s.</param>
		/// <returns>
		/// 	<c>true</c> if [is valid name] [the specified s name]; otherwise, <c>false</c>.
		/// </returns>
		public static bool IsValidName(string sName)
		{
			if (sName == null)
				return false;

			// At least one letter, digit, space, hyphen or underscore, and nothing else. "Pipe-Run
			// 2_A" passes; "" and "Run#1" fail.
			Match oMatch = new Regex("^[\\-A-Za-z0-9 _]+$").Match(sName);
			return oMatch.Success;
		}


		#endregion
	}
}
