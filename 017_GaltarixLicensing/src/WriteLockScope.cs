/*
 * Holds a ReaderWriterLockSlim write lock for the span of a using block and releases it on Dispose
 * only when the current thread still holds it.
 */
using System;
using System.Threading;

namespace Galtarix.Licensing
{
    internal class WriteLockScope : IDisposable
    {
        private readonly ReaderWriterLockSlim readerWriterLock;

        internal WriteLockScope( ReaderWriterLockSlim lockSlim )
        {
            // If this thread already holds the write lock, the field stays null, so Dispose leaves
            // the outer holder's lock in place.
            if ( !lockSlim.IsWriteLockHeld )
            {
                this.readerWriterLock = lockSlim;
                // ReaderWriterLockSlim cannot upgrade a plain read lock to a write lock, so the
                // read lock is released first; Dispose does not re-enter it.
                if ( this.readerWriterLock.IsReadLockHeld )
                {
                    this.readerWriterLock.ExitReadLock();
                }

                this.readerWriterLock.EnterWriteLock();
            }
        }

        public void Dispose()
        {
            if ( this.readerWriterLock != null && this.readerWriterLock.IsWriteLockHeld )
            {
                this.readerWriterLock.ExitWriteLock();
            }
        }
    }
}
