/*
 * Links a box id to a service key with published and active flags, and can carry the full Box it
 * refers to through SetBox and GetBox.
 */
namespace PELRIMEX.Warehouse.Core
{
	using System;

	[Serializable]
	public class OemBox
	{
		#region Properties

		private string _sOemServiceKey;
		private bool _bIsPublished;
		private string _sBoxId;
		private bool _bIsActive;

		/// <summary>
		/// Set only through SetBox; GetBox returns null until then, and nothing keeps it in step
		/// with BoxID.
		/// </summary>
		private Box _objOriginalBox;

		#endregion

		public OemBox()
		{
		}

		public OemBox(string sBoxID)
		{
			_sBoxId = sBoxID;
		}

		public void SetBox(Box objOriginalBox)
		{
			_objOriginalBox = objOriginalBox;
		}

		public Box GetBox()
		{
			return _objOriginalBox;
		}

		public string BoxID
		{
			get { return _sBoxId; }
			set { _sBoxId = value; }
		}

		public string OemServiceKey
		{
			get { return _sOemServiceKey; }
			set { _sOemServiceKey = value; }
		}

		public bool IsPublished
		{
			get { return _bIsPublished; }
			set { _bIsPublished = value; }
		}

		public bool Active
		{
			get { return _bIsActive; }
			set { _bIsActive = value; }
		}
	}
}
