namespace ZenleRix.Auditorium.Model
{
    /// <summary>
    /// Which chairs of a side are numbered.
    /// </summary>
    public enum CfgIluIdAlternate
    {
        All
    }
}
