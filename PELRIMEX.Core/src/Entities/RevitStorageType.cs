namespace PELRIMEX.Core.Entities
{
    /// <summary>
    /// The Revit storage type, kept as an integer in IPRODUCT_PARAMETER; only the default is named.
    /// </summary>
    public enum RevitStorageType
    {
        eNone = 0
    }
}
