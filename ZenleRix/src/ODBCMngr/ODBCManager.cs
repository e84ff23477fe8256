using System;
using System.Collections;
using Microsoft.Win32;


namespace ODBCMngr
{
	/// <summary>
	/// Summary description for ODBCManager.
	/// </summary>
	public class ODBCManager
	{
		 #region Local Constant Definitions
		 // Key to all of the ODBC settings in the system registry
		 private const string ODBC_LOC_IN_REGISTRY = @"SOFTWARE\ODBC\";

		 // Key to ODBC.INI
		 private const string ODBC_INI_LOC_IN_REGISTRY = @"SOFTWARE\ODBC\ODBC.INI\";

		 // Key to all of the ODBC Data Sources
		 private const string DSN_LOC_IN_REGISTRY = @"SOFTWARE\ODBC\ODBC.INI\ODBC Data Sources\";

		 // Key to ODBCINST.INI
		 private const string ODBCINST_INI_LOC_IN_REGISTRY = @"SOFTWARE\ODBC\ODBCINST.INI\";

		 // Key to all of the ODBC Installed Drivers
		 private const string ODBC_DRIVERS_LOC_IN_REGISTRY = @"SOFTWARE\ODBC\ODBCINST.INI\ODBC Drivers\";
		 #endregion
	    
		#region Private Constructors
		 
		/// <summary>
		/// Only static members; no instances.
		/// </summary>
		private ODBCManager() {}
		#endregion

		#region Public Drivers and DSNS API's

		/// <summary>
		/// Obtain all installed ODBC drivers on this computer
		/// </summary>
		/// <returns></returns>
		 public static ODBCDriver[] GetODBCDrivers()
		 {
			  // Returns null rather than an empty array when the key is missing or no driver
			  // parses.
			  ArrayList list = new ArrayList();
			  ODBCDriver[] drivers = null;

			  
			  // Open the drivers key
			  using (RegistryKey driversKey = OpenComplexSubKey(Registry.LocalMachine, ODBC_DRIVERS_LOC_IN_REGISTRY, false))
			  {
				  if (driversKey != null)
				  {
					  // Get all of the driver names
					  string[] names = driversKey.GetValueNames();

					  // Only the value names are needed; each driver is read from its own key
					  // under ODBCINST.INI.
					  driversKey.Close();

					  if (names != null)
					  {
						  // Parse for each driver
						  foreach (string name in names)
						  {
							  ODBCDriver driver = GetODBCDriver(name);
							  if (driver != null)
							  {
								  list.Add(driver);
							  }
						  }
          
						  if (list.Count > 0)
						  {
							  drivers = new ODBCDriver[list.Count];
							  list.CopyTo(drivers, 0);
						  }
					  }
				  }
			  }
			  return drivers;
		 }

		/// <summary>
		/// Get an ODBC driver installed on this system by using the driver's name
		/// </summary>
		/// <param name="driverName"></param>
		/// <returns></returns>
		 public static ODBCDriver GetODBCDriver(string driverName)
		 {
			 int index = 0;
			 ODBCDriver driver = null;
			 string[] valueNames = null;
			 string[] valueData = null;

			  
			 // Open the specific driver key
			 using (RegistryKey driverKey = OpenComplexSubKey(Registry.LocalMachine, ODBCINST_INI_LOC_IN_REGISTRY + driverName, false))
			 {
				 if (driverKey != null)
				 {
					 // Get Driver values
					 valueNames = driverKey.GetValueNames();
					 // valueData is parallel to valueNames. Entry i holds the data of value name i
					 // as text.
					 valueData = new string[valueNames.Length];

					 foreach (string valueName in valueNames)
					 {
						  valueData[index] = driverKey.GetValue(valueName).ToString();
						  index++;
					 }

					 // Parse
					 driver = ODBCDriver.ParseForDriver(driverName, valueNames, valueData);

					 driverKey.Close();
				 }
			 }
			 return driver;
		 }
	    
		/// <summary>
		/// Get all installed System DSN's
		/// </summary>
		/// <returns></returns>
		 public static ODBCDSN[] GetSystemDSNList()
		 {
			  return GetDSNList(Registry.LocalMachine);
		 }
	    
		/// <summary>
		/// Get a system DSN by its name
		/// </summary>
		/// <param name="dsnName"></param>
		/// <returns></returns>
		 public static ODBCDSN GetSystemDSN(string dsnName)
		 {
			  return GetDSN(Registry.LocalMachine, dsnName);
		 }

		/// <summary>
		/// Get all installed User DSN's
		/// </summary>
		/// <returns></returns>
		public static ODBCDSN[] GetUserDSNList()
		 {
			  return GetDSNList(Registry.CurrentUser);
		 }
	    
