/*
 * Wraps an array so that Dispose hands it back to the shared ArrayPool, unless it was supplied by
 * the caller with returnToPool false.
 */
using System;
using System.Buffers;

namespace VeltaZa.Backend.IndexService.LuceneLib.SearchWrapper {
    /// <summary>
    /// 从 ArrayPool 租用的 数组
    /// </summary>
    internal struct PooledArray<T> : IDisposable {

        private bool returnToPool;

        private readonly T[] array;

        public PooledArray(int size)
            : this(ArrayPool<T>.Shared.Rent(size), true) {
        }

        public PooledArray(T[] array, bool returnToPool) {
            this.returnToPool = returnToPool;
            this.array = array;
        }

        public readonly T[] Array {
            get {
                return array;
            }
        }

        public void Dispose() {
            if (returnToPool) {
                // Passing false leaves old contents in place for the next renter.
                ArrayPool<T>.Shared.Return(Array, false);
            }
        }
    }
}
