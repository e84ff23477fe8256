namespace PELRIMEX.Core.Requirements
{
    /// <summary>
    /// Traceability marker of requirement RALMETEC2013-0016: the types that fulfil it list it; it has no members.
    /// </summary>
    public interface R_RALMETEC2013_0016
    {
    }
}
