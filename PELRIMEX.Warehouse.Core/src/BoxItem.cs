/*
 * Data holder for one entry in a box, linking a box number to a document number with email and
 * presentation flags, a price, dates, an active flag and a sort order; its values match the
 * arguments of IBoxServer.SaveBoxItem.
 */
namespace PELRIMEX.Warehouse.Core
{
	using System;

	[Serializable]
	public class BoxItem
	{
		#region Properties

		private string _sBoxID;
		private string _sNumber;
		private string _sDocumentID;

		private bool _bOnEmail;
		private bool _bOnPresentation;
		private double _fPrice;
		/// <summary>
		/// Dates start at DateTime.MinValue because no constructor sets them.
		/// </summary>
		private DateTime _dtCreated;
		private DateTime _dtChanged;
		private bool _bIsActive;
		private int _iOrder;

		#endregion

		public BoxItem()
		{
		}

		/// <summary>
		/// The argument fills Number, not BoxNumber.
		/// </summary>
		public BoxItem(string sBoxItemID)
		{
			_sNumber = sBoxItemID;
		}

		public string Number
		{
			get { return _sNumber; }
			set { _sNumber = value; }
		}

		/// <summary>
		/// Reads and writes _sBoxID; the property and field names differ but hold the same value.
		/// </summary>
		public string BoxNumber
		{
			get { return _sBoxID; }
			set { _sBoxID = value; }
		}

		public string DocumentNumber
		{
			get { return _sDocumentID; }
			set { _sDocumentID = value; }
		}

		public bool OnEmail
		{
			get { return _bOnEmail; }
			set { _bOnEmail = value; }
		}

		public bool OnPresentation
		{
			get { return _bOnPresentation; }
			set { _bOnPresentation = value; }
		}

		public double Price
		{
			get { return _fPrice; }
			set { _fPrice = value; }
		}

		public DateTime CreatedDate
		{
			get { return _dtCreated; }
			set { _dtCreated = value; }
		}

		public DateTime ChangedDate
		{
			get { return _dtChanged; }
			set { _dtChanged = value; }
		}

		public bool Active
		{
			get { return _bIsActive; }
			set { _bIsActive = value; }
		}

		public int Order
		{
			get { return _iOrder; }
			set { _iOrder = value; }
		}
	}
}
