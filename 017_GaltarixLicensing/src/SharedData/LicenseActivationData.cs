/*
 * Serializable description of one licence activation, covering tenant, deployment, serial number,
 * the activation and its database server, and version data. Every property has a private setter,
 * so after construction only UpdateDatabaseProperties can change anything, and only the database
 * server time. DataContract serialization writes the members marked DataMember, and the
 * parameterless constructor exists for that serializer.
 */
using System;
using System.Runtime.Serialization;

namespace Galtarix.Licensing.SharedData
{
    [DataContract]
    internal partial class LicenseActivationData
    {
        /// <summary>
        /// Used by the serializer; objects built this way keep default values until members are
        /// read in, with both enums at Unknown.
        /// </summary>
        public LicenseActivationData()
        {
            //ctor for Data Contract
        }

        public LicenseActivationData(Guid systemActivationId, string tenantCode, string deploymentType,
                                        string dbServerName, string dbName, DateTime dbServerDateTime, DbEngineEditionEnum dbEngineEdition, DbProductVersionEnum dbVersion,
                                        string serialNumber, DateTime updated, int version, string activationCode, Guid activationId, string namesCode)
        {
            SystemActivationId = systemActivationId;
            TenantCode = tenantCode;
            DeploymentType = deploymentType;

            DbServerName = dbServerName;
            DbName = dbName;
            DbServerDateTime = dbServerDateTime;
            DbEngineEdition = dbEngineEdition;
            DbVersion = dbVersion;

            SerialNumber = serialNumber;
            Updated = updated;
            Version = version;
            ActivationCode = activationCode;
            ActivationId = activationId;
            NamesCode = namesCode;
        }

        /// <summary>
        /// Refreshes the stored server time only when the other activation describes the same
        /// database: for example, same name, server, edition and version takes its DbServerDateTime
        /// and returns true.
        /// </summary>
        internal bool UpdateDatabaseProperties(LicenseActivationData databaseLicenseActivation)
        {
            // Any difference in these four fields returns false and changes nothing; the string
            // comparisons are ordinal and case-sensitive.
            if (this.DbEngineEdition != databaseLicenseActivation.DbEngineEdition ||
                this.DbName != databaseLicenseActivation.DbName ||
                this.DbServerName != databaseLicenseActivation.DbServerName ||
                this.DbVersion != databaseLicenseActivation.DbVersion)
            {
                return false;
            }

            // DbServerDateTime is the only field this method changes; Updated and every other
            // field stay as they were.
            this.DbServerDateTime = databaseLicenseActivation.DbServerDateTime;
            return true;
        }

        [DataMember]
        public Guid SystemActivationId { get; private set; }

        [DataMember]
        public string TenantCode { get; private set; }

        [DataMember]
        public string DeploymentType { get; private set; }

        [DataMember]
        public DbEngineEditionEnum DbEngineEdition { get; private set; }

        [DataMember]
        public DbProductVersionEnum DbVersion { get; private set; }

        [DataMember]
        public string SerialNumber { get; private set; }

        [DataMember]
        public DateTime Updated { get; private set; }

        [DataMember]
        public int Version { get; private set; }

        [DataMember]
        public string ActivationCode { get; private set; }

        [DataMember]
        public string NamesCode { get; private set; }

        [DataMember]
        public Guid ActivationId { get; private set; }

        [DataMember]
        public string DbServerName { get; private set; }

        [DataMember]
        public string DbName { get; private set; }

        [DataMember]
        public DateTime DbServerDateTime { get; private set; }

        public override string ToString()
        {
            // Formats four fields in a fixed order: tenant, deployment type, serial number and
            // activation id.
            return string.Format(StringDecoder.Decode("ᓤᒙᓦᒉᓤᒚᓦᒉᓤᒛᓦᒉᓤᒜᓦ"), TenantCode, DeploymentType, SerialNumber, SystemActivationId);
        }

        /// <summary>
        /// Unknown is 0 and so the default; the data contract serializer writes enum members by
        /// name, so renaming a member changes serialized data.
        /// </summary>
        internal enum DbEngineEditionEnum
        {
            Unknown = 0,
            PersonalOrDesktopEngine = 1,
            Standard = 2,
            Enterprise = 3,
            Express = 4,
            SqlAzure = 5
        }

        /// <summary>
        /// Members carry explicit numbers, so a version with no named member still converts to an
        /// unnamed enum value.
        /// </summary>
        internal enum DbProductVersionEnum
        {
            Unknown = 0,
            SqlServer2008 = 10,
            SqlServer2012 = 11
        }
    }
}
