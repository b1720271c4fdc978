/*
 * Enters an upgradeable read lock when constructed and releases it on Dispose, for use in a using
 * block. Dispose exits only while the current thread still holds that lock, so a second Dispose
 * does nothing.
 */
using System;
using System.Threading;

namespace Galtarix.Licensing
{
    internal class UpgradeableReadScope : IDisposable
    {
        private readonly ReaderWriterLockSlim readerWriterLock;

        internal UpgradeableReadScope( ReaderWriterLockSlim readLock )
        {
            this.readerWriterLock = readLock;
            this.readerWriterLock.EnterUpgradeableReadLock();
        }

        public void Dispose()
        {
            if ( this.readerWriterLock != null && this.readerWriterLock.IsUpgradeableReadLockHeld )
            {
                this.readerWriterLock.ExitUpgradeableReadLock();
            }
        }
    }
}
