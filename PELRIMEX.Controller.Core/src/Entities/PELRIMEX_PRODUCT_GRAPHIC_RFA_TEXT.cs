/*
 * A text companion graphic for an RFA graphic with no members beyond the base file details; the
 * constructors pass either the product alone or the product with name, size and UTC date.
 */
using System;
using PELRIMEX.Core.Entities;
using PELRIMEX.Core.Services;
using PELRIMEX.Core.Utils.IOLongPaths;

namespace PELRIMEX.Controller.Core.Entities
{
    public class PELRIMEX_PRODUCT_GRAPHIC_RFA_TEXT : PELRIMEX_PRODUCT_GRAPHIC, IEDITABLE_PRODUCT_RFA_TEXT
    {
        public PELRIMEX_PRODUCT_GRAPHIC_RFA_TEXT(IPRODUCT objProduct, string sFilename, long lFileSize, DateTime dtFileDateUTC)
            : base(objProduct, sFilename, lFileSize, dtFileDateUTC)
        {
        }

        public PELRIMEX_PRODUCT_GRAPHIC_RFA_TEXT(IPRODUCT objProduct)
            : base(objProduct)
        {
        }
    }
}
