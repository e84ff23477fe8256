/*
 * Data holder for a user: numeric id, email and display name. Documents, boxes, messages and
 * shares refer to users through it, while DocumentShare keeps the receiver only as an id.
 */
namespace PELRIMEX.Warehouse.Core
{
	using System;

	[Serializable]
	public class WarehouseUser
	{
		private int _iUserID;
		private string _sEmail;
		private string _sName;


		public WarehouseUser()
		{
		}

		public WarehouseUser(int iUserID, string sEmail, string sName)
		{
			_iUserID = iUserID;
			_sEmail = sEmail;
			_sName = sName;
		}

		public int UserID
		{
			get { return _iUserID; }
			set { _iUserID = value; }
		}

		public string Email
		{
			get { return _sEmail; }
			set { _sEmail = value; }
		}

		public string Name
		{
			get { return _sName; }
			set { _sName = value; }
		}
	}
}
