/*
 * Sorts two sets of file paths by file name, ignoring case, into three groups: files only in the
 * new set, files only in the current set, and pairs present in both. Compare must run before the
 * three properties are read, since they are null until then. GetChangedFilePaths then narrows the
 * pairs to those whose sizes differ.
 */
using System;
using System.Collections.Generic;
using PELRIMEX.Core.Utils.IOLongPaths;

namespace PELRIMEX.Core.DAO.XmlDAO
{
    internal class FileComparer
    {
        //Note! ALL Dictionaries are Key-Insensitive!

        private Dictionary<string, string> _mapNewFiles;
        private Dictionary<string, string> _mapCurrentFiles;

        private List<ExistentFile> _lstChangedFiles;

        public void Compare(string[] arrNewFiles, string[] arrCurrentFiles)
        {
            _mapNewFiles = GetFileByNameMap(arrNewFiles);
            _mapCurrentFiles = GetFileByNameMap(arrCurrentFiles);

            _lstChangedFiles = new List<ExistentFile>();

            //All changed files appear in both lists
            List<string> arrAllFiles = new List<string>(_mapNewFiles.Keys);
            foreach (string sFileName in arrAllFiles)
            {
                if (_mapCurrentFiles.ContainsKey(sFileName))
                {
                    ExistentFile objExistent = new ExistentFile();
                    objExistent.NewFile = _mapNewFiles[sFileName];
                    objExistent.CurrentFile = _mapCurrentFiles[sFileName];

                    _lstChangedFiles.Add(objExistent);
                    // After these removals, what is left in each map is exactly the files unique
                    // to that side, which NewFiles and RemovedFiles expose.
                    _mapCurrentFiles.Remove(sFileName);
                    _mapNewFiles.Remove(sFileName);
                }
            }
        }

        public Dictionary<string, string> NewFiles
        {
            get { return _mapNewFiles; }
        }

        public Dictionary<string, string> RemovedFiles
        {
            get { return _mapCurrentFiles; }
        }

        public List<ExistentFile> ExistentFiles
        {
            get { return _lstChangedFiles; }
        }

        /// <summary>
        /// Maps lower-cased file name to full path and ignores folders. For example, C:\a\Foo.xml
        /// and D:\b\foo.xml share the key foo.xml, and the later path overwrites the earlier one.
        /// </summary>
        public static Dictionary<string, string> GetFileByNameMap(string[] arrFilePaths)
        {
            //Case-insensitive key with a value containning original name...
            Dictionary<string, string> mapFiles = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

            string sFileName;
            foreach(string sFilePath in arrFilePaths)
            {
                sFileName = ZlpPathHelper.GetFileNameFromFilePath(sFilePath);
                mapFiles[sFileName.ToLower()] = sFilePath;
            }

            return mapFiles;
        }

        public static IList<string> GetFilenames(string[] arrFilePaths)
        {
            List<string> lstFiles = new List<string>();
            foreach (string sFilePath in arrFilePaths)
            {
                lstFiles.Add(ZlpPathHelper.GetFileNameFromFilePath(sFilePath));
            }
            return lstFiles;
        }

        internal static List<string> GetChangedFilePaths(List<ExistentFile> lstExistent)
        {
            List<string> lstChangedFilePaths = new List<string>();

            ZlpFileInfo objNewFileInfo, objCurrentFileInfo;

            foreach (ExistentFile objExistent in lstExistent)
            {
                objNewFileInfo = new ZlpFileInfo(objExistent.NewFile);
                objCurrentFileInfo = new ZlpFileInfo(objExistent.CurrentFile);
                // Only lengths are compared, so a pair whose files differ but have equal size is
                // not reported; the path returned is the new file's.
                if (objNewFileInfo.Length != objCurrentFileInfo.Length)
                {
                    lstChangedFilePaths.Add(objExistent.NewFile);
                }
            }

            return lstChangedFilePaths;
        }
    }
}
