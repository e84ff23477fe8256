using System;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Services;
using PELRIMEX.IO.File;

namespace PELRIMEX.Common.Interface.Models
{
    /// <summary>
    /// Class describing a RVT graphic associated with a product.
    /// </summary>
    /// 
    public class ModelProductGraphicRVT : AModelProductGraphic
    {
        #region Internal Data Members

        /// <summary>
        /// Associated RVT product 2D graphic.
        /// </summary>
        private IPRODUCT_RVT _objGraphicRVT;

        /// <summary>
        /// The cached value of the full filename for the RVT graphic.
        /// DO NOT USE DIRECTLY - use through access properties.
        /// </summary>
        private String _sFullFilename;

        #endregion

        #region Constructors

        /// <summary>
        /// Construction.
        /// </summary>
        /// <param name="objProductOwner">The product owner of this RVT graphic instance.</param>
        /// <param name="objGraphicRVT">The associated RVT graphic.</param>
        public ModelProductGraphicRVT(
            ModelProduct        objProductOwner,
            IPRODUCT_RVT        objGraphicRVT)
            :
            base(objProductOwner)
        {
            // Null in the cached filename means not resolved; the graphic itself is read without
            // null checks.
            _objGraphicRVT = objGraphicRVT;
            _sFullFilename = null;
        }
        #endregion

        #region AModelOverriddenProductGraphic Implementation

        /// <summary>
        /// Get the full filename of the graphic.
        /// </summary>
        /// <returns></returns>
        public string GetFullFilename()
        {
            // Once a path is cached it is returned without asking the cache service again; a null
            // result is retried next time.
            if (_sFullFilename == null)
            {
                _sFullFilename = ServiceCache.GetFullFilenameForGraphic(this);
            }

            return _sFullFilename;
        }
        #endregion

        #region AModelProductGraphic Implementation

        /// <summary>
        /// Check for existence of the graphic file.
        /// </summary>
        /// <returns></returns>
        protected override bool DoCheckGraphicFilename()
        {
            if (_sFullFilename == null)
            {
                // Fills the same field as GetFullFilename, so a path found here is reused by that
                // method.
                _sFullFilename = LoadFullFilenameForGraphic(_objGraphicRVT);
            }

            return (_sFullFilename != null);
        }

        /// <summary>
        /// Get the associated graphic.
        /// </summary>
        /// <returns></returns>
        public override IPRODUCT_GRAPHIC GetAssociatedGraphic()
        {
            return _objGraphicRVT;
        }

        /// <summary>
        /// Get the graphic filename for display.
        /// </summary>
        /// <returns></returns>
        protected override String GetFilenameDisplay()
        {
            return _objGraphicRVT.Filename;
        }

        /// <summary>
        /// Get the graphic file size.
        /// </summary>
        /// <returns></returns>
        protected override long GetFileSize()
        {
            return _objGraphicRVT.FileSize;
        }

        /// <summary>
        /// Get the graphic file date, UTC.
        /// </summary>
        /// <returns></returns>
        protected override DateTime GetFileDateUTC()
        {
            return _objGraphicRVT.FileDateUTC;
        }

        /// <summary>
        /// Get the graphic type.
        /// </summary>
        /// <returns></returns>
        protected override String GetGraphicType()
        {
            return "RVT";
        }

        #endregion

        #region Properties

        public override bool Is3D
        {
            // RVT graphics are always reported as 2D.
            get { return false; }
        }
        #endregion

        /// <summary>
        /// Get the RVT identifier (could be empty string).
        /// </summary>
        public String RVTIdentifier
        {
            // Passed through unchanged, so callers must handle an empty identifier.
            get { return _objGraphicRVT.Identifier; }
        }
    }
}
