using System;
using System.Collections.Generic;
using System.Linq;
using Galtarix.Licensing.Activation.Constants;
using Galtarix.Licensing.Activation.LicenseTypes;
using Galtarix.Licensing.SharedData;
using Galtarix.SAL.Common;

namespace Galtarix.Licensing
{
    internal partial class LicenseActivator
    {
        private readonly Guid instanceId = Guid.NewGuid();

        private LicenseActivation activation;

        /// <summary>
        /// Tells this activator apart from others of the same activation.
        /// </summary>
        internal Guid GetInstanceId() => instanceId;

        /// <summary>
        /// The custom names that the record's names code gives, by licence ID.
        /// </summary>
        public IDictionary<int, string> LicenseNames
        {
            get
            {
                Dictionary<int, string> names = new Dictionary<int, string>();
                foreach (LicenseName name in new LicenseActivation(ActivationRecord?.NamesCode, null, DbServerDateTime).Lines.OfType<LicenseName>())
                {
                    names[name.LicenseID] = name.Name;
                }

                return names;
            }
        }

        /// <summary>
        /// The lines of the held activation code, with their custom names; read once per refresh.
        /// </summary>
        public IEnumerable<LicenseType> GetLicenses()
        {
            LicenseActivation current = activation;
            if (current == null)
            {
                current = new LicenseActivation(ActivationRecord?.ActivationCode, LicenseNames, DbServerDateTime);
                activation = current;
            }

            return current.Lines.ToList();
        }

        /// <summary>
        /// The line with this licence ID, valid or not; null when the code has none.
        /// </summary>
        public LicenseType GetLicense(int licenseId)
        {
            return GetLicenses().FirstOrDefault(i => !(i is LicenseName) && i.LicenseID == licenseId);
        }

        /// <summary>
        /// The database server's time now: the time read with the record plus the time since.
        /// </summary>
        public DateTime GetServerTime() => DbServerDateTime + (DateTime.UtcNow - LastValidation);

        /// <summary>
        /// Reads the activation again when the last read is older than maxAge (always for zero).
        /// </summary>
        public void Synchronize(TimeSpan maxAge)
        {
            if (DateTime.UtcNow - LastValidation >= maxAge)
            {
                RefreshActivation();
            }
        }

        /// <summary>
        /// The line with this ID while it is valid at the server's time; null when there is none
        /// or it has expired.
        /// </summary>
        private LicenseType GetActiveLicense(int licenseId)
        {
            LicenseType license = GetLicense(licenseId);
            Exception error = null;
            (license as ExpirationLicense)?.Validate(GetServerTime(), out error);
            return error == null ? license : null;
        }

        /// <summary>
        /// Runs after each read of the record: the parsed lines are dropped so that they are read
        /// from the new record, and the time of this validation is kept for Synchronize and
        /// GetServerTime.
        /// </summary>
        private void SpecialActionForStandaloneLicensing()
        {
            activation = null;
            LastValidation = DateTime.UtcNow;
        }

        /// <summary>
        /// Stores an activation code with its names code (the present names when none is given)
        /// under the serial number of its header. Every code, whoever writes it, must pass the
        /// activation checks for this machine; a refused or header-less code is not stored.
        /// </summary>
        private bool TryAddActivationFromSerialNumber(string activationCode, string namesCode, bool checkActivation)
        {
            LicenseActivation newActivation = new LicenseActivation(activationCode, LicenseNames, DbServerDateTime);
            LicenseHeader header = newActivation.Lines.OfType<LicenseHeader>().FirstOrDefault();
            if (header == null)
            {
                return false;
            }

            try
            {
                newActivation.Activate(MachineId.MacAddress, DateHelper.UtcToday());
            }
            catch (LicenseException e)
            {
                Logger.Log(e);
                return false;
            }

            LicenseActivationData written = CurrentContext.GetOrCreate(ConnectionString).WriteLicenseActivation(header.SerialNumber, DbServerDateTime, TenantCode,
                GetDeploymentType(), activationCode, Guid.NewGuid(), namesCode ?? ActivationRecord?.NamesCode, newActivation.Lines.OfType<VolumeLicense>().ToList());
            using (new WriteLockScope2(readerWriterLock))
            {
                licenseActivationData = written;
                SpecialActionForStandaloneLicensing();
            }

            return true;
        }
    }
}
