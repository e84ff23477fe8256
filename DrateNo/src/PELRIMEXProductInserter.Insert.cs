using System;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.IO.File.Data;
using PELRIMEX.IO.File.Parser;
using AcadApplication = Autodesk.AutoCAD.ApplicationServices.Application;

/// <summary>
/// The insertion half: a product's DWG graphic becomes a block definition named after its author,
/// library and file, and a reference to it is placed on the current layer, at the point and angle
/// the user gives, keeping the product's data in its extension dictionary.
/// </summary>
partial class PELRIMEXProductInserter
{
    #region Constants
    /// <summary>
    /// The Xrecord of a placed product's extension dictionary that holds the product: a project with
    /// that one product, as PELRIMEX.IO.File's parser writes it (PELRIMEXParser.ToByteArray), in binary chunks
    /// (group code 310) of at most 127 bytes, in order.
    /// </summary>
    internal const string CONST_S_PRODUCT_RECORD = "PELRIMEXProduct";

    private const int CONST_I_CHUNK_SIZE = 127;

    private const string CONST_S_ASK_BASE_POINT = "\nSpecify insertion point: ";
    private const string CONST_S_ASK_ANGLE = "\nSpecify rotation angle <0>: ";
    #endregion

    #region Methods - Public
    /// <summary>
    /// The insert command: the full insert dialog over the CAD program's main window, then the chosen
    /// product or typical, if any, is inserted.
    /// </summary>
    public unsafe void InsertProduct()
    {
        AModelProductGraphic objSelectedInsertableProduct = ShowFullInsert(new IntPtr(AcNative.adsw_acadMainWnd()));
        if (objSelectedInsertableProduct != null)
        {
            DoInsertSelectedProduct(objSelectedInsertableProduct);
        }
    }

    /// <summary>
    /// Inserts the product of the graphic, scaled from its library's unit, into the drawing whose
    /// native database pointer is given (IntPtr.Zero: the working drawing). False when the graphic
    /// cannot be had or the user cancels.
    /// </summary>
    public static bool InsertBlockReference(ModelProductGraphicDWG objProductDatProxy, IntPtr iDatabase)
    {
        if (!objProductDatProxy.CheckGraphicFilename())
        {
            return false;
        }
        Database objDatabase = (iDatabase == IntPtr.Zero) ? HostApplicationServices.WorkingDatabase
            : (Database)DisposableWrapper.Create(typeof(Database), iDatabase, false);
        // A palette asks for the insertion outside any command, so the drawing is locked for it.
        using (AcadApplication.DocumentManager.MdiActiveDocument.LockDocument())
        {
            return !InsertBlockReference(objDatabase, objProductDatProxy.GetFullPathFilename(), objProductDatProxy.ToPELRIMEXProduct(),
                Module1.GetLengthUnitScale(objProductDatProxy.Library.ScaleUnit)).IsNull;
        }
    }
    #endregion

    #region Methods - Internal
    /// <summary>
    /// Asks the base point and then the angle with a jig over a ghost reference of the graphic's
    /// block, and places the reference there; the null id when the user cancels. Enter at the angle
    /// keeps angle 0.
    /// </summary>
    internal static ObjectId InsertBlockReference(Database objDatabase, string sGraphicFilename, PELRIMEXProduct objProduct, double dScale)
    {
        Editor objEditor = AcadApplication.DocumentManager.MdiActiveDocument.Editor;
        _objGhostBlockReference = new BlockReference(Point3d.Origin, GetBlockDefinition(objDatabase, sGraphicFilename, objProduct));
        _objGhostBlockReference.ScaleFactors = new Scale3d(dScale);
        _objBasePoint = Point3d.Origin;
        _bAskingForAngle = false;
        try
        {
            ProductJig objJig = new ProductJig(_objGhostBlockReference);
            if (objEditor.Drag(objJig).Status != PromptStatus.OK)
            {
                return ObjectId.Null;
            }
            _bAskingForAngle = true;
            PromptStatus enAngleStatus = objEditor.Drag(objJig).Status;
            if (enAngleStatus != PromptStatus.OK && enAngleStatus != PromptStatus.None)
            {
                return ObjectId.Null;
            }
            return PlaceBlockReference(objDatabase, sGraphicFilename, objProduct, Matrix3d.Displacement(_objBasePoint.GetAsVector())
                * Matrix3d.Rotation(_objGhostBlockReference.Rotation, Vector3d.ZAxis, Point3d.Origin) * Matrix3d.Scaling(dScale, Point3d.Origin));
        }
        finally
        {
            _objGhostBlockReference.Dispose();
            _objGhostBlockReference = null;
            _bAskingForAngle = false;
        }
    }

