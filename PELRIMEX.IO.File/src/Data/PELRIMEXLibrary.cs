using System;
using System.Collections.Generic;
using System.Linq;

namespace PELRIMEX.IO.File.Data {
	/// <summary>
	/// Shared library record, one instance per author and library id pair. Changes to Name or
	/// Resolved are seen by every product in that library.
	/// </summary>
	public class PELRIMEXLibrary {
		private string _sId;
		private string _sAuthorId;
		private string _sName;
		private bool _bResolved;

		/// <summary>
		/// Get the id
		/// </summary>
		public string Id {
			get { return _sId; }
		}
		/// <summary>
		/// Get the id of the author
		/// </summary>
		public string AuthorId {
			get { return _sAuthorId; }
		}
		/// <summary>
		/// Get the author
		/// </summary>
		public PELRIMEXAuthor Author {
			// Returns null when there is no author id. Otherwise it returns the shared author
			// instance.
			get { return (_sAuthorId != null) ? PELRIMEXAuthor.GetAuthor(_sAuthorId) : null; }
		}
		/// <summary>
		/// Get or set the library name
		/// </summary>
		public string Name {
			get { return _sName; }
			set { _sName = value; }
		}
		/// <summary>
		/// Get or set if the library was resolved from a database.
		/// </summary>
		public bool Resolved {
			get { return _bResolved; }
			set { _bResolved = value; }
		}

		private PELRIMEXLibrary(string sId, string sAuthorId) {
			_sId = sId;
			_sAuthorId = sAuthorId;
		}

		private static Dictionary<string, PELRIMEXLibrary> _objLibraries = new Dictionary<string, PELRIMEXLibrary>(StringComparer.InvariantCultureIgnoreCase);
		public static PELRIMEXLibrary GetLibrary(string sId, string sAuthorId) {
			// Author id "A1" and library id "L2" give the key "A1.L2", matched ignoring case. A
			// null author id contributes nothing, which gives ".L2".
			string sKey = sAuthorId + "." + sId;
			if (!_objLibraries.ContainsKey(sKey)) {
				_objLibraries[sKey] = new PELRIMEXLibrary(sId, sAuthorId);
			}
			return _objLibraries[sKey];
		}
	}
}