		/// <summary>
		/// Get a user DSN by its name
		/// </summary>
		/// <param name="dsnName"></param>
		/// <returns></returns>
		 public static ODBCDSN GetUserDSN(string dsnName)
		 {
			  return GetDSN(Registry.CurrentUser, dsnName);
		 }
		 #endregion

		#region Private API's

		/// <summary>
		/// Gets a list of DSN's
		/// </summary>
		/// <param name="baseKey"></param>
		/// <returns></returns>
		 private static ODBCDSN[] GetDSNList(RegistryKey baseKey)
		 {
			  // Like GetODBCDrivers, this returns null when nothing is found.
			  ArrayList list = new ArrayList();
			  ODBCDSN[] dsnList = null;
	        
			  // Key can be null incase User has not stored USER DSN on the system
			  if (baseKey == null)
			  {
				  return null;
			  }

			  // Open the registry key where all the DSN Data Sources are kept@ HKLM or HKCU
			  using (RegistryKey dsnsKey = OpenComplexSubKey(baseKey, DSN_LOC_IN_REGISTRY, false))
			  {
				  if (dsnsKey != null)
				  {
					  // Get all the DSN Names listed on registry key
					  string[] dsnNames = dsnsKey.GetValueNames();

					  if (dsnNames != null)
					  {
						  foreach (string name in dsnNames)
						  {
							  // Each name is read again through GetDSN, which reopens the data
							  // sources key for its description.
							  ODBCDSN dsn = GetDSN(baseKey, name);
							  if (dsn != null)
							  {
								  list.Add(dsn);
							  }
						  }

						  // Convert list to an array
						  if (list.Count > 0)
						  {
							  dsnList = new ODBCDSN[list.Count];
							  list.CopyTo(dsnList, 0);
						  }
					  }
					  dsnsKey.Close();
				  }
			  }
			  return dsnList;
		 }
	    
		/// <summary>
		/// Gets a DSN
		/// </summary>
		/// <param name="baseKey"></param>
		/// <param name="dsnName"></param>
		/// <returns></returns>
		 private static ODBCDSN GetDSN(RegistryKey baseKey, string dsnName)
		 {
			 int index = 0;
			 string dsnDesc = null;
			 string driverName = null;
			 RegistryKey subKey = null;
			 RegistryKey dataSourceKey = null;
			 string[] valueNames = null;
			 string[] valueData = null;
			 ODBCDSN dsn = null;

			  
			 // Get the desc and driver name of the dsn
			 subKey = OpenComplexSubKey(baseKey, DSN_LOC_IN_REGISTRY, false);

			 if (subKey != null)
			 {
				 object descValue = subKey.GetValue(dsnName);
				 if (descValue != null)
				 {
					 dsnDesc = descValue.ToString();
				 }
				 subKey.Close();
			 }
	       
			  
			 // Get the dsn specific info from "odbc.ini"
			 dataSourceKey = OpenComplexSubKey(baseKey, ODBC_INI_LOC_IN_REGISTRY + dsnName, false);

			 if (dataSourceKey != null)
			 {
				 valueNames = dataSourceKey.GetValueNames();
				 valueData = new string[valueNames.Length];

				 foreach (string valueName in valueNames)
				 {
					  valueData[index] = dataSourceKey.GetValue(valueName).ToString();
					  index++;
				 }

				 dsn = ODBCDSN.ParseForODBCDSN(dsnName, dsnDesc, valueNames, valueData);

				 dataSourceKey.Close();
			 }

			 return dsn;
		 }


		/// <summary>
		/// Returns a sub key from a "complex" string representing a sub key
		/// </summary>
		/// <param name="complexKeyStr"></param>
		 public static RegistryKey OpenComplexSubKey(RegistryKey baseKey, string complexKeyStr, bool writable)
		 {
			 int pos = 0;
			 int end_pos = 0;
			 string subKeyStr = complexKeyStr;
			 RegistryKey subKey = baseKey;
			  
			  
			 if (baseKey == null)
			 {
				 return null;
			 }

			 // With no path, baseKey itself is returned, not a new subkey.
			 if (complexKeyStr == null)
			 {
				 return subKey;
			 }

			 do
			 {
				 end_pos = complexKeyStr.IndexOf(@"\", pos);

				 if (end_pos != -1)
				 {
					  subKeyStr = complexKeyStr.Substring(pos, end_pos - pos);
					  pos = end_pos + 1;
				 }
				 else
				 {
					  subKeyStr = complexKeyStr.Substring(pos);
				 }

				 // Skipping empty segments makes doubled or trailing backslashes harmless.
				 if (subKeyStr.Equals(string.Empty) == false)
				 {
					  subKey = subKey.OpenSubKey(subKeyStr, writable);
				 }

			 } while (end_pos != -1 && subKey != null);

			 return subKey;
		 }
		 #endregion
	}
}
