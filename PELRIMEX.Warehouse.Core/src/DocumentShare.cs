/*
 * Records one sharing of a document with another user: share id, document id, owning
 * WarehouseUser, the receiving user's numeric id, a message, an access counter, a creation date
 * and an active flag.
 */
namespace PELRIMEX.Warehouse.Core
{
	#region Using's

	using System;

	#endregion

	[Serializable]
	public class DocumentShare
	{
		/// <summary>
		/// Both constructors set CreatedAt to this 1900-01-01 value, so a share whose date was
		/// never stamped can be spotted by comparing with it.
		/// </summary>
		public static readonly DateTime G_DT_DEFAULT_DATE = new DateTime(1900, 1, 1);

		#region Vars

		private string _sSharedID;
		private string _sDocumentID;
		private WarehouseUser _objUserOwner;
		/// <summary>
		/// Holds only the receiving user's id as an int, unlike Owner, which is a full
		/// WarehouseUser.
		/// </summary>
		private int _iSharedUserID;
		private string _sMessage;
		private int _iAccessCount;
		private DateTime _dtCreated;
		private bool _bActive;

		#endregion

		#region Ctor's

		public DocumentShare()
		{
			_dtCreated = G_DT_DEFAULT_DATE;
			_iAccessCount = 0;
		}

		public DocumentShare(string sSharedID, string sDocumentID)
		{
			_sSharedID = sSharedID;
			_sDocumentID = sDocumentID;
			_dtCreated = G_DT_DEFAULT_DATE;
			_iAccessCount = 0;
		}

		#endregion

		#region Properties

		public string SharedID
		{
			get { return _sSharedID; }
			set { _sSharedID = value; }
		}

		public string DocumentID
		{
			get { return _sDocumentID; }
			set { _sDocumentID = value; }
		}

		public WarehouseUser Owner
		{
			get { return _objUserOwner; }
			set { _objUserOwner = value; }
		}

		public int SharedUserID
		{
			get { return _iSharedUserID; }
			set { _iSharedUserID = value; }
		}

		public string Message
		{
			get { return _sMessage; }
			set { _sMessage = value; }
		}

		public int AccessCount
		{
			get { return _iAccessCount; }
			set { _iAccessCount = value; }
		}

		public DateTime CreatedAt
		{
			get { return _dtCreated; }
			set { _dtCreated = value; }
		}

		public bool Active
		{
			get { return _bActive; }
			set { _bActive = value; }
		}

		#endregion
	}
}
