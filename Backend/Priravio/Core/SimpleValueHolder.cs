/*
 * Holds a value given at construction and has no lazy step. It always reports itself as created,
 * with no creation exception, so it fits the same holder interfaces as the lazy holder. Typed
 * writes are rejected when the holder is built read-only, and disposal resets the value to its
 * default.
 */
using System;

namespace Priravio.Core
{
    #region  class gh_eval_ym<T>
    internal sealed class SimpleValueHolder<T> : ITypedValueHolder<T>, IUntypedValueHolder, IDisposable
    {
        private T value;
        private readonly bool canWrite;

        public void Dispose() => DisposeCore(false);

        private void DisposeCore(bool disposing)
        {
            // After disposal, reads return default(T) instead of throwing.
            value = default(T);
            disposed = true;
        }

        private bool disposed;

        [NonSerialized]
        private string label;

        public SimpleValueHolder(T initialValue, bool writable = true)
        {
            value = initialValue;
            canWrite = writable;
        }

        public T GetValue() => value;

        public void SetValue(T newValue)
        {
            if (!canWrite)
            {
                // Raised only when the holder was constructed with writable set to false.
                throw new System.NotSupportedException();
            }

            value = newValue;
        }

        object IUntypedValueHolder.a() => value;

        /// <summary>
        /// If newValue is not a T, the cast throws.
        /// </summary>
        void IUntypedValueHolder.a(object newValue) => value = (T)newValue;

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsValueCreated() => true;

        [System.Runtime.CompilerServices.SpecialName]
        public Exception GetCreationException() => null;
    }
    #endregion
}
