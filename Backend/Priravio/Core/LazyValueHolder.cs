/*
 * Computes a value on first read by handing a fresh mutable box to a factory, which stores its
 * result there and returns whether that result should be cached. A cached result is kept in a
 * CachedValue, so later reads return it without calling the factory again. SetValue overwrites the
 * cache directly and then calls an optional callback. Disposal disposes the cached value if it
 * implements IDisposable, resets the cache, and makes later reads throw.
 */
using System;

namespace Priravio.Core
{
    #region  class gh_eval_yn<T>
    internal sealed class LazyValueHolder<T> : ITypedValueHolder<T>, IUntypedValueHolder, IDisposable
    {
        /// <summary>
        /// The box given to the factory: the factory writes its result through SetValue, and
        /// GetValue reads it back once the factory returns.
        /// </summary>
        public class eval_a
        {
            private T value;
            [System.Runtime.CompilerServices.SpecialName]
            public T GetValue() => value;
            [System.Runtime.CompilerServices.SpecialName]
            public void SetValue(T newValue) => value = newValue;

            [NonSerialized]
            internal string label;
        }

        /// <summary>
        /// Returning false means the stored value is still returned but not cached, so the next
        /// read calls the factory again.
        /// </summary>
        private readonly Func<eval_a, bool> factory;
        /// <summary>
        /// Invoked only by SetValue, never when the factory produces a value.
        /// </summary>
        private readonly Action<T> onSet;

        public void Dispose() => DisposeCore(false);
        private void DisposeCore(bool disposing)
        {
            var disposableValue = cached.Value as IDisposable;
            if (disposableValue != null)
            {
                disposableValue.Dispose();
            }

            cached = default(CachedValue<T>);
            disposed = true;
        }

        private CachedValue<T> cached;
        private bool disposed;

        [System.Runtime.CompilerServices.SpecialName]
        public bool IsValueCreated() => isCreated;

        private bool isCreated;
        [System.Runtime.CompilerServices.SpecialName]
        private void SetCreated(bool created)
        {
            isCreated = created;
        }

        private Exception fault;
        [System.Runtime.CompilerServices.SpecialName]
        public Exception GetCreationException() => fault;
        [System.Runtime.CompilerServices.SpecialName]
        private void SetFault(Exception exception)
        {
            fault = exception;
        }

        [NonSerialized]
        private string label;

        public LazyValueHolder(Func<eval_a, bool> valueFactory, Action<T> setCallback = null)
        {
            factory = valueFactory;
            onSet = setCallback;
        }


        public T GetValue()
        {
            // Checked before the cache, so a disposed holder throws even though a value was cached
            // earlier.
            if (disposed)
            {
                throw new ObjectDisposedException(typeof(T).FullName);
            }

            if (cached.HasValue)
            {
                return cached.Value;
            }

            // Example: if the factory stores 5 and returns false, the caller gets 5 but
            // IsValueCreated stays false.
            var holder = new eval_a();
            try
            {
                if (factory(holder))
                {
                    SetCreated(true);
                    cached = new CachedValue<T>(holder.GetValue());
                }
            }
            catch (Exception e)
            {
                // Recording the exception before rethrowing lets GetCreationException report it
                // later, while the caller still sees the exception.
                SetFault(e);
                throw;
            }

            return holder.GetValue();
        }

        public void SetValue(T newValue)
        {
            // Replaces any cached value without running the factory and leaves IsValueCreated
            // unchanged.
            cached = new CachedValue<T>(newValue);
            if (onSet != null)
            {
                onSet(newValue);
            }
        }

        /// <summary>
        /// Goes through GetValue, so an untyped read is lazy and checks disposal in the same way as
        /// a typed read.
        /// </summary>
        object IUntypedValueHolder.a() => GetValue();

        void IUntypedValueHolder.a(object newValue) => SetValue((T)newValue);
    }
    #endregion
}
