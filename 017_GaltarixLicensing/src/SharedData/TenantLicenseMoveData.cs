/*
 * Data contract carrying a payload byte array and a checksum byte array, both serialized; nothing
 * here computes or verifies the checksum.
 */
namespace Galtarix.Licensing.SharedData
{
    using System.Runtime.Serialization;
    using System.Security;

    [DataContract]
    internal class TenantLicenseMoveData
    {
        [DataMember]
        public byte[] CheckSum
        {
            get;
            set;
        }

        [DataMember]
        public byte[] Data
        {
            get;
            set;
        }
    }
}
