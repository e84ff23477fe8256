namespace PELRIMEX.Core.Entities
{
    /// <summary>
    /// The Revit parameter status, kept as an integer in IPRODUCT_PARAMETER; only the default is named.
    /// </summary>
    public enum RevitParameterStatus
    {
        prmReadWrite = 0
    }
}
