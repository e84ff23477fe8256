/*
 * Data holders for sub-items of a box item. BoxSubItem carries a handle and its parent box item
 * number with the same email, presentation and price options as BoxItem, plus a separate timestamp
 * for option changes; BoxSubItemKey pairs a handle with a sub-item id and is the lookup argument
 * of IBoxServer.GetBoxSubItems.
 */
namespace PELRIMEX.Warehouse.Core
{
	#region Using's

	using System;

	#endregion

	[Serializable]
	public class BoxSubItem
	{
		#region Vars

		private string _sHandle;
		private string _sBoxItemNumber;
		private bool _bPresentation;
		private bool _bAttachEmail;
		private double _dPrice;
		private DateTime _dtCreated;
		private DateTime _dtChanged;
		/// <summary>
		/// A second change timestamp beside ChangedDate; no setter here updates either date, so
		/// callers must set them.
		/// </summary>
		private DateTime _dtOptionChanged;
		private bool _bIsActive;

		#endregion

		#region Ctor's

		public BoxSubItem()
		{
		}

		/// <summary>
		/// Sets both key parts; the options stay false and the price 0.
		/// </summary>
		public BoxSubItem(string sHandle, string sBoxItemNumber)
		{
			_sHandle = sHandle;
			_sBoxItemNumber = sBoxItemNumber;
		}

		#endregion

		#region Properties.

		public string Handle
		{
			get { return _sHandle; }
			set { _sHandle = value; }
		}

		public string BoxItemNumber
		{
			get { return _sBoxItemNumber; }
			set { _sBoxItemNumber = value; }
		}

		public bool OnPresentation
		{
			get { return _bPresentation; }
			set { _bPresentation = value; }
		}

		public bool OnEmail
		{
			get { return _bAttachEmail; }
			set { _bAttachEmail = value; }
		}

		public double Price
		{
			get { return _dPrice; }
			set { _dPrice = value; }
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

		public DateTime OptionChangedDate
		{
			get { return _dtOptionChanged; }
			set { _dtOptionChanged = value; }
		}

		public bool Active
		{
			get { return _bIsActive; }
			set { _bIsActive = value; }
		}

		#endregion
	}

	[Serializable]
	public class BoxSubItemKey
	{
		#region Property

		private string _sHandle;
		public string Handle
		{
			get { return _sHandle; }
			set { _sHandle = value; }
		}

		private string _sSubItemID;
		public string SubItemID
		{
			get { return _sSubItemID; }
			set { _sSubItemID = value; }
		}

		#endregion

		public BoxSubItemKey()
		{
		}
	}
}