    /// <summary>
    /// Places a reference of the graphic's block, moved from the block's origin by the transformation,
    /// in the drawing's current space on its current layer, and keeps the product with it (its handle
    /// and transform become the reference's).
    /// </summary>
    internal static ObjectId PlaceBlockReference(Database objDatabase, string sGraphicFilename, PELRIMEXProduct objProduct, Matrix3d matTransform)
    {
        ObjectId idBlock = GetBlockDefinition(objDatabase, sGraphicFilename, objProduct);
        using (Transaction objTransaction = objDatabase.TransactionManager.StartTransaction())
        {
            BlockTableRecord objSpace = (BlockTableRecord)objTransaction.GetObject(objDatabase.CurrentSpaceId, OpenMode.ForWrite);
            BlockReference objBlockReference = new BlockReference(Point3d.Origin, idBlock);
            objBlockReference.TransformBy(matTransform);
            objBlockReference.LayerId = objDatabase.Clayer;
            ObjectId idBlockReference = objSpace.AppendEntity(objBlockReference);
            objTransaction.AddNewlyCreatedDBObject(objBlockReference, true);

            objProduct.SetHandle(idBlockReference.Handle.ToString());
            objProduct.Transform = matTransform.ToArray();
            WriteProduct(objTransaction, objBlockReference, objProduct);

            objTransaction.Commit();
            PELRIMEX.Common.Interface.DataSources.CurrentProjectListener.ItemAdded(objProduct);
            return idBlockReference;
        }
    }

    /// <summary>
    /// Keeps the product with the entity (open for write), replacing the one it kept.
    /// </summary>
    internal static void WriteProduct(Transaction objTransaction, DBObject objEntity, PELRIMEXProduct objProduct)
    {
        PELRIMEXProject objProject = new PELRIMEXProject();
        objProject.Name = objProduct.Id;
        objProject.AddProduct(objProduct);
        byte[] arrProject = PELRIMEXParser.ToByteArray(objProject);
        ResultBuffer objData = new ResultBuffer();
        for (int i = 0; i < arrProject.Length; i += CONST_I_CHUNK_SIZE)
        {
            objData.Add(new TypedValue((int)DxfCode.BinaryChunk, arrProject.Skip(i).Take(CONST_I_CHUNK_SIZE).ToArray()));
        }
        objEntity.CreateExtensionDictionary();
        DBDictionary objExtension = (DBDictionary)objTransaction.GetObject(objEntity.ExtensionDictionary, OpenMode.ForWrite);
        Xrecord objRecord = new Xrecord();
        objRecord.Data = objData;
        objExtension.SetAt(CONST_S_PRODUCT_RECORD, objRecord);
        objTransaction.AddNewlyCreatedDBObject(objRecord, true);
    }

