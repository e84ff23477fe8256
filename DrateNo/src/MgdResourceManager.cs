/*
 * Looks up localized strings through one lazily created shared instance, which public callers
 * reach through the static GetString. On construction it prefers a file-based resource set found
 * next to the assembly's location, and falls back to resources embedded in the assembly when
 * probing the file-based set throws. Every lookup is wrapped so that a failure is logged, the
 * manager is rebuilt for later calls, and an empty string is returned instead of an exception.
 */
using System;
using System.Text;
using System.Resources;
using PELRIMEX.Common.Interface.Services;
using PELRIMEX.Interface.Localization;
using System.IO;

public class MgdResourceManager
{
    private ResourceManager _objResourceManager;

    private static MgdResourceManager _objCurrentInstance = null;

    #region Declaration/Constructor
    private MgdResourceManager()
    {
        InitializeAttributes();
    }
    #endregion
    #region Methods

    /// <summary>
    /// The probe lookup right after creation makes a missing or unreadable file-based resource set
    /// fail here, where it can be caught and replaced by the embedded resources, rather than on a
    /// caller's first lookup.
    /// </summary>
    private void InitializeAttributes()
    {
        string sExecutableLocation;
        System.Reflection.Assembly objAssembly = this.GetType().Assembly;

        sExecutableLocation = Path.GetDirectoryName(objAssembly.Location);
        _objResourceManager = ResourceManager.CreateFileBasedResourceManager("DrateNo.Resources", sExecutableLocation, null);

        try
        {
            _objResourceManager.GetString("");
        }
        catch(System.Exception)
        {
            _objResourceManager = new ResourceManager("DrateNo.Resources", objAssembly);
        }
    }

    /// <summary>
    /// The culture override is restored in the finally block whether the lookup succeeds or throws.
    /// On failure the manager is rebuilt before returning, so the next call starts from a fresh
    /// resource set.
    /// </summary>
    private string GetResourceString(string sResourceKey)
    {
        String sResult;

        PELRIMEX.Interface.Localization.OFCCultureOverride objCultureOverride = new PELRIMEX.Interface.Localization.OFCCultureOverride();

        try
        {
            sResult = _objResourceManager.GetString(sResourceKey);
        }
        catch (System.Exception objException)
        {
            ServiceLogger.LogMessage(String.Format("*** WARNING: it was not possible to get the localized string for [{0}] (CommandsMgd Resource Manager). See details below.", sResourceKey));
            ServiceLogger.LogError(objException);
            InitializeAttributes();
            sResult = String.Empty;
        }
        finally
        {
            objCultureOverride.Restore();
        }
        return sResult;
    }

    private static void SetupResourceManager()
    {
        if(_objCurrentInstance == null)
        {
            _objCurrentInstance = new MgdResourceManager();
        }
    }

    /// <summary>
    /// Creates the shared instance on first use; the instance is not guarded by a lock.
    /// </summary>
    public static string GetString(string sResourceKey)
    {
        if(_objCurrentInstance == null)
        {
            _objCurrentInstance = new MgdResourceManager();
        }
        if(_objCurrentInstance != null)
        {
            return _objCurrentInstance.GetResourceString(sResourceKey);
        }
        return String.Empty;
    }
    #endregion
}
