namespace ZenleRix.Auditorium.Model
{
    /// <summary>
    /// Kind of block that makes up a chair: the seat itself or an accessory on one side.
    /// </summary>
    public enum TypeBlock
    {
        Chair,
        AccessoryLeft,
        AccessoryRight,
        AccessoryCentral
    }
}
