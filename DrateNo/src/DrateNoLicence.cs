using PELRIMEX.SysUpdate;
using PELRIMEX.SysUpdate.Interface;

/// <summary>
/// The add-in's licence state. The start (DrateNoApp.Initialize) sets it once from the licence check
/// (011's PELRIMEXUpdateManager.StartProgram), as the native loader did; the commands read it.
/// </summary>
internal static class DrateNoLicence
{
    /// <summary>
    /// The product's seed, web-service key and name, which the native loader handed to the check;
    /// the sources do not record them.
    /// </summary>
    internal const int CONST_I_MAIN_PRODUCT_SEED = 1;
    internal const string CONST_S_WEB_SERVICE_KEY = "PELRIMEX";
    internal const string CONST_S_PRODUCT_NAME = "PELRIMEX";
    internal const int CONST_I_TRIAL_DAYS = 30;

    private static PELRIMEXActivatorResult _enumResult = PELRIMEXActivatorResult.ErrorResult;

    internal static PELRIMEXActivatorResult Result
    {
        get { return _enumResult; }
    }

    internal static int MainProductSeed
    {
        get { return CONST_I_MAIN_PRODUCT_SEED; }
    }

    /// <summary>
    /// Only a trial or a professional licence is more than free: an error or a cancelled wizard
    /// leaves the add-in free.
    /// </summary>
    internal static bool IsFree
    {
        get { return _enumResult != PELRIMEXActivatorResult.TrialProductResult && _enumResult != PELRIMEXActivatorResult.ProfessionalProductResult; }
    }

    internal static bool IsTrial
    {
        get { return _enumResult == PELRIMEXActivatorResult.TrialProductResult; }
    }

    /// <summary>
    /// Runs the licence check (it may show the activation wizard) and keeps its result.
    /// </summary>
    internal static void Check()
    {
        _enumResult = PELRIMEXUpdateManager.StartProgram(null, CONST_S_WEB_SERVICE_KEY, CONST_I_MAIN_PRODUCT_SEED.ToString(),
            CONST_S_PRODUCT_NAME, ActivationWizardType.Regular, CONST_I_TRIAL_DAYS);
    }
}
