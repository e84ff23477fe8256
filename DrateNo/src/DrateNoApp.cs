using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Runtime.CompilerServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using PelreNor.LiveUpdater.ClientAPI;
using PelreNor.Utilities.Logger;
using PELRIMEX.Common.Interface.DataSources;
using PELRIMEX.Common.Interface.Factories;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.DAO.XmlDAO;
using PELRIMEX.Core.Factories;
using PELRIMEX.Core.Services;
using PELRIMEX.Interface.Model.FSR;
using PELRIMEX.Interface.UI;
using PELRIMEX.IO.File.Parser;
using PELRIMEX.MEP.Interface.Calculation.ColdWaterTank;
using PELRIMEX.MEP.Interface.Calculation.HydraulicPump;
using PELRIMEX.MEP.Interface.Calculation.Rainwater;
using PELRIMEX.MEP.Interface.Calculation.SewageDisposal;
using PELRIMEX.SysUpdate;
using PELRIMEX.SysUpdate.Interface;
using ZenleRix.FSR.Services;
using ZenleRix.MEP.Electrical;
using ZenleRix.ScheduleBOM;

[assembly: ExtensionApplication(typeof(DrateNoApp))]
[assembly: InternalsVisibleTo("DrateNo.Tests")]

/// <summary>
/// The add-in's start: the CAD program calls Initialize when it loads the module and Terminate when it
/// unloads it, where the module's native loader set up the add-in and Module1.OnUnloadApp took it down.
/// </summary>
public class DrateNoApp : IExtensionApplication
{
    /// <summary>
    /// The update check's outcome as PelreNor.LiveUpdater.ClientAPI reports it; an error that ends it is logged.
    /// </summary>
    internal static OFCUpdateRequestStatus? LiveUpdateResult;

    public void Initialize()
    {
        AppDomain.CurrentDomain.UnhandledException += Module1.OnUnhandledException;
        // The licence state (PELRIMEX.SysUpdate), as the native loader set it.
        DrateNoLicence.Check();
        // ZenleRix's licence flags: BOM and PES show the ad to free and trial users.
        ZenleRix.Utils.OFCCADServices.IsFree = DrateNoLicence.IsFree;
        ZenleRix.Utils.OFCCADServices.IsTrial = DrateNoLicence.IsTrial;
        ZenleRix.Utils.OFCCADServices.MainProductSeed = DrateNoLicence.MainProductSeed;
        // The schedules' licence checks: free mode places no table and offers no quote.
        OFCSchedulePELRIMEXServices.DoIsProductInFreeMode = delegate(out bool ret)
        {
            ret = DrateNoLicence.IsFree;
        };
        OFCSchedulePELRIMEXServices.DoCheckIsFreeAndReportMessage = delegate(out bool ret)
        {
            ret = DrateNoLicence.IsFree;
            if (ret)
            {
                Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("\nNot available in the free version.\n");
            }
        };

        InitializeContentLibrary();
        InitializeModule();
        AssignHooks();
        try
        {
            InitializeAuditorium();
        }
        catch (System.Exception objException) when (objException is BadImageFormatException || objException is MissingFieldException)
        {
            // The auditorium service keeps its WPF dialog in a static field: where WPF is missing (Mono)
            // it cannot load.
            ServiceLogger.LogError(objException);
        }

        // The program's own update check (PelreNor.LiveUpdater.ClientAPI), behind the licence state: not when the user cancelled it.
        if (DrateNoLicence.Result != PELRIMEXActivatorResult.CancelProductResult)
        {
            CheckForUpdates(PELRIMEXUpdateManager.GetCurrentSerialNumber(DrateNoLicence.MainProductSeed.ToString()));
        }
    }

    public unsafe void Terminate()
    {
        // The module's unload: its native half, the hydraulic tab and the content palette's place.
        Module1.OnUnloadApp(null, null);
    }

    /// <summary>
    /// What the module's native loader did at start: its init stages, the typical insertion, the
    /// ribbon tabs of the product type, the editor reactor, the current project and the insert
    /// request of the content palette, and the ads for free users.
    /// </summary>
    private static unsafe void InitializeModule()
    {
        Module1.InitializeStageA();
        Module1.InitializeStageB();
        Module1.StartupServices();
        Module1.CreateRibbonTabs();
        Module1.EnsureRibbonTabs();
        Module1.EnableEditorReactor((OFCEditorReactor*)Module1.CreateEditorReactor());
        CurrentProjectListener.GetProjectFromUI += Module1.GetCurrentProject;
        Application.DocumentManager.DocumentBecameCurrent += Module1.OnDocumentBecameCurrent;
        Application.DocumentManager.MdiActiveDocument.Database.ObjectErased += Module1.OnObjectErased;
        WindowController.OnInsertRequested += Module1.OnProductInsertRequested;
        AdService.CheckForAdsUpdates();
    }

