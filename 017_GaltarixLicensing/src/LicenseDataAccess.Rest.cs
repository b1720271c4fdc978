namespace Galtarix.Licensing
{
    using System;
    using System.Data.SqlClient;
    using Galtarix.SAL.Common;

    internal partial class LicenseDataAccess
    {
        internal LicenseDataAccess( string connectionString, string applicationName, string productCode, SALicSession session )
        {
            this.ConnectionString = connectionString;
            this.ApplicationName = applicationName;
            this.ProductCode = productCode;
            this.session = session;
        }

        /// <summary>
        /// Logs a failed session call with the record it was about; the caller rethrows.
        /// </summary>
        private void HandleSqlError( Exception exception, SqlParameter recordParameter )
        {
            Logger.Log( Logger.LogType.Error, exception, $"{recordParameter.ParameterName} = {recordParameter.Value}: " );
        }
    }
}
