/*
 * Describes one block placement: it resolves the catalog product for a block under a
 * lighting/identification configuration and builds the matrix that places it. The constructor
 * starts the matrix from the block's own position. Later SetAngleToTransf and SetPointToTransf
 * calls multiply each new transform on the left, so it acts after those already applied. ObjID
 * starts as Null and holds the inserted entity's id once set.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.Common.Interface.Services;
using ZenleRix.Auditorium.Controler;
using System.Windows.Media.Media3D;

namespace ZenleRix.Auditorium.Model
{
    public class OFCAudInsertion
    {
        private Matrix3d _matTransformation;
        private OFCAudBlock _objBlock;
        private ModelProduct _objModelProduct;
        private ObjectId _objId;

        public OFCAudInsertion(OFCAudBlock objBlock, string sLibraryNumber, ConfigBlock enConfType)
        {
            _objBlock = objBlock;
            _matTransformation = new Matrix3d();
            // The block's own position becomes the starting displacement, because the matrix is
            // still unset here.
            SetPointToTransf(objBlock.PtPosition);
            _objId = ObjectId.Null;

            string sProductNumber = "";
            // Chooses the product number variant for the configuration; a variant left null on the
            // block falls back to the base PN below.
            switch (enConfType)
            {
                case ConfigBlock.None:
                    sProductNumber = objBlock.PN;
                    break;
                case ConfigBlock.Iluminate:
                    sProductNumber = objBlock.PN_il;
                    break;
                case ConfigBlock.Identification:
                    sProductNumber = objBlock.PN_id;
                    break;
                case ConfigBlock.Ilum_Ident:
                    sProductNumber = objBlock.PN_ilid;
                    break;
                case ConfigBlock.ID_None:
                    sProductNumber = objBlock.PN_ID;
                    break;
                case ConfigBlock.ID_Iluminate:
                    sProductNumber = objBlock.PN_ID_il;
                    break;
                case ConfigBlock.ID_Identification:
                    sProductNumber = objBlock.PN_ID_id;
                    break;
                case ConfigBlock.ID_Ilum_Ident:
                    sProductNumber = objBlock.PN_ID_ilid;
                    break;
            }

            if (sProductNumber == null)
                sProductNumber = objBlock.PN;

            // The key joins product number and library, so the same PN in two libraries is cached
            // apart; the dictionary is shared with OFCAudChair.Description, which uses ProductID
            // keys.
            string sBagKeyProduct = "PN=" + sProductNumber + " Lib=" + sLibraryNumber;

            if (BRAVAFENAudService.BagLoadedModelProduct.ContainsKey(sBagKeyProduct) == true)
            {
                _objModelProduct = BRAVAFENAudService.BagLoadedModelProduct[sBagKeyProduct];
            }
            else
            {
                _objModelProduct = ServiceCache.SearchProduct(sLibraryNumber, sProductNumber);
                BRAVAFENAudService.BagLoadedModelProduct.Add(sBagKeyProduct, _objModelProduct);
            }
        }

        public void SetPointToTransf(Point3d ptToTransf)
        {
            Vector3d vecToTranslate = new Vector3d(ptToTransf.X, ptToTransf.Y, ptToTransf.Z);
            // While the matrix is still unset (all zero) it is replaced outright rather than composed.
            if (_matTransformation.Equals(new Matrix3d()))
            {
                _matTransformation = Matrix3d.Displacement(vecToTranslate);
            }
            else
            {
                // Left multiplication applies the move after the existing transform. For example,
                // after a 90° rotation about Z at the origin, moving by (10,0,0) sends a block
                // point at (1,0,0) first to (0,1,0), then to (10,1,0).
                _matTransformation = Matrix3d.Displacement(vecToTranslate) * _matTransformation;
            }
        }

        public void SetAngleToTransf(double dAngleToTransf, Vector3d vecAxis, Point3d ptCenter)
        {
            // While the matrix is still unset (all zero), the rotation replaces the matrix instead
            // of being composed with it.
            if (_matTransformation.Equals(new Matrix3d()))
            {
                _matTransformation = Matrix3d.Rotation(dAngleToTransf, vecAxis, ptCenter);
            }
            else
            {
                // Left multiplication rotates after the existing transform. For example, a block
                // already moved to (5,0,0) and then rotated 90° about Z at the origin ends at
                // (0,5,0).
                _matTransformation = Matrix3d.Rotation(dAngleToTransf, vecAxis, ptCenter) * _matTransformation;
            }
        }

        #region Propriededade

        public Matrix3d Transformation
        {
            get { return _matTransformation; }
            set { _matTransformation = value; }
        }

        public OFCAudBlock ObjBlock
        {
            get { return _objBlock; }
            set { _objBlock = value; }
        }

        public ModelProduct ObjModelProduct
        {
            get { return _objModelProduct; }
            set { _objModelProduct = value; }
        }

        public ObjectId ObjID
        {
            get { return _objId; }
            set { _objId = value; }
        }

        #endregion Propriededade
    }
}
