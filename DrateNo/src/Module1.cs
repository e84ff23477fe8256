/*
 * Links the host CAD application to the plug-in's product, content-palette and electrical MEP
 * features through unload and unhandled-exception hooks, command entry points that relay to native
 * or managed routines, and ribbon and panel set-up. Document and erasure events keep the content
 * palette's current project in step with the drawing: OnDocumentBecameCurrent subscribes
 * OnObjectErased on each newly current database, and OnObjectErased prunes UniqueProducts against
 * GetCurrentProject. The insert and library commands detach OnProductInsertRequested while they
 * run and reattach it afterwards. Workspace-tab methods branch on ceq and on enp()/eno(), and the
 * electrical helpers share the resource string uiMEPElectricalTabName and the
 * electricalTabsCreated flag. The remaining members read MEP style settings, build fixed
 * id-to-label tables for conduits, test library typicals for electrical categories and map text
 * alignment to MText attachment points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Windows;
using PELRIMEX.Common.Interface.DataSources;
using PELRIMEX.IO.File.Data;
using static AcNative;

internal partial class Module1
{
    internal static unsafe void EnableEditorReactor(OFCEditorReactor* reactor)
    {
        cgf(reactor, true);
    }

    /// <summary>
    /// Unload steps run in a fixed order: cnd with the app cast to its AcRxArxApp base, then eau(),
    /// then removal of the hydraulic tab, then saving the content palette position. Only after all
    /// four does it report kRetOK.
    /// </summary>
    internal static unsafe AcRx.AppRetCode OnUnloadApp(CDrateNoApp* app, void* pkt)
    {
        cnd((AcRxArxApp*)app, pkt);
        eau();
        RemoveHydraulicTab();
        PELRIMEX.Interface.UI.WindowController.SaveContentPalettePosition();
        return AcRx.AppRetCode.kRetOK;
    }

    internal static unsafe void RegisterServerComponents(CDrateNoApp* app)
    {
    }

    /// <summary>
    /// Runs for exceptions that reach the app domain unhandled. The logger is initialized before
    /// anything is written, the headline message depends on IsTerminating, and then the details are
    /// logged.
    /// </summary>
    internal static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
        PELRIMEX.Common.Interface.Services.ServiceLogger.Initialize();
        if (e.IsTerminating)
        {
            PELRIMEX.Common.Interface.Services.ServiceLogger.LogMessage("***** UNHANDLED EXCEPTION has been caught. The system WILL SHUT DOWN. See details below.");
        }
        else
        {
            PELRIMEX.Common.Interface.Services.ServiceLogger.LogMessage("***** UNHANDLED EXCEPTION has been caught. The system will not shut down. See details below.");
        }
        // ExceptionObject is typed as object, so it may not be an Exception. In that case the
        // as-cast yields null and only its ToString() text is logged.
        Exception exception = e.ExceptionObject as Exception;
        if (exception != null)
        {
            PELRIMEX.Common.Interface.Services.ServiceLogger.LogError(exception);
        }
        else
        {
            PELRIMEX.Common.Interface.Services.ServiceLogger.LogMessage(string.Format("ExceptionObject: {0}", e.ExceptionObject.ToString()));
        }
    }

    internal static void RefreshCommand()
    {
        emj();
    }

    internal static PELRIMEX.IO.File.Data.PELRIMEXProject GetCurrentProject()
    {
        return ReadCurrentProject();
    }

    /// <summary>
    /// A drawing that became current: the content palette's current project becomes its products,
    /// and its erasures are followed.
    /// </summary>
    internal static void OnDocumentBecameCurrent(object sender, Autodesk.AutoCAD.ApplicationServices.DocumentCollectionEventArgs e)
    {
        // Removing the handler before adding it means a database that becomes current several
        // times still has OnObjectErased attached only once, so each erasure is handled once.
        e.Document.Database.ObjectErased -= OnObjectErased;
        e.Document.Database.ObjectErased += OnObjectErased;
        CurrentProjectListener.ChangeCurrentProject(GetCurrentProject());
    }

    /// <summary>
    /// An entity erased: the current project's products (by author, library and part number) that no
    /// entity of the drawing keeps any more leave it.
    /// </summary>
    internal static void OnObjectErased(object sender, Autodesk.AutoCAD.DatabaseServices.ObjectErasedEventArgs e)
    {
        // Only erased entities are handled; erasures of other database objects leave the project
        // listener unchanged.
        if (e.DBObject is Autodesk.AutoCAD.DatabaseServices.Entity)
        {
            // A product's key is its AuthorNumber, LibraryNumber and ProductPartNumber joined as
            // text, so "A", "1" and "X" give "A1X". The keys are rebuilt from the current project
            // on every erasure.
            List<string> lstKeys = GetCurrentProject().GetProducts().Select(objPlaced => objPlaced.AuthorNumber + objPlaced.LibraryNumber + objPlaced.ProductPartNumber).ToList();
            // Every unique product whose key is no longer among the project's keys is passed to
            // ItemRemoved. For example, if the project still holds A1X but UniqueProducts holds
            // A1X and B2Y, only B2Y is removed. The filtered list is copied with ToList, so the
            // loop walks a snapshot rather than UniqueProducts itself.
            foreach (PELRIMEXProduct objProduct in CurrentProjectListener.UniqueProducts.Where(objUnique => !lstKeys.Contains(objUnique.AuthorNumber + objUnique.LibraryNumber + objUnique.ProductPartNumber)).ToList())
            {
                CurrentProjectListener.ItemRemoved(objProduct);
            }
        }
    }

    internal static unsafe void InsertProductCommand()
    {
        // The insert-requested handler stays detached while this command runs. The finally block
        // reattaches it even when RunProductInsert throws, so it is not lost after a failed
        // insert.
        PELRIMEX.Interface.UI.WindowController.OnInsertRequested -= OnProductInsertRequested;
        try
        {
            // ShowAd is called with the main window handle when either env or ens returns true for
            // enu(). RunProductInsert runs in both cases.
            if (env(enu()) || ens(enu()))
            {
                PELRIMEX.Interface.UI.WindowController.ShowAd((IntPtr)(void*)adsw_acadMainWnd(), enu());
            }
            RunProductInsert();
        }
        finally
        {
            PELRIMEX.Interface.UI.WindowController.OnInsertRequested += OnProductInsertRequested;
        }
    }

    internal static void InsertProductCommandAlias()
    {
        InsertProductCommand();
    }

    internal static void RelayCommand1()
    {
        dnz();
    }

    internal static void RelayCommand2()
    {
        dnu();
    }

    internal static void RelayCommand3()
    {
        dnw();
    }

    internal static void RelayCommand4()
    {
        drf();
    }

    /// <summary>
    /// emi() decides whether the workspace tabs are activated or reset.
    /// </summary>
    internal static void UpdateWorkspaceTabs()
    {
        if (emi())
        {
            ActivateWorkspaceTabs();
        }
        else
        {
            ResetWorkspaceTabs();
        }
    }

    internal static void ResetWorkspaceTabs()
    {
        // The architectural and mechanical products share one path; for the plumbing product the
        // hydraulic and electrical checks are independent, so both, one or neither may run. Any
        // other value does nothing.
        switch (ceq)
        {
            case ArchitecturalProductType:
            case MechanicalProductType:
                ean();
                ResetRibbon();
                break;
            case PlumbingProductType:
                if (enp())
                {
                    CreateHydraulicTab();
                    ResetRibbonTabs();
                }
                if (eno())
                {
                    RefreshElectricalPanel();
                    RebuildElectricalRibbonTabs();
                }
                break;
        }
    }

    /// <summary>
    /// Follows the same branching as ResetWorkspaceTabs, but calls eaw() after each set-up step.
    /// For the plumbing product with both checks true, eaw() therefore runs twice, once after the
    /// hydraulic tab and once after the electrical panel.
    /// </summary>
    internal static void ActivateWorkspaceTabs()
    {
        switch (ceq)
        {
            case ArchitecturalProductType:
            case MechanicalProductType:
                ean();
                eaw();
                break;
            case PlumbingProductType:
                if (enp())
                {
                    CreateHydraulicTab();
                    eaw();
                    ShowMepTabName();
                }
                if (eno())
                {
                    RefreshElectricalPanel();
                    eaw();
                    ShowElectricalPanel();
                }
                break;
        }
    }

    internal static void RelayCommand5()
    {
        dop();
    }

    internal static void RunLibraryCommand()
    {
        // Uses the same detach-then-reattach pattern as InsertProductCommand, so dox() runs
        // without OnProductInsertRequested attached.
        PELRIMEX.Interface.UI.WindowController.OnInsertRequested -= OnProductInsertRequested;
        try
        {
            dox();
        }
        finally
        {
            PELRIMEX.Interface.UI.WindowController.OnInsertRequested += OnProductInsertRequested;
        }
    }

    internal static void RelayCommand6()
    {
        dsl();
    }

    internal static void RelayCommand7()
    {
        drk(false);
    }

    internal static void RelayCommand8()
    {
        doy();
    }

    internal static void ShowContentPaletteCommand()
    {
        ShowContentPalette(true);
    }

    internal static void RelayCommand9()
    {
        dpj();
    }

    internal static void RelayCommand10()
    {
        dpl();
    }

    internal static void RelayCommand11()
    {
        civ();
    }

    internal static void RelayCommand12()
    {
        civ();
    }

    internal static unsafe void ShowSelectScale()
    {
        ZenleRix.Interface.OFCSelectScale.InitAndShow((IntPtr)(void*)adsw_acadMainWnd());
    }

    internal static unsafe void CreateDefaultSchedule(SyraRelWrapperObject* wrapper)
    {
        ZenleRix.ScheduleBOM.BRAVAFENScheduleCADServices.CreateDefaultSchedule();
    }

    /// <summary>
    /// Each of these style getters reads the shared StyleSingleton instance when called, so it
    /// returns whatever the current MEP style holds at that moment.
    /// </summary>
    internal static unsafe bool IsThreadable(SyraRelWrapperObject* wrapper)
    {
        return PELRIMEX.MEP.Interface.Service.StyleSingleton.Instance.IsThreadable;
    }

    internal static unsafe double GetSelectedNominalDiameter(SyraRelWrapperObject* wrapper)
    {
        return PELRIMEX.MEP.Interface.Service.StyleSingleton.Instance.SelectedNominalDiameter;
    }

    internal static unsafe bool IsAutoElbow(SyraRelWrapperObject* wrapper)
    {
        return PELRIMEX.MEP.Interface.Service.StyleSingleton.Instance.AutoElbow;
    }

    internal static unsafe bool IsAutoElbow45(SyraRelWrapperObject* wrapper)
    {
        return PELRIMEX.MEP.Interface.Service.StyleSingleton.Instance.AutoElbow45;
    }

    /// <summary>
    /// Keeps prompting through cxm until the result is kOk, kKeyword or kCancel. Any other status
    /// loops back and prompts again.
    /// </summary>
    internal static unsafe SdPrompt.Status SelectFirstEntity(IDSMEPElectricalConduitCmd* command, AcDbObjectId* idFirstEntity, AcGePoint3d* ptFirstEntity, char* sMessage, char* sKeyWords)
    {
        while (true)
        {
            SdPrompt.Status status = cxm(command, idFirstEntity, sMessage, sKeyWords);
            if (status == SdPrompt.Status.kOk)
            {
                // On a successful pick, cxo fills ptFirstEntity from the picked id. If cxo fails,
                // the pick is reported as kCancel instead of kOk.
                if (cxo(command, *idFirstEntity, ptFirstEntity))
                {
                    return SdPrompt.Status.kOk;
                }
                return SdPrompt.Status.kCancel;
            }
            // Keyword and cancel results are returned unchanged, so the caller handles keywords
            // itself.
            if (status == SdPrompt.Status.kKeyword || status == SdPrompt.Status.kCancel)
            {
                return status;
            }
        }
    }

    /// <summary>
    /// Closeness test with an inclusive bound. For example, IsEqual(1.0, 1.05, 0.1) is true because
    /// 0.05 &lt;= 0.1. With a negative tol, or a NaN difference, the result is always false.
    /// </summary>
    internal static bool IsEqual(double x1, double x2, double tol)
    {
        return Math.Abs(x1 - x2) <= tol;
    }

    internal static unsafe void RefreshElectricalPanel()
    {
        // The electrical panel is identified by the localized uiMEPElectricalTabName text
        // converted to a native string. RefreshElectricalPanel, EnsureElectricalPanel and
        // ShowElectricalPanel all use that same identifier.
        etw(OFCStringManager.ToNativeString(MgdResourceManager.GetString("uiMEPElectricalTabName")));
        dah();
    }

    internal static unsafe void EnsureElectricalPanel()
    {
        // When etr returns false for the panel name (with 250 and left docking), eas(), etv for
        // the same name and daj() run in that order.
        if (!etr(OFCStringManager.ToNativeString(MgdResourceManager.GetString("uiMEPElectricalTabName")), 250, SyraRelAutoCADInterface.SyraRelDefaultDock.ESyraRelDctLeft))
        {
            eas();
            etv(OFCStringManager.ToNativeString(MgdResourceManager.GetString("uiMEPElectricalTabName")));
            daj();
        }
    }

    internal static unsafe void ShowElectricalPanel()
    {
        // etq is called with the panel name and 250 before EnsureElectricalPanel, so that call
        // always follows it.
        etq(OFCStringManager.ToNativeString(MgdResourceManager.GetString("uiMEPElectricalTabName")), 250);
        EnsureElectricalPanel();
    }

    internal static void CreateElectricalRibbonTabs()
    {
        // electricalTabsCreated works as a built flag: tabs are added only while it is 0, and it is set to 1 only
        // after both tabs exist, so calling again does not add duplicate tabs. With no ribbon yet,
        // the flag stays 0 and a later call can retry.
        if (electricalTabsCreated == 0)
        {
            RibbonControl ribbon = ComponentManager.Ribbon;
            if (ribbon != null)
            {
                RibbonTab electricalTab = new RibbonTab();
                electricalTab.Title = MgdResourceManager.GetString("uiMEPElectricalTabName");
                electricalTab.Id = "_IDCMEP_";
                ribbon.Tabs.Add(electricalTab);
                dao(electricalTab);
                // The electrical tab is made active only when enf() returns false. The second tab
                // is added after it either way.
                if (!enf())
                {
                    electricalTab.IsActive = true;
                }
                RibbonTab deskTab = new RibbonTab();
                deskTab.Title = "pelrenor";
                deskTab.Id = "_PELRENORIDC_";
                ribbon.Tabs.Add(deskTab);
                eaz(deskTab);
                electricalTabsCreated = 1;
            }
        }
    }

    internal static void RebuildElectricalRibbonTabs()
    {
        // Clearing the built flag lets CreateElectricalRibbonTabs add the two tabs again whenever
        // a ribbon exists.
        electricalTabsCreated = 0;
        CreateElectricalRibbonTabs();
    }

    /// <summary>
    /// Each call returns a new dictionary keyed 1 to 5 with localized labels. GetConduitTypes (1 to
    /// 8) and GetConduitCategories (1 to 2) follow the same pattern, so callers may change the
    /// result freely.
    /// </summary>
    internal static Dictionary<int, string> GetConduitPlaces()
    {
        Dictionary<int, string> places = new Dictionary<int, string>();
        places.Add(1, MgdResourceManager.GetString("MEP_ELECTRICAL_CONDUIT_PLACE_WALL"));
        places.Add(2, MgdResourceManager.GetString("MEP_ELECTRICAL_CONDUIT_PLACE_FLOOR"));
        places.Add(3, MgdResourceManager.GetString("MEP_ELECTRICAL_CONDUIT_PLACE_SLAB"));
        places.Add(4, MgdResourceManager.GetString("MEP_ELECTRICAL_CONDUIT_PLACE_CEILING"));
        places.Add(5, MgdResourceManager.GetString("MEP_ELECTRICAL_CONDUIT_PLACE_PLUMB_LINE"));
        return places;
    }

    internal static Dictionary<int, string> GetConduitTypes()
    {
        Dictionary<int, string> types = new Dictionary<int, string>();
        types.Add(1, MgdResourceManager.GetString("MEP_ELECTRICAL_CONDUIT_TYPE_ENERGY"));
        types.Add(2, MgdResourceManager.GetString("MEP_ELECTRICAL_CONDUIT_TYPE_PHONE"));
        types.Add(3, MgdResourceManager.GetString("MEP_ELECTRICAL_CONDUIT_TYPE_INTERCOM"));
        types.Add(4, MgdResourceManager.GetString("MEP_ELECTRICAL_CONDUIT_TYPE_ANTENNA"));
        types.Add(5, MgdResourceManager.GetString("MEP_ELECTRICAL_CONDUIT_TYPE_LOGIC"));
        types.Add(6, MgdResourceManager.GetString("MEP_ELECTRICAL_CONDUIT_TYPE_TV"));
        types.Add(7, MgdResourceManager.GetString("MEP_ELECTRICAL_CONDUIT_TYPE_AUDIO"));
        types.Add(8, MgdResourceManager.GetString("MEP_ELECTRICAL_CONDUIT_TYPE_CABLE_TV"));
        return types;
    }

    internal static Dictionary<int, string> GetConduitCategories()
    {
        Dictionary<int, string> categories = new Dictionary<int, string>();
        categories.Add(1, MgdResourceManager.GetString("MEP_ELECTRICAL_CONDUIT_CATEGORY_FLEXIBLE"));
        categories.Add(2, MgdResourceManager.GetString("MEP_ELECTRICAL_CONDUIT_CATEGORY_RIGID"));
        return categories;
    }

    internal static void InitializeStageA()
    {
        daf();
        // The stageAInitialized flag is set only after daf() returns, so it stays false if daf() throws.
        stageAInitialized = true;
    }

    internal static unsafe bool CreateElectricalKit()
    {
        return PELRIMEX.Controller.Interface.WindowUIController.RunCreateElectricalKitWindow((IntPtr)(void*)adsw_acadMainWnd(), PELRIMEX.Controller.Interface.Services.ServiceMEP.GetElectricalLibrary());
    }

    internal static unsafe void ShowElectricalContentPalette(SyraRelMEPElectricalSystem.ElectricalObjetCategory nCat)
    {
        // Focus moves to the drawing view before the palette opens.
        Autodesk.AutoCAD.Internal.Utils.SetFocusToDwgView();
        List<PELRIMEX.Core.Entities.Category> categories = new List<PELRIMEX.Core.Entities.Category>();
        // nCat is a flag set. Each selected flag appends its category family in the fixed order
        // Lighting, Switch, Outlet, Panel, WallBox. For example, Lighting|Outlet fills Lightings
        // first, then Outlets. With no flags set, the list passed on is empty.
        if ((nCat & SyraRelMEPElectricalSystem.ElectricalObjetCategory.Lighting) != 0)
        {
            PELRIMEX.Core.Entities.Category.FillAllCategories(categories, typeof(PELRIMEX.Core.Entities.Category.MEP.Electrical.Lightings));
        }
        if ((nCat & SyraRelMEPElectricalSystem.ElectricalObjetCategory.Switch) != 0)
        {
            PELRIMEX.Core.Entities.Category.FillAllCategories(categories, typeof(PELRIMEX.Core.Entities.Category.MEP.Electrical.Switches));
        }
        if ((nCat & SyraRelMEPElectricalSystem.ElectricalObjetCategory.Outlet) != 0)
        {
            PELRIMEX.Core.Entities.Category.FillAllCategories(categories, typeof(PELRIMEX.Core.Entities.Category.MEP.Electrical.Outlets));
        }
        if ((nCat & SyraRelMEPElectricalSystem.ElectricalObjetCategory.Panel) != 0)
        {
            PELRIMEX.Core.Entities.Category.FillAllCategories(categories, typeof(PELRIMEX.Core.Entities.Category.MEP.Electrical.Panel));
        }
        if ((nCat & SyraRelMEPElectricalSystem.ElectricalObjetCategory.WallBox) != 0)
        {
            PELRIMEX.Core.Entities.Category.FillAllCategories(categories, typeof(PELRIMEX.Core.Entities.Category.MEP.Electrical.WallBoxes));
        }
        // The palette's refresh callback goes to OnPaletteRefresh, which calls emj() as
        // RefreshCommand does. Item picks go to OnElectricalPaletteItem.
        Action onRefresh = new Action(OnPaletteRefresh);
        Action<PELRIMEX.Core.Entities.ILIBRARY_ITEM> onItem = new Action<PELRIMEX.Core.Entities.ILIBRARY_ITEM>(OnElectricalPaletteItem);
        PELRIMEX.Interface.UI.WindowController.RunElectricalContentPalette((IntPtr)(void*)adsw_acadMainWnd(), onRefresh, onItem, categories);
    }

    internal static void OnPaletteRefresh()
    {
        emj();
    }

    /// <summary>
    /// Returns true at the first product whose parent category maps to Panel, and false when Items
    /// is empty or none match. ContainsOutlet, ContainsLighting and ContainsSwitch make the same
    /// test for their own category.
    /// </summary>
    internal static bool ContainsPanel(PELRIMEX.Common.Interface.Models.ModelLibraryTypical modelLibraryTypical)
    {
        foreach (PELRIMEX.IO.File.Data.PELRIMEXProduct product in modelLibraryTypical.Items)
        {
            // The category enum is compared as an integer through Convert.ToInt32, so a product
            // matches only when its value equals the single Panel value, not a combination of
            // flags.
            if (Convert.ToInt32(PELRIMEX.Controller.Interface.Services.ElectricalTypePack.GetCategoryEnum(product.Category.ParentIdentifier)) == (int)SyraRelMEPElectricalSystem.ElectricalObjetCategory.Panel)
            {
                return true;
            }
        }
        return false;
    }

    internal static bool CheckAllElectricalCategories()
    {
        // All five electrical category flags are combined into one value for dfo.
        return dfo(SyraRelMEPElectricalSystem.ElectricalObjetCategory.WallBox
            | SyraRelMEPElectricalSystem.ElectricalObjetCategory.Lighting
            | SyraRelMEPElectricalSystem.ElectricalObjetCategory.Switch
            | SyraRelMEPElectricalSystem.ElectricalObjetCategory.Outlet
            | SyraRelMEPElectricalSystem.ElectricalObjetCategory.Panel);
    }

    internal static bool ContainsOutlet(PELRIMEX.Common.Interface.Models.ModelLibraryTypical modelLibraryTypical)
    {
        foreach (PELRIMEX.IO.File.Data.PELRIMEXProduct product in modelLibraryTypical.Items)
        {
            if (Convert.ToInt32(PELRIMEX.Controller.Interface.Services.ElectricalTypePack.GetCategoryEnum(product.Category.ParentIdentifier)) == (int)SyraRelMEPElectricalSystem.ElectricalObjetCategory.Outlet)
            {
                return true;
            }
        }
        return false;
    }

    internal static bool ContainsLighting(PELRIMEX.Common.Interface.Models.ModelLibraryTypical modelLibraryTypical)
    {
        foreach (PELRIMEX.IO.File.Data.PELRIMEXProduct product in modelLibraryTypical.Items)
        {
            if (Convert.ToInt32(PELRIMEX.Controller.Interface.Services.ElectricalTypePack.GetCategoryEnum(product.Category.ParentIdentifier)) == (int)SyraRelMEPElectricalSystem.ElectricalObjetCategory.Lighting)
            {
                return true;
            }
        }
        return false;
    }

    internal static bool ContainsSwitch(PELRIMEX.Common.Interface.Models.ModelLibraryTypical modelLibraryTypical)
    {
        foreach (PELRIMEX.IO.File.Data.PELRIMEXProduct product in modelLibraryTypical.Items)
        {
            if (Convert.ToInt32(PELRIMEX.Controller.Interface.Services.ElectricalTypePack.GetCategoryEnum(product.Category.ParentIdentifier)) == (int)SyraRelMEPElectricalSystem.ElectricalObjetCategory.Switch)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Maps single-line text alignment to an MText attachment point. Left, Center and Right go to
    /// the bottom row, as do the explicit Bottom values. Aligned, Middle and Fit all go to
    /// MiddleCenter. Any unlisted value falls back to BottomCenter.
    /// </summary>
    internal static AcDbMText.AttachmentPoint ToAttachmentPoint(AcDbText.AcTextAlignment txtAlign)
    {
        switch (txtAlign)
        {
            case AcDbText.AcTextAlignment.kTextAlignmentLeft:
                return AcDbMText.AttachmentPoint.kBottomLeft;
            case AcDbText.AcTextAlignment.kTextAlignmentCenter:
                return AcDbMText.AttachmentPoint.kBottomCenter;
            case AcDbText.AcTextAlignment.kTextAlignmentRight:
                return AcDbMText.AttachmentPoint.kBottomRight;
            case AcDbText.AcTextAlignment.kTextAlignmentAligned:
                return AcDbMText.AttachmentPoint.kMiddleCenter;
            case AcDbText.AcTextAlignment.kTextAlignmentMiddle:
                return AcDbMText.AttachmentPoint.kMiddleCenter;
            case AcDbText.AcTextAlignment.kTextAlignmentFit:
                return AcDbMText.AttachmentPoint.kMiddleCenter;
            case AcDbText.AcTextAlignment.kTextAlignmentTopLeft:
                return AcDbMText.AttachmentPoint.kTopLeft;
            case AcDbText.AcTextAlignment.kTextAlignmentTopCenter:
                return AcDbMText.AttachmentPoint.kTopCenter;
            case AcDbText.AcTextAlignment.kTextAlignmentTopRight:
                return AcDbMText.AttachmentPoint.kTopRight;
            case AcDbText.AcTextAlignment.kTextAlignmentMiddleLeft:
                return AcDbMText.AttachmentPoint.kMiddleLeft;
            case AcDbText.AcTextAlignment.kTextAlignmentMiddleCenter:
                return AcDbMText.AttachmentPoint.kMiddleCenter;
            case AcDbText.AcTextAlignment.kTextAlignmentMiddleRight:
                return AcDbMText.AttachmentPoint.kMiddleRight;
            case AcDbText.AcTextAlignment.kTextAlignmentBottomLeft:
                return AcDbMText.AttachmentPoint.kBottomLeft;
            case AcDbText.AcTextAlignment.kTextAlignmentBottomCenter:
                return AcDbMText.AttachmentPoint.kBottomCenter;
            case AcDbText.AcTextAlignment.kTextAlignmentBottomRight:
                return AcDbMText.AttachmentPoint.kBottomRight;
            default:
                return AcDbMText.AttachmentPoint.kBottomCenter;
        }
    }

    internal static void InitializeStageB()
    {
        eam();
        // The stageBInitialized flag is set only after eam() returns, so it stays false if eam() throws.
        stageBInitialized = true;
    }
}
