//// XmlGraphicSKP.cs

#region Using Directives

using System;

using PELRIMEX.Core.Entities;

#endregion

namespace PELRIMEX.Core.DAO.XmlDAO
{
    /// <summary>
    /// Adds to XmlGraphic the editable properties of an SKP graphic: a 3D flag set at construction,
    /// plus a layer name and a mirrored flag.
    /// </summary>
    internal class XmlGraphicSKP : XmlGraphic, IEDITABLE_PRODUCT_SKP
    {
        public XmlGraphicSKP(IPRODUCT objProduct, string sFilename, long lFileSize, DateTime dtFileDateUTC, bool bIs3D) : base (objProduct, sFilename, lFileSize, dtFileDateUTC)
        {
            Is3D = bIs3D;
        }

        #region IPRODUCT_SKP implementation

        #region Public properties
        public bool Is3D
        {
            get;
            set;
        }

        /// <summary>
        /// Not set by the constructor, so Layer starts null and IsMirrored false until assigned.
        /// </summary>
        public string Layer
        {
            get;
            set;
        }

        public bool IsMirrored
        {
            get;
            set;
        }

        #endregion
        #endregion
    }
}
