/*
 * Connects the product-selection window to drawing insertion. Building an instance subscribes
 * DoInsertSelectedProduct to WindowController.OnInsertRequested, records that instance as the
 * current one and clears the typical held in the shared _objTypical field. Dispose unsubscribes
 * the handler. ShowFullInsert opens the full insert dialog and returns whatever it selected.
 * DoInsertSelectedProduct inserts a product's DWG block or a typical, and keeps repeating while
 * inserts succeed and the sequential-insert setting is on.
 */
using System;
using PELRIMEX.Interface.UI;
using PELRIMEX.Common.Interface.Models;
using Autodesk.AutoCAD.Internal;

partial class PELRIMEXProductInserter : System.IDisposable
{
    public static LibraryTypicalMainInfo _objTypical;
    /// <summary>
    /// Holds the exact delegate added to the event, so CleanUp removes that same handler.
    /// </summary>
    private Action<AModelProductGraphic> _evtDoInsertRequested;

    private static PELRIMEXProductInserter _objCurrentInstance;

    private static Autodesk.AutoCAD.DatabaseServices.BlockReference _objGhostBlockReference;

    #region Constructor
    public PELRIMEXProductInserter()
    {
        _evtDoInsertRequested = DoInsertSelectedProduct;
        PELRIMEX.Interface.UI.WindowController.OnInsertRequested += _evtDoInsertRequested;

        _objCurrentInstance = this;
        _objTypical = null;
    }
    #endregion

    #region Methods - Private
    private void CleanUp()
    {
        PELRIMEX.Interface.UI.WindowController.OnInsertRequested -= _evtDoInsertRequested;
    }
    #endregion

    #region Methods - Public
    public static AModelProductGraphic ShowFullInsert(IntPtr iParentHandle)
    {
        AModelProductGraphic objSelectedInsertableProduct = null;

        // Focus moves to the drawing view before the dialog runs, and the result is filled through
        // the ref argument, staying null when nothing is chosen.
        Autodesk.AutoCAD.Internal.Utils.SetFocusToDwgView();
        objSelectedInsertableProduct = null;
        PELRIMEX.Interface.UI.WindowController.RunFullInsertProduct(iParentHandle, ref objSelectedInsertableProduct);
        return objSelectedInsertableProduct;
    }
    #endregion

    private static Autodesk.AutoCAD.Geometry.Point3d _objBasePoint = new Autodesk.AutoCAD.Geometry.Point3d();

    private static Boolean _bAskingForAngle = false;

    public static bool InsertBlockReference(ModelProductGraphicDWG objProductDatProxy)
    {
        // Convenience overload that passes IntPtr.Zero as the second argument.
        return InsertBlockReference(objProductDatProxy, IntPtr.Zero);
    }

    unsafe public static void DoInsertSelectedProduct(AModelProductGraphic objSelectedInsertableProduct)
    {
        bool bResult = false;
        // Products use the 2D DWG graphic when present and the 3D one otherwise; typicals go
        // through Module1.FullInsertTypical with the project, author number and library number.
        // The loop stops at the first failed insert, when neither graphic is present, when the
        // item is neither product nor typical, or when the sequential-insert setting is off.
        do
        {
			if(objSelectedInsertableProduct.IsProduct)
			{
				if (objSelectedInsertableProduct.ProductOwner.HasGraphicDWG2D)
				{
					bResult = InsertBlockReference(objSelectedInsertableProduct.ProductOwner.GraphicDWG2D, IntPtr.Zero);
				}
				else if (objSelectedInsertableProduct.ProductOwner.HasGraphicDWG3D)
				{
					bResult = InsertBlockReference(objSelectedInsertableProduct.ProductOwner.GraphicDWG3D, IntPtr.Zero);
				}
			}
			else if(objSelectedInsertableProduct.IsTypical)
			{
				bResult = Module1.FullInsertTypical(objSelectedInsertableProduct.ProductOwner.Typical.GetPELRIMEXProject(), 
                                                    objSelectedInsertableProduct.ProductOwner.Author.Number, 
                                                    objSelectedInsertableProduct.ProductOwner.Library.Number);
			}
        }while (bResult == true && PELRIMEX.Common.Interface.Services.ServiceRegistryCommon.GetSequentialInsert() == true);
    }

    #region Methods - Dispose
    protected virtual void Dispose(bool bForce)
    {
        // Only an explicit Dispose unsubscribes from the window event; there is no finalizer here
        // that calls Dispose(false).
        if (bForce == true)
        {
            CleanUp();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        System.GC.SuppressFinalize(this);
    }
    #endregion
}
