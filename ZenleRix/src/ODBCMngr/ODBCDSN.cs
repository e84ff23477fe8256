using System;
using System.Collections;

namespace ODBCMngr
{
	/// <summary>
	/// A data source name: its name, its description (the driver it uses, as listed under "ODBC
	/// Data Sources") and the values of its ODBC.INI key.
	/// </summary>
	public class ODBCDSN
	{
		private string _sDSNName;
		private string _sDSNDescription;
		private Hashtable _objAttributes;

		private ODBCDSN(string sDSNName, string sDSNDescription, Hashtable objAttributes)
		{
			_sDSNName = sDSNName;
			_sDSNDescription = sDSNDescription;
			_objAttributes = objAttributes;
		}

		public string GetDSNName()
		{
			return _sDSNName;
		}

		public string GetDSNDescription()
		{
			return _sDSNDescription;
		}

		/// <summary>
		/// The value of one of the DSN's settings (e.g. "Driver", "Server", "Database"), or null.
		/// </summary>
		public string GetAttribute(string sName)
		{
			return _objAttributes[sName] as string;
		}

		public static ODBCDSN ParseForODBCDSN(string sDSNName, string sDSNDescription, string[] valueNames, string[] valueData)
		{
			if (sDSNName == null)
				return null;

			Hashtable objAttributes = new Hashtable(StringComparer.OrdinalIgnoreCase);
			for (int i = 0; valueNames != null && i < valueNames.Length; i++)
			{
				objAttributes[valueNames[i]] = valueData[i];
			}
			return new ODBCDSN(sDSNName, sDSNDescription, objAttributes);
		}

		public override string ToString()
		{
			return _sDSNName;
		}
	}
}
