/*
 * Holds a cached commit counter for one generated activation id and guards it with a simple in-use
 * flag. NextValue and Release must alternate: NextValue claims the row and works out the expected
 * next count, and Release frees it and keeps, replaces or drops that value. QueryValue reads the
 * stored count over a retrying SQL connection, and Dispose runs one more command keyed by the same
 * id. Every database call takes its retry policy from RetryPolicySettings.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Microsoft.Practices.EnterpriseLibrary.TransientFaultHandling;

namespace Galtarix.Licensing
{
    internal class CounterRow : IDisposable
    {
        #region Constructor, destructor

        public CounterRow(string systemId, string connectionString)
        {
            this.SystemId = systemId;
            this.connectionString = connectionString;
            // A new id for each instance, so each row reads and writes a separate counter record.
            SystemActivationId = Guid.NewGuid();
        }

        #endregion

        #region Operations

        /// <summary>
        /// Raised from Release's finally block, so handlers run even when updating the value
        /// throws.
        /// </summary>
        public event Action<CounterRow> Completed;

        public long NextValue()
        {
            if (readerLock)
                throw new InvalidOperationException(string.Format(StringDecoder.Decode("ᒮᓡᓊᓌᓝᓕᓢᒸᓗᓌᓎᒮᓡᓎᓌᓞᓝᓒᓘᓗᒉᓏᓘᓛᒉᒐᓤᒙᓦᒐᒉᓒᓜᒉᓊᓕᓛᓎᓊᓍᓢᒉᓒᓗᒉᓞᓜᓎᒗᑶᑳᒫᓎᒉᓜᓞᓛᓎᒉᓝᓑᓊᓝᒉᒻᓎᓕᓎᓊᓜᓎᒮᓡᓙᓎᓌᓝᓎᓍᒬᓘᓞᓗᓝᒉᓠᓊᓜᒉᓌᓊᓕᓕᓎᓍᒗ"), this.SystemActivationId));
            
            readerLock = true;

            // Only the first call, or the first after a Release that cleared the value, reaches
            // the database; later calls reuse the cached value.
            if (!CurrentValue.HasValue)
            {
                CurrentValue = QueryValue(connectionString, this.SystemActivationId);
                // Leaves the cache one past the stored count; for example, a stored 41 gives 42.
                UpdateTableHiValue();
            }
            return this.CurrentValue.Value;
        }

        public void Release(bool incrementCounter, Int64? assignCounter)
        {
            if (!readerLock)
                throw new InvalidOperationException(string.Format(StringDecoder.Decode("ᒮᓡᓊᓌᓝᓕᓢᒸᓗᓌᓎᒮᓡᓎᓌᓞᓝᓒᓘᓗᒉᓏᓘᓛᒉᒐᓤᒙᓦᒐᒉᓒᓜᒉᓗᓘᓝᒉᓒᓗᒉᓞᓜᓎᒗᑶᑳᒫᓎᒉᓜᓞᓛᓎᒉᓝᓑᓊᓝᒉᒵᓘᓌᓔᒮᓡᓙᓎᓌᓝᓎᓍᒬᓘᓞᓗᓝᒉᓠᓊᓜᒉᓌᓊᓕᓕᓎᓍᒗ"), this.SystemActivationId));
            try
            {
                // An assigned value wins over the cache, and with incrementCounter it is also
                // advanced, so assigning 10 and committing leaves 11.
                if (assignCounter != null)
                    CurrentValue = assignCounter;

                // increment hi count
                if (incrementCounter)
                    UpdateTableHiValue();
                else if(assignCounter == null)
                    CurrentValue = null;
            }
            finally
            {
                // Cleared in finally so a failure above still frees the row for the next
                // NextValue.
                readerLock = false;
                if (Completed != null)
                    Completed(this);
            }
        }

        public long ReadValue()
        {
            return QueryValue(connectionString, this.SystemActivationId);
        }

        public void Dispose()
        {
            // The disposed flag makes repeat calls do nothing; it is set only after the command
            // succeeds, so a call that throws can be made again.
            if (!disposed)
            {
                using (var rcn = new ReliableSqlConnection(this.connectionString,
                    RetryPolicySettings.SqlRetryPolicy, RetryPolicySettings.SqlRetryPolicy))
                {
                    rcn.Open();
                    using (var cmd = rcn.CreateCommand())
                    {
                        cmd.CommandType = CommandType.Text;
                        cmd.CommandText = StringDecoder.Decode("ᒭᒮᒵᒮᒽᒮᒉᒯᒻᒸᒶᒉᓕᓒᓌᒽᓛᓊᓗᓜᓊᓌᓝᓒᓘᓗᒼᓝᓊᓝᓞᓜᒉᓀᒱᒮᒻᒮᒉᒲᒭᒦᒩᓙᒲᓍ");
                        // The activation id is the command's only parameter.
                        cmd.Parameters.Add(new SqlParameter(StringDecoder.Decode("ᒩᓙᒲᓍ"), (object)this.SystemActivationId));
                        rcn.ExecuteCommand(cmd);
                    }
                }

                disposed = true;
            }
        }

        #endregion

        #region Static methods

        internal static long QueryValue(string connString, Guid systemActivationId)
        {
            // Stays 0 when the query returns no row, so an activation with no record counts as 0.
            var hiValue = 0L;
            using (var rcn = new ReliableSqlConnection(connString,
                RetryPolicySettings.SqlRetryPolicy, RetryPolicySettings.SqlRetryPolicy))
            {
                rcn.Open();
                using (var cm = rcn.CreateCommand())
                {
                    cm.CommandType = CommandType.Text;
                    cm.CommandText = StringDecoder.Decode("ᒼᒮᒵᒮᒬᒽᒉᒬᓘᓖᓖᓒᓝᒬᓘᓞᓗᓝᒉᒯᒻᒸᒶᒉᓕᓒᓌᒽᓛᓊᓗᓜᓊᓌᓝᓒᓘᓗᒼᓝᓊᓝᓞᓜᒉᓀᒱᒮᒻᒮᒉᒲᒭᒦᒩᓙᒲᓍ");
                    cm.Parameters.Add(new SqlParameter(StringDecoder.Decode("ᒩᓙᒲᓍ"), (object)systemActivationId));
                    using (var rd = new DataReaderWrapper(rcn.ExecuteCommand<IDataReader>(cm)))
                    {
                        if (rd.Read())
                            hiValue = rd.GetInt64ByName(StringDecoder.Decode("ᒬᓘᓖᓖᓒᓝᒬᓘᓞᓗᓝ"));
                    }
                }
            }
            return hiValue;
        }

        #endregion

        #region Non public methods

        private void UpdateTableHiValue()
        {
            // Lifted comparison: a null value fails the test and becomes 1, as does long.MaxValue;
            // for example 5 becomes 6.
            if (this.CurrentValue < long.MaxValue)
                this.CurrentValue = this.CurrentValue + 1;
            else
                this.CurrentValue = 1;
        }

        #endregion

        #region Private fields

        public string SystemId { get; private set; }

        public Guid SystemActivationId { get; private set; }

        public long? CurrentValue { get; private set; }

        private readonly string connectionString;
        private bool readerLock;
        private bool disposed;

        #endregion
    }
}
