// Stand-in for the retry library Microsoft.Practices.EnterpriseLibrary.TransientFaultHandling:
// a SqlConnection whose opening and commands run under retry policies, and the detection
// strategy for SQL Server's transient errors.
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace Microsoft.Practices.EnterpriseLibrary.TransientFaultHandling
{
    public sealed class ReliableSqlConnection : IDisposable
    {
        private readonly RetryPolicy connectionRetryPolicy;
        private readonly RetryPolicy commandRetryPolicy;

        public ReliableSqlConnection(string connectionString, RetryPolicy connectionRetryPolicy, RetryPolicy commandRetryPolicy)
        {
            Current = new SqlConnection(connectionString);
            this.connectionRetryPolicy = connectionRetryPolicy;
            this.commandRetryPolicy = commandRetryPolicy;
        }

        public SqlConnection Current { get; private set; }

        public void Open()
        {
            connectionRetryPolicy.ExecuteAction(() =>
            {
                if (Current.State != ConnectionState.Open)
                    Current.Open();
            });
        }

        public SqlCommand CreateCommand()
        {
            return Current.CreateCommand();
        }

        public int ExecuteCommand(IDbCommand command)
        {
            return ExecuteCommand<int>(command);
        }

        /// <summary>Gives a data reader for T = IDataReader, the affected rows for int, else the scalar.</summary>
        public T ExecuteCommand<T>(IDbCommand command)
        {
            return commandRetryPolicy.ExecuteAction(() =>
            {
                if (command.Connection == null)
                    command.Connection = Current;
                if (command.Connection.State != ConnectionState.Open)
                    Open();
                if (typeof(IDataReader).IsAssignableFrom(typeof(T)))
                    return (T)command.ExecuteReader();
                if (typeof(T) == typeof(int))
                    return (T)(object)command.ExecuteNonQuery();
                return (T)command.ExecuteScalar();
            });
        }

        public void Dispose()
        {
            Current.Dispose();
        }
    }

    /// <summary>Time-outs, and the SQL Server errors that pass by themselves: a command time-out (-2), a deadlock victim (1205), a connection lost on the way (10053, 10054).</summary>
    public class SqlDatabaseTransientErrorDetectionStrategy : ITransientErrorDetectionStrategy
    {
        private static readonly int[] TransientNumbers = { -2, 1205, 10053, 10054 };

        public bool IsTransient(Exception ex)
        {
            if (ex is TimeoutException)
                return true;
            SqlException sqlException = ex as SqlException;
            return sqlException != null && sqlException.Errors.Cast<SqlError>().Any(e => TransientNumbers.Contains(e.Number));
        }
    }
}
