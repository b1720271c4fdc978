/*
 * Ties one counted unit of work to a CounterRow: building the object takes the row's lock and
 * fixes the expected count, and disposing hands the outcome back so the row can advance, adopt or
 * forget its value. Disposal is the only step here that releases the row, so every instance must
 * be disposed.
 */
using System;

namespace Galtarix.Licensing
{
    internal class CommitCounterExecution : ICommitCounter, IDisposable
    {
        #region Constructor

        public CommitCounterExecution(CounterRow row)
        {
            this.row = row;
            // Takes the row's lock and caches the expected count; a second live instance on the
            // same row throws here until the first is disposed.
            this.row.NextValue();
        }
        #endregion

        #region Operations

        public bool IsCommitted { get; set; }

        public long? ReadCount { get; set; }

        public string SystemId
        {
            get { return row.SystemId; }
        }

        public Guid InstanceId
        {
            get { return row.SystemActivationId; }
        }

        public long? ExpectedCommitCount
        {
            // The value NextValue produced, that is the stored count plus one, which a successful
            // commit should leave in the database.
            get { return row.CurrentValue; }
        }

        public long ReadCommitCount()
        {
            return row.ReadValue();
        }

        public void Dispose()
        {
            if (disposed)
                return;
            // Passes the outcome on: committed advances the row's count, a set ReadCount replaces
            // it, and neither makes the row query the database again next time.
            row.Release(IsCommitted, ReadCount);
            disposed = true;
        }

        #endregion

        #region Private fields

        private readonly CounterRow row;
        private bool disposed;

        #endregion
    }
}
