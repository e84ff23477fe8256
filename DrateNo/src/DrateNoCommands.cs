using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Core.Entities;
using PELRIMEX.MEP.Interface;
using ZenleRix.MEP.Electrical.Model;

[assembly: CommandClass(typeof(DrateNoCommands))]

/// <summary>
/// The module's commands with a managed body, as the native loader registered them; each is named
/// after its method in Module1. The relays to the MEP engine have no managed body and are not here.
/// Then the openers of the windows only the native commands opened, each named after its window or
/// its opener's method; ZenleRix's windows are made in lambdas (or, for SaveProxy, a method of their own),
/// so that where WPF is missing each command still runs up to its window.
/// </summary>
public class DrateNoCommands
{
    [CommandMethod("INSERTPRODUCT")]
    public static void InsertProduct()
    {
        Module1.InsertProductCommand();
    }

    [CommandMethod("INSERTPRODUCTALIAS")]
    public static void InsertProductAlias()
    {
        Module1.InsertProductCommandAlias();
    }

    [CommandMethod("SHOWCONTENTPALETTE")]
    public static void ShowContentPalette()
    {
        Module1.ShowContentPaletteCommand();
    }

    [CommandMethod("SHOWSELECTSCALE")]
    public static void ShowSelectScale()
    {
        Module1.ShowSelectScale();
    }

    [CommandMethod("SHOWHYDRAULICPUMPWINDOW")]
    public static void ShowHydraulicPumpWindow()
    {
        Module1.ShowHydraulicPumpWindow();
    }

    [CommandMethod("SHOWSEWAGEDISPOSALWINDOW")]
    public static void ShowSewageDisposalWindow()
    {
        Module1.ShowSewageDisposalWindow();
    }

    [CommandMethod("CREATEELECTRICALKIT")]
    public static void CreateElectricalKit()
    {
        Module1.CreateElectricalKit();
    }

    [CommandMethod("INITDEFAULTVISIBILITY")]
    public static void InitDefaultVisibility()
    {
        Module1.InitDefaultVisibility();
    }

    [CommandMethod("RUNMEPCOLDWATERTANKWINDOW")]
    public static unsafe void RunMEPColdWaterTankWindow()
    {
        MEPDialogController.RunMEPColdWaterTankWindow(new IntPtr(AcNative.adsw_acadMainWnd()));
    }

    [CommandMethod("RUNMEPRAINWATERWINDOW")]
    public static unsafe void RunMEPRainWaterWindow()
    {
        MEPDialogController.RunMEPRainWaterWindow(new IntPtr(AcNative.adsw_acadMainWnd()));
    }

    [CommandMethod("RUNMEPSTYLESWINDOW")]
    public static unsafe void RunMEPStylesWindow()
    {
        MEPDialogController.RunMEPStylesWindow(new IntPtr(AcNative.adsw_acadMainWnd()), ServiceCache.MainLocation.Authors);
    }

    [CommandMethod("AUTOWIREMANAGER")]
    public static void AutoWireManager()
    {
        Module1.ShowOwnedDialog(() => new ZenleRix.Interface.MEP.Electrical.AutoWire.AutoWireManager());
    }

    [CommandMethod("DISTRIBUTIONSYSTEM")]
    public static void DistributionSystem()
    {
        List<OFCElectricalPanel> lstPanels = Module1.GetDrawingPanels();
        Module1.ShowOwnedDialog(() => new ZenleRix.Interface.MEP.Electrical.Distribution.DistributionSystem(lstPanels, new OFCElectricalSystem()));
    }

    [CommandMethod("EDITCONDUITS")]
    public static void EditConduits()
    {
        IDictionary<string, ObjectIdCollection> dicConduitsByDiameter = Module1.GetConduitsByDiameter();
        Module1.ShowOwnedDialog(() => new ZenleRix.Interface.MEP.Electrical.EditConduits.EditConduits(dicConduitsByDiameter, new Dictionary<string, double>()));
    }

    /// <summary>
    /// The drawing's panels with their circuit and sizing columns shown.
    /// </summary>
    [CommandMethod("ELECTRICALPANELMANAGER")]
    public static void ElectricalPanelManager()
    {
        List<OFCElectricalPanel> lstPanels = Module1.GetDrawingPanels();
        Module1.ShowOwnedDialog(() => new ZenleRix.Interface.MEP.Electrical.Circuit.ElectricalPanelManager(lstPanels, "1", "1"));
    }

    [CommandMethod("MEP_VIEWS")]
    public static void MEP_Views()
    {
        IPRODUCT objProduct = Module1.SelectLibraryProduct();
        if (objProduct != null)
        {
            Module1.ShowOwnedDialog(() => new ZenleRix.Interface.MEP.Hydraulic.View.MEP_Views(objProduct));
        }
    }

    [CommandMethod("SAVEPROXY")]
    public static unsafe void SaveProxy()
    {
        ShowSaveProxy(new IntPtr(AcNative.adsw_acadMainWnd()));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void ShowSaveProxy(IntPtr iParentHwnd)
    {
        ZenleRix.Interface.SaveProxy.ShowDialog(iParentHwnd);
    }

    [CommandMethod("VISIBMAINWINDOW")]
    public static void VisibMainWindow()
    {
        Module1.ShowOwnedDialog(() => new ZenleRix.Interface.Visib.VisibMainWindow());
    }

    /// <summary>
    /// The panel library checked against the part numbers of the drawing's products.
    /// </summary>
    [CommandMethod("RUNPANELSVALIDATE")]
    public static unsafe void RunPanelsValidate()
    {
        ZenleRix.PanelsTests.Controller.ControllerPanelsValidate.RunPanelsValidate(new IntPtr(AcNative.adsw_acadMainWnd()),
            Module1.GetCurrentProject().GetProducts().Select(objProduct => objProduct.ProductPartNumber).ToList());
    }
}
