namespace PELRIMEX.Interface.Model.FSR
{
    /// <summary>
    /// How an FSR parameter's project value is taken from the drawing: typed in, the area of the
    /// linked polylines, the measurement of the linked dimensions, or the area of the polylines
    /// chosen through the BIM filter.
    /// </summary>
    public enum FSRSelection
    {
        MANUAL,
        AREA,
        DIMENSION,
        BIM_FILTER
    }
}
