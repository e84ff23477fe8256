namespace ZenleRix.MEP.Electrical.Model
{
    /// <summary>
    /// Phase-to-neutral voltage of a distribution. Each value is the voltage itself, because the
    /// current calculations divide the power by (int)Voltage.
    /// </summary>
    public enum OFCElectricalDistributionVoltage
    {
        ev127 = 127,
        ev220 = 220
    }
}
