using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

using PELRIMEX.Core.Services;

namespace PELRIMEX.Core.Utils
{
    public class PelreNorAppSettings
    {
        private string _sSettingsFilePath;

        /// <summary>
        /// Generates the filename for the user settings file.
        /// </summary>
        /// <returns>Returns the settings file path.</returns>
        public static string GenerateUserSettingsPath(string sApplicationName)
        {
            // This is the per-user roaming folder, which gives a path like
            // <AppData>\pelrenor\Editor\Editor.config.xml.
            string sAppPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

            // Attach 'PelreNor' to the path
            sAppPath = Path.Combine(sAppPath, "pelrenor");

            // Attach the appliation name after 'PelreNor'
            sAppPath = Path.Combine(sAppPath, sApplicationName);

            // Critical: make sure that the directory exists!
            Directory.CreateDirectory(sAppPath);

            // Get file name
            string sFileName = GetFilenameFormatted(sApplicationName);

            // ChangeExtension replaces everything after the last dot in the name. "Editor" gives
            // "Editor.config.xml", but "My.App" gives "My.config.xml", so two names that differ
            // only after a dot share one file.
            return Path.ChangeExtension(Path.Combine(sAppPath, sFileName), "config.xml");
        }

        /// <summary>
        /// Generates the filename for the global/common settings file.
        /// </summary>
        /// <returns>Returns the settings file path.</returns>
        public static string GenerateAppSettingsPath(string sApplicationName)
        {
            // Get app path
            string sAppPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

            // Attach 'PelreNor' to the path
            sAppPath = Path.Combine(sAppPath, "pelrenor");

            // Attach the appliation name after 'PelreNor'
            sAppPath = Path.Combine(sAppPath, sApplicationName);

            // Critical: make sure that the directory exists!
            Directory.CreateDirectory(sAppPath);

            // Get file name
            string sFileName = GetFilenameFormatted(sApplicationName);

            return Path.ChangeExtension(Path.Combine(sAppPath, sFileName), "config.xml");
        }

        /// <summary>
        /// Gets a filename that doesn't have any illegal chars, so that it can be written to disk.
        /// </summary>
        /// <param name="sBaseFilename">Filename to format.</param>
        /// <returns>The formatted filename.</returns>
        private static string GetFilenameFormatted(string sBaseFilename)
        {
            // Replace all invalid chars with a base char, so that the file can be valid for writing to disk
            char[] invalidChars = System.IO.Path.GetInvalidFileNameChars();
            foreach (var invalidChar in invalidChars)
            {
                // Each invalid character becomes '_', so "Sales:2" becomes "Sales_2". Only the
                // file name is cleaned this way, not the folder name built from the same string.
                sBaseFilename = sBaseFilename.Replace(invalidChar, '_');
            }
            return sBaseFilename;
        }

        /// <summary>
        /// Serialises Read, Save and Reset. The Get and SetProperty methods read and write the
        /// dictionary without taking this lock.
        /// </summary>
        private readonly object _objWriterLocker = new object();

