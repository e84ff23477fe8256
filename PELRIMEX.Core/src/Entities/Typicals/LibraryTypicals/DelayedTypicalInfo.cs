/*
 * Describes a library typical whose project file is opened only when needed. Number and the paths
 * are fixed at construction. Name, Description and Project load the project through the project
 * manager on first use. Name and Description then copy the project's values once, unless a value
 * was set first. The thumbnail is a file-backed wrapper built on first read.
 */
using PELRIMEX.Core.Utils.IOLongPaths;
using PELRIMEX.Requirements;
using System.IO;

namespace PELRIMEX.Core.Entities.Typicals.LibraryTypicals
{
	public class DelayedTypicalInfo : ILibraryTypicalInfo, R0014
	{
		#region Fields
		
		private IProjectManager _objProjectManager;
		private string _sNumber;
		private string _sName;
		private string _sDescription;
		private string _sProjectPath;
		private string _sThumbnailPath;
		private IThumbnail _objThumbnail;
		private IProject _objProject;
		private object _objProjectLoader = new object ();
	
		#endregion Fields
		
		#region Constructors
	
		public DelayedTypicalInfo (string sNumber, string sProjectPath, string sThumbnailPath, IProjectManager objProjectManager)
		{
			_sNumber = sNumber;
			_sProjectPath = sProjectPath;
			_sThumbnailPath = sThumbnailPath;
			_objProjectManager = objProjectManager;
		}
		
		#endregion Constructors
		
		#region Privates methods
		
		private class LocalThumbnail : IThumbnail, R0002, R0003
		{
			private string _sFilePath;
			
			public LocalThumbnail (string sFilePath)
			{
				_sFilePath = sFilePath;
			}
			
			public Stream GetNewImageStreamInstance ()
			{
				if (IsValid ()) {
					// Existence is checked on every call, so a missing file yields null here.
					return File.OpenRead (_sFilePath);
				}
				return null;
			}
			
			public bool IsValid ()
			{
				return ZlpIOHelper.FileExists (_sFilePath);
			}

			public byte[] AsArray ()
			{
				if (IsValid ()) {
					return File.ReadAllBytes (_sFilePath);
				}
				return null;
			}
		}
	
		public bool IsValid ()
		{
			// Only checks that the project file exists; it does not load it.
			return ZlpIOHelper.FileExists (_sProjectPath);
		}

		private void LoadProject ()
		{
			// Once a project has loaded, later reads skip the manager; if GetProject returned
			// null, each read asks it again.
			if (_objProject != null) {
				return;
			}
			
			lock (_objProjectLoader) {
				_objProject = _objProjectManager.GetProject (_sProjectPath);
			}
		}
		#endregion Privates methods
	
		#region ILibraryTypicalInfo implementation

		public string Name {
			get {
				LoadProject ();
				// A name set before the first read takes precedence over the project's own name.
				if (_sName == null && _objProject != null) {
					_sName = _objProject.Name;
				}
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
				LoadProject ();
				if (_sDescription == null && _objProject != null) {
					_sDescription = _objProject.Description;
				}
				return _sDescription;
			}
			set {
				_sDescription = value;
			}
		}

		public IThumbnail Thumbnail {
			get {
				if (_objThumbnail == null) {
					_objThumbnail = new LocalThumbnail (_sThumbnailPath);
				}
				return _objThumbnail;
			}
			set {
				_objThumbnail = value;
			}
		}

		public IProject Project {
			get {
				LoadProject ();
				return _objProject;
			}
		}
		#endregion
	}
}
