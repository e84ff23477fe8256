namespace PelreNor.Utilities.Packager
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// An update package: the files that update a product, each at its path relative to the
    /// package root. The update service sends it serialized.
    /// </summary>
    [Serializable]
    public class OFCPckg : IDisposable
    {
        #region "Member Variables"

        private OFCPckgFile[] _arrFiles = new OFCPckgFile[0];
        /// <summary>
        /// The folder holding the package's files once it has been deserialized there.
        /// </summary>
        [NonSerialized]
        private string _sDeserializedPath;

        #endregion

        public OFCPckg()
        {
        }

        /// <summary>
        /// Adds a file to the package.
        /// </summary>
        public void AddNewFile(OFCPckgFile objFile)
        {
            Array.Resize(ref _arrFiles, _arrFiles.Length + 1);
            _arrFiles[_arrFiles.Length - 1] = objFile;
        }

        /// <summary>
        /// Gets or sets the files of the package.
        /// </summary>
        public OFCPckgFile[] ArrayCurrentFiles
        {
            get { return _arrFiles; }
            set { _arrFiles = value; }
        }

        public string GetDeserializedPath()
        {
            return _sDeserializedPath;
        }

        public void SetDeserializedPath(string sPath)
        {
            _sDeserializedPath = sPath;
        }

        /// <summary>
        /// A package read back while a deserialization root folder is set places its files there.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext objContext)
        {
            string sFolder = OFCPckgSerializerConfiguration.DeserializationRootTempFolder;
            if (sFolder != null)
            {
                OFCPackager.SavePackageToDirectory(this, sFolder);
                _sDeserializedPath = sFolder;
            }
        }

        /// <summary>
        /// Releases the files held in memory.
        /// </summary>
        public void Dispose()
        {
            _arrFiles = new OFCPckgFile[0];
        }
    }
}
