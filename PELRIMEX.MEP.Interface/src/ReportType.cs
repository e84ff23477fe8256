namespace PELRIMEX.MEP.Interface
{
    /// <summary>
    /// Type enum for report
    /// </summary>
    public enum ReportType
    {
        /// <summary>
        /// Names the calculation a report comes from.
        /// </summary>
        ColdWater,
        Sewer,
        ElectricalAutoWire
    }
}
