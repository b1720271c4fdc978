/*
 * Keeps an in-memory copy of one tenant's license activation record for a given deployment type
 * and answers license queries from it. The record is read from the database through CurrentContext
 * when the object is built and again on each RefreshActivation call, which swaps the cached record
 * under a write lock. The accessors read the cached record and return empty or default values when
 * it is null. New license text is passed to TryAddActivationFromSerialNumber. LicenseSession adds
 * the server time, last usage and creation time to the base session data.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Text;
using System.Threading;
using Galtarix.Licensing.Activation;
using Galtarix.Licensing.Activation.LicenseTypes;
using Galtarix.Licensing.SharedData;
using Galtarix.SAL.Common;


namespace Galtarix.Licensing
{
    internal partial class LicenseActivator
    {
        #region Private members

        private readonly string connectionString;
        private readonly string deploymentType;
        private readonly string tenantCode;

        /// <summary>
        /// The cached activation record, assigned only inside RefreshActivation under the write
        /// lock. Once a refresh finishes it holds either the record just read or the previous one.
        /// </summary>
        private LicenseActivationData licenseActivationData;

        private DateTime lastValidation;

        private readonly ReaderWriterLockSlim readerWriterLock = new ReaderWriterLockSlim();

        #endregion Private members

        #region Constructor

        internal LicenseActivator(string connectionString, string tenantCode, string deploymentType)
        {
            this.connectionString = connectionString;
            this.tenantCode = tenantCode;
            this.deploymentType = deploymentType;
            // Loads the record before any accessor is used, so a new instance already reflects the
            // database.
            RefreshActivation();
        }

        /// <summary>
        /// SAL Database service connections.
        /// </summary>
        private string ConnectionString => connectionString;

        internal string TenantCode => tenantCode;

        internal string GetDeploymentType() => deploymentType;

        #endregion Constructor

        #region Public properties

        public LicenseActivationData ActivationRecord => licenseActivationData;

        /// <summary>
        /// Guid.Empty means no record is cached.
        /// </summary>
        public Guid SystemActivationId => ActivationRecord == null ? Guid.Empty : ActivationRecord.SystemActivationId;

        public string GetSerialNumber() => ActivationRecord == null ? null : ActivationRecord.SerialNumber;

        /// <summary>
        /// Parses the serial number through LicenseHeader. With no record, null is passed to the
        /// parser.
        /// </summary>
        public int NumericSerialNumber => new LicenseHeader(GetSerialNumber()).NumericSerialNumber;

        public string GetDbServerName() => ActivationRecord == null ? string.Empty : ActivationRecord.DbServerName;

        /// <summary>
        /// Without a record this falls back to the local current UTC time, not the database
        /// server's time.
        /// </summary>
        public DateTime DbServerDateTime => ActivationRecord == null ? DateTime.UtcNow : ActivationRecord.DbServerDateTime;

        public string GetMachineId() => ActivationRecord == null ? string.Empty : ActivationRecord.MachineId;

        public int ActivationVersion => ActivationRecord == null ? 0 : ActivationRecord.Version;

        public string GetProductCode() => LicCryptUtl.GetProductCode(GetSerialNumber());

        public DateTime LastValidation
        {
            get => lastValidation;
            private set => lastValidation = value;
        }

        public Guid GetActivationId() => ActivationRecord == null ? Guid.Empty : ActivationRecord.ActivationId;

        #endregion Public properties

        #region Public methods
        public VolumeLicense GetVolumeLicense(int licenseId)
        {
            LicenseType license = GetActiveLicense(licenseId);
            // The `as` cast also yields null when the active license exists but is not a
            // VolumeLicense.
            return license == null ? null : license as VolumeLicense;
        }

        public bool HasLicense(int licenseId)
        {
            return GetActiveLicense(licenseId) != null;
        }

        public bool RefreshActivation()
        {
            using (SAKdbLog log = new SAKdbLog())
            {
                // The lock is held across both the database read and the cache swap, so the record
                // is replaced in one step.
                using (WriteLockScope2 refreshActivation = new WriteLockScope2(readerWriterLock))
                {
                    LicenseActivationData fromDb = CurrentContext.GetOrCreate(ConnectionString).ReadLicenseActivation(TenantCode, GetDeploymentType());
                    bool cacheChanged = false;
                    // An empty ActivationCode means the database holds no activation. The cache is
                    // cleared, and the check at the end of the method then stores the returned
                    // object.
                    if (!string.IsNullOrEmpty(fromDb.ActivationCode))
                    {
                        log.Log($"Attempting to {(licenseActivationData == null ? "read from" : "update")} activation database...");
                        log.LogVariable("SAL CacheActivationId", fromDb.ActivationId);
                        log.LogVariable("SAL CacheSystemActivationId", fromDb.SystemActivationId);
                        if (licenseActivationData != null)
                        {
                            log.LogVariable("DbActivationId", licenseActivationData.ActivationId);
                            log.LogVariable("DbSystemActivationId", licenseActivationData.SystemActivationId);
                        }
                        // A changed ActivationId or SystemActivationId replaces the whole record.
                        // With the same identifiers, UpdateDatabaseProperties merges the new
                        // values in place and cacheChanged stays false. If it reports nothing to
                        // update, the record is replaced anyway and the call returns true.
                        if (licenseActivationData == null || fromDb.ActivationId != licenseActivationData.ActivationId || fromDb.SystemActivationId != licenseActivationData.SystemActivationId)
                        {
                            log.Log($"Reading new SAL license from database...");
                            licenseActivationData = fromDb;
                            cacheChanged = true;
                        }
                        else if (licenseActivationData.UpdateDatabaseProperties(fromDb))
                        {
                            log.Log($"Update activation database properties...");
                        }
                        else
                        {
                            log.Log($"Database returned same SAL license identifiers as last time and the activation values overall appear matching, but requesting SQL for activation anyway to catch potential locale info updates...");
                            licenseActivationData = fromDb;
                            cacheChanged = true;
                        }
                    }
                    else
                    {
                        log.Log($"No cached license found from SAL database, even if there would exist data in legacy format.");
                        licenseActivationData = null;
                    }
                    // Ensures a cached object exists after the empty-code branch, so the method
                    // reports a change whenever the cache was cleared.
                    if (licenseActivationData == null)
                    {
                        licenseActivationData = fromDb;
                        cacheChanged = true;
                    }
                    // Runs while the write lock is still held and after the cache has settled.
                    SpecialActionForStandaloneLicensing();
                    log.LogVariable("Cache changed", cacheChanged);
                    return cacheChanged;
                }
            }
        }

        /// <summary>
        /// Builds two texts from one pass over the lines. Every line's own text goes to the
        /// versioned text, and every line except MachineIdLicense and LicenseHeader also adds a
        /// LicenseName line to the unversioned text. For example, a header plus two licenses gives
        /// three versioned lines and two name lines.
        /// </summary>
        public bool WriteLicenseLines(IEnumerable<LicenseType> lines)
        {
            StringBuilder versionedLines = new StringBuilder();
            StringBuilder unversionedLines = new StringBuilder();
            foreach (var line in lines)
            {
                versionedLines.Append(line.GetLine());
                if (line is MachineIdLicense || line is LicenseHeader)
                {
                    continue;
                }
                unversionedLines.Append(new LicenseName(line.LicenseID, true, line.Name).GetLine());
            }
            // Unlike SaveLicenseText, this passes both texts and false as the last argument.
            return TryAddActivationFromSerialNumber(versionedLines.ToString(), unversionedLines.ToString(), false);
        }

        public bool SaveLicenseText(string line)
        {
            return TryAddActivationFromSerialNumber(line, null, true);
        }

        public string GetLicenseName(int licenseId)
        {
            // Custom names from LicenseNames take precedence over the default name for the id.
            IDictionary<int, string> customNames = LicenseNames;
            if (customNames.ContainsKey(licenseId))
            {
                return customNames[licenseId];
            }
            return LicenseType.GetLicenseName(licenseId);
        }

        public void ReleaseMachine()
        {
            // Clears the machine-id cache entry for the machine of the current activation.
            ActivationRecord.InvalidateMachineIdCache(GetMachineId());
        }

        public string GetActivationSummary()
        {
            // The record is passed to its own method to build the activation code text.
            return ActivationRecord.GetLicenseActivationCode(ActivationRecord);
        }
        #endregion Public methods
    }

    /// <summary>
    /// Session entry with three extra timestamps, each set once in the constructor and exposed only
    /// through getters.
    /// </summary>
    internal class LicenseSession : SALicSession
    {
        private DateTime dbServerDateTime;
        private DateTime lastUsage;
        private DateTime creationTime;

        public LicenseSession(DateTime dbServerDateTime, DateTime lastUsage, DateTime creationTime, string machine, long windowsSessionId, long instance, bool isMerge, string sharedId, string userId)
            : base(machine, windowsSessionId, instance, isMerge, sharedId, userId, string.Empty, string.Empty)
        {
            SetDbServerDateTime(dbServerDateTime);
            SetLastUsage(lastUsage);
            SetCreationTime(creationTime);
        }

        public DateTime GetDbServerDateTime() => dbServerDateTime;

        private void SetDbServerDateTime(DateTime value) => dbServerDateTime = value;

        public DateTime GetLastUsage() => lastUsage;

        private void SetLastUsage(DateTime value) => lastUsage = value;

        public DateTime GetCreationTime() => creationTime;

        private void SetCreationTime(DateTime value) => creationTime = value;

        /// <summary>
        /// Joins the server time, the base text, the last usage and the creation time without
        /// separators, followed by a newline.
        /// </summary>
        public override string ToString() => $"{GetDbServerDateTime()}{base.ToString()}{GetLastUsage()}{GetCreationTime()}{System.Environment.NewLine}";
    }
}
