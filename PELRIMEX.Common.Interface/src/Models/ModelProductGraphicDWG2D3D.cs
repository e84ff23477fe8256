using System;
using System.Collections.Generic;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Services;
using PELRIMEX.IO.File;

namespace PELRIMEX.Common.Interface.Models
{
    /// <summary>
    /// Class describing a combined DWG 2D and 3D graphic associated with a product.
    /// </summary>
    /// 
    public class ModelProductGraphicDWG2D3D : AModelProductGraphic
    {
        #region Internal Data Members

        /// <summary>
        /// Associated DWG product 2D graphic.
        /// </summary>
        private IPRODUCT_DWG _objProductGraphic2D;

        /// <summary>
        /// Associated DWG product 3D graphic.
        /// </summary>
        private IPRODUCT_DWG _objProductGraphic3D;

        /// <summary>
        /// The cached value of the full filename of the 2D DWG graphic.
        /// DO NOT USE DIRECTLY - use through access properties.
        /// </summary>
        private String _sFullFilename2D;

        /// <summary>
        /// The cached value of the full filename of the 3D DWG graphic.
        /// DO NOT USE DIRECTLY - use through access properties.
        /// </summary>
        private String _sFullFilename3D;

        #endregion

        #region Constructors

        /// <summary>
        /// Construction.
        /// </summary>
        /// <param name="objProductOwner">The product owner of this DWG 2D-3D graphic instance.</param>
        /// <param name="objProductGraphic2D">The associated 2D DWG graphic.</param>
        /// <param name="objProductGraphic3D">The associated 3D DWG graphic.</param>
        public ModelProductGraphicDWG2D3D(
            ModelProduct        objProductOwner,
            IPRODUCT_DWG        objProductGraphic2D,
            IPRODUCT_DWG        objProductGraphic3D)
            :
            base(objProductOwner)
        {
            // Either graphic may be null; the Has and Layer and Mirrored members check for that.
            _objProductGraphic2D = objProductGraphic2D;
            _objProductGraphic3D = objProductGraphic3D;
            // Both cached paths start null; each is filled independently by its own getter or
            // together by CheckFullFileNames.
            _sFullFilename2D = null;
            _sFullFilename3D = null;
        }
        #endregion
        #region AModelOverriddenProductGraphic Implementation

        /// <summary>
        /// Get the full filename of the 2D DWG graphic.
        /// </summary>
        public string GetFullFilename2D()
        {
            if (_sFullFilename2D == null)
            {
                // Resolves the 2D graphic only; a null result is not cached and is retried.
                _sFullFilename2D = ServiceCache.GetFullFilenameForGraphic(this, _objProductGraphic2D);
            }
            return _sFullFilename2D;
        }

        /// <summary>
        /// Get the full filename of the 3D DWG graphic.
        /// </summary>
        public string GetFullFilename3D()
        {
            if (_sFullFilename3D == null)
            {
                _sFullFilename3D = ServiceCache.GetFullFilenameForGraphic(this, _objProductGraphic3D);
            }
            return _sFullFilename3D;
        }

        /// <summary>
        /// Loads both graphics in one call; results are read by position, index 0 for 2D and index
        /// 1 for 3D.
        /// </summary>
        private void CheckFullFileNames()
        {
            // The order of these Adds must match the result order assumed below.
            List<IGRAPHIC_ANCESTOR> arrGraphics = new List<IGRAPHIC_ANCESTOR>();
            arrGraphics.Add(_objProductGraphic2D);
            arrGraphics.Add(_objProductGraphic3D);

            List<String> arrDownloadFilenames  = LoadFullFilenameForGraphics(arrGraphics);
            // Count checks guard against a shorter result list; a missing entry leaves that path
            // null.
            if (arrDownloadFilenames.Count > 0)
            {
                _sFullFilename2D = arrDownloadFilenames[0];
            }
            if (arrDownloadFilenames.Count > 1)
            {
                _sFullFilename3D = arrDownloadFilenames[1];
            }
        }
        #endregion

        #region AModelProductGraphic Implementation

        /// <summary>
        /// Check for existence of DWG 2D and/or 3D graphic files.
        /// </summary>
        /// <returns></returns>
        protected override bool DoCheckGraphicFilename()
        {
            // Loading runs only when neither path is known, so one known path stops a reload of
            // the other.
            if ((_sFullFilename2D == null) &&
                (_sFullFilename3D == null))
            {
                // download if necessary and locally cache full filenames for 2D or 3D
                CheckFullFileNames();
            }

            // Succeeds if at least one of the 2D or 3D files was found.
            return ((_sFullFilename2D != null) || (_sFullFilename3D != null));
        }

