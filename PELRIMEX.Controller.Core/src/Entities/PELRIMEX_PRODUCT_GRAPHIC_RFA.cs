/*
 * An RFA graphic of a product, carrying a family type, a mirrored flag and optional text and CSV
 * companion graphics. The explicit IPRODUCT_RFA TextInfo and CSVInfo read the same fields as the
 * settable editable properties, so an object assigned through one view is seen through the other.
 * Both stay null until assigned, and FamilyType is null when the product-only constructor is used.
 */
using System;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Controller.Core.Entities
{
    public class PELRIMEX_PRODUCT_GRAPHIC_RFA : PELRIMEX_PRODUCT_GRAPHIC, IEDITABLE_PRODUCT_RFA
    {
        private IEDITABLE_PRODUCT_RFA_TEXT _objTextInfo;
        private IEDITABLE_PRODUCT_RFA_CSV _objCSVInfo;

        public PELRIMEX_PRODUCT_GRAPHIC_RFA(IPRODUCT objProduct)
            : base(objProduct)
        {
        }

        public PELRIMEX_PRODUCT_GRAPHIC_RFA(IPRODUCT objProduct, string sFilename, long lFileSize, DateTime dtFileDateUTC, string sFamilyType)
            : base(objProduct, sFilename, lFileSize, dtFileDateUTC)
        {
            this.FamilyType = sFamilyType;
        }

        #region IPRODUCT_RFA Members

        IPRODUCT_RFA_TEXT IPRODUCT_RFA.TextInfo
        {
            get { return _objTextInfo; }
        }

        IPRODUCT_RFA_CSV IPRODUCT_RFA.CSVInfo
        {
            get { return _objCSVInfo; }
        }

        public string FamilyType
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

        #region IEDITABLE_PRODUCT_RFA Members

        public IEDITABLE_PRODUCT_RFA_TEXT TextInfo
        {
            get { return _objTextInfo; }
            set { _objTextInfo = value; }
        }

        public IEDITABLE_PRODUCT_RFA_CSV CSVInfo
        {
            get { return _objCSVInfo; }
            set { _objCSVInfo = value; }
        }

        #endregion
    }
}
