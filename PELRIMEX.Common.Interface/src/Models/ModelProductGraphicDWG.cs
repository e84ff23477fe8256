using System;
using System.IO;
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Enums;
using PELRIMEX.Core.Services;
using PELRIMEX.IO.File;

namespace PELRIMEX.Common.Interface.Models
{
    /// <summary>
    /// Class describing a DWG 2D or 3D graphic associated with a product.
    /// </summary>
    /// 
    public class ModelProductGraphicDWG : AModelProductGraphic
    {
        #region Internal Data Members

        /// <summary>
        /// Associated DWG product 2D graphic.
        /// </summary>
        private IPRODUCT_DWG _objGraphicDWG;

        /// <summary>
        /// The cached value of the full filename for the DWG graphic.
        /// DO NOT USE DIRECTLY - use through access properties.
        /// </summary>
        private String _sFullFilename;

        /// <summary>
        /// The cached filename loaded by the existence check.
        /// </summary>
        private String _sLoadedFilename;

        #endregion

        #region Constructors

        /// <summary>
        /// Construction.
        /// </summary>
        /// <param name="objProductOwner">The product owner of this DWG 2D-3D graphic instance.</param>
        /// <param name="objGraphicDWG">The associated DWG graphic.</param>
        public ModelProductGraphicDWG(
            ModelProduct        objProductOwner,
            IPRODUCT_DWG        objGraphicDWG)
            :
            base(objProductOwner)
        {
            // The checked path getter and the existence check each keep their own cached filename.
            _objGraphicDWG = objGraphicDWG;
            _sFullFilename = null;
            _sLoadedFilename = null;
        }
        #endregion

        #region AModelOverriddenProductGraphic Implementation

        /// <summary>
        /// Get the full filename of the graphic, even if it is currently not in the cache.
        /// </summary>
        /// <returns></returns>
        public string GetFullFilename()
        {
            // Returns the cache location even when the file is not there yet, as the summary
            // says.
            return ServiceCache.GetFullFilenameForGraphic(this);
        }

        /// <summary>
        /// Get the full filename of the graphic, using the file in the current location library
        /// graphics path when it exists, otherwise the full filename of the graphic.
        /// </summary>
        /// <returns></returns>
        public string GetFullPathFilename()
        {
            // The first call fixes the cached value; later calls of this getter return it.
            if (_sFullFilename == null)
            {
                String sLocationsGraphicsPath = ServiceManager.GetCurrentLocationLibraryGraphicsPath(Library);
                String sFilePath  = Path.Combine(sLocationsGraphicsPath, _objGraphicDWG.Filename);

                // Falls back to the cache path only when the file is missing from the current
                // location library graphics folder.
                if (!File.Exists(sFilePath))
                {
                    sFilePath = GetFullFilename();
                }
                _sFullFilename = sFilePath;
            }

            return _sFullFilename;
        }

        /// <summary>
        /// Builds the location library path without checking that the file exists, unlike
        /// GetFullPathFilename.
        /// </summary>
        public string GetFullPathFilenameOnly()
        {
            String sLocationsGraphicsPath = ServiceManager.GetCurrentLocationLibraryGraphicsPath(Library);
            String sFilePath = Path.Combine(sLocationsGraphicsPath, _objGraphicDWG.Filename);

            return sFilePath;
        }
        #endregion

        #region AModelProductGraphic Implementation

        /// <summary>
        /// Check for existence of the graphic file.
        /// </summary>
        /// <returns></returns>
        protected override bool DoCheckGraphicFilename()
        {
            if (_sLoadedFilename == null)
            {
                // A null result leaves the field null, so the next check loads again.
                _sLoadedFilename = LoadFullFilenameForGraphic(_objGraphicDWG);
            }

            return (_sLoadedFilename != null);
        }

        /// <summary>
        /// Get the associated graphic.
        /// </summary>
        /// <returns></returns>
        public override IPRODUCT_GRAPHIC GetAssociatedGraphic()
        {
            return _objGraphicDWG;
        }

        /// <summary>
        /// Get the graphic filename for display.
        /// </summary>
        /// <returns></returns>
        protected override String GetFilenameDisplay()
        {
            return _objGraphicDWG.Filename;
        }

        /// <summary>
        /// Get the graphic file size.
        /// </summary>
        /// <returns></returns>
        protected override long GetFileSize()
        {
            return _objGraphicDWG.FileSize;
        }

        /// <summary>
        /// Get the graphic file date, UTC.
        /// </summary>
        /// <returns></returns>
        protected override DateTime GetFileDateUTC()
        {
            return _objGraphicDWG.FileDateUTC;
        }

        /// <summary>
        /// Get the graphic type.
        /// </summary>
        /// <returns></returns>
        protected override String GetGraphicType()
        {
            // The type label follows the DWG's own 3D flag, e.g. a 3D DWG shows as "DWG 3D".
            if (Is3D)
            {
                return "DWG 3D";
            }
            return "DWG 2D";
        }

        #endregion

        #region Properties

        public override bool Is3D
        {
            get { return _objGraphicDWG.Is3D; }
        }

        public String Layer
        {
            get { return _objGraphicDWG.Layer; }
        }

        /// <summary>
        /// Determine if this graphic is to be mirrored by default on the DynBlocks.
        /// </summary>
        public bool IsMirrored
        {
            // Per the graphic's flag; applies to the DynBlocks default placement.
            get { return _objGraphicDWG.IsMirrored; }
        }
        #endregion
    }
}
