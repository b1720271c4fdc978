using System;
using System.Collections.Concurrent;
using System.Data;
using System.Data.SqlClient;
using Microsoft.Practices.EnterpriseLibrary.TransientFaultHandling;

namespace Galtarix.Licensing
{
    /// <summary>
    /// Represents a helper class that pools counter rows and releases them to the database.
    /// </summary>
    internal class ConnectionPool
    {
        /// <summary>
        /// Contains the singleton instance.
        /// </summary>
        private static readonly ConnectionPool instance = new ConnectionPool();
        /// <summary>
        /// Holds the returned counter rows that can be reused.
        /// </summary>
        private readonly ConcurrentQueue<CounterRow> allocationQueue = new ConcurrentQueue<CounterRow>();
        /// <summary>
        /// Holds all created counter rows by their identifier.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, CounterRow> allocationDictionary = new ConcurrentDictionary<Guid, CounterRow>();
        /// <summary>
        /// Holds information whether an update to the remote database is taking place.
        /// </summary>
        private bool updating;
        /// <summary>
        /// Holds the database connection string.
        /// </summary>
        private string databaseConnectionString;
        /// <summary>
        /// Holds the tenant id.
        /// </summary>
        private string tenantId;

        /// <summary>
        /// Static entry points forward to the single shared instance, so all callers share one pool
        /// and one tenant setting.
        /// </summary>
        public static int ReleaseConnections(string tenantId, string databaseConnectionString)
        {
            return instance.ReleasePooledConnections(tenantId, databaseConnectionString);
        }

        public static CommitCounterExecution AcquireConnection()
        {
            return instance.AcquireHandle();
        }
        /// <summary>
        /// Returns the item to the queue.
        /// This method is used as the completion action of a created item.
        /// </summary>
        /// <param name="item">The item that has been completed.</param>
        private void ReturnAllocationEntry(CounterRow item)
        {
            allocationQueue.Enqueue(item);
        }

        /// <summary>
        /// Sets the specified tenant identifier and database connection string
        /// and releases the pooled items to the database.
        /// </summary>
        /// <param name="tenantId">The tenant identifier.</param>
        /// <param name="databaseConnectionString">The database connection string.</param>
        /// <returns>
        /// 0 if items are still in use;
        /// otherwise, the result of the stored procedure.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// tenantId parameter must not be null.
        /// or
        /// databaseConnectionString parameter must not be null.
        /// </exception>
        public int ReleasePooledConnections(string tenantId, string databaseConnectionString)
        {
            if (string.IsNullOrEmpty(tenantId))
                throw new ArgumentNullException("tenantId");
            if (string.IsNullOrEmpty(databaseConnectionString))
                throw new ArgumentNullException("databaseConnectionString");

            // Remember, we need a tenant identifier and a database connection string.
            this.tenantId = tenantId;
            this.databaseConnectionString = databaseConnectionString;

            // Rows are only flushed when every created row has been returned to the queue; one
            // outstanding handle postpones the release and 0 is returned.
            if (allocationQueue.Count != allocationDictionary.Count)
                return 0; // We have items currently being referred.

            // Set before taking the lock so AcquireHandle refuses new handles during the flush;
            // the field is not volatile, so other threads may observe it late.
            updating = true; // Now we block.

            try
            {
                // From this point, no other function should manipulate our allocation queue.
                lock (allocationDictionary)
                {
                    // Clear the dictionary.
                    CounterRow allocationEntry;
                    // Every queued row is removed from the dictionary and disposed, so after the
                    // flush the pool starts empty and new rows are created on demand.
                    while (allocationQueue.TryDequeue(out allocationEntry))
                    {
                        CounterRow dummyAllocation;
                        allocationDictionary.TryRemove(allocationEntry.SystemActivationId, out dummyAllocation);
                        allocationEntry.Dispose();
                    }

                    // A row enqueued by a late completion during draining is picked up by
                    // TryDequeue, so a non-zero count here aborts without calling the procedure.
                    if (allocationQueue.Count != 0)
                        return 0; // Something crazy happens - the allocation wasn't returned properly.

                    using (var connection = new ReliableSqlConnection(GetConnectionString(), RetryPolicySettings.SqlRetryPolicy, RetryPolicySettings.SqlRetryPolicy))
                    {
                        connection.Open();
                        using (var command = connection.CreateCommand())
                        {
                            command.CommandType = CommandType.StoredProcedure;
                            command.CommandText = "cptd.SpAddAllLicenseAllocations";
                            command.Parameters.Add(new SqlParameter("@tenantId", GetTenantId()));
                            // The returned value is the affected-row count from ExecuteCommand, so
                            // 0 can also mean the procedure touched no rows.
                            return connection.ExecuteCommand(command);
                        }
                    }
                }
            }
            finally
            {
                // Cleared even when the database call throws, so acquisition is not blocked
                // permanently after a failure.
                updating = false;
            }
        }

        /// <summary>
        /// Gets the database connection string.
        /// </summary>
        public string GetConnectionString()
        {
            return databaseConnectionString;
        }

        /// <summary>
        /// Gets the tenant identifier.
        /// </summary>
        public string GetTenantId()
        {
            return tenantId;
        }

        /// <summary>
        /// Takes a pooled item, or creates a new one, and wraps it in a handle.
        /// </summary>
        /// <returns>
        /// Returns a new handle to a pooled item.
        /// </returns>
        /// <exception cref="System.NotSupportedException">
        /// The tenant identifier or connection string is not set, or updating is underway.
        /// </exception>
        public CommitCounterExecution AcquireHandle()
        {
            // The tenant and connection string are only set by ReleasePooledConnections, so that
            // must be called once before any handle is acquired.
            if (string.IsNullOrEmpty(GetConnectionString()) || string.IsNullOrEmpty(GetTenantId()))
                throw new NotSupportedException("Invoke AddAllocation before GetAllocation or updating underway.");

            if (updating)
                throw new NotSupportedException("Invoke cannot be completed while updating is underway.");

            // Now, we got a free connection to work with.
            CounterRow item;
            // A reused row is already registered and has its completion handler; only newly
            // created rows are added to the dictionary and wired to return to the queue.
            if (!allocationQueue.TryDequeue(out item))
            {
                item = new CounterRow(GetTenantId(), GetConnectionString());
                // Keyed by the row's SystemActivationId, a GUID fixed for the row's lifetime; the
                // flush removes by the same key.
                allocationDictionary.TryAdd(item.SystemActivationId, item);
                item.Completed += ReturnAllocationEntry;
            }

            return new CommitCounterExecution(item);
        }
    }
}
