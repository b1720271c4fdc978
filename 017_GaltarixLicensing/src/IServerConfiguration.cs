/*
 * Describes the server settings the licensing code reads: hosting flags, connection string, tenant
 * and deployment, a settable server list, a SQL retry policy and a logging hook.
 */
using Microsoft.Practices.EnterpriseLibrary.TransientFaultHandling;

namespace Galtarix.Licensing {
	/// <summary>
	/// Defines the server configuration used by the licensing components.
	/// </summary>
	internal interface IServerConfiguration {
		bool IsTotalAgility { get; }
		bool IsGaltarixHosted { get; }
		string ConnectionString { get; }
		string TenantCode { get; }
		string Deployment { get; }
		string ServerListXml { get; set; }
		RetryPolicy SqlRetryPolicy { get; }
		void Log(Logger.LogType type, System.Exception exception, string message);
		bool IsMultiTenant { get; }
		string ServerId { get; }
	}
}
