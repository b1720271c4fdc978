using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Galtarix.Licensing.Activation.Constants;

namespace Galtarix.Licensing.Activation.LicenseTypes
{
    /// <summary>
    /// One line of an activation code: its kind, then its fields, separated by ';'. Licence lines
    /// carry their ID as the first field, e.g. "VOLUME;120;500;100;MONTH;20250630=50"; the other
    /// lines (header, checksum, machine, unlock, expiration) have no ID and report -1. Dates are
    /// written yyyymmdd. A line ends with the separators that LicenseActivation splits a code on.
    /// </summary>
    internal abstract class LicenseType
    {
        internal const int NoLicenseId = -1;
        internal const char FieldSeparator = ';';
        private static readonly string LineEnd = ResourceStrings.ᐁ("ᒤᑶᑳ");

        private string name;

        protected LicenseType(int licenseId)
        {
            LicenseID = licenseId;
        }

        public int LicenseID { get; private set; }

        /// <summary>
        /// A line that was given no name is known by its ID's built-in name.
        /// </summary>
        public virtual string Name
        {
            get { return name ?? GetLicenseName(LicenseID); }
            set { name = value; }
        }

        /// <summary>
        /// The kind, then the fields in line order.
        /// </summary>
        protected abstract IEnumerable<object> GetFields();

        public string GetLine()
        {
            return string.Join(FieldSeparator.ToString(), GetFields().Select(FormatField)) + LineEnd;
        }

        /// <summary>
        /// Throws a LicenseException when the line is not valid on the given day; most kinds have
        /// no rule of their own.
        /// </summary>
        public virtual void Validate(DateTime utcToday)
        {
        }

        /// <summary>
        /// The built-in names of the licences are in no file of this code base, so a licence is
        /// known by its number.
        /// </summary>
        public static string GetLicenseName(int licenseId)
        {
            return licenseId.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Parses one line; dbServerDateTime is the activation's server time, from which an
        /// evaluation's days are counted. A line of no known kind or with bad fields is refused.
        /// </summary>
        public static LicenseType GetLicenseType(string line, DateTime dbServerDateTime)
        {
            string[] f = line.Trim(LineEnd.ToCharArray()).Trim().Split(FieldSeparator);
            try
            {
                switch (f[0])
                {
                    case "HEADER":
                        return new LicenseHeader(f[1]);
                    case "CHECKSUM":
                        return new LicenseChecksum(ParseInt(f[1]), f[2]);
                    case "MACHINE":
                        return new MachineIdLicense(f[1]);
                    case "UNLOCK":
                        return new DateUnlock(ParseInt(f[1]));
                    case "EXPIRATION":
                        return new Expiration(DateHelper.ParseDate(f[1]));
                    case "NAME":
                        return new LicenseName(ParseInt(f[1]), f[2] == "1", string.Join(FieldSeparator.ToString(), f.Skip(3)));
                    case "EXPIRES":
                        return new ExpirationLicense(ParseInt(f[1]), DateHelper.ParseDate(f[2]));
                    case "EVALUATION":
                        return new EvaluationLicense(ParseInt(f[1]), ParseInt(f[2]), dbServerDateTime);
                    case "TEMPORARY":
                        return new TemporaryLicense(ParseInt(f[1]), DateHelper.ParseDate(f[2]));
                    case "SYSTEM":
                        return new SystemLicense(ParseInt(f[1]));
                    case "VOLUME":
                        return new VolumeLicense(ParseInt(f[1]), ParseLong(f[2]), ParseLong(f[3]),
                            (VolumeLicense.PeriodEnum)Enum.Parse(typeof(VolumeLicense.PeriodEnum), f[4]), f.Skip(5).Select(ParseVolume));
                    case "STATION":
                        return new StationLicense(ParseInt(f[1]), ParseLong(f[2]), ParseInt(f[3]), ParseInt(f[4]));
                }
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is OverflowException || e is ArgumentException)
            {
            }

            throw new LicenseException(typeof(LicenseType), SALicErrorCodes.BadLine, line);
        }

        private static int ParseInt(string text)
        {
            return int.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        private static long ParseLong(string text)
        {
            return long.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        private static KeyValuePair<DateTime, long> ParseVolume(string text)
        {
            string[] parts = text.Split('=');
            return new KeyValuePair<DateTime, long>(DateHelper.ParseDate(parts[0]), ParseLong(parts[1]));
        }

        internal static string FormatField(object value)
        {
            if (value is DateTime)
            {
                return ((DateTime)value).ToString("yyyyMMdd", CultureInfo.InvariantCulture);
            }

            if (value is KeyValuePair<DateTime, long>)
            {
                KeyValuePair<DateTime, long> volume = (KeyValuePair<DateTime, long>)value;
                return FormatField(volume.Key) + "=" + FormatField(volume.Value);
            }

            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
