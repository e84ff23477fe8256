/*
 * Describes one graphic file of a library typical: its file name, size, UTC write time and
 * optional type. Given a file name, it reads the size and time from the file system.
 * GetFullFilename joins the stored name to the graphics folder that ServiceManager reports for the
 * typical's library.
 */
using System;
using PELRIMEX.Core.Utils.IOLongPaths;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Services;

namespace PELRIMEX.Controller.Core.Entities
{
    public class PELRIMEX_TYPICAL_GRAPHIC : ITYPICAL_GRAPHIC
    {
        #region Private Attributes

        private ILIBRARY_TYPICAL _objTypical;

        #endregion

        #region Constructors

        /// <summary>
        /// Leaves Filename and Type null, FileSize 0 and FileDateUTC at DateTime.MinValue.
        /// </summary>
        public PELRIMEX_TYPICAL_GRAPHIC(ILIBRARY_TYPICAL objTypical)
        {
            _objTypical = objTypical;
        }

        public PELRIMEX_TYPICAL_GRAPHIC(ILIBRARY_TYPICAL objTypical, string sFilename)
        {
            _objTypical = objTypical;
            UpdateFileInfo(sFilename);
        }

        public PELRIMEX_TYPICAL_GRAPHIC(ILIBRARY_TYPICAL objTypical, string sFilename, string sType)
        {
            _objTypical = objTypical;
            UpdateFileInfo(sFilename);
            Type = sType;
        }

        #endregion

        #region ITYPICAL_GRAPHIC

        /// <summary>
        /// A null or empty Filename gives an empty string rather than a path. The stored name is
        /// combined as-is, so it must be relative to the library graphics folder.
        /// </summary>
        public string GetFullFilename()
        {
            if (string.IsNullOrEmpty(Filename))
                return string.Empty;
            return ZlpPathHelper.Combine(ServiceManager.GetCurrentLocationLibraryGraphicsPath(_objTypical.Library), Filename);
        }

        #endregion

        #region	IGRAPHIC_ANCESTOR

        /// <summary>
        /// The name is stored exactly as passed. A file that does not exist records size 0 and
        /// DateTime.MinValue, which marks it as not found.
        /// </summary>
        public void UpdateFileInfo(string sFilename)
        {
            var objInfo = new ZlpFileInfo(sFilename);
            Filename = sFilename;
            if (objInfo.Exists)
                UpdateFileInfo(objInfo.Length, objInfo.LastWriteTime.ToUniversalTime());
            else
                UpdateFileInfo(0, DateTime.MinValue);
        }

        /// <summary>
        /// Unlike the string overload, this one keeps only the file's own name and drops its
        /// folder.
        /// </summary>
        public void UpdateFileInfo(System.IO.FileInfo objInfo)
        {
            Filename = objInfo.Name;
            if (objInfo.Exists)
                UpdateFileInfo(objInfo.Length, objInfo.LastWriteTimeUtc);
            else
                UpdateFileInfo(0, DateTime.MinValue);
        }

        /// <summary>
        /// Stores both values without checking them.
        /// </summary>
        public void UpdateFileInfo(long iFilesize, DateTime dtLastWriteTime)
        {
            FileSize = iFilesize;
            FileDateUTC = dtLastWriteTime;
        }

        #endregion

        #region Attributes

        public ILIBRARY_TYPICAL Typical
        {
            get
            {
                return _objTypical;
            }
        }

        /// <summary>
        /// Reads through the typical on every call, so it follows whatever library the typical
        /// currently reports.
        /// </summary>
        public ILIBRARY Library
        {
            get
            {
                return _objTypical.Library;
            }
        }

        public long FileSize { get; set; }

        public DateTime FileDateUTC { get; set; }

        public string Filename { get; set; }

        public string Type { get; set; }
        
        #endregion
    }
}
