using System;
using System.Collections.Generic;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Services;
using PELRIMEX.IO.File;

namespace PELRIMEX.Common.Interface.Models
{
    /// <summary>
    /// Class describing a combined SKP 2D and 3D graphic associated with a product.
    /// </summary>
    /// 
    public class ModelProductGraphicSKP2D3D : AModelProductGraphic
    {
        #region Internal Data Members

        /// <summary>
        /// Associated SKP product 2D graphic.
        /// </summary>
        private IPRODUCT_SKP _objProductGraphic2D;

        /// <summary>
        /// Associated SKP product 3D graphic.
        /// </summary>
        private IPRODUCT_SKP _objProductGraphic3D;

        /// <summary>
        /// The cached value of the full filename of the 2D SKP graphic.
        /// DO NOT USE DIRECTLY - use through access properties.
        /// </summary>
        private String _sFullFilename2D;

        /// <summary>
        /// The cached value of the full filename of the 3D SKP graphic.
        /// DO NOT USE DIRECTLY - use through access properties.
        /// </summary>
        private String _sFullFilename3D;

        #endregion

        #region Constructors

        /// <summary>
        /// Construction.
        /// </summary>
        /// <param name="objProductOwner">The product owner of this SKP 2D-3D graphic instance.</param>
        /// <param name="objProductGraphic2D">The associated 2D SKP graphic.</param>
        /// <param name="objProductGraphic3D">The associated 3D SKP graphic.</param>
        public ModelProductGraphicSKP2D3D(
            ModelProduct        objProductOwner,
            IPRODUCT_SKP        objProductGraphic2D,
            IPRODUCT_SKP        objProductGraphic3D)
            :
            base(objProductOwner)
        {
            // Either graphic may be null; the Has, Layer and Mirrored members guard for it.
            _objProductGraphic2D = objProductGraphic2D;
            _objProductGraphic3D = objProductGraphic3D;
            _sFullFilename2D = null;
            _sFullFilename3D = null;
        }
        #endregion
        #region AModelOverriddenProductGraphic Implementation

        /// <summary>
        /// Get the full filename of the 2D SKP graphic.
        /// </summary>
        public string GetFullFilename2D()
        {
            if (_sFullFilename2D == null)
            {
                // Resolves the 2D graphic alone; a null result is retried next call.
                _sFullFilename2D = ServiceCache.GetFullFilenameForGraphic(this, _objProductGraphic2D);
            }
            return _sFullFilename2D;
        }

        /// <summary>
        /// Get the full filename of the 3D SKP graphic.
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
        /// Results come back in list order: index 0 is the 2D path, index 1 the 3D path.
        /// </summary>
        private void CheckFullFileNames()
        {
            // The Add order must stay 2D then 3D to match the indexes read below.
            List<IGRAPHIC_ANCESTOR> arrGraphics = new List<IGRAPHIC_ANCESTOR>();
            arrGraphics.Add(_objProductGraphic2D);
            arrGraphics.Add(_objProductGraphic3D);

            List<String> arrDownloadFilenames = LoadFullFilenameForGraphics(arrGraphics);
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
        /// Check for existence of SKP 2D and/or 3D graphic files.
        /// </summary>
        /// <returns></returns>
        protected override bool DoCheckGraphicFilename()
        {
            // Skips loading once either path is known.
            if ((_sFullFilename2D == null) &&
                (_sFullFilename3D == null))
            {
                CheckFullFileNames();
            }

            // True if the 2D or the 3D file was found.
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
            // Picks 3D first here, whereas display members below pick 2D first.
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
            // Uses the 3D graphic when no 2D is present; assumes it is then set.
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
        /// Get the SKP graphic type.
        /// </summary>
        /// <returns></returns>
        protected override String GetGraphicType()
        {
            return "SKP";
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns true if the associated SKP graphic is a 3D graphic...
        /// </summary>
        public override bool Is3D
        {
            // Unlike the DWG 2D/3D class, this follows Has3D, so with both present it reports 3D.
            get { return Has3D; }
        }

        /// <summary>
        /// Return true if this product graphic has a 2D SKP graphic.
        /// </summary>
        public bool Has2D
        {
            get
            {
                if (_objProductGraphic2D == null) { return false; }
                // A graphic flagged 3D in the 2D slot does not count as 2D.
                return !_objProductGraphic2D.Is3D;
            }
        }

        /// <summary>
        /// Return the 2D SKP graphic.
        /// </summary>
        public IPRODUCT_SKP Graphic2D
        {
            get { return _objProductGraphic2D; }
        }

        /// <summary>
        /// Return true if this product graphic has a 3D SKP graphic.
        /// </summary>
        public bool Has3D
        {
            get
            {
                if (_objProductGraphic3D == null) { return false; }
                // The 3D slot counts only when its graphic is flagged 3D.
                return _objProductGraphic3D.Is3D;
            }
        }

        /// <summary>
        /// Return the 3D SKP graphic.
        /// </summary>
        public IPRODUCT_SKP Graphic3D
        {
            get { return _objProductGraphic3D; }
        }

        /// <summary>
        /// Get the 2D SKP layer.
        /// </summary>
        public String Layer2D
        {
            get
            {
                // Empty layer name rather than null when the graphic is missing.
                if (_objProductGraphic2D == null)
                {
                    return String.Empty;
                }
                return _objProductGraphic2D.Layer;
            }
        }

        /// <summary>
        /// Get the 3D SKP layer.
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
        /// Determine if the 2D SKP is mirrored.
        /// </summary>
        public bool Is2DMirrored
        {
            get
            {
                // A missing graphic is reported as not mirrored.
                if (_objProductGraphic2D == null) { return false; }
                return _objProductGraphic2D.IsMirrored;
            }
        }

        /// <summary>
        /// Determine if the 3D SKP is mirrored.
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
