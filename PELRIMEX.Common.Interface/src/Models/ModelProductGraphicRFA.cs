using System;
using System.IO;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Services;
using PELRIMEX.IO.File;

namespace PELRIMEX.Common.Interface.Models
{
    /// <summary>
    /// Class describing a 2D and/or 3D RFA graphic associated with a product.
    /// </summary>
    /// 
    public class ModelProductGraphicRFA : AModelProductGraphic
    {
        #region Internal Data Members

        /// <summary>
        /// Associated RFA product graphic.
        /// </summary>
        private IPRODUCT_RFA _objGraphicRFA;

        /// <summary>
        /// The cached value of the full filename for the RFA graphic.
        /// DO NOT USE DIRECTLY - use through access properties.
        /// </summary>
        private String _sFullFilename;

        #endregion

        #region Constructors

        /// <summary>
        /// Construction.
        /// </summary>
        /// <param name="objProductOwner">The product owner of this RFA graphic instance.</param>
        /// <param name="objGraphicRFA">The associated RFA graphic.</param>
        public ModelProductGraphicRFA(
            ModelProduct        objProductOwner,
            IPRODUCT_RFA        objGraphicRFA)
            :
            base(objProductOwner)
        {
            // The graphic is stored as given; null is tolerated only by GetTypeCatalog, every
            // other member reads it directly.
            _objGraphicRFA = objGraphicRFA;
            // Null marks "not resolved yet", so the first GetFullFilename or
            // DoCheckGraphicFilename call fills it in.
            _sFullFilename = null;
        }
        #endregion

        #region AModelOverriddenProductGraphic Implementation

        public override IPRODUCT_GRAPHIC GetAssociatedGraphic()
        {
            return _objGraphicRFA;
        }

        /// <summary>
        /// Get the full filename of the graphic.
        /// </summary>
        /// <returns></returns>
        public string GetFullFilename()
        {
            // Resolved once and kept; a null result is not cached, so the lookup is retried on
            // every call until it returns a path.
            if (_sFullFilename == null)
            {
                _sFullFilename = ServiceCache.GetFullFilenameForGraphic(this);
            }

            return _sFullFilename;
        }

        /// <summary>
        /// Determine the corresponding type catalog associated with the RFA graphic if any.
        /// Corresponding type catalog is in the same folder as the RFA graphic and has same filename.
        /// Returns null if could not find any association (full filename for graphic not defined).
        /// </summary>
        /// <returns></returns>
        public string GetTypeCatalog()
        {
            if (_objGraphicRFA == null)
            {
                return null;
            }
            // No TextInfo means no type catalogue was uploaded, so no path is returned even if a
            // file with that name exists.
            if (_objGraphicRFA.TextInfo == null)
            {
                // no type catalog uploaded
                return null;
            }

            string sFullFilenameRFA = GetFullFilename();
            if (sFullFilenameRFA == null)
            {
                return null;
            }

            // The catalogue sits beside the graphic with the same name, e.g. "C:\cache\Door.rfa"
            // gives "C:\cache\Door.txt".
            return Path.ChangeExtension(sFullFilenameRFA, "txt");
        }
        #endregion

        #region AModelProductGraphic Implementation

        /// <summary>
        /// Check for existence of the graphic file.
        /// </summary>
        /// <returns></returns>
        protected override bool DoCheckGraphicFilename()
        {
            // Shares the cache with GetFullFilename, so whichever method runs first decides the
            // stored path.
            if (_sFullFilename == null)
            {
                _sFullFilename = LoadFullFilenameForGraphic(_objGraphicRFA);
            }

            return (_sFullFilename != null);
        }

        /// <summary>
        /// Get the graphic filename for display.
        /// </summary>
        /// <returns></returns>
        protected override String GetFilenameDisplay()
        {
            return _objGraphicRFA.Filename;
        }

        /// <summary>
        /// Get the graphic file size.
        /// </summary>
        /// <returns></returns>
        protected override long GetFileSize()
        {
            return _objGraphicRFA.FileSize;
        }

        /// <summary>
        /// Get the graphic file date, UTC.
        /// </summary>
        /// <returns></returns>
        protected override DateTime GetFileDateUTC()
        {
            return _objGraphicRFA.FileDateUTC;
        }

        /// <summary>
        /// Get the graphic type.
        /// </summary>
        /// <returns></returns>
        protected override String GetGraphicType()
        {
            return "RFA";
        }

        #endregion

        #region Properties

        public override bool Is3D
        {
            // RFA graphics are always reported as 2D here.
            get { return false; }
        }

        public string FamilyType
        {
            get { return _objGraphicRFA.FamilyType; }
        }
        #endregion
    }
}
