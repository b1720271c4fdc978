using System.Collections.Generic;
using System.Linq;

namespace Galtarix.Licensing.Activation.LicenseTypes
{
    /// <summary>
    /// The serial number of the activation: "HEADER;serial", the serial made of the product code,
    /// '-' and a number, e.g. "TAP-100234".
    /// </summary>
    internal class LicenseHeader : LicenseType
    {
        public LicenseHeader(string serialNumber)
            : base(NoLicenseId)
        {
            SerialNumber = serialNumber;
        }

        public string SerialNumber { get; private set; }

        /// <summary>
        /// The number after the product code, e.g. 100234 for "TAP-100234"; 0 when there is none.
        /// </summary>
        public int NumericSerialNumber
        {
            get
            {
                int number;
                string code = LicCryptUtl.GetProductCode(SerialNumber);
                return SerialNumber != null && code.Length < SerialNumber.Length && int.TryParse(SerialNumber.Substring(code.Length + 1), out number) ? number : 0;
            }
        }

        protected override IEnumerable<object> GetFields()
        {
            return new object[] { "HEADER", SerialNumber };
        }
    }

    /// <summary>
    /// The name given to a licence ID: "NAME;id;state;name", state 1 when the name was set with
    /// the activation state.
    /// </summary>
    internal class LicenseName : LicenseType
    {
        public LicenseName(int id, bool setActivationState, string name)
            : base(id)
        {
            Update(name, setActivationState);
        }

        public bool ActivationState { get; private set; }

        public void Update(string name, bool setActivationState)
        {
            Name = name;
            ActivationState = setActivationState;
        }

        protected override IEnumerable<object> GetFields()
        {
            return new object[] { "NAME", LicenseID, ActivationState ? 1 : 0, Name };
        }
    }

    /// <summary>
    /// The signature line: "CHECKSUM;random number;Base64 signature".
    /// </summary>
    internal class LicenseChecksum : LicenseType
    {
        public LicenseChecksum(int randomNumber, string signature)
            : base(NoLicenseId)
        {
            RandomNumber = randomNumber;
            Signature = signature;
        }

        public int RandomNumber { get; private set; }

        public string Signature { get; private set; }

        protected override IEnumerable<object> GetFields()
        {
            return new object[] { "CHECKSUM", RandomNumber, Signature };
        }
    }

    /// <summary>
    /// The machine the code is bound to: "MACHINE;machine id".
    /// </summary>
    internal class MachineIdLicense : LicenseType
    {
        public MachineIdLicense(string machineId)
            : base(NoLicenseId)
        {
            MachineID = machineId;
        }

        public string MachineID { get; private set; }

        protected override IEnumerable<object> GetFields()
        {
            return new object[] { "MACHINE", MachineID };
        }
    }

    /// <summary>
    /// The unlock count of the code: "UNLOCK;number".
    /// </summary>
    internal class DateUnlock : LicenseType
    {
        public DateUnlock(int unlockNumber)
            : base(NoLicenseId)
        {
            UnlockNumber = unlockNumber;
        }

        public int UnlockNumber { get; private set; }

        protected override IEnumerable<object> GetFields()
        {
            return new object[] { "UNLOCK", UnlockNumber };
        }
    }

    /// <summary>
    /// A feature that is licensed without limits: "SYSTEM;id".
    /// </summary>
    internal class SystemLicense : LicenseType
    {
        public SystemLicense(int id)
            : base(id)
        {
        }

        protected override IEnumerable<object> GetFields()
        {
            return new object[] { "SYSTEM", LicenseID };
        }
    }
}
