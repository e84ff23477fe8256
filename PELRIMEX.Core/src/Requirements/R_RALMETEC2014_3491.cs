namespace PELRIMEX.Core.Requirements
{
    /// <summary>
    /// Traceability marker of requirement RALMETEC2014-3491: the types that fulfil it list it; it has no members.
    /// </summary>
    public interface R_RALMETEC2014_3491
    {
    }
}
