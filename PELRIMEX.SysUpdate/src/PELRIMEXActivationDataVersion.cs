namespace PELRIMEX.SysUpdate
{
    /// <summary>
    /// Version of the stored activation record: None builds the machine identifier from the MAC
    /// addresses, V1 from the disk and processor serial numbers.
    /// </summary>
    internal enum PELRIMEXActivationDataVersion
    {
        None,
        V1
    }
}
