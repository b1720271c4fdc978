/*
 * Lets a thread install its own LicenseActivationStore; when a thread has none, each call builds a
 * new store that is not kept.
 */
using System;

namespace Galtarix.Licensing
{
    internal class CurrentContext
    {
        /// <summary>
        /// ThreadStatic gives each thread a separate slot, so SetCurrent on one thread has no
        /// effect on others.
        /// </summary>
        [ThreadStatic]
        private static LicenseActivationStore licenseActivationsCache;

        internal static LicenseActivationStore GetOrCreate(string connectionString)
        {
            if (licenseActivationsCache != null)
                return licenseActivationsCache;
            return new LicenseActivationStore(connectionString);
        }

        internal static void SetCurrent(LicenseActivationStore licenseActivationsCache)
        {
            CurrentContext.licenseActivationsCache = licenseActivationsCache;
        }
    }
}