        /// <summary>
        /// Get the associated graphic.
        /// For 2D graphics, it is the 2D graphic.
        /// For 3D graphics, it is the 3D graphic.
        /// </summary>
        /// <returns></returns>
        public override IPRODUCT_GRAPHIC GetAssociatedGraphic()
        {
            // Prefers the 3D graphic, while the display members below prefer 2D.
            if (Has3D)
            {
                return _objProductGraphic3D;
            }
            return _objProductGraphic2D;
        }

        /// <summary>
        /// Get the graphic filename for display.
        /// </summary>
        /// <returns></returns>
        protected override String GetFilenameDisplay()
        {
            // Falls back to the 3D graphic when there is no 2D one; this assumes the 3D graphic is
            // then set.
            if (Has2D)
            {
                return _objProductGraphic2D.Filename;
            }
            return _objProductGraphic3D.Filename;
        }

        /// <summary>
        /// Get the graphic file size.
        /// </summary>
        /// <returns></returns>
        protected override long GetFileSize()
        {
            if (Has2D)
            {
                return _objProductGraphic2D.FileSize;
            }
            return _objProductGraphic3D.FileSize;
        }

        /// <summary>
        /// Get the graphic file date, UTC.
        /// </summary>
        /// <returns></returns>
        protected override DateTime GetFileDateUTC()
        {
            if (Has2D)
            {
                return _objProductGraphic2D.FileDateUTC;
            }
            return _objProductGraphic3D.FileDateUTC;
        }

        /// <summary>
        /// Get the DWG graphic type.
        /// </summary>
        /// <returns></returns>
        protected override String GetGraphicType()
        {
            return "DWG";
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns true if this product graphic has no 2D DWG graphic.
        /// </summary>
        public override bool Is3D
        {
            // True whenever there is no usable 2D graphic, even if no 3D graphic exists either.
            get { return !Has2D; }
        }

        /// <summary>
        /// Return true if this product graphic has a 2D DWG graphic.
        /// </summary>
        public bool Has2D
        {
            get
            {
                // A 2D slot holding a graphic flagged 3D does not count as 2D.
                if (_objProductGraphic2D == null) { return false; }
                return !_objProductGraphic2D.Is3D;
            }
        }

        /// <summary>
        /// Return the 2D DWG graphic.
        /// </summary>
        public IPRODUCT_DWG Graphic2D
        {
            get { return _objProductGraphic2D; }
        }

        /// <summary>
        /// Return true if this product graphic has a 3D DWG graphic.
        /// </summary>
        public bool Has3D
        {
            get
            {
                // The 3D slot counts only if its graphic is flagged 3D.
                if (_objProductGraphic3D == null) { return false; }
                return _objProductGraphic3D.Is3D;
            }
        }

        /// <summary>
        /// Return the 3D DWG graphic.
        /// </summary>
        public IPRODUCT_DWG Graphic3D
        {
            get { return _objProductGraphic3D; }
        }

        /// <summary>
        /// Get the 2D DWG layer.
        /// </summary>
        public String Layer2D
        {
            get
            {
                // A missing graphic gives an empty layer name rather than null.
                if (_objProductGraphic2D == null)
                {
                    return String.Empty;
                }
                return _objProductGraphic2D.Layer;
            }
        }

        /// <summary>
        /// Get the 3D DWG layer.
        /// </summary>
        public String Layer3D
        {
            get
            {
                if (_objProductGraphic3D == null)
                {
                    return String.Empty;
                }
                return _objProductGraphic3D.Layer;
            }
        }          

        /// <summary>
        /// Determine if the 2D DWG is mirrored.
        /// </summary>
        public bool Is2DMirrored
        {
            get
            {
                // A missing graphic is treated as not mirrored.
                if (_objProductGraphic2D == null) { return false; }
                return _objProductGraphic2D.IsMirrored;
            }
        }

        /// <summary>
        /// Determine if the 3D DWG is mirrored.
        /// </summary>
        public bool Is3DMirrored
        {
            get
            {
                if (_objProductGraphic3D == null) { return false; }
                return _objProductGraphic3D.IsMirrored;
            }
        }
        #endregion
    }
}
