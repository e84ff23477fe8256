/*
 * A DWG graphic of a product, adding a 3D flag, a layer name and a mirrored flag to the base file
 * details. Both constructors set Is3D from their argument and create a new Layer object held in
 * objLayerData. Layer starts null and IsMirrored starts false.
 */
using System;
using PELRIMEX.Core.Entities;

namespace PELRIMEX.Controller.Core.Entities
{
    public class PELRIMEX_PRODUCT_GRAPHIC_DWG : PELRIMEX_PRODUCT_GRAPHIC, IEDITABLE_PRODUCT_DWG
    {
        private ILAYER objLayerData;

        public PELRIMEX_PRODUCT_GRAPHIC_DWG(IPRODUCT objProduct, string sFilename, long lFileSize, DateTime dtFileDateUTC, bool bIs3D)
            : base(objProduct, sFilename, lFileSize, dtFileDateUTC)
        {
            this.Is3D = bIs3D;
            this.objLayerData = new PELRIMEX.Core.Entities.Layer();
        }

        public PELRIMEX_PRODUCT_GRAPHIC_DWG(IPRODUCT objProduct, bool bIs3D)
            : base(objProduct)
        {
            this.Is3D = bIs3D;
            this.objLayerData = new PELRIMEX.Core.Entities.Layer();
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
