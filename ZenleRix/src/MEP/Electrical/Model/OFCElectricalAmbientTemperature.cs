namespace ZenleRix.MEP.Electrical.Model
{
    /// <summary>
    /// Ambient temperature in degrees Celsius; each value is the temperature itself, the "temp" key
    /// of the TemperatureFactor table.
    /// </summary>
    public enum OFCElectricalAmbientTemperature
    {
        eat30 = 30
    }
}
