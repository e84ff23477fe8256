/*
 * Represents a product entry with no graphic file of its own: it reports an empty filename, zero
 * size and a non-3D type, while still pointing at one of the product's graphics for its thumbnail.
 */
using System;
using PELRIMEX.Core.Entities;
using PELRIMEX.Common.Interface.Properties;

namespace PELRIMEX.Common.Interface.Models
{
    public class ModelProductNoGraphic : AModelProductGraphic
    {
        #region Constructors

        /// <summary>
        /// Picks the thumbnail graphic in the order RFA, RVT, DWG 3D, DWG 2D. SKP graphics are not
        /// considered, and with none of these the associated graphic is null.
        /// </summary>
        public ModelProductNoGraphic(ModelProduct objProductOwner)
            : base(objProductOwner)
        {
            if (objProductOwner.HasGraphicRFA)
            {
                _objProductGraphicThumbnail = objProductOwner.Product.RFA;
            }
            else if (objProductOwner.HasGraphicRVT)
            {
                _objProductGraphicThumbnail = objProductOwner.Product.RVT;
            }
            else if (objProductOwner.HasGraphicDWG3D)
            {
                _objProductGraphicThumbnail = objProductOwner.Product.DWG3D;
            }
            else if (objProductOwner.HasGraphicDWG2D)
            {
                _objProductGraphicThumbnail = objProductOwner.Product.DWG2D;
            }
            else
            {
                _objProductGraphicThumbnail = null;
            }
        }

        #endregion Constructors

        #region Class Data

        /// <summary>
        /// Null when the product has none of the checked graphic types; UpdateThumbnail then writes
        /// nothing to disk.
        /// </summary>
        private IPRODUCT_GRAPHIC _objProductGraphicThumbnail = null;

        #endregion Class Data

        #region Category Checking

        /// <summary>
        /// Always accepted, since there is no graphic filename to check.
        /// </summary>
        protected override bool DoCheckGraphicFilename()
        {
            return true;
        }

        #endregion Category Checking

        #region Graphic Interface

        public override IPRODUCT_GRAPHIC GetAssociatedGraphic() { return _objProductGraphicThumbnail; }

        protected override string GetFilenameDisplay()
        {
            return string.Empty;
        }

        protected override long GetFileSize()
        {
            return 0;
        }

        /// <summary>
        /// Reports the moment of each read, so FiledateUTC changes every time it is read.
        /// </summary>
        protected override DateTime GetFileDateUTC()
        {
            return DateTime.Now;
        }

        protected override string GetGraphicType()
        {
            return Resources.ModelProductNoGraphicType;
        }

        public override bool Is3D
        {
            get { return false; }
        }

        #endregion Graphic Interface
    }
}
