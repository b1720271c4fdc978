/*
 * Static helpers for Unix-time conversion, a fixed timestamp format, a tolerant time comparison,
 * case-insensitive enum parsing, a reverse-and-hyphenate string transform and a time-keyed XOR
 * encoding. Only the Unix-time conversions and IsSameTime write to Log.
 */
using System;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Text;

namespace weldaVo.Utilities
{
    public static class MiscUtility
    {
        /// <summary>
        /// Zero maps to default(DateTime), which is year 1 with Kind Unspecified, not to the epoch.
        /// Other values count seconds after the 1970 UTC epoch and come back with Kind Utc.
        /// </summary>
        public static DateTime FromUnixTime(long unixTime)
        {
            Log.TraceEnter();

            if (unixTime == 0)
                return new DateTime();

            DateTime start = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            DateTime result = start.AddSeconds(unixTime);

            Log.TraceExit();
            return result;
        }
        /// <summary>
        /// Local and Unspecified values are first converted to UTC as local time. Convert.ToInt64
        /// rounds to the nearest even number on ties, so 1.5 s gives 2 and 2.5 s also gives 2.
        /// </summary>
        public static long ToUnixTime(DateTime date)
        {
            Log.TraceEnter();

            DateTime start = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            var result = Convert.ToInt64((date.ToUniversalTime() - start).TotalSeconds);

            Log.TraceExit();
            return result;
        }

        /// <summary>
        /// Fields are written as they stand, with no conversion, and Z is appended whatever the
        /// Kind.
        /// </summary>
        public static string ToUTCFormat(DateTime dt)
        {
            return String.Format("{0:0000}-{1:00}-{2:00}T{3:00}:{4:00}:{5:00}.{6:000}Z",
                                    dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute,
                                    dt.Second, dt.Millisecond);
        }

        /// <summary>
        /// Returns 0 when both values fall in the same whole second, or in the same minute with
        /// seconds one apart; otherwise it returns the sign from DateTime.Compare. Example:
        /// 10:00:05.9 and 10:00:06.1 give 0, while 10:00:59 and 10:01:00 stay nonzero because the
        /// minute differs.
        /// </summary>
        public static int IsSameTime(DateTime firstTime, DateTime secondTime)
        {
            int result = DateTime.Compare(firstTime, secondTime);
            string relationship = string.Empty;

            if (result != 0)
            {
                if (firstTime.Date == secondTime.Date &&
                    firstTime.Hour == secondTime.Hour &&
                    firstTime.Minute == secondTime.Minute &&
                    firstTime.Second == secondTime.Second)
                {
                    result = 0;
                }
                else if (firstTime.Date == secondTime.Date &&
                         firstTime.Hour == secondTime.Hour &&
                         firstTime.Minute == secondTime.Minute)
                {
                    var diffSec = firstTime.Second - secondTime.Second;
                    if (diffSec == 1 || diffSec == -1)
                        result = 0;
                }
            }

            if (result == 0)
                relationship = "is the same time as";
            else if (result < 0)
                relationship = "is earlier than";
            else
                relationship = "is later than";

            Console.WriteLine("{0} {1} {2}", firstTime, relationship, secondTime);

            Log.Debug($"firstTime: {firstTime} {relationship} secondTime: {secondTime}, return: {result}");

            return result;
        }

        public static T ToEnum<T>(string value)
        {
            return (T)Enum.Parse(typeof(T), value, true);
        }

        /// <summary>
        /// Reverses the string. A 32-character result is split 8-4-4-4-12 with hyphens into 36
        /// characters; any other length is only reversed. A null input throws on ToCharArray.
        /// </summary>
        public static string RestoreString(string s)
        {
            string result = null;
            char[] charArray = s.ToCharArray();
            Array.Reverse(charArray);
            if (charArray.Length == 32)
            {
                char[] newCharArray = new char[36];
                int pos = 0;
                for (int i = 0; i < 32; ++i)
                {
                    if (i == 8 || i == 12 || i == 16 || i == 20)
                        newCharArray[pos++] = '-';

                    newCharArray[pos++] = charArray[i];
                }

                result = new string(newCharArray);
            }
            else
            {
                result = new string(charArray);
            }
            return result;
        }
        /// <summary>
        /// Counts whole t-second steps since the Unix epoch; with t = 30 and 95 seconds elapsed it
        /// returns floor(3.17) = 3.
        /// </summary>
        public static double SecondsSinceEpoch(int t = 30)
        {
            DateTime Jan1st1970 = new DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
            return Math.Floor((DateTime.UtcNow - Jan1st1970).TotalSeconds / t);
        }

        /// <summary>
        /// XORs each ASCII byte of s with the 8 bytes of the current step count, cycling through
        /// them, and returns the result as Base64. The output changes only when the step changes,
        /// and XOR with the same counter bytes undoes it. Non-ASCII characters become '?' before
        /// the XOR.
        /// </summary>
        public static string HashString(string s, int t = 30)
        {
            var timer = BitConverter.GetBytes((ulong)SecondsSinceEpoch(t));
            var bytes = System.Text.Encoding.ASCII.GetBytes(s);
            var i = 0;
            for (var j = 0; j < bytes.Length; j++)
            {
                bytes[j] = (byte)(bytes[j] ^ timer[i]);
                i = (i + 1) % 8;
            }

            return Convert.ToBase64String(bytes);
        }
    }
}
