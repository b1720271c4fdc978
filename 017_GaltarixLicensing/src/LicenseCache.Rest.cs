using System;
using System.Linq;
using Galtarix.Licensing.SharedData;

namespace Galtarix.Licensing
{
    internal partial class LicenseCache
    {
        private DateTime? unknownSince;

        /// <summary>
        /// Whole minutes for which this licence's usage has been unknown because its reads fail; 0
        /// while they succeed.
        /// </summary>
        public long MinUnknown => unknownSince.HasValue ? (long)(DateTime.UtcNow - unknownSince.Value).TotalMinutes : 0;

        /// <summary>
        /// Reads this licence's usage again, when forced or once the polling interval has passed
        /// since the last check; true when it changed. A failed read is kept as LastException.
        /// </summary>
        public bool Refresh(bool force)
        {
            lock (syncRoot)
            {
                if (!force && DateTime.UtcNow - LastChecked < RetryPolicySettings.CommandTimeout2)
                {
                    return false;
                }

                LastChecked = DateTime.UtcNow;
                try
                {
                    LicenseUsageDetailCollection details = new LicenseUsageDetailCollection();
                    details.AddRange(ThreadContext.GetContext(ConnectionString).ReadActivationUsage(activator).Where(i => i.LicenseId == LicenseId));
                    unknownSince = null;
                    if (usageDetails != null && usageDetails.CompareTo(details) == 0)
                    {
                        return false;
                    }

                    UsageDetails = details;
                    LastUpdated = DateTime.UtcNow;
                    commitCount++;
                    return true;
                }
                catch (Exception e)
                {
                    LastException = e;
                    unknownSince = unknownSince ?? LastChecked;
                    Logger.Log(e);
                    return false;
                }
            }
        }
    }
}
