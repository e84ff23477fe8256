/*
 * Favorite that points at a project by its project number, with a stored number and name and a
 * list of library numbers the project uses.
 */
using System;
using System.Collections.Generic;
using PELRIMEX.Core.Utils;

namespace PELRIMEX.Core.Entities
{
	public class PELRIMEXProjectFavorite : AIDSFavorite
	{
		private string _sNumber;
		private string _sName;
		private string _sProjectNumber;
		private List<string> _lstUsedLibraries;
		
		public PELRIMEXProjectFavorite (PELRIMEXFavoriteGroup objGroup, string sNumber, string sName, string sProjectNumber, List<string> lstUsedLibraries) : base (objGroup)
		{
			_sNumber = sNumber;
			_sName = sName;
			_sProjectNumber = sProjectNumber;
			// The caller's list is kept by reference, so its later changes show in
			// UsedLibrariesNumbers.
			_lstUsedLibraries = lstUsedLibraries;
		}
		
		public PELRIMEXProjectFavorite (PELRIMEXFavoriteGroup objGroup, string sNumber, string sName, string sProjectNumber) : base (objGroup)
		{
			_sNumber = sNumber;
			_sName = sName;
			_sProjectNumber = sProjectNumber;
			_lstUsedLibraries = new List<string> ();
		}
		
		internal void SetUsedLibraries (List<string> lstUsedLibraries)
		{
			_lstUsedLibraries = lstUsedLibraries;
		}
		
		#region implemented abstract members of AIDSFavorite
		public override IIDSFavorite Copy(PELRIMEXFavoriteGroup objNewGroup)
		{
			// The copy gets a fresh GUID as Number, so it never equals the original, and it starts
			// with an empty library list.
			return new PELRIMEXProjectFavorite (objNewGroup, Guid.NewGuid().ToString(), _sName, _sProjectNumber);
		}
		
		public void SetName (string sName)
		{
			_sName = sName;
		}
		
		public override string Number {
			get {
				return _sNumber;
			}
		}
		public override string ObjectNumber {
			get {
				return _sProjectNumber;
			}
		}
		#endregion

		public override string Name {
			get {
				return _sName;
			}
		}
		
		public string[] UsedLibrariesNumbers {
			get {
				// Returns a new array on each call, so callers cannot alter the stored list
				// through it.
				return _lstUsedLibraries.ToArray ();
			}
		}
	}
}
