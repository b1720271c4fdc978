using System;
using System.Linq;
using System.Runtime.Caching;
using System.Threading;
using Galtarix.Licensing.Activation.LicenseTypes;
using Galtarix.Licensing.SharedData;

namespace Galtarix.Licensing
{
    /// <summary>
    /// License usage management.
    /// </summary>
    internal partial class LicenseUsageTracker
    {
        /// <summary>
        /// The Agility database's connection string.
        /// </summary>
        private readonly string _connectionString;

        /// <summary>
        /// The current license activation.
        /// </summary>
        private readonly LicenseActivator _activation;

        /// <summary>
        /// The lock used when accessing the collection of key/value pairs.
        /// </summary>
        private readonly ReaderWriterLockSlim _lockSlim = new ReaderWriterLockSlim();

        /// <summary>
        /// A collection of cached keys with their corresponding line items.
        /// </summary>
        private LicenseUsageDetailCollection _cachedLines = new LicenseUsageDetailCollection();

        /// <summary>
        /// The last time the database was scanned for license usage.
        /// </summary>
        internal DateTime GetLastSyncTime { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseUsageTracker"/> class.
        /// </summary>
        /// <param name="connectionString">The connection string to the Agility database.</param>
        /// <param name="activation">The current system activation.</param>
        public LicenseUsageTracker(string connectionString, LicenseActivator activation)
        {
            _connectionString = connectionString;
            _activation = activation;
        }

        /// <summary>
        /// Invalidates the license cache for the activation if it has a serial number.
        /// </summary>
        public void Flush()
        {
            // The cache is only invalidated for activations that have a serial number; when it is
            // null or empty, nothing happens.
            if (!string.IsNullOrEmpty(_activation.GetSerialNumber()))
            {
                LicenseCache.Invalidate(_connectionString, _activation, false);
            }
        }

        /// <summary>
        /// Gets the cached line items.
        /// </summary>
        /// <returns>The cached items.</returns>
        public LicenseUsageDetailCollection GetCachedLines()
        {
            // The copy is made under the read lock, so callers can enumerate it while writers
            // replace the cached lines.
            using (new ReadLockScope(_lockSlim))
            {
                return _cachedLines.Clone();
            }
        }

        /// <summary>
        /// Gets a checksum computed over the cached license items.
        /// </summary>
        public long CachedLicenseCount => GetCachedLines().Sum(i => i.LicenseId + i.UsageCount + i.Version.GetHashCode());

        /// <summary>
        /// Calculates the possible new line items for this usage.
        /// </summary>
        /// <param name="licenseID">The ID of the license being used.</param>
        /// <param name="licenseType">The volume license that contains the possible line items.</param>
        /// <param name="secondaryLicenseType">The database volume license that is used to validate the new line items.</param>
        /// <param name="quantity">The amount of quantity to use.</param>
        /// <returns>The possible usage line items.</returns>
        public LicenseUsageDetailCollection CalculateUsage(int licenseID, VolumeLicense licenseType,
            VolumeLicense secondaryLicenseType, long quantity)
        {
            // The call is first routed by a retry setting. When that setting is on and some
            // quantity is requested, the license monitor is set up before any new lines are
            // computed.
            if (RetryPolicySettings.IsEnabled2)
            {
                if (!LicenseMonitor.IsInitialized &&
                    quantity > 0)
                {
                    LicenseMonitor.CheckLicense();
                }

                return GetPossibleNewLines(licenseID, licenseType, secondaryLicenseType, quantity);
            }

            // This path passes quantity by value with no cached lines.
            return ApplyUsage(licenseType, secondaryLicenseType, quantity);
        }

        /// <summary>
        /// Applies quantity to the possible detail lines, starting from the given cached lines.
        /// </summary>
        /// <param name="cachedLines">The cached line items.</param>
        /// <param name="licenseType">The volume license that contains the possible line items.</param>
        /// <param name="quantity">The amount of quantity to use; receives what is left over.</param>
        /// <returns>The resulting usage line items.</returns>
        private LicenseUsageDetailCollection ApplyUsage(LicenseUsageDetailCollection cachedLines, VolumeLicense licenseType,
            ref long quantity)
        {
            LicenseUsageDetailCollection newLines = new LicenseUsageDetailCollection();

            foreach (LicenseUsageDetailData activationDetail in LicenseUsageDetailData.GetPossibleDetailLines(
                _activation.SystemActivationId, _activation.DbServerDateTime, licenseType))
            {
                // Cached lines are matched on license, expiration date, volume type and system
                // activation; Nullable.Equals treats two missing dates as equal.
                LicenseUsageDetailData cachedLine = cachedLines.Where(i => i.LicenseId == activationDetail.LicenseId &&
                    Nullable.Equals(i.ExpirationDate, activationDetail.ExpirationDate) &&
                    i.VolumeType == activationDetail.VolumeType && i.SystemActivationId == activationDetail.SystemActivationId).FirstOrDefault();

                // Lines that have expired before today's database date, or that arrive once the
                // quantity is used up, take no allocation. Their cached state is carried over
                // unchanged, and they are dropped if nothing was cached.
                if ((activationDetail.ExpirationDate.HasValue && activationDetail.ExpirationDate.Value.Date < _activation.DbServerDateTime.Date) || quantity <= 0)
                {
                    if (cachedLine != null)
                    {
                        // Add the element.
                        newLines.Add(cachedLine);
                    }

                    continue;
                }

                long usageBefore = cachedLine == null ? 0 : cachedLine.UsageCount;
                // Usage is capped at the line's maximum. Example: with 7 already used, a request
                // of 5 and a maximum of 10, usage becomes 10 and 3 is allocated, leaving 2 for the
                // following lines.
                long usageAfter = usageBefore + quantity < activationDetail.MaxUsage ? usageBefore + quantity : activationDetail.MaxUsage;
                long allocatedQuantity = usageAfter - usageBefore;

                // Adjust the quantity to reflect what's left over.
                quantity -= allocatedQuantity;

                // Each allocated line gets a new unique ID and version, marking it as a fresh
                // record rather than an update of the cached one.
                newLines.Add(new LicenseUsageDetailData(Guid.NewGuid(), _activation.SystemActivationId, activationDetail.LicenseId, activationDetail.VolumeType,
                    activationDetail.ExpirationDate, usageAfter, activationDetail.PeriodStart, activationDetail.Updated,
                    Guid.NewGuid(), activationDetail.MaxUsage, activationDetail.PeriodTime));
            }

            return newLines;
        }

        /// <summary>
        /// Throws the last exception raised while accessing the database, if there is one.
        /// </summary>
        public void ThrowPendingError()
        {
            // The stored exception is rethrown as-is, so its original stack trace is overwritten
            // by this throw site.
            if (LicenseCache.LastException != null)
            {
                throw LicenseCache.LastException;
            }
        }
    }
}
