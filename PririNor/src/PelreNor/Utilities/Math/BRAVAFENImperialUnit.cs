using System;
using System.Text;
using System.Windows.Forms;

namespace PelreNor.Utilities.Math
{
    /// <summary>
    /// Represents values in the imperial system of measure (feet and inches), with alterable decimal place.
    /// </summary>
    public class BRAVAFENImperialUnit : OFCIUnit
    {
        #region Constants and Readonlys

        private static string CONST_S_FEETS_REPRESENTATION              = "{0}'-";
        private static string CONST_S_INCHES_REPRESENTATION             = "{0}\"";
        private static string CONST_S_FRACTION_REPRESENTATION           = "{0} {1}/{2}";

        private static char   CONST_C_IMPERIAL_MEASURE_SEPARATOR        = '-';
        private static char   CONST_C_FEET_SYMBOL                       = '\'';
        private static char   CONST_C_INCH_SYMBOL                       = '\"';

        private static int    CONST_I_INCHES_BY_FEET                    = 12;
        /// <summary>
        /// Only powers of two up to 256 count as valid imperial fraction denominators.
        /// </summary>
        private static int[]  CONST_ARR_POSSIBLE_DENOMINATORS           = new int[] {2, 4, 8, 16, 32, 64, 128, 256};

        #endregion

        /// <summary>
        /// Converts value passed using decimal places on imperial system of measure. The value is rounded
        /// to the given decimal places before its fraction is calculated.
        /// </summary>
        /// <param name="dValue">Double value in inches.</param>
        /// <param name="iDecimalPlaces">Represents the decimal places to be used.</param>
        /// <returns>An index value represented with ' and " symbols.</returns>
        public string GetRepresentation(double dValue, int iDecimalPlaces)
        {
            // Rounding first bounds the fraction digits: 2 places gives at most a denominator of
            // 100 before reduction.
            dValue = System.Math.Round(dValue, iDecimalPlaces);

            // The cast truncates toward zero, so a negative value with a fraction is less than its
            // truncation: it is written as its magnitude after a minus sign.
            int iIntegerPart = (int) dValue;

            // Verifies if has decimal values
            if (dValue > iIntegerPart)
            {
                // Variables
                string sDecimalPart = dValue.ToString();
                
                // Gets indexes
                int iDecimalIndex = sDecimalPart.IndexOf(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);

                // Gets decimal part
                sDecimalPart = sDecimalPart.TrimEnd('0').Substring(iDecimalIndex+1);

                // Fraction representation:
                // pNF/pNY | pY/pNY * pNF/pNF     => 1/3 * 4/4 =  4/12
                // pNF/pNY | pNY/pNY * pNF/pNY    => 2/4 * 2/2 =  4/8

                // Denominator value
                int iFractionDenominator    = Convert.ToInt32(sDecimalPart);

                // Numerator multiplier
                int iDenominatorMultiplier  = (int) System.Math.Pow(10, sDecimalPart.Length);

                int iDenominator = 2;

                // Reduces by trial division. At each step it divides out the current divisor while
                // it divides both values, otherwise it tries the next one. Example: 375/1000
                // reduces to 3/8.
                while (iDenominator <= iFractionDenominator && iDenominator <= iDenominatorMultiplier)
                {
                    int iRemainder = iFractionDenominator % iDenominator;
                    int iMultiplierRemainder = iDenominatorMultiplier % iDenominator;

                    if (iRemainder > 0 || iMultiplierRemainder > 0)
                    {
                        iDenominator++;
                        continue;
                    }
                    
                    iFractionDenominator /= iDenominator;
                    iDenominatorMultiplier /= iDenominator;
                }

                // The arguments here are numerator then denominator, in the order
                // GetImperialRepresentation expects.
                return GetImperialRepresentation(iIntegerPart, iFractionDenominator, iDenominatorMultiplier);
            }
            else if (dValue < iIntegerPart)
            {
                return "-" + GetRepresentation(-dValue, iDecimalPlaces);
            }
            else
            {
                return GetImperialRepresentation(iIntegerPart, 0, 0);
            }
        }

