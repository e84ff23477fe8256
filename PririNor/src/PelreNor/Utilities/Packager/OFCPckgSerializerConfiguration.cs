namespace PelreNor.Utilities.Packager
{
    /// <summary>
    /// Settings for packages read back from their serialized form.
    /// </summary>
    public static class OFCPckgSerializerConfiguration
    {
        private static string _sDeserializationRootTempFolder;

        /// <summary>
        /// Sets the folder where the packages deserialized from now on place their files.
        /// </summary>
        public static void SetDeserializationRootTempFolder(string sFolder)
        {
            _sDeserializationRootTempFolder = sFolder;
        }

        /// <summary>
        /// The folder set by SetDeserializationRootTempFolder, or null.
        /// </summary>
        public static string DeserializationRootTempFolder
        {
            get { return _sDeserializationRootTempFolder; }
        }
    }
}
