namespace PELRIMEX.Interface.Model.FSR
{
    /// <summary>
    /// How an FSR parameter's project value must compare with its value.
    /// </summary>
    public enum FSRRule
    {
        EQUAL,
        MINIMUM,
        MAXIMUM
    }
}
