/*
 * Declares a callback that takes TrayEventHandlerArgs, and an interface whose Restore method takes
 * an owner window and returns an UpdateProcessResult.
 */
using PelreNor.Utilities.Logger;


namespace PelreNor.LiveUpdater.ClientAPI
{
    public delegate void TrayEventHandler(TrayEventHandlerArgs objArgs);

    public interface IRestoreFromTray
    {
        UpdateProcessResult Restore(System.Windows.Forms.IWin32Window objOwner);
    } 

}
