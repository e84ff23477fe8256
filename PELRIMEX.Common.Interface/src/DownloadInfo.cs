using System;

namespace PELRIMEX.Common.Interface
{
    /// <summary>
    /// One file to download: the item it belongs to (Tag), the path relative to the server root
    /// and the local file it is written to. The downloaders count the bytes read in TotalRead and
    /// stop at their next chunk once CancellationPending is set.
    /// </summary>
    /// <typeparam name="T">The item the download belongs to, handed back in every event.</typeparam>
    public class DownloadInfo<T>
    {
        #region Private members

        private T _objTag;
        private string _sRelativePath;
        private string _sTempDownloadFullPath;

        #endregion

        #region Constructor

        public DownloadInfo(T objTag, string sRelativePath, string sTempDownloadFullPath)
        {
            _objTag = objTag;
            _sRelativePath = sRelativePath;
            _sTempDownloadFullPath = sTempDownloadFullPath;
        }

        #endregion

        #region Properties

        public T Tag
        {
            get { return _objTag; }
        }

        public string RelativePath
        {
            get { return _sRelativePath; }
        }

        public string TempDownloadFullPath
        {
            get { return _sTempDownloadFullPath; }
        }

        public long TotalRead { get; set; }

        public bool CancellationPending { get; set; }

        #endregion
    }
}
