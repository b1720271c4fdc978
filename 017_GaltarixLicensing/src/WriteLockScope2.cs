using System;
using System.Threading;

namespace Galtarix.Licensing
{
    /// <summary>
    /// Allows for the locking and unlocking of a lock within a using statement.
    /// </summary>
    internal class WriteLockScope2 : IDisposable
    {
        /// <summary>
        /// The reader-writer lock on which we will make write-locks.
        /// </summary>
        private readonly ReaderWriterLockSlim _writeLock;

        /// <summary>
        /// Initializes a new instance of the <see cref="WriteLockScope2" /> class.
        /// </summary>
        /// <param name="writeLock">A reader-writer lock on which to make the write-lock.</param>
        internal WriteLockScope2(ReaderWriterLockSlim writeLock)
        {
            _writeLock = writeLock;
            // The lock is taken in the constructor, so the scope must be created inside a using
            // statement for Dispose to release it.
            _writeLock.EnterWriteLock();
        }

        /// <summary>
        /// Cleans up resources by exiting the write-lock.
        /// </summary>
        public void Dispose()
        {
            // ExitWriteLock is only called when the current thread holds the write lock, so
            // calling Dispose twice does not throw.
            if (_writeLock != null && _writeLock.IsWriteLockHeld)
            {
                _writeLock.ExitWriteLock();
            }
        }
    }
}
