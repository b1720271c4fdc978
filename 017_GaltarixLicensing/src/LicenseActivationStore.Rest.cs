using System.Collections.Generic;
using System.Linq;
using Galtarix.Licensing.Activation.LicenseTypes;
using Galtarix.Licensing.SharedData;

namespace Galtarix.Licensing
{
  internal partial class LicenseActivationStore
  {
    /// <summary>
    /// The tenant's activation with its recorded usage, and that usage summed by licence. An
    /// activation without a serial number has no usage.
    /// </summary>
    private ExtendedLicenseData ReadSession(string tenantCode, string deploymentType)
    {
      LicenseActivationData activation = this.ReadLicenseActivation(tenantCode, deploymentType);
      LicenseUsageDetailCollection usage = new LicenseUsageDetailCollection();
      if (!string.IsNullOrEmpty(activation.SerialNumber))
      {
        IEnumerable<VolumeLicense> volumes = new LicenseActivation(activation.ActivationCode, null, activation.DbServerDateTime).Lines.OfType<VolumeLicense>();
        usage = ThreadContext.GetContext(this.connectionString).ReadLicenseUsage(activation.SystemActivationId, volumes, activation.DbServerDateTime);
      }
      return new ExtendedLicenseData
      {
        ActivationData = activation,
        UsageData = usage,
        UsageDetails = usage.GroupBy(i => i.LicenseId).Select(i => new KeyValuePair<int, long>(i.Key, i.Sum(j => j.UsageCount))).ToList()
      };
    }
  }
}
