namespace PELRIMEX.Warehouse.Core
{
	#region Using's

	using System;

	#endregion

	/// <summary>
	/// A free-text tag put on a document by a user.
	/// </summary>
	[Serializable]
	public class DocumentTag
	{
		#region Vars

		private string _sDocumentID;
		private WarehouseUser _objUserCreator;
		private string _sTag;
		private DateTime _dtCreated;

		#endregion

		#region Ctor's

		public DocumentTag()
		{
			// Stamped with local time at construction, even when the object is later filled by
			// deserialization or setters.
			_dtCreated = DateTime.Now;
		}

		public DocumentTag(string sTag, string sDocumentID)
		{
			_sTag = sTag;
			_sDocumentID = sDocumentID;
			_dtCreated = DateTime.Now;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the name of the tag.
		/// </summary>
		/// <value>The name of the tag.</value>
		public string TagName
		{
			get { return _sTag; }
			set { _sTag = value; }
		}

		/// <summary>
		/// Gets or sets the document ID.
		/// </summary>
		/// <value>The document ID.</value>
		public string DocumentID
		{
			get { return _sDocumentID; }
			set { _sDocumentID = value; }
		}

		/// <summary>
		/// Gets or sets the creator.
		/// </summary>
		/// <value>The user that creates the tag</value>
		public WarehouseUser Creator
		{
			get { return _objUserCreator; }
			set { _objUserCreator = value; }
		}

		/// <summary>
		/// Gets or sets the created at.
		/// </summary>
		/// <value>The created at.</value>
		public DateTime CreatedAt
		{
			get { return _dtCreated; }
			set { _dtCreated = value; }
		}

		#endregion
	}
}
