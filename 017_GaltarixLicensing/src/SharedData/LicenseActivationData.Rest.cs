using System;
using System.Linq;
using Galtarix.Licensing.Activation.LicenseTypes;

namespace Galtarix.Licensing.SharedData
{
    internal partial class LicenseActivationData
    {
        private string machineIdCache;

        /// <summary>
        /// The machine that the activation code is bound to by its machine line; empty when it is
        /// bound to none. Read from the code once and kept until invalidated.
        /// </summary>
        public string MachineId
        {
            get
            {
                if (machineIdCache == null)
                {
                    machineIdCache = new LicenseActivation(ActivationCode, null, DbServerDateTime).Lines.OfType<MachineIdLicense>().Select(i => i.MachineID).FirstOrDefault() ?? string.Empty;
                }

                return machineIdCache;
            }
        }

        /// <summary>
        /// Drops the kept machine id when it is the given one, so it is read from the code again.
        /// </summary>
        internal void InvalidateMachineIdCache(string machineId)
        {
            if (machineIdCache == machineId)
            {
                machineIdCache = null;
            }
        }

        internal void SetServerTime(DateTime serverTime)
        {
            DbServerDateTime = serverTime;
        }

        /// <summary>
        /// The record's summary line followed by its activation code.
        /// </summary>
        internal string GetLicenseActivationCode(LicenseActivationData activation)
        {
            return activation == null ? string.Empty : activation + Environment.NewLine + activation.ActivationCode;
        }
    }
}
