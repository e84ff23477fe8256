using PelreNor.Utilities.IO;

namespace PelreNor.Utilities.Packager
{
    using System;

    /// <summary>
    /// One file of an update package: its bytes and its path relative to the package root.
    /// </summary>
    [Serializable]
    public class OFCPckgFile : OFCFile
    {
        public OFCPckgFile()
        {
        }

        /// <summary>
        /// A file with no content yet; SetFile gives it its bytes.
        /// </summary>
        /// <param name="sFileName">Path of the file relative to the package root</param>
        public OFCPckgFile(string sFileName)
            : base(new byte[0], sFileName)
        {
        }

        /// <param name="sFileName">Path of the file relative to the package root</param>
        /// <param name="arrBytes">Content of the file</param>
        public OFCPckgFile(string sFileName, byte[] arrBytes)
            : base(arrBytes, sFileName)
        {
        }
    }
}
