namespace PELRIMEX.SysUpdate.Serial
{
    /// <summary>
    /// A corporate serial number and the product seed it belongs to.
    /// </summary>
    internal interface ISerialNumber
    {
        string Number { get; }

        string ProductSeed { get; }
    }
}
