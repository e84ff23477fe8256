using System;
using System.Collections.Generic;
using System.Linq;

namespace PELRIMEX.IO.File.Data {
	/// <summary>
	/// Shared author record, one instance per id for the whole process. Name and Resolved set on it
	/// are seen by every product using that id.
	/// </summary>
	public class PELRIMEXAuthor {
		private string _sId;
		private string _sName;
		private bool _bResolved;

		/// <summary>
		/// Get the id
		/// </summary>
		public string Id {
			get { return _sId; }
		}
		/// <summary>
		/// Get or set the author's name
		/// </summary>
		public string Name {
			get { return _sName; }
			set { _sName = value; }
		}
		/// <summary>
		/// Get or set if the author was resolved from a database.
		/// </summary>
		public bool Resolved {
			get { return _bResolved; }
			set { _bResolved = value; }
		}

		private PELRIMEXAuthor(string sId) {
			_sId = sId;
		}

		/// <summary>
		/// Ids are matched ignoring case, so "abc" and "ABC" give the same instance. Its Id
		/// keeps the spelling first requested.
		/// </summary>
		private static Dictionary<string, PELRIMEXAuthor> _objAuthors = new Dictionary<string, PELRIMEXAuthor>(StringComparer.InvariantCultureIgnoreCase);
		public static PELRIMEXAuthor GetAuthor(string sId) {
			// A null id throws from the dictionary.
			if (!_objAuthors.ContainsKey(sId)) {
				_objAuthors[sId] = new PELRIMEXAuthor(sId);
			}
			return _objAuthors[sId];
		}
	}
}
