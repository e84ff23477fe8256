namespace PELRIMEX.SysUpdate.Serial
{
    /// <summary>
    /// Reads the corporate serial number list.
    /// </summary>
    internal interface ICorporateSerialNumberDAO
    {
        void LoadSerialNumbers(System.Collections.Generic.ICollection<ISerialNumber> lstSerialNumbers);
    }
}
