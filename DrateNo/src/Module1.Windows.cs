using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using PELRIMEX.Common.Interface.Models;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.Entities;
using PELRIMEX.IO.File.Data;
using ZenleRix.MEP.Electrical;
using ZenleRix.MEP.Electrical.Model;
using static AcNative;

/// <summary>
/// The windows the native commands opened and the hooks their work went through: the arguments the
/// windows take from the drawing, the report's zoom, and the visibilities' consent and overrides.
/// </summary>
unsafe partial class Module1
{
    #region Constants
    /// <summary>
    /// The MEP engine's entity classes of electrical panels and conduits, as ZenleRix selects them.
    /// </summary>
    private const string CONST_S_PANEL_CLASS_NAME = "GrSyMEPElecPanel";
    private const string CONST_S_CONDUIT_CLASS_NAME = "GrSyMEPElecConduit";

    /// <summary>
    /// The application ZenleRix tags the viewport's visibility with (1001 name, 1005 handle of the
    /// visibility's dictionary); an entity carries the visibility that overrides it the same way.
    /// </summary>
    private const string CONST_S_VISIB_APPNAME = "PELRENOR_VISIB";
    #endregion

    #region Windows
    /// <summary>
    /// Shows the window made by funcWindow as a dialog owned by the CAD program's main window (WPF
    /// is touched only in funcWindow and ShowOwnedWindow, so that their callers load without it).
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void ShowOwnedDialog(Func<object> funcWindow)
    {
        ShowOwnedWindow(funcWindow());
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void ShowOwnedWindow(object objWindow)
    {
        new System.Windows.Interop.WindowInteropHelper((System.Windows.Window)objWindow).Owner = new IntPtr(adsw_acadMainWnd());
        ((System.Windows.Window)objWindow).ShowDialog();
    }

    /// <summary>
    /// The drawing's electrical panels (the engine's panel entities) as the electrical services
    /// give them.
    /// </summary>
    internal static List<OFCElectricalPanel> GetDrawingPanels()
    {
        return SelectAllOfClass(CONST_S_PANEL_CLASS_NAME).Select(id => OFCElectricalCADServices.DoGetCircuitPanel(id)).ToList();
    }

    /// <summary>
    /// The drawing's conduits grouped by their nominal diameter, as the electrical services group them.
    /// </summary>
    internal static IDictionary<string, ObjectIdCollection> GetConduitsByDiameter()
    {
        IDictionary<string, ObjectIdCollection> dicConduitsByDiameter = new Dictionary<string, ObjectIdCollection>();
        ObjectIdCollection colConduits = new ObjectIdCollection(SelectAllOfClass(CONST_S_CONDUIT_CLASS_NAME));
        if (colConduits.Count > 0)
        {
            OFCElectricalCADServices.DoGetNominalDiameter(colConduits, ref dicConduitsByDiameter);
        }
        return dicConduitsByDiameter;
    }

    /// <summary>
    /// The content library's product of the placed product the user selects; null when none is
    /// selected or the library lacks it.
    /// </summary>
    internal static IPRODUCT SelectLibraryProduct()
    {
        PromptSelectionResult objResult = Application.DocumentManager.MdiActiveDocument.Editor.GetSelection(
            new PromptSelectionOptions { MessageForAdding = "\nSelect a product: ", SingleOnly = true },
            new SelectionFilter(new[] { new TypedValue((int)DxfCode.Start, "INSERT") }));
        if (objResult.Status != PromptStatus.OK)
        {
            return null;
        }
        string sHandle = objResult.Value.GetObjectIds()[0].Handle.ToString();
        PELRIMEXProduct objProduct = GetCurrentProject().GetProducts().FirstOrDefault(objFound => objFound.Handle == sHandle);
        ModelProduct objModelProduct = objProduct == null ? null : ServiceCache.GetProduct(objProduct);
        return objModelProduct == null ? null : objModelProduct.Product;
    }

    private static ObjectId[] SelectAllOfClass(string sClassName)
    {
        PromptSelectionResult objResult = Application.DocumentManager.MdiActiveDocument.Editor.SelectAll(
            ZenleRix.Utils.OFCCADServices.getGenericClassFilter(new List<string> { sClassName }));
        return objResult.Value == null ? new ObjectId[0] : objResult.Value.GetObjectIds();
    }
    #endregion

    #region Hooks
    /// <summary>
    /// The MEP report's zoom: its message's codes are the ids (OldIdPtr) of the entities it is
    /// about; the view is fitted to their extents. Codes naming no entity are passed over.
    /// </summary>
    internal static void ZoomBoundingBox(IList<string> lstStringCodeId)
    {
        Document objDocument = Application.DocumentManager.MdiActiveDocument;
        Extents3d objExtents = new Extents3d();
        bool bFound = false;
        using (Transaction objTransaction = objDocument.TransactionManager.StartTransaction())
        {
            foreach (string sCode in lstStringCodeId)
            {
                long lCode;
                ObjectId id = long.TryParse(sCode, out lCode) ? new ObjectId(new IntPtr(lCode)) : ObjectId.Null;
                Entity objEntity = id.IsValid ? objTransaction.GetObject(id, OpenMode.ForRead) as Entity : null;
                if (objEntity != null)
                {
                    if (bFound)
                    {
                        objExtents.AddExtents(objEntity.GeometricExtents);
                    }
                    else
                    {
                        objExtents = objEntity.GeometricExtents;
                        bFound = true;
                    }
                }
            }
            objTransaction.Commit();
        }
        if (bFound)
        {
            using (ViewTableRecord objView = objDocument.Editor.GetCurrentView())
            {
                objView.CenterPoint = new Point2d((objExtents.MinPoint.X + objExtents.MaxPoint.X) / 2, (objExtents.MinPoint.Y + objExtents.MaxPoint.Y) / 2);
                objView.Height = objExtents.MaxPoint.Y - objExtents.MinPoint.Y;
                objView.Width = objExtents.MaxPoint.X - objExtents.MinPoint.X;
                objDocument.Editor.SetCurrentView(objView);
            }
        }
    }

    /// <summary>
    /// The cold-water tank's report is placed in the drawing only with a licence.
    /// </summary>
    internal static void DisablePositionReport(out bool ret)
    {
        ret = !isLicenseEnabled();
    }

    /// <summary>
    /// Whether the entity (a kit or a panel that ZenleRix moves to a visibility's layer) has a component
    /// of the class: the panel is its own, a kit's are those the electrical services retrieve.
    /// </summary>
    internal static bool HasVisibComponent(string sClassName, ObjectId entityId)
    {
        if (entityId.ObjectClass.Name == sClassName)
        {
            return true;
        }
        IList<OFCElectricalComponent> lstComponents = new List<OFCElectricalComponent>();
        bool bRet = false;
        if (OFCElectricalCADServices.OnRetrieveComponents != null)
        {
            OFCElectricalCADServices.OnRetrieveComponents(entityId, ref lstComponents, out bRet, ObjectId.Null);
        }
        return lstComponents.Any(objComponent => objComponent.Id.ObjectClass.Name == sClassName);
    }

    /// <summary>
    /// Asks the user before a visibility is removed; the entities it overrides then show the
    /// viewport's one.
    /// </summary>
    internal static void ConfirmVisibRemoval(out bool bRet)
    {
        PromptKeywordOptions objOptions = new PromptKeywordOptions("\nRemove the visibility?");
        objOptions.Keywords.Add("Yes");
        objOptions.Keywords.Add("No");
        objOptions.Keywords.Default = "No";
        bRet = Application.DocumentManager.MdiActiveDocument.Editor.GetKeywords(objOptions).StringResult == "Yes";
    }

    /// <summary>
    /// The visibility window's Select: the entities the user selects take the chosen visibility as
    /// their own, tagged as ZenleRix tags the viewport.
    /// </summary>
    internal static void SelectVisibOverride(object objWindow, ObjectId idCurrentVisib)
    {
        Document objDocument = Application.DocumentManager.MdiActiveDocument;
        PromptSelectionResult objResult = objDocument.Editor.GetSelection(new PromptSelectionOptions(), null);
        if (objResult.Status != PromptStatus.OK)
        {
            return;
        }
        ZenleRix.Dictionary.BRAVAFENDictionaryUtils.AddRegAppTableRecord(CONST_S_VISIB_APPNAME);
        using (Transaction objTransaction = objDocument.TransactionManager.StartTransaction())
        {
            foreach (ObjectId id in objResult.Value.GetObjectIds())
            {
                objTransaction.GetObject(id, OpenMode.ForWrite).XData = new ResultBuffer(new TypedValue(1001, CONST_S_VISIB_APPNAME), new TypedValue(1005, idCurrentVisib.Handle));
            }
            objTransaction.Commit();
        }
    }
    #endregion
}
