namespace Galtarix.SAL.Common
{
    /// <summary>
    /// Who holds a licence session: machine, Windows session, process instance, whether it is a
    /// merge session, the shared (cluster) id and the user.
    /// </summary>
    internal class SALicSession
    {
        public SALicSession(string machineName, long sessionId, long instanceId, bool isMerge, string clusterId, string user, string applicationName, string productCode)
        {
            MachineName = machineName;
            SessionID = sessionId;
            InstanceID = instanceId;
            IsMerge = isMerge;
            ClusterID = clusterId;
            User = user;
            ApplicationName = applicationName;
            ProductCode = productCode;
        }

        public string MachineName { get; private set; }

        public long SessionID { get; private set; }

        public long InstanceID { get; private set; }

        public bool IsMerge { get; private set; }

        public string ClusterID { get; private set; }

        public string User { get; private set; }

        public string ApplicationName { get; private set; }

        public string ProductCode { get; private set; }

        public override string ToString()
        {
            return $" {MachineName} {SessionID} {InstanceID} {IsMerge} {ClusterID} {User} ";
        }
    }
}
