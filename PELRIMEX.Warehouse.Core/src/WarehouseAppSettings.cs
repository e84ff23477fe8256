/*
 * Keeps string settings for an application in a case-insensitive map and stores them in an XML
 * file. The static helpers build a path under the per-user or the shared application data folder,
 * creating it, and turn an application name into a safe file name. Defaults enter the map before
 * the file is read, so file values win; Save and Read share one lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace PELRIMEX.Warehouse.Core
{
	public class WarehouseAppSettings
	{
		#region File name methods

		public static string GenerateFileName(string sApplicationName)
		{
			// Invalid characters become underscores, then ChangeExtension replaces anything after
			// the last dot: "My.App" gives "My.config.xml", "MyApp" gives "MyApp.config.xml".
			return Path.ChangeExtension(GetFilenameFormatted(sApplicationName), "config.xml");
		}

		public static string GenerateUserSettingsPath(string sApplicationName)
		{
			string sBasePath = Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);

			sBasePath = Path.Combine(sBasePath, "PelreNor");
			// The raw application name is the folder name; only the file name part is sanitized.
			sBasePath = Path.Combine(sBasePath, sApplicationName);

			Directory.CreateDirectory(sBasePath);

			String sFileName = GetFilenameFormatted(sApplicationName);

			return Path.ChangeExtension(Path.Combine(sBasePath, sFileName), "config.xml");
		}

		public static string GenerateAppSettingsPath(string sApplicationName)
		{
			string sBasePath = Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);

			sBasePath = Path.Combine(sBasePath, "PelreNor");
			sBasePath = Path.Combine(sBasePath, sApplicationName);

			Directory.CreateDirectory(sBasePath);

			String sFileName = GetFilenameFormatted(sApplicationName);

			return Path.ChangeExtension(Path.Combine(sBasePath, sFileName), "config.xml");
		}

		/// <summary>
		/// Skip characters
		/// </summary>
		/// <param name="sBaseFilename">The application name that will be used as file name</param>
		/// <returns></returns>
		private static string GetFilenameFormatted(string sBaseFilename)
		{
			// Each invalid character becomes an underscore, so "a/b" gives "a_b".
			char[] arrInvalidChars = Path.GetInvalidFileNameChars();

			foreach (char c in arrInvalidChars)
			{
				sBaseFilename = sBaseFilename.Replace(c, '_');
			}

			return sBaseFilename;
		}

		#endregion

		#region Local Vars

		private string _sSettingsFilePath;

		/// <summary>
		/// Case-insensitive keys; the get and set methods also lower-case names, so Save writes
		/// lower-case element names.
		/// </summary>
		private Dictionary<string, string> _mapProperties = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

		private readonly object _objWriterLocker = new object();

		#endregion

		#region Ctor's

		public WarehouseAppSettings(String sSettingsFilePath)
		{
			Initialize(sSettingsFilePath);
		}

		/// <summary>
		/// Defaults go in first and Initialize reads the file afterwards, so a value in the file
		/// overrides its default; a null default throws on ToString.
		/// </summary>
		public WarehouseAppSettings(String sSettingsFilePath, Dictionary<string, object> mapDefaultValues)
		{
			//Set default values
			foreach (String sProperty in mapDefaultValues.Keys)
			{
				SetProperty(sProperty, mapDefaultValues[sProperty].ToString());
			}

			Initialize(sSettingsFilePath);
		}

		private void Initialize(String sSettingsFilePath)
		{
			_sSettingsFilePath = sSettingsFilePath;

			if (File.Exists(sSettingsFilePath))
			{
				// A missing file leaves only the defaults; the first Save creates it.
				Read();
			}
		}

		#endregion

		#region String Methods

		public String GetProperty(String sPropertyName)
		{
			// Returns null for an unknown name; a null name throws.
			sPropertyName = sPropertyName.ToLower();

			if (_mapProperties.ContainsKey(sPropertyName))
			{
				return _mapProperties[sPropertyName];
			}

			return null;
		}

		public void SetProperty(String sPropertyName, String sValue)
		{
			_mapProperties[sPropertyName.ToLower()] = sValue;
		}

		public void SetProperty(String sPropertyName, Object objValue)
		{
			_mapProperties[sPropertyName.ToLower()] = objValue.ToString();
		}

		#endregion

		#region File Manipulation

		/// <summary>
		/// Deletes the file only; values in memory stay and a later Save writes them again.
		/// </summary>
		public void Reset()
		{
			lock (_objWriterLocker)
			{
				if (File.Exists(_sSettingsFilePath))
				{
					File.Delete(_sSettingsFilePath);
				}
			}
		}

		public void Read()
		{
			lock (_objWriterLocker)
			{
				try
				{
					XmlDocument objDoc = new XmlDocument();
					// A null resolver stops the load from fetching external resources the file
					// refers to.
					objDoc.XmlResolver = null;
					objDoc.Load(_sSettingsFilePath);

					// Each child of the document's first node becomes one entry under its
					// lower-cased name, merged over the map rather than replacing it.
					foreach (XmlNode node in objDoc.FirstChild.ChildNodes)
					{
						_mapProperties[node.Name.ToLower()] = node.InnerText;
					}
				}
				catch (Exception ex)
				{
					// Any failure, a missing file included, is wrapped in ErrorReadingException
					// with the cause as InnerException.
					throw new ErrorReadingException(ex);
				}
			}
		}

		public void Save()
		{
			lock (_objWriterLocker)
			{
				try
				{
					XmlDocument objDoc = new XmlDocument();
					XmlNode objRoot = objDoc.CreateElement("config");
					objDoc.AppendChild(objRoot);

					foreach (string s in _mapProperties.Keys)
					{
						// Keys become element names, so a key that is not a valid XML name makes
						// CreateElement throw, surfacing as ErrorSavingException.
						XmlNode objConfig = objDoc.CreateElement(s);
						objConfig.InnerText = _mapProperties[s];

						objRoot.AppendChild(objConfig);
					}

					objDoc.Save(_sSettingsFilePath);
				}
				catch (Exception ex)
				{
					throw new ErrorSavingException(ex);
				}
			}
		}

		#endregion

		#region Exceptions

		public class ErrorReadingException : Exception
		{
			public ErrorReadingException(Exception excInner)
				: base("Error reading Xml file", excInner)
			{
			}
		}

		public class ErrorSavingException : Exception
		{
			public ErrorSavingException(Exception excInner)
				: base("Error saving Xml file", excInner)
			{
			}
		}

		#endregion
	}
}