    /// <summary>
    /// The product the entity keeps, its handle the entity's; null when it keeps none (or is erased).
    /// </summary>
    internal static PELRIMEXProduct ReadProduct(Transaction objTransaction, ObjectId idEntity)
    {
        DBObject objEntity = objTransaction.GetObject(idEntity, OpenMode.ForRead, true);
        if (objEntity.IsErased || objEntity.ExtensionDictionary.IsNull)
        {
            return null;
        }
        DBDictionary objExtension = (DBDictionary)objTransaction.GetObject(objEntity.ExtensionDictionary, OpenMode.ForRead);
        if (!objExtension.Contains(CONST_S_PRODUCT_RECORD))
        {
            return null;
        }
        Xrecord objRecord = (Xrecord)objTransaction.GetObject(objExtension.GetAt(CONST_S_PRODUCT_RECORD), OpenMode.ForRead);
        byte[] arrProject = objRecord.Data.AsArray().SelectMany(objValue => (byte[])objValue.Value).ToArray();
        PELRIMEXProduct objProduct = PELRIMEXParser.Read(new MemoryStream(arrProject)).GetProducts()[0];
        objProduct.SetHandle(idEntity.Handle.ToString());
        return objProduct;
    }
    #endregion

    #region Methods - Private
    /// <summary>
    /// The block definition named after the product's author and library and the graphic's file (two
    /// libraries' graphics may share a file name): the drawing's own when it has one, else the
    /// graphic's DWG read into the drawing under that name.
    /// </summary>
    private static ObjectId GetBlockDefinition(Database objDatabase, string sGraphicFilename, PELRIMEXProduct objProduct)
    {
        string sBlockName = objProduct.AuthorId + "_" + objProduct.LibraryId + "_" + Path.GetFileNameWithoutExtension(sGraphicFilename);
        using (Transaction objTransaction = objDatabase.TransactionManager.StartTransaction())
        {
            BlockTable objBlockTable = (BlockTable)objTransaction.GetObject(objDatabase.BlockTableId, OpenMode.ForRead);
            if (objBlockTable.Has(sBlockName))
            {
                return objBlockTable[sBlockName];
            }
        }
        using (Database objGraphicDatabase = new Database(false, true))
        {
            objGraphicDatabase.ReadDwgFile(sGraphicFilename, FileShare.Read, true, "");
            return objDatabase.Insert(sBlockName, objGraphicDatabase, false);
        }
    }
    #endregion

    #region Jig
    /// <summary>
    /// Drags the ghost reference: to the base point, then (once _bAskingForAngle is set) around it.
    /// </summary>
    private class ProductJig : EntityJig
    {
        public ProductJig(BlockReference objGhostBlockReference)
            : base(objGhostBlockReference)
        {
        }

        protected override SamplerStatus Sampler(JigPrompts objPrompts)
        {
            if (!_bAskingForAngle)
            {
                JigPromptPointOptions objPointOptions = new JigPromptPointOptions(CONST_S_ASK_BASE_POINT);
                objPointOptions.UserInputControls = UserInputControls.Accept3dCoordinates;
                PromptPointResult objPoint = objPrompts.AcquirePoint(objPointOptions);
                if (objPoint.Status != PromptStatus.OK)
                {
                    return SamplerStatus.Cancel;
                }
                _objBasePoint = objPoint.Value;
                return SamplerStatus.OK;
            }
            JigPromptAngleOptions objAngleOptions = new JigPromptAngleOptions(CONST_S_ASK_ANGLE);
            objAngleOptions.BasePoint = _objBasePoint;
            objAngleOptions.UseBasePoint = true;
            objAngleOptions.Cursor = CursorType.RubberBand;
            objAngleOptions.UserInputControls = UserInputControls.NullResponseAccepted;
            PromptDoubleResult objAngle = objPrompts.AcquireAngle(objAngleOptions);
            if (objAngle.Status != PromptStatus.OK)
            {
                return SamplerStatus.Cancel;
            }
            _objGhostBlockReference.Rotation = objAngle.Value;
            return SamplerStatus.OK;
        }

        protected override bool Update()
        {
            _objGhostBlockReference.Position = _objBasePoint;
            return true;
        }
    }
    #endregion
}
