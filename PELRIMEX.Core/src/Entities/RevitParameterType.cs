namespace PELRIMEX.Core.Entities
{
    /// <summary>
    /// The Revit parameter type, kept as an integer in IPRODUCT_PARAMETER; only the default is named.
    /// </summary>
    public enum RevitParameterType
    {
        UNKNOWN = 0
    }
}
