namespace ZenleRix.Interface.MEP.Hydraulic.View
{
    /// <summary>
    /// Side from which a product's drawing is rendered into a thumbnail.
    /// </summary>
    public enum ViewType
    {
        TOP,
        BOTTOM,
        FRONT,
        BACK,
        LEFT,
        RIGHT
    }
}
