using System;
using System.IO;

namespace PELRIMEX.Core.Utils.IOLongPaths
{
    /// <summary>
    /// A file of the long-path file API, over System.IO (.NET 4.8 takes long paths itself).
    /// The values are read when asked for.
    /// </summary>
    public class ZlpFileInfo
    {
        private readonly string _sFullName;

        public ZlpFileInfo(string sPath)
        {
            _sFullName = Path.GetFullPath(sPath);
        }

        public bool Exists
        {
            get { return File.Exists(_sFullName); }
        }

        public string FullName
        {
            get { return _sFullName; }
        }

        public long Length
        {
            get { return new FileInfo(_sFullName).Length; }
        }

        /// <summary>
        /// Local time.
        /// </summary>
        public DateTime LastWriteTime
        {
            get { return File.GetLastWriteTime(_sFullName); }
        }

        /// <summary>
        /// Local time.
        /// </summary>
        public DateTime CreationTime
        {
            get { return File.GetCreationTime(_sFullName); }
        }
    }
}
