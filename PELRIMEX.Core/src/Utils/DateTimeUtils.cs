/*
 * Compares two DateTime values to whole-second precision. It checks year, month, day, hour, minute
 * and second in that order and returns the comparison of the first field that differs.
 */
using System;

namespace PELRIMEX.Core.Utils
{
    public static class DateTimeUtils
    {
        public static bool IsSameDateTime(DateTime dtDate1, DateTime dtDate2)
        {
            return CompareDate(dtDate1, dtDate2) == 0;
        }

        /// <summary>
        /// True when dtDate1 is later than dtDate2 or falls within the same second.
        /// </summary>
        public static bool IsNewerOrSameDateTime(DateTime dtDate1, DateTime dtDate2)
        {
            return CompareDate(dtDate1, dtDate2) >= 0;
        }

        /// <summary>
        /// Fractions of a second and DateTimeKind are ignored, so 10:00:00.100 and 10:00:00.900 on
        /// the same day compare equal. The result is the int CompareTo of the first differing
        /// field, so only its sign matters: on the same day, hours 9 and 14 give a negative value.
        /// </summary>
        public static int CompareDate(DateTime dtDate1, DateTime dtDate2)
        {
            if (dtDate1.Year == dtDate2.Year)
            {
                if (dtDate1.Month == dtDate2.Month)
                {
                    if (dtDate1.Day == dtDate2.Day)
                    {
                        if (dtDate1.Hour == dtDate2.Hour)
                        {
                            if (dtDate1.Minute == dtDate2.Minute)
                            {
                                if (dtDate1.Second == dtDate2.Second)
                                {
                                    return 0;
                                }
                                else
                                {
                                    return dtDate1.Second.CompareTo(dtDate2.Second);
                                }
                            }
                            else
                            {
                                return dtDate1.Minute.CompareTo(dtDate2.Minute);
                            }
                        }
                        else
                        {
                            return dtDate1.Hour.CompareTo(dtDate2.Hour);
                        }
                    }
                    else
                    {
                        return dtDate1.Day.CompareTo(dtDate2.Day);
                    }
                }
                else
                {
                    return dtDate1.Month.CompareTo(dtDate2.Month);
                }
            }
            else
            {
                return dtDate1.Year.CompareTo(dtDate2.Year);
            }
        }
    }
}
