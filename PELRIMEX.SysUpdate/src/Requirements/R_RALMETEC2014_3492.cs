namespace PELRIMEX.SysUpdate.Requirements
{
    /// <summary>
    /// Traceability marker of requirement RALMETEC2014-3492 (corporate serial numbers): the types
    /// that fulfil it list it; it has no members.
    /// </summary>
    internal interface R_RALMETEC2014_3492
    {
    }
}