        /// <summary>
        /// Joins the integer and fraction part in a imperial representation, adding default symbols.
        /// </summary>
        /// <param name="iIntegerPart">Integer part of the value in inches.</param>
        /// <param name="iFractionNumerator">Fraction numerator part.</param>
        /// <param name="iFractionDenominator">Fraction denominator part.</param>
        /// <returns>An index value represented with ' and " symbols.</returns>
        private string GetImperialRepresentation(int iIntegerPart, int iFractionNumerator, int iFractionDenominator)
        {
            // Variables
			int iFeets = 0;

            // Adjusts integer part and feets
            if (iIntegerPart > CONST_I_INCHES_BY_FEET)
			{
				// Example: 27 inches becomes 2 feet with 3 inches left over.
				iFeets = iIntegerPart / CONST_I_INCHES_BY_FEET;
				iIntegerPart = iIntegerPart % CONST_I_INCHES_BY_FEET;
			}

            // Checks fraction
            if (iFractionDenominator > 0)
            {
                // Validation flag
                bool bValid = false;

                // Search valid imperial fraction (multiple base 2, 256 max)
                foreach (int iDenominatorPossibility in CONST_ARR_POSSIBLE_DENOMINATORS)
                {
                    // Verifies fraction denominator
                    if (iDenominatorPossibility == iFractionDenominator)
                    {
                        bValid = true;
                    }
                }

                // Calculates best approximation
                if (! bValid)
                {
                    // Old fraction representation
                    double dFraction = (double) iFractionNumerator / (double) iFractionDenominator;

                    // New fraction start point (denominator with 256 as main value)
                    iFractionDenominator = CONST_ARR_POSSIBLE_DENOMINATORS[CONST_ARR_POSSIBLE_DENOMINATORS.Length-1];

                    // New fraction numerator initial value
                    iFractionNumerator = (int)((double) iFractionDenominator * dFraction + 0.5d);

                    // Fraction normalize
                    while (iFractionNumerator > 0 && iFractionNumerator % 2 == 0)
                    {
                        iFractionNumerator /= 2;
                        iFractionDenominator /= 2;
                    }

                    // New fraction representation
                    double dNewFraction = (double) iFractionNumerator / (double) iFractionDenominator;

                    // Verifies fraction representation
                    if (dFraction - dNewFraction > 0.5d / CONST_ARR_POSSIBLE_DENOMINATORS[CONST_ARR_POSSIBLE_DENOMINATORS.Length-1])
                    {
                        iFractionNumerator++;
                    }
                    else if (dNewFraction - dFraction > 0.5d / CONST_ARR_POSSIBLE_DENOMINATORS[CONST_ARR_POSSIBLE_DENOMINATORS.Length-1])
                    {
                        iFractionNumerator--;
                    }

                    // A fraction rounded up to 1/1 is carried into a whole inch
                    if (iFractionNumerator == iFractionDenominator)
                    {
                        return GetImperialRepresentation(iFeets * CONST_I_INCHES_BY_FEET + iIntegerPart + 1, 0, 0);
                    }
                }
            }

            StringBuilder objFormatBuilder = new StringBuilder();

            // Feets representation
            if (iFeets > 0)
            {
                objFormatBuilder.Append(string.Format(CONST_S_FEETS_REPRESENTATION, iFeets));
            }

            // Inches fraction
            string sFractionRepresentation = null;

            // A numerator rounded to zero falls through and prints only the whole inches.
            if (iFractionNumerator > 0 && iFractionDenominator > 0)
            {
                // Checks integer part
                if (iIntegerPart > 0)
                {
                    sFractionRepresentation = string.Format(CONST_S_FRACTION_REPRESENTATION, iIntegerPart,
                        iFractionNumerator, iFractionDenominator);
                }
                else
                {
                    // With no whole part the format leaves a leading space, which Trim removes,
                    // giving for example 3/8".
                    sFractionRepresentation = string.Format(CONST_S_FRACTION_REPRESENTATION, string.Empty,
                        iFractionNumerator, iFractionDenominator).Trim();
                }
            }
            else
            {
                sFractionRepresentation = iIntegerPart.ToString();
            }

			// Returns value with incluso symbol
			objFormatBuilder.Append(string.Format(CONST_S_INCHES_REPRESENTATION, sFractionRepresentation));

			// Returns value
			return objFormatBuilder.ToString();
        }

