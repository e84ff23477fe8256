using Autodesk.AutoCAD.Runtime;

[assembly: CommandClass(typeof(DrateNoCommands))]

/// <summary>
/// The module's commands with a managed body, as the native loader registered them; each is named
/// after its method in Module1. The relays to the MEP engine have no managed body and are not here.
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
}
