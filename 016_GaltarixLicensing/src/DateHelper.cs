/*
 * Supplies date helpers for license code: a clock that can be replaced, text for optional dates,
 * parsing of eight-digit dates, and comparisons by calendar day.
 */
using System;
using System.Globalization;
using Galtarix.Licensing.Activation.Constants;
using Galtarix.Licensing.Activation.LicenseTypes;

namespace Galtarix.Licensing
{
    internal class DateHelper
    {
        /// <summary>
        /// UtcToday reads the clock through this delegate, so replacing it changes "today" for
        /// every caller of UtcToday.
        /// </summary>
        public static Func<DateTime> UtcNow = () => DateTime.UtcNow;

        public static string FormatDate(DateTime? dt)
        {
            // A null date and DateTime.MinValue both count as no date and get the same fixed text.
            if (dt == null || dt == DateTime.MinValue)
            {
                return ResourceStrings.ᐁ("ᒖᒚ");
            }
            else
            {
                return string.Format(CultureInfo.InvariantCulture, ResourceStrings.ᐁ("ᓤᒙᒣᓢᓢᓢᓢᒶᒶᓍᓍᓦ"), dt);
            }
        }

        public static DateTime ParseDate(string dt)
        {
            int i;
            // The length is checked before trimming, so the string must be exactly eight
            // characters and all digits.
            if (string.IsNullOrEmpty(dt) || dt.Length != 8 || !int.TryParse(dt.Trim(), out i))
            {
                throw new LicenseException(typeof(DateHelper), SALicErrorCodes.BadDate);
            }

            // The number splits by position: i / 10000 gives the first four digits as the year, (i
            // % 10000) / 100 the middle two as the month, and i % 100 the last two as the day.
            return new DateTime(i / 10000, (i % 10000) / 100, i % 100);
        }

        public static DateTime OleEpoch = new DateTime(1899, 12, 30, 0, 0, 0, DateTimeKind.Unspecified);

        public static DateTime UtcToday()
        {
            var now = UtcNow();
            // The time of day is dropped, and the three-argument constructor gives a Kind of
            // Unspecified.
            now = new DateTime(now.Year, now.Month, now.Day);
            return now;
        }

        public static bool IsAfterDate(DateTime? date1, DateTime date2)
        {
            if (date1.HasValue)
            {
                // Only calendar days are compared. A missing date1 is never passed, so the result
                // is false.
                return date2.Date > date1.Value.Date;
            }

            return false;
        }
    }
}
