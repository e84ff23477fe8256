namespace PELRIMEX.Core.Entities
{
    /// <summary>
    /// The parameter's value type, kept as an integer in IPRODUCT_PARAMETER; only the default is named.
    /// </summary>
    public enum ParameterType
    {
        ptText = 1
    }
}
