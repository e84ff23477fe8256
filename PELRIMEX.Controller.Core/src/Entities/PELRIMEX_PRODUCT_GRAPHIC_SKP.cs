/*
 * An SKP graphic of a product that adds a 3D flag, a layer name and a mirrored flag to the base
 * file details. Both constructors set Is3D from their argument, while Layer starts null and
 * IsMirrored starts false.
 */
using System;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Controller.Core.Entities
{
    public class PELRIMEX_PRODUCT_GRAPHIC_SKP : PELRIMEX_PRODUCT_GRAPHIC, IEDITABLE_PRODUCT_SKP
    {
        public PELRIMEX_PRODUCT_GRAPHIC_SKP(IPRODUCT objProduct, string sFilename, long lFileSize, DateTime dtFileDateUTC, bool bIs3D)
            : base(objProduct, sFilename, lFileSize, dtFileDateUTC)
        {
            this.Is3D = bIs3D;
        }

        public PELRIMEX_PRODUCT_GRAPHIC_SKP(IPRODUCT objProduct, bool bIs3D)
            : base(objProduct)
        {
            this.Is3D = bIs3D;
        }

        public bool Is3D
        {
            get;
            set;
        }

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
    }
}
