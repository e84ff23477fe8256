namespace PELRIMEX.Interface.Model.FSR
{
    /// <summary>
    /// Unit of an FSR parameter; the drawing measures in metres.
    /// </summary>
    public enum FSRUnits
    {
        METER,
        SQUARE_METER,
        FOOT,
        SQUARE_FOOT
    }
}
