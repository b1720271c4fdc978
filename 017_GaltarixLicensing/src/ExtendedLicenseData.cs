/*
 * Extends the tenant license data with a list of integer-keyed long values, held in a plain field
 * and exposed through a read-write property with no checks.
 */
namespace Galtarix.Licensing
{
    using Galtarix.Licensing.SharedData;
    using System.Collections.Generic;

    internal class ExtendedLicenseData : TenantLicenseData
    {
        private List<KeyValuePair<int, long>> usageDetails;

        public List<KeyValuePair<int, long>> UsageDetails
        {
            get
            {
                return this.usageDetails;
            }

            set
            {
                this.usageDetails = value;
            }
        }
    }
}
