using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;
using Galtarix.Licensing.Activation.LicenseTypes;

namespace Galtarix.Licensing.SharedData
{
    /// <summary>
    /// A line item for license usage.
    /// </summary>
    [DataContract]
    internal partial class LicenseUsageDetailData : IComparable<LicenseUsageDetailData>
    {
        /// <summary>
        /// Gets the unique identifier for this usage line.
        /// </summary>
        [DataMember]
        public Guid UniqueId { get; private set; }

        /// <summary>
        /// Gets the system activation ID for this line.
        /// </summary>
        [DataMember]
        public Guid SystemActivationId { get; private set; }

        [DataMember]
        public int LicenseId { get; private set; }

        [DataMember]
        public VolumeType VolumeType { get; private set; }

        [DataMember]
        public DateTime? ExpirationDate { get; private set; }

        [DataMember]
        public long UsageCount { get; private set; }

        [DataMember]
        public DateTime? PeriodStart { get; private set; }

        [DataMember]
        public DateTime Updated { get; private set; }

        [DataMember]
        public Guid Version { get; private set; }

        [DataMember]
        public long MaxUsage { get; private set; }

        [DataMember]
        public VolumeLicense.PeriodEnum PeriodTime { get; private set; }


        /// <summary>
        /// Every field is assigned as given; for a periodic line the period start is expected to be
        /// present, and this is checked only in debug builds.
        /// </summary>
        internal LicenseUsageDetailData(Guid uniqueId, Guid systemActivationId, int licenseId, VolumeType volumeType,
            DateTime? expirationDate, long usageCount, DateTime? periodStart, DateTime updated, Guid version, long maxUsage,
            VolumeLicense.PeriodEnum periodTime)
        {
            UniqueId = uniqueId;
            SystemActivationId = systemActivationId;
            LicenseId = licenseId;
            VolumeType = volumeType;
            ExpirationDate = expirationDate;
            UsageCount = usageCount;
            PeriodStart = periodStart;
            Updated = updated;
            Version = version;
            MaxUsage = maxUsage;
            PeriodTime = periodTime;
            if (volumeType == VolumeType.Periodic)
            {
                Debug.Assert(periodStart.HasValue);
            }
        }

        /// <summary>
        /// This builds a template line with no identity, no usage and no version. The unique ID and
        /// version are Guid.Empty, usage is 0 and Updated is DateTime.MinValue, and the caller
        /// fills these in when allocating.
        /// </summary>
        private LicenseUsageDetailData(Guid systemActivationId, int licenseId, VolumeType volumeType,
            DateTime? expirationDate, long maxUsage, VolumeLicense.PeriodEnum periodTime, DateTime? periodStart)
            : this(Guid.Empty, systemActivationId, licenseId, volumeType, expirationDate, 0, periodStart, DateTime.MinValue,
                Guid.Empty, maxUsage, periodTime)
        {
        }

        /// <summary>
        /// Gets the possible detail usage lines for a license type for a given system.
        /// </summary>
        /// <param name="systemActivationId">The system activation ID that we are checking.</param>
        /// <param name="dbServerDateTime">The date and time on the database server.</param>
        /// <param name="licenseType">A volume license that defines what volume license lines can be returned.</param>
        /// <returns>The possible detail lines.</returns>
        internal static LicenseUsageDetailCollection GetPossibleDetailLines(Guid systemActivationId, DateTime dbServerDateTime,
            VolumeLicense licenseType)
        {
            LicenseUsageDetailCollection detailLines = new LicenseUsageDetailCollection();

            // An absolute line is only offered when the license sets a positive absolute maximum;
            // a zero or negative value means no absolute line.
            if (licenseType.AbsoluteVolumeMax > 0)
            {
                // A period time of -1 is not a defined period value; it marks a line that has no
                // periodic meaning.
                detailLines.Add(new LicenseUsageDetailData(systemActivationId, licenseType.LicenseID, VolumeType.Absolute, null,
                    maxUsage: licenseType.AbsoluteVolumeMax, periodTime: (VolumeLicense.PeriodEnum)(-1), periodStart: null));
            }

            // Only monthly and calendar-quarter periods produce a periodic line; its expiration
            // and start are derived from the database server time, not the local clock.
            if (
                licenseType.PeriodicVolumeTime == VolumeLicense.PeriodEnum.MONTH ||
                licenseType.PeriodicVolumeTime == VolumeLicense.PeriodEnum.CALENDAR_QUATER)
            {
                detailLines.Add(new LicenseUsageDetailData(systemActivationId, licenseType.LicenseID,
                    VolumeType.Periodic, licenseType.PeriodExpiration(dbServerDateTime), licenseType.PeriodicVolumeMax,
                    licenseType.PeriodicVolumeTime,
                    licenseType.PeriodStart(dbServerDateTime)));
            }

            // One expiring line is added for each visible expirable volume; the pair's key becomes
            // the expiration date and the value becomes the maximum usage.
            detailLines.AddRange(licenseType.GetVisibleExpirableVolumes(dbServerDateTime).Select(i =>
                new LicenseUsageDetailData(systemActivationId, licenseType.LicenseID, VolumeType.Expiring, i.Key, i.Value,
                    (VolumeLicense.PeriodEnum)(-1), null)));

            return detailLines;
        }

        /// <summary>
        /// Gets an unique key for this line.
        /// </summary>
        public string Key
        {
            get
            {
                // Without an expiration date the text ends in "NULL", which keeps a missing date
                // visible in the key. The key leaves out usage and version, so two lines that
                // differ only in those get the same key and hash.
                return $"{SystemActivationId}-{LicenseId}-{VolumeType}-{ExpirationDate}{(ExpirationDate == null ? "NULL" : string.Empty)}";
            }
        }

        /// <summary>
        /// Gets a hash code for the detail record.
        /// </summary>
        /// <returns>The hash code.</returns>
        public override int GetHashCode()
        {
            return Key.GetHashCode();
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>
        /// true if the specified object is equal to the current object; otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            // An exact type match is required, so a subclass instance is never equal to a base
            // instance, even with the same text.
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            LicenseUsageDetailData detail = obj as LicenseUsageDetailData;
            if (detail == null)
            {
                return false;
            }

            // Equality compares the full text, which includes period start, usage and maximum;
            // GetHashCode uses only the key. Equal objects therefore always share a hash code,
            // though the reverse need not hold.
            return ToString().Equals(detail.ToString());
        }

        /// <summary>
        /// Compares this object to another object.
        /// </summary>
        /// <param name="other">The object to compare with.</param>
        /// <returns>
        ///	Greater than zero if this object is greater than <paramref name="other" />.
        ///	Equal to zero if this object is equal to <paramref name="other" />.
        ///	Less than zero if this object is less than <paramref name="other" />.
        /// </returns>
        public int CompareTo(LicenseUsageDetailData other)
        {
            if (other == null)
            {
                return 1;
            }

            // Lines that are not equal are ordered by TypeSortValue only; if two unequal lines
            // have the same sort value they compare as zero.
            if (this.Equals(other))
            {
                return 0;
            }

            return string.Compare(TypeSortValue, other.TypeSortValue, StringComparison.Ordinal);
        }

        /// <summary>
        /// Returns a string representation of the object.
        /// </summary>
        /// <returns>A string representation of the object.</returns>
        public sealed override string ToString()
        {
            return
                $"{Key} - Start [{(PeriodStart == null ? "NULL" : PeriodStart.ToString())}], Usage [{UsageCount}], MaxUsage [{MaxUsage}]";
        }
    }
}
