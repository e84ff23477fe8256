/*
 * Data holder for a message between warehouse users, with title, text, status, attached Documents,
 * sender, destination, creation and read dates and an active flag. One pair of constants names the
 * message status values, created or read, and a second pair names local states of a downloaded
 * project file.
 */
namespace PELRIMEX.Warehouse.Core
{
	#region Using's

	using System;

	#endregion

	[Serializable]
	public class Message
	{
		#region Constants

		/// <summary>
		/// Both constructors set CreatedDate and ReadDate to this value, so compare ReadDate with
		/// it to tell whether a read date was ever recorded.
		/// </summary>
		public static readonly DateTime G_DT_DEFAULT_DATE = new DateTime(1900, 1, 1);

		public const string G_S_STATUS_CREATED = "Created";
		public const string G_S_STATUS_READ = "Read";

		public const string G_S_LOCAL_STATUS_PROJECT_NOT_DOWNLOADED = "NotDownloaded";
		public const string G_S_LOCAL_STATUS_PROJECT_FILE_AVAILABLE = "FileAvailable";

		#endregion

		#region Vars

		private string _sMessageID;
		private string _sTitle;
		private string _sMessage;
		private string _sStatus;
		private bool _bActive;
		/// <summary>
		/// No constructor creates Attachments, so it is null until set; unlike Document.Services it
		/// is serialized.
		/// </summary>
		private Document[] _arrDocuments;
		private WarehouseUser _objSender;
		private WarehouseUser _objDestination;
		private DateTime _dtCreated;
		private DateTime _dtRead;

		#endregion

		#region Ctor's

		public Message()
		{
			_dtCreated = G_DT_DEFAULT_DATE;
			_dtRead = G_DT_DEFAULT_DATE;
		}

		public Message(string sMessageID)
		{
			_sMessageID = sMessageID;
			_dtCreated = G_DT_DEFAULT_DATE;
			_dtRead = G_DT_DEFAULT_DATE;
		}

		#endregion

		#region Properties

		public WarehouseUser Sender
		{
			get { return _objSender; }
			set { _objSender = value; }
		}

		public WarehouseUser Destination
		{
			get { return _objDestination; }
			set { _objDestination = value; }
		}

		public Document[] Attachments
		{
			get { return _arrDocuments; }
			set { _arrDocuments = value; }
		}

		public string MessageID
		{
			get { return _sMessageID; }
			set { _sMessageID = value; }
		}

		public string Title
		{
			get { return _sTitle; }
			set { _sTitle = value; }
		}

		public string MessageContent
		{
			get { return _sMessage; }
			set { _sMessage = value; }
		}

		public string Status
		{
			get { return _sStatus; }
			set { _sStatus = value; }
		}

		public DateTime CreatedDate
		{
			get { return _dtCreated; }
			set { _dtCreated = value; }
		}

		public DateTime ReadDate
		{
			get { return _dtRead; }
			set { _dtRead = value; }
		}

		public bool Active
		{
			get { return _bActive; }
			set { _bActive = value; }
		}

		#endregion
	}
}
