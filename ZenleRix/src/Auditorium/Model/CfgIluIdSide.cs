namespace ZenleRix.Auditorium.Model
{
    /// <summary>
    /// Sides of the row whose chairs get the identification.
    /// </summary>
    public enum CfgIluIdSide
    {
        All
    }
}
