/*
 * Data holder for a box: id, name, owning WarehouseUser, creation and change dates, an active flag
 * and a sort position.
 */
namespace PELRIMEX.Warehouse.Core
{
	#region Using's

	using System;

	#endregion

	[Serializable]
	public class Box
	{
		private string _sBoxId;
		private string _sBoxName;
		private WarehouseUser _objOwner;
		private DateTime _dtCreated;
		private DateTime _dtChanged;
		private bool _bIsActive;
		private int _iOrder;


		/// <summary>
		/// Leaves every field at its default: null id, name and owner, DateTime.MinValue dates,
		/// inactive and Order 0.
		/// </summary>
		public Box()
		{
		}

		/// <summary>
		/// Sets only the id; everything else keeps its default.
		/// </summary>
		public Box(string sBoxID)
		{
			_sBoxId = sBoxID;
		}

		public string BoxID
		{
			get { return _sBoxId; }
			set { _sBoxId = value; }
		}

		public string BoxName
		{
			get { return _sBoxName; }
			set { _sBoxName = value; }
		}

		public WarehouseUser Owner
		{
			get { return _objOwner; }
			set { _objOwner = value; }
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
