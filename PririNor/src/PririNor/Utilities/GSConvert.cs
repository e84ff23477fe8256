/*
 * Static helpers for loose conversions: an object to an int, a stream's contents to a byte array,
 * and a DateTime to a date-time string for SQL Server. The first two catch every exception and
 * return a fallback value instead of throwing.
 */
using System;
using System.IO;

namespace PririNor.Utilities
{

    /// <summary>
    /// Summary description for GSConvert.
    /// </summary>
    public abstract class GSConvert
    {

        #region General Methods

        public static int ToInt(Object vValue)
        {

            // Stays 0 when conversion throws, so a value like "abc" gives 0. Convert.ToInt32 also
            // turns null into 0 and rounds fractions to even, so 2.5 gives 2 and 3.5 gives 4.
            int iValue = 0;

            try
            {
                iValue = Convert.ToInt32(vValue);
            }
            catch
            {
                //Impossibility to convert
            }

            return iValue;

        }

        public static Byte[] ToByteArray(Stream objStream)
        {

            Byte[] bImage = null;


            try
            {

                // The buffer is sized from Length before a single Read call. A stream without a
                // readable Length fails here, and the method then returns null.
                bImage = new Byte[objStream.Length];
                objStream.Read(bImage, 0, (Int32)objStream.Length);

            }
            catch
            {
                //Conversion Error
            }

            return bImage;

        }

        #endregion

        #region SQLServer methods
        public static string DateTimeToSQLServer(DateTime objDateTime)
        {


            string sReturn = "";
            string sDash = "-";
            string sMilissegundo = ".";
            string sDPonto = ":";
            string sAntesdaHora = " ";

            // Builds year-month-day hour:minute:second.milliseconds. Only the milliseconds are
            // zero-padded, so 5 minutes and 7 ms come out as "5" and "007".
            sReturn = objDateTime.Year.ToString() + sDash;
            sReturn = sReturn + objDateTime.Month.ToString() + sDash;
            sReturn = sReturn + objDateTime.Day.ToString() + sAntesdaHora;
            sReturn = sReturn + objDateTime.Hour.ToString() + sDPonto;
            sReturn = sReturn + objDateTime.Minute.ToString() + sDPonto;
            sReturn = sReturn + objDateTime.Second.ToString() + sMilissegundo;
            sReturn = sReturn + objDateTime.Millisecond.ToString("000");

            return sReturn;

        }
        #endregion

    }

}
