using System.IO;
using System.Linq;

namespace PELRIMEX.Core.Utils.IOLongPaths
{
    /// <summary>
    /// A folder of the long-path file API, over System.IO.
    /// </summary>
    public class ZlpDirectoryInfo
    {
        private readonly string _sFullName;

        public ZlpDirectoryInfo(string sPath)
        {
            // The path is made absolute once, against the current directory at construction. A
            // later change of current directory does not move this object.
            _sFullName = Path.GetFullPath(sPath);
        }

        public bool Exists
        {
            get { return Directory.Exists(_sFullName); }
        }

        public string FullName
        {
            get { return _sFullName; }
        }

        public string Name
        {
            // Trailing separators are trimmed first, because Path.GetFileName of a path ending in
            // a separator yields no name.
            get { return Path.GetFileName(_sFullName.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)); }
        }

        public ZlpFileInfo[] GetFiles(string sSearchPattern)
        {
            return GetFiles(sSearchPattern, SearchOption.TopDirectoryOnly);
        }

        public ZlpFileInfo[] GetFiles(string sSearchPattern, SearchOption eSearchOption)
        {
            // Each match becomes a new wrapper holding that file's path.
            return Directory.GetFiles(_sFullName, sSearchPattern, eSearchOption).Select(sFile => new ZlpFileInfo(sFile)).ToArray();
        }

        public void Delete(bool bRecursive)
        {
            Directory.Delete(_sFullName, bRecursive);
        }
    }
}
