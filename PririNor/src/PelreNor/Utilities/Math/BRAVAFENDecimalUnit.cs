using System;

namespace PelreNor.Utilities.Math
{
	/// <summary>
	/// Plain decimal unit for display and parsing, using the current culture's separators.
	/// </summary>
	public class BRAVAFENDecimalUnit : OFCIUnit
	{
		public string GetRepresentation(double dValue, int iDecimalPlaces)
		{
            // Variables
            string sFormat = null;

            // Checks decimal number limit. When greater than 9, we represent the limit with a single 'N'
            if (iDecimalPlaces < 10)
            {
                // For 0 to 9 places the format becomes "N00".."N09", which .NET reads as N0..N9;
                // for 10 or more it is "N10" and up.
                sFormat = "N0" + iDecimalPlaces;
            }
            else
            {
                sFormat = "N" + iDecimalPlaces;
            }
    	
       		// Returns with right decimal places
			return dValue.ToString(sFormat);
		}

		public double GetValue(string sValue)
		{
			// Parses with the current culture, so "1,5" and "1.5" are read differently depending
			// on the machine's locale.
			return Convert.ToDouble(sValue);
		}
	}
}
