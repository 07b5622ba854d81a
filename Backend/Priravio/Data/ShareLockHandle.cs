/*
 * Represents one acquired hold on a ShareLock's value. Disposing it releases that hold once, and
 * later disposals return early, so a using block gives back exactly one count.
 */
using System;
using System.Threading;

namespace Priravio.Data {
    internal class ShareLockHandle<T> : IDisposable {
        public readonly T Value;
        private readonly ShareLock<T> _owner;
        private bool _disposed;

        internal ShareLockHandle(T value, ShareLock<T> owner = null) {
            Value = value;
            _owner = owner;
            _disposed = false;
        }

        public void Dispose() {
            Dispose(true);
        }

        private void Dispose(bool disposing) {
            if (!disposing) {
                return;
            }
            if (_disposed) {
                return;
            }
            if (Volatile.Read(ref _disposed)) {
                return;
            }
            // A handle built without an owner has nothing to release and only marks itself
            // disposed.
            if (_owner != null) {
                _owner.Release(this);
            }
            Volatile.Write(ref _disposed, true);
        }
    }
}
