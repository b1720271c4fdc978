/*
 * Holds a license count, used and total unit amounts and an instance Guid as plain read-write
 * properties. Each property is independent: setting one never changes another, and no range or
 * consistency checks are made on any value.
 */
namespace Galtarix.Licensing
{
    using System;

    internal class LicenseRecord
    {
        private int licenseCount;
        private long usedUnits;
        private long totalUnits;
        private Guid instanceId;

        public int LicenseCount
        {
            get
            {
                return this.licenseCount;
            }

            set
            {
                this.licenseCount = value;
            }
        }

        public long UsedUnits
        {
            get
            {
                return this.usedUnits;
            }

            set
            {
                this.usedUnits = value;
            }
        }

        public long TotalUnits
        {
            get
            {
                return this.totalUnits;
            }

            set
            {
                this.totalUnits = value;
            }
        }

        public Guid InstanceId
        {
            get
            {
                return this.instanceId;
            }

            set
            {
                this.instanceId = value;
            }
        }
    }
}
