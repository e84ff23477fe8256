namespace ZenleRix.MEP.Electrical.Model
{
    /// <summary>
    /// Kind of load a circuit feeds. The names are the keys of the MinimumSection table.
    /// </summary>
    public enum OFCElectricalCircuitType
    {
        ectLight = 1,
        ectPoweOutles = 2,
        ectIndependent = 3,
        ectBackup = 4,
        ectPanel = 5
    }
}
