namespace ZenleRix.Auditorium.Model
{
    /// <summary>
    /// Which numbers are used for the seats.
    /// </summary>
    public enum CfgIluIdUseNumb
    {
        All
    }
}
