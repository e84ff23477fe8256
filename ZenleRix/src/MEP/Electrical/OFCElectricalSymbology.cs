namespace ZenleRix.MEP.Electrical
{
    /// <summary>
    /// Symbol set of the electrical drawings: the Brazilian ABNT symbols, the ANSI ones or the
    /// user's own.
    /// </summary>
    public enum OFCElectricalSymbology
    {
        ABNT,
        ANSI,
        CUSTOM
    }
}