    /// <summary>
    /// The hooks by which the calculations and the MEP report (PELRIMEX.MEP.Interface), ZenleRix's schedules and
    /// visibilities and the FSR parameters (PELRIMEX.Interface) reach the drawing and the content library.
    /// </summary>
    private static void AssignHooks()
    {
        OFCColdWaterTankService.OnPositionReport = Module1.TryPositionReport;
        OFCColdWaterTankService.OnCurrentDocName = Module1.ResolveDocumentName;
        OFCColdWaterTankService.OnDisablePosition = Module1.DisablePositionReport;
        PELRIMEX.MEP.Interface.ReportService.DoZoomBoundingBox = Module1.ZoomBoundingBox;
        ZenleRix.Interface.Visib.OFCVisibCADServices.onCheckComponents += Module1.HasVisibComponent;
        ZenleRix.Interface.Visib.ViewModel.VisibMainViewModel.onRemoveVisibOverride += Module1.ConfirmVisibRemoval;
        OFCHydraulicPumpService.OnCurrentDocName = Module1.ResolveDocumentName;
        OFCRainwaterService.OnCurrentDocName = Module1.ResolveDocumentName;
        OFCSewageDisposalService.OnCurrentDocName = Module1.ResolveDocumentName;
        OFCSchedulePELRIMEXServices.DoGetCatalogIdentifier = Module1.GetCatalogCode;
        OFCSchedulePELRIMEXServices.DoGetManufacturerIdentifier = Module1.GetManufacturerCode;
        OFCSchedulePELRIMEXServices.DoGetTypicalDescription = Module1.GetTypicalDescription;
        // The schedules and the special products read the drawing's products back.
        BRAVAFENScheduleCADServices.OnSearchItems = Module1.SearchScheduleItems;
        BRAVAFENScheduleCADServices.DoFieldsFromCategory = Module1.GetScheduleFields;
        BRAVAFENScheduleCADServices.GetDirReport = Module1.GetReportsFolder;
        BRAVAFENScheduleCADServices.GetGroupName = Module1.GetProductGroupName;
        BRAVAFENScheduleCADServices.OnReadEntitiesAssocArray = Module1.ReadProductEntities;
        BRAVAFENScheduleCADServices.OnCreatePELRIMEXProject = Module1.CreateProductsProject;
        ZenleRix.Pribelio.OFCPribelioService.OnCreateSpecialPELRIMEXProject = Module1.CreateSpecialProductsProject;
        ZenleRix.Pribelio.OFCPribelioService.OnApplyChangesInSpecialItems = Module1.ApplySpecialProductsChanges;
        ParameterModel.OnGetAreaByLinkedObjects = FSRService.GetAreaByLinkedObjects;
        ParameterModel.OnGetDimensionByLinkedObjects = FSRService.GetDimensionByLinkedObjects;
        ParameterModel.OnGetBimFilterByLinkedObjects = FSRService.GetBimFilterByLinkedObjects;
        // ZenleRix's electrical panels: the kits' power from the drawing, the rest from the MEP engine.
        OFCElectricalCADServices.OnRetrieveComponents = Module1.RetrieveComponents;
        OFCElectricalCADServices.OnTotalApparentPowerCircuitByIds = Module1.TotalApparentPowerCircuitByIds;
        OFCElectricalCADServices.OnTotalPowerAllKits = Module1.TotalPowerAllKits;
        OFCElectricalCADServices.DoAddCircuit = SyraRelMEPElectricalSystem.AddCircuit;
        OFCElectricalCADServices.DoMoveCircuit = SyraRelMEPElectricalSystem.MoveCircuit;
        OFCElectricalCADServices.DoUnmanagedUpdateCircuit = SyraRelMEPElectricalSystem.UpdateUnmanagedCircuit;
        OFCElectricalCADServices.DoDeleteCircuit = SyraRelMEPElectricalSystem.DeleteCircuit;
        OFCElectricalCADServices.OnUpdatePanels = SyraRelMEPElectricalSystem.UpdatePanels;
        OFCElectricalCADServices.OnUpdateUpdateGraphicsModifiedEnts = SyraRelMEPElectricalSystem.UpdateGraphicsModifiedEnts;
        OFCElectricalCADServices.OnRemoveReferenceCircuitItems = SyraRelMEPElectricalSystem.RemoveReferenceCircuitItems;
        OFCElectricalCADServices.OnRemoveExistOldReferencesCircuitSelection = SyraRelMEPElectricalSystem.RemoveExistOldReferencesCircuitSelection;
        OFCElectricalCADServices.OnCircuitPanelIdToManagedPanel = SyraRelMEPElectricalSystem.CircuitPanelIdToManagedPanel;
        OFCElectricalCADServices.DoSaveDistributionSystem = SyraRelMEPElectricalSystem.SaveDistributionSystem;
        OFCElectricalCADServices.OnAddReferencesKits = SyraRelMEPElectricalSystem.AddReferencesKits;
        OFCElectricalCADServices.OnFindGroupedCircuits = SyraRelMEPElectricalSystem.FindGroupedCircuits;
        OFCElectricalCADServices.OnTotalPowerByCircuitType = SyraRelMEPElectricalSystem.TotalPowerByCircuitType;
        OFCElectricalCADServices.GetDistributionSystem = SyraRelMEPElectricalSystem.GetDistributionSystem;
        OFCElectricalCADServices.OnRemoveExistReferencesByCircuit = SyraRelMEPElectricalSystem.RemoveExistReferencesByCircuit;
        OFCElectricalCADServices.DoGetNominalDiameter = SyraRelMEPElectricalSystem.GetNominalDiameter;
        OFCElectricalCADServices.DoGetCircuitPanel = SyraRelMEPElectricalSystem.GetCircuitPanel;
        try
        {
            AssignPreferencesHooks();
            AssignVisibWindowHooks();
        }
        catch (MissingFieldException objException)
        {
            // The preference tabs and the visibility window are WPF: where WPF is missing (Mono) they
            // cannot load.
            ServiceLogger.LogError(objException);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void AssignPreferencesHooks()
    {
        // Created here, not cached with the start's other hooks, whose cache could not load without WPF.
        ZenleRix.Interface.PreferenceSaveTab.OnChangeSaveProxy = new ZenleRix.Interface.PreferenceSaveTab.ChangeSaveProxy(Module1.SetSaveProxyFlag);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void AssignVisibWindowHooks()
    {
        ZenleRix.Interface.Visib.VisibMainWindow.OnCurrentClicked += new ZenleRix.Interface.Visib.VisibMainWindow.SelectOverride(Module1.SelectVisibOverride);
    }

    /// <summary>
    /// The auditorium commands (AUD, EAUD) run in full only with an activated licence; their chairs
    /// are placed as products are inserted.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void InitializeAuditorium()
    {
        ZenleRix.Auditorium.Controler.BRAVAFENAudService.OnRumInsertion = new ZenleRix.Auditorium.Controler.BRAVAFENAudService.RumInsertion(Module1.InsertAuditoriumBlock);
        ZenleRix.Auditorium.Controler.BRAVAFENAudService.Initialize(!DrateNoLicence.IsFree);
    }

    /// <summary>
    /// The content library (PELRIMEX.Common.Interface over PELRIMEX.Core and its XML DAO): its log, its services over the user's locations,
    /// the favourites, then the cache of locations, authors and libraries.
    /// </summary>
    private static void InitializeContentLibrary()
    {
        ServiceLogger.Initialize();
        ServiceManager.Initialize(new DefaultEntityFactoriesFactory(new LocalTypicalFactory(), new LibraryTypicalFactory(), new SmartSearchFactory(),
            new SharedFolderFactory(), new ModelFinishedItemFactory()), new XmlDAOFactory(ServiceMain.GetLocationDefaultRoamingPath(), new PELRIMEXParser()));
        ServiceFavorite.Initialize();
        try
        {
            InitializeContentCache();
        }
        catch (TypeInitializationException objException)
        {
            // The cache's models hold WPF types: where WPF is missing (Mono) it cannot load.
            ServiceLogger.LogError(objException);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void InitializeContentCache()
    {
        ServiceCache.Initialize();
    }

    /// <summary>
    /// Asks the update service named in the host's settings whether this version needs an update and,
    /// when the user agrees, downloads and installs it. Without a service address no check runs.
    /// </summary>
    private static void CheckForUpdates(string sUserSerialNumber)
    {
        NameValueCollection colSettings = ConfigurationManager.AppSettings;
        if (string.IsNullOrEmpty(colSettings["LiveUpdateServiceUrl"]))
        {
            return;
        }
        string sAddInFolder = Path.GetDirectoryName(typeof(DrateNoApp).Assembly.Location);
        string sVersion = typeof(DrateNoApp).Assembly.GetName().Version.ToString();
        try
        {
            LiveUpdateResult = BRAVAFENLiveUpdaterDefaultInterface.CheckProductVersion(null,
                new BRAVAFENLiveUpdaterServiceInfo(colSettings["LiveUpdateServiceUrl"], colSettings["LiveUpdateServiceKey"]),
                new BRAVAFENLiveUpdaterProductInfo(colSettings["LiveUpdateProductGUID"], colSettings["LiveUpdateLanguage"],
                    colSettings["LiveUpdatePlatform"], sVersion, colSettings["LiveUpdateSoftwareGUID"], sVersion, sUserSerialNumber, File.GetLastWriteTime(typeof(DrateNoApp).Assembly.Location)),
                colSettings["LiveUpdatePath"] ?? sAddInFolder,
                new BRAVAFENTextFileLogger(Path.Combine(sAddInFolder, "LiveUpdater.log")),
                new BRAVAFENRequestHttpInfo(colSettings["LiveUpdateHttpServer"], null, null));
        }
        catch (System.Exception excError)
        {
            ServiceLogger.LogMessage("*** ERROR checking for updates. See details below.");
            ServiceLogger.LogError(excError);
        }
    }
}
