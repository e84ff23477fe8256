using System;
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Enums;
using PELRIMEX.Core.Services;
using PELRIMEX.IO.File;

namespace PELRIMEX.Common.Interface.Models
{
    /// <summary>
    /// Class describing an SKP 2D or 3D associated with a product.
    /// </summary>
    /// 
    public class ModelProductGraphicSKP : AModelProductGraphic
    {
        #region Internal Data Members

        /// <summary>
        /// Associated SKP 2D graphic.
        /// </summary>
        private IPRODUCT_SKP _objGraphicSKP;

        /// <summary>
        /// The cached value of the full filename for the SKP graphic.
        /// DO NOT USE DIRECTLY - use through access properties.
        /// </summary>
        private String _sFullFilename;

        #endregion

        #region Constructors

        /// <summary>
        /// Construction.
        /// </summary>
        /// <param name="objProductOwner">The product owner of this SKP 2D graphic instance.</param>
        /// <param name="objGraphicSKP">The associated SKP graphic.</param>
        public ModelProductGraphicSKP(
            ModelProduct        objProductOwner,
            IPRODUCT_SKP        objGraphicSKP)
            :
            base(objProductOwner)
        {
            // One cached filename is shared by GetFullFilename and DoCheckGraphicFilename.
            _objGraphicSKP = objGraphicSKP;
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
            if (_sFullFilename == null)
            {
                // Kept after the first non-null result; null results cause another lookup next
                // call.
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
                // Whichever of this and GetFullFilename runs first fixes the cached path.
                _sFullFilename = LoadFullFilenameForGraphic(_objGraphicSKP);
            }

            return (_sFullFilename != null);
        }

        /// <summary>
        /// Get the associated graphic.
        /// </summary>
        /// <returns></returns>
        public override IPRODUCT_GRAPHIC GetAssociatedGraphic()
        {
            return _objGraphicSKP;
        }

        /// <summary>
        /// Get the graphic filename for display.
        /// </summary>
        /// <returns></returns>
        protected override String GetFilenameDisplay()
        {
            return _objGraphicSKP.Filename;
        }

        /// <summary>
        /// Get the graphic file size.
        /// </summary>
        /// <returns></returns>
        protected override long GetFileSize()
        {
            return _objGraphicSKP.FileSize;
        }

        /// <summary>
        /// Get the graphic file date, UTC.
        /// </summary>
        /// <returns></returns>
        protected override DateTime GetFileDateUTC()
        {
            return _objGraphicSKP.FileDateUTC;
        }

        /// <summary>
        /// Get the graphic type.
        /// </summary>
        /// <returns></returns>
        protected override String GetGraphicType()
        {
            // Label follows the SKP's own 3D flag, e.g. "SKP 2D" for a 2D file.
            if (Is3D)
            {
                return "SKP 3D";
            }
            return "SKP 2D";
        }

        #endregion

        #region Properties

        public override bool Is3D
        {
            get { return _objGraphicSKP.Is3D; }
        }

        public String Layer
        {
            get { return _objGraphicSKP.Layer; }
        }

        /// <summary>
        /// Determine if this graphic is to be mirrored by default on the DynBlocks.
        /// </summary>
        public bool IsMirrored
        {
            // Per the graphic's flag; the default used on DynBlocks.
            get { return _objGraphicSKP.IsMirrored; }
        }
        #endregion
    }
}
