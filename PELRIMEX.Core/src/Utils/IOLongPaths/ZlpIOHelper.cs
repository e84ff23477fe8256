using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PELRIMEX.Core.Utils.IOLongPaths
{
    /// <summary>
    /// File and folder operations of the long-path file API, over System.IO.
    /// </summary>
    public static class ZlpIOHelper
    {
        public static bool FileExists(string sPath)
        {
            return File.Exists(sPath);
        }

        public static bool DirectoryExists(string sPath)
        {
            return Directory.Exists(sPath);
        }

        /// <summary>
        /// Creates the missing folders of the path; an existing folder is left as it is.
        /// </summary>
        public static void CreateDirectory(string sPath)
        {
            Directory.CreateDirectory(sPath);
        }

        public static void DeleteFile(string sPath)
        {
            File.Delete(sPath);
        }

        public static void DeleteDirectory(string sPath, bool bRecursive)
        {
            Directory.Delete(sPath, bRecursive);
        }

        public static void CopyFile(string sSourcePath, string sDestinationPath, bool bOverwriteExisting)
        {
            File.Copy(sSourcePath, sDestinationPath, bOverwriteExisting);
        }

        public static FileStream Open(string sPath, FileMode eMode)
        {
            return new FileStream(sPath, eMode);
        }

        /// <summary>
        /// Reads all lines while other processes may still have the file open for writing.
        /// </summary>
        public static List<string> SafeReadAllLines(string sPath)
        {
            List<string> lstLines = new List<string>();
            using (FileStream objStream = new FileStream(sPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            using (StreamReader objReader = new StreamReader(objStream))
            {
                string sLine;
                while ((sLine = objReader.ReadLine()) != null)
                {
                    lstLines.Add(sLine);
                }
            }
            return lstLines;
        }

        public static ZlpDirectoryInfo[] GetDirectories(string sPath)
        {
            return Directory.GetDirectories(sPath).Select(sDirectory => new ZlpDirectoryInfo(sDirectory)).ToArray();
        }
    }
}
