using System;
using Galtarix.Licensing.Activation.LicenseTypes;
using Galtarix.Licensing.SharedData;

namespace Galtarix.Licensing
{
    internal partial class LicenseUsageTracker
    {
        /// <summary>
        /// Reads the activation's usage again when the last scan is older than maxAge (always for
        /// zero).
        /// </summary>
        public void Synchronize(TimeSpan maxAge)
        {
            if (DateTime.UtcNow - GetLastSyncTime < maxAge)
            {
                return;
            }

            LicenseUsageDetailCollection lines = ThreadContext.GetContext(_connectionString).ReadActivationUsage(_activation);
            using (new WriteLockScope(_lockSlim))
            {
                _cachedLines = lines;
                GetLastSyncTime = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Registers the licence with the cache that the monitor's workers poll, then applies the
        /// quantity on top of the cached usage: to the licence (the active one with this ID when
        /// none is given), then what is left to the secondary licence.
        /// </summary>
        private LicenseUsageDetailCollection GetPossibleNewLines(int licenseID, VolumeLicense licenseType, VolumeLicense secondaryLicenseType, long quantity)
        {
            LicenseCache.Activate(_connectionString, _activation, licenseID);
            return ApplyUsage(GetCachedLines(), licenseType ?? _activation.GetVolumeLicense(licenseID), secondaryLicenseType, quantity);
        }

        /// <summary>
        /// Applies the quantity with no cached usage.
        /// </summary>
        private LicenseUsageDetailCollection ApplyUsage(VolumeLicense licenseType, VolumeLicense secondaryLicenseType, long quantity)
        {
            return ApplyUsage(new LicenseUsageDetailCollection(), licenseType, secondaryLicenseType, quantity);
        }

        private LicenseUsageDetailCollection ApplyUsage(LicenseUsageDetailCollection cachedLines, VolumeLicense licenseType, VolumeLicense secondaryLicenseType, long quantity)
        {
            LicenseUsageDetailCollection newLines = licenseType == null ? new LicenseUsageDetailCollection() : ApplyUsage(cachedLines, licenseType, ref quantity);
            if (secondaryLicenseType != null)
            {
                newLines.AddRange(ApplyUsage(cachedLines, secondaryLicenseType, ref quantity));
            }

            return newLines;
        }
    }
}
