using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.IO.File.Data;
using ZenleRix.Auditorium.Model;
using ZenleRix.ScheduleBOM;
using ZenleRix.ScheduleBOM.Model;

internal partial class Module1
{
    #region Products read back
    /// <summary>
    /// The fields every product of a schedule has, in the order ZenleRix's XML export writes them; the
    /// products' own properties follow them.
    /// </summary>
    private static readonly string[] CONST_ARR_SCHEDULE_FIELDS = { "Class", "Group", "Part number", "Description", "Finishes", "GUID",
        "Parent GUID", "XData", "State", "Qt.Factor", "Author_Library", "Typical" };

    /// <summary>
    /// The schedule's items: one for each product its entities keep, its sub-products as children.
    /// </summary>
    internal static void SearchScheduleItems(ref OFCSchedule objSchedule, out List<OFCScheduleItem> lstItems)
    {
        lstItems = new List<OFCScheduleItem>();
        using (Transaction objTransaction = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
        {
            foreach (KeyValuePair<ObjectId, PELRIMEXProduct> objPair in ReadProducts(objTransaction, objSchedule.Entities ?? new ObjectIdCollection()))
            {
                BlockReference objReference = (BlockReference)objTransaction.GetObject(objPair.Key, OpenMode.ForRead);
                lstItems.Add(CreateScheduleItem(objPair.Value, objPair.Key, objReference.BlockTableRecord.Handle.ToString(), ""));
            }
        }
    }

    /// <summary>
    /// The schedule's fields for entities of these classes: those of every product, then the
    /// properties the drawing's products of those classes carry.
    /// </summary>
    internal static void GetScheduleFields(List<string> lstClasses, out List<OFCScheduleField> lstFields)
    {
        List<RXClass> lstClassTypes = lstClasses.Select(sClass => SystemObjects.ClassDictionary.At(sClass) as RXClass).Where(objClass => objClass != null).ToList();
        using (Transaction objTransaction = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
        {
            lstFields = CONST_ARR_SCHEDULE_FIELDS.Concat(ReadDrawingProducts(objTransaction).Where(objPair => lstClassTypes.Any(objClass => objPair.Key.ObjectClass.IsDerivedFrom(objClass)))
                .SelectMany(objPair => objPair.Value.GetProperties()).Select(objProperty => objProperty.Name))
                .Distinct(StringComparer.InvariantCultureIgnoreCase).Select(sName => new OFCScheduleField { Name = sName }).ToList();
        }
    }

    /// <summary>
    /// The report templates' folder: Reports beside ZenleRix's assembly.
    /// </summary>
    internal static void GetReportsFolder(ref string sDir)
    {
        sDir = Path.Combine(Path.GetDirectoryName(typeof(BRAVAFENScheduleCADServices).Assembly.Location), "Reports");
    }

    /// <summary>
    /// The group of the product the entity keeps.
    /// </summary>
    internal static void GetProductGroupName(IntPtr ptrId, ref string sGroupName)
    {
        using (Transaction objTransaction = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
        {
            PELRIMEXProduct objProduct = PELRIMEXProductInserter.ReadProduct(objTransaction, new ObjectId(ptrId));
            if (objProduct != null)
            {
                sGroupName = objProduct.GroupName ?? "";
            }
        }
    }

    /// <summary>
    /// Of the selected entities, those that keep a product, the items of associative arrays
    /// (references of blocks that hold products) included.
    /// </summary>
    internal static void ReadProductEntities(ObjectIdCollection colSelectedEntities, ref ObjectIdCollection colItems)
    {
        using (Transaction objTransaction = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
        {
            foreach (ObjectId id in ReadProducts(objTransaction, colSelectedEntities).Keys)
            {
                colItems.Add(id);
            }
        }
    }

    /// <summary>
    /// A project of the products the entities keep, each with its entity's handle.
    /// </summary>
    internal static void CreateProductsProject(ObjectIdCollection colEntities, out PELRIMEXProject objProject)
    {
        using (Transaction objTransaction = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
        {
            objProject = CreateDrawingProject(ReadProducts(objTransaction, colEntities).Values);
        }
    }

    /// <summary>
    /// The current drawing's products as a project.
    /// </summary>
    internal static PELRIMEXProject ReadCurrentProject()
    {
        using (Transaction objTransaction = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
        {
            return CreateDrawingProject(ReadDrawingProducts(objTransaction).Values);
        }
    }

    /// <summary>
    /// The drawing's special products, by entity: those that carry their own drawing (shapes,
    /// extrusions), made to order, not a library's graphic.
    /// </summary>
    internal static void CreateSpecialProductsProject(ref Dictionary<object, PELRIMEXProduct> dicProducts)
    {
        using (Transaction objTransaction = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
        {
            dicProducts = ReadDrawingProducts(objTransaction).Where(objPair => objPair.Value.Drawing != null)
                .ToDictionary(objPair => (object)objPair.Key, objPair => objPair.Value);
        }
    }

    /// <summary>
    /// The edited special products, each kept again by its entity.
    /// </summary>
    internal static void ApplySpecialProductsChanges(Dictionary<object, PELRIMEXProduct> dicProducts)
    {
        using (Transaction objTransaction = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
        {
            foreach (KeyValuePair<object, PELRIMEXProduct> objPair in dicProducts)
            {
                PELRIMEXProductInserter.WriteProduct(objTransaction, objTransaction.GetObject((ObjectId)objPair.Key, OpenMode.ForWrite), objPair.Value);
            }
            objTransaction.Commit();
        }
    }

    /// <summary>
    /// An auditorium block: the chair's product placed, scaled from its library's unit, with the
    /// insertion's transformation into the drawing whose native database pointer is given, as a
    /// product is inserted; its id becomes the insertion's.
    /// </summary>
    internal static void InsertAuditoriumBlock(IntPtr iDatabase, OFCAudInsertion objInsertion)
    {
        ModelProduct objModelProduct = objInsertion.ObjModelProduct;
        ModelProductGraphicDWG objGraphic = objModelProduct.HasGraphicDWG2D ? objModelProduct.GraphicDWG2D : objModelProduct.GraphicDWG3D;
        objInsertion.ObjID = PELRIMEXProductInserter.PlaceBlockReference((Database)DisposableWrapper.Create(typeof(Database), iDatabase, false),
            objGraphic.GetFullPathFilename(), objGraphic.ToPELRIMEXProduct(),
            objInsertion.Transformation * Matrix3d.Scaling(GetLengthUnitScale(objGraphic.Library.ScaleUnit), Point3d.Origin));
    }

    /// <summary>
    /// A project named after the current drawing, in its unit, of the products.
    /// </summary>
    private static PELRIMEXProject CreateDrawingProject(IEnumerable<PELRIMEXProduct> colProducts)
    {
        PELRIMEXProject objProject = new PELRIMEXProject();
        objProject.Name = Path.GetFileNameWithoutExtension(Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Name);
        objProject.LengthUnit.Type = (PELRIMEX.Core.Entities.ScaleUnitType)(int)Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database.Insunits;
        objProject.AddProducts(colProducts.ToList());
        return objProject;
    }

    /// <summary>
    /// The products the model space's entities keep, by entity (see ReadProducts).
    /// </summary>
    private static Dictionary<ObjectId, PELRIMEXProduct> ReadDrawingProducts(Transaction objTransaction)
    {
        Database objDatabase = HostApplicationServices.WorkingDatabase;
        BlockTable objBlocks = (BlockTable)objTransaction.GetObject(objDatabase.BlockTableId, OpenMode.ForRead);
        return ReadProducts(objTransaction, (BlockTableRecord)objTransaction.GetObject(objBlocks[BlockTableRecord.ModelSpace], OpenMode.ForRead));
    }

    /// <summary>
    /// The products the entities keep, by entity; for a block reference that keeps none, those of
    /// its block's entities (an associative array's items).
    /// </summary>
    private static Dictionary<ObjectId, PELRIMEXProduct> ReadProducts(Transaction objTransaction, IEnumerable colEntities)
    {
        Dictionary<ObjectId, PELRIMEXProduct> dicProducts = new Dictionary<ObjectId, PELRIMEXProduct>();
        foreach (ObjectId id in colEntities)
        {
            PELRIMEXProduct objProduct = PELRIMEXProductInserter.ReadProduct(objTransaction, id);
            BlockReference objReference = objTransaction.GetObject(id, OpenMode.ForRead, true) as BlockReference;
            if (objProduct != null)
            {
                dicProducts[id] = objProduct;
            }
            else if (objReference != null && !objReference.IsErased)
            {
                foreach (KeyValuePair<ObjectId, PELRIMEXProduct> objPair in ReadProducts(objTransaction, (BlockTableRecord)objTransaction.GetObject(objReference.BlockTableRecord, OpenMode.ForRead)))
                {
                    dicProducts[objPair.Key] = objPair.Value;
                }
            }
        }
        return dicProducts;
    }

    /// <summary>
    /// A schedule item of the product (its GUID the product's handle) with its fields' values and
    /// its properties; its sub-products are its children.
    /// </summary>
    private static OFCScheduleItem CreateScheduleItem(PELRIMEXProduct objProduct, ObjectId id, string sBlockHandle, string sParentGUID)
    {
        OFCScheduleItem objItem = new OFCScheduleItem(false) { ObjId = id, HandleBlockId = sBlockHandle, AuthorNumber = objProduct.AuthorId, LibraryNumber = objProduct.LibraryId };
        string[] arrValues = { objProduct.Category.Identifier, objProduct.GroupName, objProduct.Id, objProduct.Description, objProduct.OptionsDescription, objProduct.Handle,
            sParentGUID, "", "", "1", objProduct.AuthorId + "_" + objProduct.LibraryId, "" };
        for (int i = 0; i < CONST_ARR_SCHEDULE_FIELDS.Length; i++)
        {
            objItem.add(CONST_ARR_SCHEDULE_FIELDS[i], arrValues[i] ?? "");
        }
        objItem.add("Library", objProduct.LibraryId ?? "");
        objItem.add(OFCScheduleField.OFCD_RALMETEC_KEYNOTE, "");
        foreach (PELRIMEXProductProperty objProperty in objProduct.GetProperties())
        {
            objItem.FieldsAndValues[objProperty.Name] = objProperty.Value ?? "";
        }
        foreach (PELRIMEXProduct objSubProduct in objProduct.GetSubProducts())
        {
            objItem.ChildItems.Add(CreateScheduleItem(objSubProduct, id, sBlockHandle, objProduct.Handle ?? ""));
        }
        return objItem;
    }
    #endregion
}
