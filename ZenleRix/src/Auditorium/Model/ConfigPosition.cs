namespace ZenleRix.Auditorium.Model
{
    /// <summary>
    /// Position of a chair in its row, which decides the accessories it takes.
    /// </summary>
    public enum ConfigPosition
    {
        Central,
        Left,
        Right,
        Single
    }
}
