namespace ZenleRix.MEP.Electrical.Model
{
    /// <summary>
    /// Number of phases of a distribution: single-phase, two-phase or three-phase.
    /// </summary>
    public enum OFCElectricalDistributionType
    {
        edtMono = 1,
        edtBi = 2,
        edtTri = 3
    }
}
