namespace ZenleRix.Auditorium.Model
{
    /// <summary>
    /// Direction in which the seats of a row are numbered.
    /// </summary>
    public enum CfgIluIdDistrib
    {
        Left_To_Right
    }
}
