/*
 * Describes a stored document file: its id, a second original id, the message id it belongs to,
 * its DocumentType, file name, size and status string, creator and owner, upload and last download
 * dates, and the services attached to it. Status is a free string; the three constants declared
 * here name status values for a file waiting, uploaded and downloaded. Message.Attachments holds
 * instances of this class.
 */
namespace PELRIMEX.Warehouse.Core
{
	#region Using's

	using System;
	using System.Collections.Generic;

	#endregion

	[Serializable]
	public class Document
	{
		/// <summary>
		/// Both constructors put this 1900-01-01 value in UploadDate and LastDownloadDate, so
		/// compare against it, not DateTime.MinValue, to tell whether a date was recorded.
		/// </summary>
		public static readonly DateTime G_DT_DEFAULT_DATE = new DateTime(1900, 1, 1);

		public const string G_S_STATUS_WAITING_FILE = "WaitingFile";
		public const string G_S_STATUS_FILE_UPLOADED = "FileUploaded";
		public const string G_S_STATUS_DOWNLOADED = "Downloaded";

		#region Vars

		private string _sDocumentID;
		private string _sOriginalDocID;
		private string _sMessageID;
		private DocumentType _objType;
		private string _sFilename;
		private string _sStatus;

		/// <summary>
		/// Not serialized, and no constructor creates the list, so Services is null until assigned
		/// and again after deserialization.
		/// </summary>
		[NonSerialized]
		private IList<ADocumentService> _lstServices;

		private WarehouseUser _objUserCreator;
		private WarehouseUser _objUserOwner;
		/// <summary>
		/// An int, so the largest size it can hold is int.MaxValue, 2,147,483,647.
		/// </summary>
		private int _iFileSize;
		private DateTime _dtUploadDate;
		private DateTime _dtLastDownloadDate;
		private bool _bActive;

		#endregion

		#region Ctor's

		public Document()
		{
			_dtLastDownloadDate = G_DT_DEFAULT_DATE;
			_dtUploadDate = G_DT_DEFAULT_DATE;
		}

		public Document(string sDocumentID)
		{
			_sDocumentID = sDocumentID;
			_dtLastDownloadDate = G_DT_DEFAULT_DATE;
			_dtUploadDate = G_DT_DEFAULT_DATE;
		}

		#endregion

		#region Properties

		public string DocumentID
		{
			get { return _sDocumentID; }
			set { _sDocumentID = value; }
		}

		public string OriginalDocID
		{
			get { return _sOriginalDocID; }
			set { _sOriginalDocID = value; }
		}

		public string MessageID
		{
			get { return _sMessageID; }
			set { _sMessageID = value; }
		}

		public DocumentType Type
		{
			get { return _objType; }
			set { _objType = value; }
		}

		public WarehouseUser Creator
		{
			get { return _objUserCreator; }
			set { _objUserCreator = value; }
		}

		public WarehouseUser Owner
		{
			get { return _objUserOwner; }
			set { _objUserOwner = value; }
		}

		public string Filename
		{
			get { return _sFilename; }
			set { _sFilename = value; }
		}

		public string Status
		{
			get { return _sStatus; }
			set { _sStatus = value; }
		}

		public int FileSize
		{
			get { return _iFileSize; }
			set { _iFileSize = value; }
		}

		public DateTime UploadDate
		{
			get { return _dtUploadDate; }
			set { _dtUploadDate = value; }
		}

		public DateTime LastDownloadDate
		{
			get { return _dtLastDownloadDate; }
			set { _dtLastDownloadDate = value; }
		}

		public bool Active
		{
			get { return _bActive; }
			set { _bActive = value; }
		}

		public IList<ADocumentService> Services
		{
			get { return _lstServices; }
			set { _lstServices = value; }
		}

		#endregion
	}
}
