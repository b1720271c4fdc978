/*
 * Extension methods giving a DateTime's month start at midnight and its month end at the final
 * millisecond.
 */
using System;

namespace OnBaseAPI
{
    public static class DateTimeExtensions
    {
        public static DateTime FirstDayOfMonth(this DateTime dt)
        {
            return new DateTime(dt.Year, dt.Month, 1);
        }

        public static DateTime LastDayOfMonthLastMs(this DateTime dt)
        {
            // DaysInMonth picks the real last day, so a leap-year February ends on day 29 at
            // 23:59:59.999.
            return new DateTime(dt.Year, dt.Month, DateTime.DaysInMonth(dt.Year, dt.Month), 23, 59, 59, 999);
        }
    }
}
