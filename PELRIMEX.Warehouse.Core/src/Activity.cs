/*
 * Describes one change returned by the IBoxServer activity queries: the box, box item or detail it
 * touched, the ActivityOperation performed, the ActivityType of the entity and its SharingType.
 */
namespace PELRIMEX.Warehouse.Core
{
	#region Using's

	using System;

	#endregion

	[Serializable]
	public class Activity
	{
		#region Vars

		private string _sBoxNumber;
		private string _sBoxItemNumber;
		private string _sDetailNumber;
		private ActivityOperation _objOperation;
		private ActivityType _objActivityType;
		private SharingType _objSharingType;

		#endregion

		#region Ctors

		/// <summary>
		/// SharingType defaults to None, but Operation and ActivityType stay at 0, which is no
		/// defined member of either enum since both start at 1.
		/// </summary>
		public Activity()
		{
			_objSharingType = SharingType.None;
		}

		public Activity(SharingType objSharingType)
		{
			_objSharingType = objSharingType;
		}

		#endregion

		#region Properties

		public string BoxNumber
		{
			get { return _sBoxNumber; }
			set { _sBoxNumber = value; }
		}

		public string BoxItemNumber
		{
			get { return _sBoxItemNumber; }
			set { _sBoxItemNumber = value; }
		}

		public string DetailNumber
		{
			get { return _sDetailNumber; }
			set { _sDetailNumber = value; }
		}

		public ActivityOperation Operation
		{
			get { return _objOperation; }
			set { _objOperation = value; }
		}

		public ActivityType ActivityType
		{
			get { return _objActivityType; }
			set { _objActivityType = value; }
		}

		public SharingType SharingType
		{
			get { return _objSharingType; }
			set { _objSharingType = value; }
		}


		#endregion
	}
}
