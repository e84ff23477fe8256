/*
 * An RVT graphic of a product that adds only an Identifier string to the base file details. The
 * product-only constructor leaves Identifier null; the full constructor sets it.
 */
using System;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Controller.Core.Entities
{
    public class PELRIMEX_PRODUCT_GRAPHIC_RVT : PELRIMEX_PRODUCT_GRAPHIC, IEDITABLE_PRODUCT_RVT
    {
        public PELRIMEX_PRODUCT_GRAPHIC_RVT(IPRODUCT objProduct)
            : base(objProduct)
        {
        }

        public PELRIMEX_PRODUCT_GRAPHIC_RVT(IPRODUCT objProduct, string sFilename, long lFileSize, DateTime dtFileDateUTC, string sIdentifier)
            : base(objProduct, sFilename, lFileSize, dtFileDateUTC)
        {
            this.Identifier = sIdentifier;
        }

        #region IPRODUCT_RVT Members

        public string Identifier
        {
            get;
            set;
        }

        #endregion
    }
}
