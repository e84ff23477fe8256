using System;
using System.Collections;

namespace ODBCMngr
{
	/// <summary>
	/// An installed ODBC driver: its name and the values of its ODBCINST.INI key.
	/// </summary>
	public class ODBCDriver
	{
		private string _sDriverName;
		private Hashtable _objAttributes;

		private ODBCDriver(string sDriverName, Hashtable objAttributes)
		{
			_sDriverName = sDriverName;
			_objAttributes = objAttributes;
		}

		public string GetDriverName()
		{
			return _sDriverName;
		}

		/// <summary>
		/// The value of one of the driver's settings (e.g. "Driver", "Setup"), or null.
		/// </summary>
		public string GetAttribute(string sName)
		{
			return _objAttributes[sName] as string;
		}

		/// <summary>
		/// valueData is parallel to valueNames; a missing name gives null.
		/// </summary>
		public static ODBCDriver ParseForDriver(string sDriverName, string[] valueNames, string[] valueData)
		{
			if (sDriverName == null)
				return null;

			Hashtable objAttributes = new Hashtable(StringComparer.OrdinalIgnoreCase);
			for (int i = 0; valueNames != null && i < valueNames.Length; i++)
			{
				objAttributes[valueNames[i]] = valueData[i];
			}
			return new ODBCDriver(sDriverName, objAttributes);
		}

		public override string ToString()
		{
			return _sDriverName;
		}
	}
}
