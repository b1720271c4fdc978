/*
 * Data contract that pairs a tenant's activation data with its usage detail collection. Both
 * auto-properties are marked as data members, so contract serializers include them.
 */
namespace Galtarix.Licensing.SharedData
{
    using Galtarix.Platform;
    using System.Collections.Concurrent;
    using System.Runtime.Serialization;
    using System.Security;

    [DataContract]
    internal class TenantLicenseData
    {
        [DataMember]
        public LicenseActivationData ActivationData
        {
            get;
            set;
        }

        [DataMember]
        public LicenseUsageDetailCollection UsageData
        {
            get;
            set;
        }
    }
}
