/*
 * Named, numbered container of favorites, with a lock flag only the assembly can change. Its
 * version string and date default to "1.0.0" and the construction time. Two groups are equal when
 * their Numbers match ignoring case, and the hash follows the same rule.
 */
using System;
using System.Collections.Generic;

namespace PELRIMEX.Core.Entities
{
	public class PELRIMEXFavoriteGroup
	{
		private string _sName;
		private string _sNumber;
		private bool _bLocked;
		private string _sVersion = "1.0.0";
		private DateTime _dtVersionDate = DateTime.Now;
		private List<IIDSFavorite> _lstFavorites = new List<IIDSFavorite> ();
		
		internal PELRIMEXFavoriteGroup (string sNumber, string sName, IList<IIDSFavorite> lstFavorites, bool bLocked)
		{
			_sNumber = sNumber;
			_sName = sName;
			_bLocked = bLocked;
			// The given favorites are copied into the group's own list, so later changes to the
			// caller's list do not reach it.
			_lstFavorites.AddRange (lstFavorites);
		}
		
		public PELRIMEXFavoriteGroup (string sNumber, string sName, bool bLocked)
		{
			_sNumber = sNumber;
			_sName = sName;
			_bLocked = bLocked;
		}
		
		#region Properties
		
		public string Number {
			get {
				return _sNumber;
			}
			// Number feeds Equals and GetHashCode, so changing it while the group sits in a hashed
			// collection leaves it under the old hash.
			set {
				_sNumber = value;
			}
		}
		public string Name {
			get {
				return _sName;
			}
			set {
				_sName = value;
			}
		}
		
		public bool Locked {
			get {
				return _bLocked;
			}
			internal set {
				_bLocked = value;
			}
		}
		
		public DateTime VersionDate {
			get {
				return _dtVersionDate;
			}
			set {
				_dtVersionDate = value;
			}
		}
		
		public string Version {
			get {
				return _sVersion;
			}
			set {
				_sVersion = value;
			}
		}
		
		public List<IIDSFavorite> Favorites {
			get {
				return _lstFavorites;
			}
		}
		
		#endregion Properties

		public override string ToString ()
		{
			return _sName;
		}

		public override bool Equals (object obj)
		{
			PELRIMEXFavoriteGroup objOther = obj as PELRIMEXFavoriteGroup;
			if (objOther == null) {
				return false;
			}
			return IsEqual (objOther.Number);
		}

		public override int GetHashCode ()
		{
			return StringComparer.InvariantCultureIgnoreCase.GetHashCode (Number);
		}

		public bool IsEqual (string sNumber)
		{
			return Number.Equals (sNumber, System.StringComparison.InvariantCultureIgnoreCase);
		}
	}
}