        /// <summary>
        /// Gets the imperial system value of a string, verifies the correct representation and converts it to
        /// a double value in inches.
        /// </summary>
        /// <param name="sValue">String value passed</param>
        /// <returns>The equivalent double value in inches</returns>
        public double GetValue(string sValue)
        {
            // Trims value
            sValue = sValue.Trim();

            // Contains signal
            int iSignal = 1;

            // If contains negative value, remove the negative signal before converting
            if (sValue[0] == '-')
            {
                // Inverts signal
                iSignal = -1;

                // Removes not neccessary character
                sValue = sValue.Remove(0, 1);
            }

            // Final double values
            double dFoot = 0;
            double dInches = 0;

            // Split in tokens
            string[] arrTokens = sValue.Split(CONST_C_IMPERIAL_MEASURE_SEPARATOR);

            if (arrTokens.Length == 2)
            {
                // Foots and inches expressions
                dFoot = GetUnitValue(arrTokens[0], CONST_C_FEET_SYMBOL);
                dInches = GetUnitValue(arrTokens[1], CONST_C_INCH_SYMBOL);
            }
            else if (arrTokens.Length == 1)
            {
                // Foot or inches expression
                if (sValue.IndexOf(CONST_C_FEET_SYMBOL) > -1)
                {
                    dFoot = GetUnitValue(sValue, CONST_C_FEET_SYMBOL);
                }
                else
                {
                    // Try inches unit
					try
					{
						dInches = GetUnitValue(sValue, CONST_C_INCH_SYMBOL);
					}
					catch (ArgumentException)
					{
						// Try fraction alone
						dInches = GetFractionValue(sValue);
					}
                }
            }
            else
            {
                // More than 1 measure separator found... exception!
                throw new ArgumentException();
            }

            // Feet are converted at 12 inches per foot and added to the inches before the sign is
            // applied, so the sign covers the whole value.
            return ((dFoot * CONST_I_INCHES_BY_FEET) + dInches) * iSignal;
        }

        /// <summary>
        /// Get a unit value (inches or feet)
        /// </summary>
        /// <param name="sValue">Unit string with fraction</param>
        /// <param name="cUnitSymbol">Unit symbol ( ' or " )</param>
        /// <returns>Double value for inches conversion.</returns>
        private double GetUnitValue(string sValue, char cUnitSymbol)
        {
            // Verifies unit inclusion
            int iUnitIndex = sValue.IndexOf(cUnitSymbol);

            // Gets value without unit
            if (iUnitIndex == -1)
            {
                throw new ArgumentException("Missing unit symbol: " + cUnitSymbol);
            }
            else if (iUnitIndex == 0 || iUnitIndex != (sValue.Length - 1))
            {
                throw new FormatException();
            }
            else
            {
                return GetFractionValue(sValue.Remove(iUnitIndex, 1));
            }
        }

        /// <summary>
        /// Gets a fraction value
        /// </summary>
        /// <param name="sValue">Unit string with fraction</param>
        /// <returns>Double value in inches</returns>
        private double GetFractionValue(string sValue)
        {
            // Trims result
            sValue = sValue.Trim();

            // Verified valid format
			if (sValue == string.Empty)
			{
				throw new ArgumentException();
			}

            // Variables
            int    iNumerator     = 0;
            double dFraction      = 0;

            // Value themselves by whitespace and gets values
            string[] arrTokens = sValue.Split(' ');

            if (arrTokens.Length == 2)
            {
                // Separate integer part and fraction
                iNumerator = GetInteger(arrTokens[0]);
                dFraction = GetDouble(arrTokens[1]);
            }
            else if (arrTokens.Length == 1)
            {
                // Verifies fraction or integer
                if (sValue.IndexOf('/') > -1)
                {
                    dFraction = GetDouble(sValue);
                }
                else
                {
                    iNumerator = GetInteger(sValue);
                }
            }
			else
			{
				// More than 1 whitespace found. Exception!
				throw new ArgumentException();
			}

            // Returns value
            return iNumerator + dFraction;
        }

        /// <summary>
        /// Converts a value to integer
        /// </summary>
        /// <param name="sValue">Multiple construction part.</param>
        /// <returns>Converted value of the value string</returns>
        private int GetInteger(string sValue)
        {
            return Convert.ToInt32(sValue);
        }

        /// <summary>
        /// Converts the imperial format fraction value to double value
        /// </summary>
        /// <param name="sFractionValue">String with a imperial fraction valiue.</param>
        /// <returns>The double value of the numerator divided by denominator.</returns>
        private double GetDouble(string sFractionValue)
        {
            // Splits value
            string[] arrTokens = sFractionValue.Split('/');

            // Values being fraction
            int iNumerator = Convert.ToInt32(arrTokens[0]);
            int iDenominator = Convert.ToInt32(arrTokens[1]);

            // Returns double representation
            return (double) iNumerator / (double) iDenominator;
        }
    }
}
