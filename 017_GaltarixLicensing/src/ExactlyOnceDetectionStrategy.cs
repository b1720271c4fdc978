/*
 * Wraps a transient-error detection strategy so a retry is skipped when the database already shows
 * the expected commit count. Before deferring to the wrapped strategy, it reads the current count
 * through the ICommitCounter and compares it with the expected value.
 */
using System;
using Microsoft.Practices.EnterpriseLibrary.TransientFaultHandling;

namespace Galtarix.Licensing
{
    internal class ExactlyOnceDetectionStrategy : ITransientErrorDetectionStrategy
    {
        #region Constructor

        public ExactlyOnceDetectionStrategy(ITransientErrorDetectionStrategy strategy, ICommitCounter exactlyOnceExecution)
        {
            this.decoratedStrategy = strategy;
            this.exactlyOnceExecution = exactlyOnceExecution;
        }

        #endregion

        #region Public methods / properties

        public long? Commit { get; private set; }

        public bool IsCommitted
        {
            get
            {
                if (!Commit.HasValue)
                    TryFetchCommit();
                // Checks the database at most once while Commit is unset; a mismatch stores the
                // value read, so later reads reuse it and do not check again.
                return Commit.HasValue && exactlyOnceExecution.ExpectedCommitCount == Commit.Value;
            }
        }

        public bool IsTransient(Exception ex)
        {
            // For example, expected 42 and stored 42 means the failed attempt did commit, so it is
            // reported as not transient and is not repeated.
            if (TryFetchCommit())
                return false;
            return decoratedStrategy.IsTransient(ex);
        }

        #endregion

        #region Non public methods

        private bool TryFetchCommit()
        {
            // Stores the value even when it does not match, so Commit shows the last count read.
            this.Commit = exactlyOnceExecution.ReadCommitCount();
            return exactlyOnceExecution.ExpectedCommitCount == Commit.Value;
        }

        #endregion

        #region Private fields

        private readonly ITransientErrorDetectionStrategy decoratedStrategy;
        private readonly ICommitCounter exactlyOnceExecution;

        #endregion
    }
}
