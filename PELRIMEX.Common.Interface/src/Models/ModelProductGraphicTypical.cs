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
    /// Class describing a typical associated with a product.
    /// </summary>
    /// 
    public class ModelProductGraphicTypical : AModelProductGraphic
    {
        #region Internal Data Members

        /// <summary>
        /// The typical associated with this product graphic.
        /// </summary>
        private ModelLibraryTypical _objTypical;

        #endregion

        #region Constructors

        /// <summary>
        /// Construction.
        /// </summary>
        /// <param name="objOwner"></param>
        /// <param name="objTypical"></param>
        public ModelProductGraphicTypical(ModelProduct objOwner, ModelLibraryTypical objTypical) : base(objOwner)
        {
            // The typical supplies only the date; it is read without a null check.
            _objTypical = objTypical;
        }
        #endregion

        #region AModelProductGraphic Implementation

        /// <summary>
        /// Check for existence of the graphic file.
        /// </summary>
        /// <returns></returns>
        protected override bool DoCheckGraphicFilename()
        {
            // A typical has no graphic file, so the check always reports success.
            return true;
        }

        /// <summary>
        /// Get the associated graphic.
        /// </summary>
        /// <returns></returns>
        public override IPRODUCT_GRAPHIC GetAssociatedGraphic()
        {
            // No product graphic is associated with a typical, so callers get null.
            return null;
        }

        /// <summary>
        /// Get the graphic filename for display.
        /// </summary>
        /// <returns></returns>
        protected override String GetFilenameDisplay()
        {
            // Empty name and zero size since a typical has no file.
            return String.Empty;
        }

        /// <summary>
        /// Get the graphic file size.
        /// </summary>
        /// <returns></returns>
        protected override long GetFileSize()
        {
            return 0;
        }

        /// <summary>
        /// Get the graphic file date, UTC.
        /// </summary>
        /// <returns></returns>
        protected override DateTime GetFileDateUTC()
        {
            // The typical's last modification stands in for a file date.
            return _objTypical.LastModificationUTC;
        }

        /// <summary>
        /// Get the graphic type.
        /// </summary>
        /// <returns></returns>
        protected override String GetGraphicType()
        {
            return "Typical";
        }

        #endregion

        #region Properties

        public override bool Is3D
        {
            // Typicals are always reported as 2D.
            get { return false; }
        }

        public ModelLibraryTypical ModelLibraryTypical
        {
            get { return _objTypical; }
        }
        #endregion
    }
}
