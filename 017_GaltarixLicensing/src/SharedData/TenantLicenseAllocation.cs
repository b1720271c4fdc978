/*
 * Exposes serial number, deployment type and tenant code from activation data that only assembly
 * code can assign.
 */
using Galtarix.Licensing.Activation.LicenseTypes;

namespace Galtarix.Licensing.SharedData
{
    public class TenantLicenseAllocation
    {
        private LicenseActivationData _data;

        /// <summary>
        /// Write-only; until it is set, every getter throws NullReferenceException.
        /// </summary>
        internal LicenseActivationData Data
        {
            set { _data = value; }
        }

        public string GetSerialNumber()
        {
            return _data.SerialNumber;
        }

        public string GetDeploymentType()
        {
            return _data.DeploymentType;
        }

        public string GetTenantCode()
        {
            return _data.TenantCode;
        }

    }
}
