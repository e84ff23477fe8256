using Autodesk.AutoCAD.Runtime;

[assembly: ExtensionApplication(typeof(DrateNoApp))]

/// <summary>
/// The add-in's start: the CAD program calls Initialize when it loads the module and Terminate when it
/// unloads it, where the module's native loader set up the add-in and Module1.OnUnloadApp took it down.
/// </summary>
public class DrateNoApp : IExtensionApplication
{
    public void Initialize()
    {
    }

    public void Terminate()
    {
    }
}
