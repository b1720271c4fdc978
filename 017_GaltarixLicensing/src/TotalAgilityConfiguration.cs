/*
 * Supplies server configuration by reading a host platform's settings through reflection, so
 * nothing here needs a compile-time reference to that platform. A static constructor checks once
 * whether the tenant-info assembly loads, and that flag gates most properties. The properties read
 * static members of AutoServiceManager, ServerIdentifierInfo, SqlRetryStrategy and LogInfo, all
 * found by assembly and type name through the private helpers at the end. A missing assembly, type
 * or member makes a helper return null instead of throwing. ConnectionString then feeds the stored
 * procedure calls behind ServerListXml.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

using Microsoft.Practices.EnterpriseLibrary.TransientFaultHandling;

namespace Galtarix.Licensing
{
    internal class TotalAgilityConfiguration : IServerConfiguration
    {
        private static readonly bool _isTotalAgility;

        /// <summary>
        /// Runs once per AppDomain, so every instance shares the same probe result.
        /// </summary>
        static TotalAgilityConfiguration()
        {
            // GetAssembly turns any load failure into null, so a missing assembly gives false
            // instead of an exception.
            _isTotalAgility = GetAssembly("KSA.Shared.Multitenancy.TenantInfo") != null;
        }

        public bool IsTotalAgility
        {
            get { return _isTotalAgility; }
        }

        public bool IsMultiTenant
        {
            get { return InvokePropertyFromAutoStart("IsMultiTenant"); }
        }

        public string ConnectionString
        {
            get
            {
                if (!IsTotalAgility)
                    return string.Empty;

                // Order of preference: a non-empty master connection string; then the shared
                // master string for multi-tenant or hosted setups; then the worker database. For
                // example, with an empty master string on a single-tenant, non-hosted server, the
                // worker string is returned.
                var connectionString = GetPropertyAsStringFromAutoStart("MasterDbConnectionString");
                if (!string.IsNullOrEmpty(connectionString))
                    return connectionString;

                if (IsMultiTenant || IsGaltarixHosted)
                    return GetPropertyAsStringFromAutoStart("SharedMasterDbConnectionString");

                return GetDefaultConnectionString();
            }
        }

        public string GetDefaultConnectionString()
        {
            return GetPropertyAsStringFromAutoStart("WorkerDbConnectionString");
        }

        public string TenantCode
        {
            get
            {
                // Only multi-tenant or hosted setups have a tenant code; a single-tenant,
                // non-hosted server gets an empty string.
                if (!IsTotalAgility || (!IsMultiTenant && !IsGaltarixHosted))
                    return string.Empty;

                // Calls a static parameterless GetClientId on ServerIdentifierInfo in the
                // system-load assembly.
                return InvokeMethodAsString("GetClientId");
            }
        }

        public string ServerId
        {
            get
            {
                if (!IsTotalAgility)
                    return string.Empty;

                // A missing assembly, type or property yields null here, and casting null to
                // string keeps it null.
                return (string) InvokePropertyFromAssembly("KSA.Shared.SystemLoad.SystemLoadData", "ServerIdentifierInfo", "Id");
            }
        }

        public string Deployment
        {
            get
            {
                // Reports "None" rather than an empty string when no deployment applies.
                if (!IsTotalAgility || (!IsMultiTenant && !IsGaltarixHosted))
                    return "None";

                return GetPropertyAsStringFromAutoStart("AxApplicationType");
            }
        }

        public string ServerListXml
        {
            get
            {
                // Uses ConnectionString, which is empty outside the platform, so opening fails
                // there; the SQL retry policy serves as both retry policies.
                using (var connection = new ReliableSqlConnection(ConnectionString, RetryPolicySettings.SqlRetryPolicy, RetryPolicySettings.SqlRetryPolicy))
                {
                    connection.Open();
                    using (var command = connection.CreateCommand())
                    {
                        command.CommandText = "agctd.GetServerLoadDistributionInfo";
                        command.CommandType = System.Data.CommandType.StoredProcedure;
                        // The deployment is sent only when multi-tenant; a hosted single-tenant
                        // server sends an empty string.
                        command.Parameters.Add(new System.Data.SqlClient.SqlParameter("@deployment", IsMultiTenant ? Deployment : string.Empty));
                        using (var reader = connection.ExecuteCommand<System.Data.IDataReader>(command))
                            return reader.Read() ? reader.GetString(0) : string.Empty;
                    }
                }
            }

            set
            {
                using (var connection = new ReliableSqlConnection(ConnectionString, RetryPolicySettings.SqlRetryPolicy, RetryPolicySettings.SqlRetryPolicy))
                {
                    connection.Open();
                    using (var command = connection.CreateCommand())
                    {
                        command.CommandText = "agctd.SetServerLoadDistributionInfo";
                        command.CommandType = System.Data.CommandType.StoredProcedure;
                        command.Parameters.Add(new System.Data.SqlClient.SqlParameter("@data", value));
                        command.Parameters.Add(new System.Data.SqlClient.SqlParameter("@deployment", IsMultiTenant ? Deployment : string.Empty));
                        connection.ExecuteCommand(command);
                    }
                }
            }
        }

        public RetryPolicy SqlRetryPolicy
        {
            get
            {
                // RetryPolicy is read as a public static field of SqlRetryStrategy, not as a
                // property.
                var sqlRetryStrategy = GetPropertyFromInsideCloud("KSA.Shared.Multitenancy.SqlRetryStrategy", "RetryPolicy");
                // Unboxing needs the boxed value to be exactly a short; any other numeric type
                // throws InvalidCastException.
                var maxRetryCount = (short) GetPropertyValue("MaxRetryCount");
                // The two arguments select the GetRetryPolicy overload that takes two parameters.
                return (RetryPolicy)InvokeMethodFromInsideCloud("KSA.Shared.Multitenancy.SqlRetryStrategy", "GetRetryPolicy", sqlRetryStrategy, maxRetryCount);
            }
        }

        #region GetType functions
        private static object InvokeMethodFromInsideCloud(string typeName, string methodName, params object[] parameters)
        {
            var type = GetTypeFromAssembly("KSA.Shared.Multitenancy.TenantInfo", typeName);
            if (type == null)
                return null;

            // Overloads are matched by name and argument count only. Because LINQ runs lazily,
            // FirstOrDefault invokes just the first match. The result is null when nothing
            // matches, and an overload whose parameter types do not fit makes Invoke throw.
            var methodInfo = type.GetMethods().Where(i => i.Name == methodName).Select(i => new
            {
                methodInfo = i,
                parameterInfos = i.GetParameters()
            }).Where(i => i.parameterInfos.Length == parameters.Length).Select(i => i.methodInfo.Invoke(null, parameters)).FirstOrDefault();

            return methodInfo;
        }

        public bool IsGaltarixHosted
        {
            // The && skips the reflection call entirely when the platform is absent.
            get { return IsTotalAgility && InvokePropertyFromAutoStart("IsGaltarixHosted"); }
        }

        public void Log(Logger.LogType type, Exception exception, string message)
        {
            if (exception != null)
                message = message + Environment.NewLine + exception;

            // Error and Warning map to their own LogInfo fields; every other log type falls back
            // to the info field.
            var logType = type == Logger.LogType.Error ? GetPropertyFromInsideCloud("KSA.Shared.Logging.LogInfo", "LogTypeError")
                             : type == Logger.LogType.Warning ? GetPropertyFromInsideCloud("KSA.Shared.Logging.LogInfo", "LogTypeWarning")
                             : GetPropertyFromInsideCloud("KSA.Shared.Logging.LogInfo", "LogTypeInfo");

            // The array's element type is inferred as object, so it is passed straight through as
            // the params array, giving a two-argument call.
            var arguments = new[] {message, logType};

            InvokeMethodFromInsideCloud("KSA.Shared.Logging.LogInfo", "InvokeOnAllLoggers", arguments);
        }

        private object GetPropertyFromInsideCloud(string typeName, string fieldName)
        {
            var type = GetTypeFromAssembly("KSA.Shared.Multitenancy.TenantInfo", typeName);
            if (type == null)
                return null;

            // Reads a public field, despite the method's name; static, hence the null target.
            var fieldInfo = type.GetField(fieldName);
            if (fieldInfo == null)
                return null;

            return fieldInfo.GetValue(null);
        }

        private static bool InvokePropertyFromAutoStart(string propertyName)
        {
            return (bool) GetPropertyValue(propertyName);
        }

        private static string GetPropertyAsStringFromAutoStart(string propertyName)
        {
            return (string)GetPropertyValue(propertyName);
        }

        private static object GetPropertyValue(string propertyName)
        {
            // Every AutoStart read targets static properties of AutoServiceManager in the
            // tenant-info assembly.
            return InvokePropertyFromAssembly("KSA.Shared.Multitenancy.TenantInfo", "AutoServiceManager", propertyName);
        }

        private static string InvokeMethodAsString(string methodName)
        {
            return (string) InvokeMethodFromAssembly("KSA.Shared.SystemLoad.SystemLoadData", "ServerIdentifierInfo", methodName);
        }

        private static object InvokeMethodFromAssembly(string assemblyName, string typeName, string methodName)
        {
            var type = GetTypeFromAssembly(assemblyName, typeName);
            if (type == null)
                return null;

            // The method is invoked with no target and no arguments, so it must be static and
            // parameterless; if overloads share the name, GetMethod throws
            // AmbiguousMatchException.
            var methodInfo = type.GetMethod(methodName);
            if (methodInfo == null)
                return null;

            return methodInfo.Invoke(null, null);
        }

        private static object InvokePropertyFromAssembly(string assemblyName, string typeName, string propertyName)
        {
            var type = GetTypeFromAssembly(assemblyName, typeName);
            if (type == null)
                return null;

            var propertyInfo = type.GetProperty(propertyName);
            if (propertyInfo == null)
                return null;

            return propertyInfo.GetValue(null, null);
        }

        private static Type GetTypeFromAssembly(string assemblyName, string typeName)
        {
            var assembly = GetAssembly(assemblyName);
            if (assembly == null)
                return null;

            // Returns null when the assembly has no type of that name.
            return assembly.GetType(typeName);
        }

        private static Assembly GetAssembly(string assemblyName)
        {
            try
            {
                // Loads by simple name on each call; an assembly that is already loaded is
                // returned by the runtime.
                return Assembly.Load(assemblyName);
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion
    }
}
