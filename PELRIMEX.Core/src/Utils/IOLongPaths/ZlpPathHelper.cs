using System.IO;

namespace PELRIMEX.Core.Utils.IOLongPaths
{
    /// <summary>
    /// Path operations of the long-path file API, over System.IO.
    /// </summary>
    public static class ZlpPathHelper
    {
        /// <summary>
        /// This is plain Path.Combine, so a rooted later segment discards the segments before it.
        /// </summary>
        public static string Combine(params string[] arrPaths)
        {
            return Path.Combine(arrPaths);
        }

        public static string GetFileNameFromFilePath(string sFilePath)
        {
            return Path.GetFileName(sFilePath);
        }

        public static string GetDirectoryNameFromFilePath(string sFilePath)
        {
            return Path.GetDirectoryName(sFilePath);
        }
    }
}
