namespace PelreNor.Utilities.Math{
    /// <summary>
    /// The <c>OFCIUnit</c> interface must be implemented by every Unit class.
    /// </summary>
    public interface OFCIUnit
    {
        /// <summary>
        /// Gets the string that represents this unity
        /// </summary>
        /// <param name="dValue">double to be represented in this unit</param>
        /// <param name="iDecimalPlaces">number of decimal places</param>
        string GetRepresentation(double dValue, int iDecimalPlaces);

        /// <summary>
        /// Retuns the equivalent double value of a string that represents this unit
        /// </summary>
        /// <param name="sValue">string that represents this unit</param>
        /// <returns>equivalent double</returns>
        double GetValue(string sValue);
    }
}
