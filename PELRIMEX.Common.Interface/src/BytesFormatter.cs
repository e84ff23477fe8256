/*
 * Turns a byte count into text in the largest binary unit it exceeds.
 */
using System;

namespace PELRIMEX.Common.Interface
{
    public static class BytesFormatter
    {
        public static string FormatBytes(long iBytes)
        {
            string[] lstSuffix = { "GB", "MB", "KB", "bytes" };
            long lngLimit = (long)Math.Pow(1024, (lstSuffix.Length - 1)); //Size of the largest unit

            foreach (string sSuffix in lstSuffix)
            {
                //Divide by the first unit the size exceeds
                if (iBytes > lngLimit)
                {
                    // Strict comparison: 1536 gives 1.5 KB, exactly 1024 gives 1024 bytes, and
                    // counts of 1 or less reach the text below.
                    return String.Format("{0:##.##} {1}", decimal.Divide((decimal)iBytes, (decimal)lngLimit), sSuffix);
                }
                lngLimit /= 1024;
            }
            return "0 bytes";
        }

    }
}
