namespace PELRIMEX.Requirements
{
    /// <summary>
    /// Traceability marker of requirement R0004: the types that fulfil it list it; it has no members.
    /// </summary>
    public interface R0004
    {
    }
}
