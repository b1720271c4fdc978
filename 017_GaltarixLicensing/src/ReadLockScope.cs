/*
 * Holds a read lock on a ReaderWriterLockSlim for the lifetime of a using block: the constructor
 * enters it and Dispose leaves it.
 */
using System;

namespace Galtarix.Licensing
{
    internal class ReadLockScope : IDisposable
    {
        #region Private fields

        private readonly System.Threading.ReaderWriterLockSlim readLock;

        #endregion

        #region Constructor, destructor

        internal ReadLockScope(System.Threading.ReaderWriterLockSlim readLock)
        {
            this.readLock = readLock;
            this.readLock.EnterReadLock();
        }

        #endregion

        #region Public methods / properties

        public void Dispose()
        {
            // Exits only while the current thread holds a read lock, so calling Dispose twice does
            // not throw.
            if (this.readLock != null && this.readLock.IsReadLockHeld)
               this.readLock.ExitReadLock();
        }

        #endregion
    }
}
