/*
 * Holds one license's limits and usage. The constructor folds a base absolute volume and any
 * expirable volume grants into combined totals. GetAvailableVolume then combines the periodic and
 * absolute allowances into one remaining amount. Instances are ordered by ID alone.
 */
using ACLicInf;
using Galtarix.Licensing.Activation.LicenseTypes;
using System;
using System.Linq;

namespace Galtarix.Licensing
{
	internal class LicenseInfo : ILicenseInfo2, IComparable<LicenseInfo>
	{
		public int ID { get; private set; }

		public string Name { get; private set; }

		public long FeatureCountMax { get; private set; }

		public long PeriodicVolumeTime { get; private set; }

		public long PeriodicVolumeMax { get; private set; }

		public DateTime Expires { get; private set; }

		public long FeatureCountCurrent { get; private set; }

		public long PeriodicVolumeCurrent { get; private set; }

		public DateTime PeriodStart { get; private set; }

		public int ReserveId { get; private set; }

		private readonly bool isVolume;
		private readonly bool isFeature;
		private readonly bool isSystem;

		internal LicenseInfo(
			int id
			, string name
			, long featureCountMax
			, VolumeLicense.PeriodEnum periodTime
			, long periodicVolumeMax
			, DateTime expires
			, long featureCountCurrent
			, long periodicVolumeCurrent
			, DateTime periodStart
			, bool isVolume
			, bool isFeature
			, bool isSystem
			, long absoluteVolumeMax
			, long absoluteVolumeCurrent
			, IExpirableVolume2[] expirableVolumes
			, IReserveFeature[] reserveFeatures
			, int reserveId
			)
		{
			ID = id;
			Name = name;
			FeatureCountMax = featureCountMax;
			// Stores the period enum's numeric value.
			PeriodicVolumeTime = (long)periodTime;
			PeriodicVolumeMax = periodicVolumeMax;
			Expires = expires;
			FeatureCountCurrent = featureCountCurrent;
			PeriodicVolumeCurrent = periodicVolumeCurrent;
			PeriodStart = periodStart;
			this.isVolume = isVolume;
			this.isFeature = isFeature;
			this.isSystem = isSystem;
			// Volume licenses clamp negative raw values to zero here. Other license types keep the
			// raw value, so a negative value can remain.
			NonExpirableAbsoluteVolumeMax = isVolume ? Math.Max(0, absoluteVolumeMax) : absoluteVolumeMax;
			NonExpirableAbsoluteVolumeCurrent = isVolume ? Math.Max(0, absoluteVolumeCurrent) : absoluteVolumeCurrent;
			ExpirableVolumes = expirableVolumes;
			ReserveFeatures = reserveFeatures;
			ReserveId = reserveId;
			// The total is -1 only when the raw value is negative and there are no expirable
			// grants. Otherwise it is the raw value clamped at zero plus each grant's VolumeMax:
			// raw -1 with grants of 100 and 50 gives 150, and raw 200 with no grants gives 200.
			AbsoluteVolumeMax = (absoluteVolumeMax < 0 && expirableVolumes.Length == 0)
				? -1
				: ExpirableVolumes.Aggregate(Math.Max(0, absoluteVolumeMax), (i, expirableVolume) => i + expirableVolume.VolumeMax);

			AbsoluteVolumeCurrent = (absoluteVolumeCurrent < 0 && expirableVolumes.Length == 0)
				? -1
				: ExpirableVolumes.Aggregate(Math.Max(0, absoluteVolumeCurrent), (i, expirableVolume) => i + expirableVolume.VolumeCurrent);
		}


		#region ILicenseInfo Members

		public bool IsVolumeLicense()
		{
			return isVolume;
		}

		public bool IsFeatureLicense()
		{
			return isFeature;
		}

		public long AbsoluteVolumeMax { get; private set; }

		public long AbsoluteVolumeCurrent { get; private set; }

        public long GetAvailableVolume()
        {
            // Returns -1 when neither limit is non-negative; a non-negative limit counts even if
            // the other is -1.
            if (PeriodicVolumeMax < 0 && AbsoluteVolumeMax < 0)
            {
                return -1;
            }

            long retVal = 0;

            if (PeriodicVolumeMax >= 0)
            {
                // Current usage is clamped at zero, so a negative usage value never adds to the
                // remaining amount.
                retVal = PeriodicVolumeMax - Math.Max(0, PeriodicVolumeCurrent);
            }

            if (AbsoluteVolumeMax >= 0)
            {
                // Adds the two remainders. Periodic 100 with 30 used plus absolute 150 with 160
                // used gives 70 + (-10) = 60, so overuse of one allowance reduces the other's.
                retVal += (AbsoluteVolumeMax - Math.Max(0, AbsoluteVolumeCurrent));
            }

            return retVal;
        }

		public bool IsSystemLicense()
		{
			return isSystem;
		}

		#endregion

		public long NonExpirableAbsoluteVolumeMax { get; private set; }

		public long NonExpirableAbsoluteVolumeCurrent { get; private set; }

		public IExpirableVolume2[] ExpirableVolumes { get; private set; }

		public IReserveFeature[] ReserveFeatures { get; private set; }

		#region IComparable<LicenseInfo> Members

		public int CompareTo(LicenseInfo other)
		{
			// Compares by ID only, so two instances with equal IDs sort as equal whatever their
			// other values.
			return ID.CompareTo(other.ID);
		}
		#endregion
	}
}
