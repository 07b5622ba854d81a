/*
 * Exception that ShareLock throws when a release finds no holders or a dispose finds handles still
 * held.
 */
using System;

namespace Priravio.Data {
    internal class ShareLockException : Exception {
        public ShareLockException() {
        }
        public ShareLockException(string message)
            : base(message) {
        }
        public ShareLockException(string message, Exception innerException)
            : base(message, innerException) {
        }
    }
}
