using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.Entities;
using PELRIMEX.IO.File.Data;

internal partial class Module1
{
    #region Product insertion
    /// <summary>
    /// Places each product of the typical's project, found in the typical's library, at its place in
    /// the typical moved to one base point the user picks (the typical's lengths scaled to the
    /// drawing's). False when no base point is picked.
    /// </summary>
    internal static bool FullInsertTypical(PELRIMEXProject objProject, string sAuthorNumber, string sLibraryNumber)
    {
        double[] ptBasePoint = null;
        PickBasePoint(ref ptBasePoint);
        if (ptBasePoint == null)
        {
            return false;
        }
        Matrix3d matTypical = Matrix3d.Displacement(new Vector3d(ptBasePoint[0], ptBasePoint[1], ptBasePoint[2]))
            * Matrix3d.Scaling(GetLengthUnitScale(objProject.LengthUnit.Type), Point3d.Origin);
        Database objDatabase = HostApplicationServices.WorkingDatabase;
        using (Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.LockDocument())
        {
            foreach (PELRIMEXProduct objProduct in objProject.GetProducts())
            {
                ModelProduct objModelProduct = ServiceCache.SearchProduct(sAuthorNumber, sLibraryNumber, objProduct.Id);
                if (objModelProduct == null)
                {
                    continue;
                }
                // A 2D graphic is preferred over a 3D one, as for a single product; the typical's
                // product is kept (a copy: the placement gives it its handle and transform).
                ModelProductGraphicDWG objGraphic = objModelProduct.HasGraphicDWG2D ? objModelProduct.GraphicDWG2D : objModelProduct.GraphicDWG3D;
                if (objGraphic != null && objGraphic.CheckGraphicFilename())
                {
                    PELRIMEXProductInserter.PlaceBlockReference(objDatabase, objGraphic.GetFullPathFilename(), PELRIMEXProduct.Clone(objProduct, null),
                        matTypical * new Matrix3d(objProduct.Transform));
                }
            }
        }
        return true;
    }

    /// <summary>
    /// The content palette's insert request.
    /// </summary>
    internal static void OnProductInsertRequested(AModelProductGraphic objGraphic)
    {
        PELRIMEXProductInserter.DoInsertSelectedProduct(objGraphic);
    }

    /// <summary>
    /// The electrical palette's item: the product is inserted from its graphic.
    /// </summary>
    internal static void OnElectricalPaletteItem(ILIBRARY_ITEM objItem)
    {
        ModelProduct objModelProduct = ServiceCache.GetProduct((IPRODUCT)objItem);
        if (objModelProduct != null)
        {
            PELRIMEXProductInserter.DoInsertSelectedProduct(objModelProduct.EmptyGraphic);
        }
    }

    /// <summary>
    /// The plumbing palette's product.
    /// </summary>
    internal static void OnClickAction_Click(AModelProductGraphic objGraphic)
    {
        PELRIMEXProductInserter.DoInsertSelectedProduct(objGraphic);
    }
    #endregion
}
