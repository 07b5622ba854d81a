/*
 * Reference-counts holders of a shared value: Acquire increments the count and returns a
 * ShareLockHandle whose disposal calls Release. When the count drops to zero, Released fires so
 * the owner can react. Dispose throws while holders remain, but ForceDispose marks the lock
 * disposed regardless. After either one, Acquire throws.
 */
using System;
using System.Threading;

namespace Priravio.Data {
    internal class ShareLock<T> : IDisposable {
        public readonly T Value;
        private volatile int _holderCount;
        private bool _disposed;

        public ShareLock(T value) {
            Value = value;
        }

        public int HolderCount => _holderCount;

        public event EventHandler Released;

        public ShareLockHandle<T> Acquire() {
            if (_disposed) {
                throw new ObjectDisposedException(GetType().FullName);
            }
            Interlocked.Increment(ref _holderCount);
            return new ShareLockHandle<T>(Value, this);
        }

        public void Release(ShareLockHandle<T> handle) {
            if (_holderCount == 0) {
                throw new ShareLockException($"no any holder for {Value}");
            }
            // Only the release that brings the count to zero raises Released. E.g. with two
            // holders, the first release leaves 1 and returns, and the second leaves 0 and fires
            // the event.
            if (Interlocked.Decrement(ref _holderCount) != 0) {
                return;
            }
            Released?.Invoke(this, null);
        }

        public void ForceDispose() {
            Dispose(true, false);
        }

        public void Dispose() {
            Dispose(true, true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing, bool checkHolders = true) {
            if (_disposed) {
                return;
            }
            if (Volatile.Read(ref _disposed)) {
                return;
            }
            if (checkHolders && _holderCount > 0) {
                throw new ShareLockException($"Can't dispose Database now, it's Hold On: {_holderCount} handler");
            }
            Volatile.Write(ref _disposed, true);
        }
    }
}