        /// <summary>
        /// Collection that holds all the settings.
        /// </summary>
        private Dictionary<string, string> _mapProperties = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sSettingsFilePath">Path of the settings file.</param>
        public PelreNorAppSettings(string sSettingsFilePath)
        {
            Initialize(sSettingsFilePath);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sSettingsFilePath">Path of the settings file.</param>
        /// <param name="mapDefaultValues">Default values for the settings.</param>
        public PelreNorAppSettings(string sSettingsFilePath, Dictionary<string, object> mapDefaultValues)
        {
            // Put all default values in the collection
            foreach (string sKey in mapDefaultValues.Keys)
            {
                // Defaults go in first so that values read from the file in Initialize overwrite
                // them. Keys missing from the file keep their default. A null default value throws
                // here.
                SetProperty(sKey, mapDefaultValues[sKey].ToString());
            }

            // Update to user's settings (overrides the ones from current dictionary)
            Initialize(sSettingsFilePath);
        }

        private void Initialize(string sSettingsFilePath)
        {
            _sSettingsFilePath = sSettingsFilePath;

            // Make sure that the directory exists
            FileInfo fiFile = new FileInfo(sSettingsFilePath);
            if (!Directory.Exists(fiFile.DirectoryName))
            {
                Directory.CreateDirectory(fiFile.DirectoryName);
            }

            // If the file exists, read it
            if (File.Exists(sSettingsFilePath))
            {
                try
                {
                    // Read catches its own errors, so anything that reaches these handlers comes
                    // from the Save calls inside Read.
                    Read();
                }
                catch (PelreNorAppSettings.ErrorReadingException exc)
                {
                    throw exc;
                }
                catch (Exception exc)
                {
                    throw exc;
                }
            }
        }

        /// <summary>
        /// Gets a particular value from the in-memory settings.
        /// </summary>
        /// <param name="sPropertyName">Property name.</param>
        /// <returns>Returns the <paramref name="sPropertyName"/> value if found, otherwise null.</returns>
        public string GetProperty(string sPropertyName)
        {
            // Keys are stored lower-cased, which is also how Save writes the element names. A null
            // name throws.
            sPropertyName = sPropertyName.ToLower();

            if (_mapProperties.ContainsKey(sPropertyName))
            {
                return (_mapProperties[sPropertyName]);
            }

            return null;
        }

        /// <summary>
        /// Gets a particular value from the in-memory settings, splitting the setting using the <paramref name="sSeparator"/>.
        /// This method is helpful if you have a parameter that may contain more than one value, and it could be easier for the consumer
        /// to be able to receive a list of separated values instead of a single string.
        /// </summary>
        /// <param name="sPropertyName">Property name.</param>
        /// <param name="sSeparator">Separator to split the string.</param>
        /// <returns>Returns a collection with all values found.</returns>
        public ICollection<string> GetProperty(string sPropertyName, char sSeparator)
        {
            sPropertyName = sPropertyName.ToLower();

            // A missing or empty value yields an empty list rather than a list holding one empty
            // string. A stored "a,,b" still splits into three entries, with an empty one in the
            // middle.
            if (!_mapProperties.ContainsKey(sPropertyName) || String.IsNullOrEmpty(_mapProperties[sPropertyName]))
            {
                return new List<string>();
            }

            return _mapProperties[sPropertyName].Split(sSeparator).ToList();
        }

        /// <summary>
        /// Sets a particular value in the setting file.
        /// </summary>
        /// <param name="sPropertyName">Property to set.</param>
        /// <param name="sValue">Value to set.</param>
        public void SetProperty(string sPropertyName, string sValue)
        {
            _mapProperties[sPropertyName.ToLower()] = sValue;
        }

        /// <summary>
        /// Sets a list of values for a particular property, concatenating using the <paramref name="sSeparator"/>.
        /// This method is helpful if you want to save a list of values in the settings, and everytime you read from it,
        /// you will get the list back as well.
        /// </summary>
        /// <param name="sPropertyName">Property name.</param>
        /// <param name="lstValues">Values to add.</param>
        /// <param name="sSeparator">Separator to use to concatenate the collection.</param>
        public void SetProperty(string sPropertyName, ICollection<string> lstValues, char sSeparator)
        {
            string sValue = string.Empty;
            foreach (string sListValue in lstValues)
            {
                // Each value is followed by the separator. For ["a","b"] with ',' this builds
                // "a,b,", and the trailing ',' is removed below to give "a,b".
                sValue = String.Concat(sValue, sListValue, sSeparator);
            }

            // Remove the last separator
            if (sValue.Length > 1)
            {
                sValue = sValue.Substring(0, sValue.Length - 1);
            }

            _mapProperties[sPropertyName.ToLower()] = sValue;
        }

        /// <summary>
        /// Sets a particular value in the setting file.
        /// </summary>
        /// <param name="sPropertyName">Property to set.</param>
        /// <param name="objValue">Value to set.</param>
        public void SetProperty(string sPropertyName, object objValue)
        {
            // A null objValue throws here.
            _mapProperties[sPropertyName.ToLower()] = objValue.ToString();
        }

        /// <summary>
        /// Resets the settings.
        /// </summary>
        public void Reset()
        {
            lock (_objWriterLocker)
            {
                if (File.Exists(_sSettingsFilePath))
                {
                    // Only the file is removed. The in-memory values stay, so a later Save writes
                    // them back.
                    File.Delete(_sSettingsFilePath);
                }
            }
        }

        /// <summary>
        /// Reads the specified XML file in memory.
        /// </summary>
        public void Read()
        {
            lock (_objWriterLocker)
            {
                try
                {
                    // If the file doesn't exist, create it
                    if (!File.Exists(_sSettingsFilePath))
                    {
                        // A missing file is first written from the in-memory values, such as the
                        // defaults, and is then loaded back. Save takes the same lock, and this
                        // works because Monitor locks are re-entrant on the same thread.
                        Save();
                    }

                    // Load file
                    XmlDocument xd = new XmlDocument();
                    // With no resolver, external DTDs and entities referenced by the file are not
                    // fetched.
                    xd.XmlResolver = null;
                    xd.Load(_sSettingsFilePath);

                    // Go through all the settings elements and build a dictionary out of it
                    foreach (XmlNode xnItem in xd.FirstChild.ChildNodes) 
                    {
                        // Only the first child node of the document is treated as the root. Each
                        // child element's name becomes a key, and it overwrites any default or
                        // earlier value with the same name.
                        _mapProperties[XmlConvert.DecodeName(xnItem.Name).ToLower()] = xnItem.InnerText;
                    }
                }
                catch (Exception exc)
                {
                    // Log exception
                    ServiceLoggerAncestor.TryLogMessage(string.Format("*** ERROR: The system was not able to read data from the global settings file [{0}]. See details below.", _sSettingsFilePath));
                    // Any read failure, including malformed XML, ends with the file being
                    // overwritten by the current in-memory values. The unreadable content is lost.
                    // If that Save fails, an ErrorSavingException leaves Read despite this catch.
                    ServiceLoggerAncestor.TryLogError(exc);

                    // Recover from error saving the default file that doesn't exist - we don't want to lose all functionality just
                    // because not able to read perf. settings
                    Save();
                }
            }
        }

        /// <summary>
        /// Saves the in-memory collection to disk in XML format.
        /// </summary>
        public void Save()
        {
            lock (_objWriterLocker)
            {
                try
                {
                    XmlDocument xd = new XmlDocument();

                    // Write root element
                    XmlNode xnElement = xd.CreateElement("config");
                    xd.AppendChild(xnElement);
                    
                    // Write all settings
                    foreach (string sKey in _mapProperties.Keys)
                    {
                        // Create element
                        XmlNode xnItem = xd.CreateElement(XmlConvert.EncodeLocalName(sKey));
                        
                        // Assign value to element
                        xnItem.InnerText = _mapProperties[sKey];

                        // Append to settings
                        xnElement.AppendChild(xnItem);
                    }

                    // Save file
                    xd.Save(this._sSettingsFilePath);
                }
                catch (Exception exc)
                {
                    ServiceLoggerAncestor.TryLogMessage(string.Format("*** ERROR: The system was not able to save data to the global settings file [{0}]. See details below.", _sSettingsFilePath));
                    ServiceLoggerAncestor.TryLogError(exc);

                    // The failure has already been logged, and the caller still receives it
                    // wrapped with the file path.
                    throw new PelreNorAppSettings.ErrorSavingException(exc, _sSettingsFilePath);
                }
            }
        }

        /// <summary>
        /// Exception that is thrown when an error that is not expected occurs reading the XML file.
        /// </summary>
        public class ErrorReadingException : Exception
        {
            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="excInner">Inner exception.</param>
            /// <param name="sFileName">Name of the file being read.</param>
            public ErrorReadingException(Exception excInner, string sFileName)
                : base(string.Format("Error reading Xml file [{0}].", sFileName), excInner)
            {
            }
        }

        /// <summary>
        /// Exception that is thrown when an error that is not expected occurs saving the XML file.
        /// </summary>
        public class ErrorSavingException : Exception
        {
            /// <summary>
            /// Constructor.
            /// </summary>
            /// <param name="excInner">Inner exception.</param>
            /// <param name="sFileName">Name of the file being saved.</param>
            public ErrorSavingException(Exception excInner, string sFileName)
                : base(string.Format("Error saving Xml file [{0}].", sFileName), excInner)
            {
            }
        }
    }
}
