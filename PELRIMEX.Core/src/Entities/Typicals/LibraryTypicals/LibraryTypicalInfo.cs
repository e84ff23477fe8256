/*
 * Eager counterpart of DelayedTypicalInfo: every value, including the project and thumbnail, is
 * supplied to the constructor and returned as stored, with no loading or validation.
 */
using PELRIMEX.Requirements;

namespace PELRIMEX.Core.Entities.Typicals.LibraryTypicals
{
	public class LibraryTypicalInfo : ILibraryTypicalInfo, R0014, R0013
	{
		#region Fields
		
		private string _sName;
		private string _sNumber;
		private string _sDescription;
		private IThumbnail _objThumbnail;
		private IProject _objProject;
	
		#endregion Fields
		
		#region Constructors
	
		/// <summary>
		/// The name comes first here, before the number, unlike DelayedTypicalInfo, whose
		/// constructor starts with the number.
		/// </summary>
		public LibraryTypicalInfo (string sName, string sNumber, string sDescription, IProject objProject, IThumbnail objThumbnail)
		{
			_sName = sName;
			_sNumber = sNumber;
			_sDescription = sDescription;
			_objThumbnail = objThumbnail;
			_objProject = objProject;
		}
		#endregion Constructors
	
		#region ILibraryTypicalInfo implementation
	
		public string Name {
			get {
				return _sName;
			}
			set {
				_sName = value;
			}
		}
		
		public string Number {
			get {
				return _sNumber;
			}
		}
		
		public string Description {
			get {
				return _sDescription;
			}
			set {
				_sDescription = value;
			}
		}
		
		public IThumbnail Thumbnail {
			get {
				return _objThumbnail;
			}
			set {
				_objThumbnail = value;
			}
		}

		/// <summary>
		/// Project has no setter, so it stays the one given at construction.
		/// </summary>
		public IProject Project {
			get {
				return _objProject;
			}
		}
	
		#endregion
	}
}
