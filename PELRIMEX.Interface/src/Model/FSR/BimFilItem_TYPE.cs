namespace PELRIMEX.Interface.Model.FSR
{
    /// <summary>
    /// Kind of a BIM filter item.
    /// </summary>
    public enum BimFilItem_TYPE
    {
        FACADE_CLIPPING
    }
}
