namespace PELRIMEX.Core.Entities
{
    /// <summary>
    /// The way a parameter was created, kept as an integer in IPRODUCT_PARAMETER; only the default is named.
    /// </summary>
    public enum BuiltInParameterCreation
    {
        bipUserValue = 0
    }
}
