namespace PELRIMEX.SysUpdate.Interface
{
    /// <summary>
    /// Result of the licence check. The numeric value is stored in the install INI file
    /// (LastRegistryWizard), so the order must not change.
    /// </summary>
    public enum PELRIMEXActivatorResult
    {
        ErrorResult,
        CancelProductResult,
        /// <summary>The free (LITE) edition.</summary>
        FreeProductResult,
        TrialProductResult,
        ProfessionalProductResult
    }
}
