/*
 * Caches one value, either produced on demand by a subclass's TryCreateValue or supplied through
 * SetValue, and exposes it both typed and untyped. GetValue returns the cached value and creates
 * it on first use. Dispose disposes a disposable cached value, clears the cache and makes later
 * reads throw.
 */
using System;
using Priravio.Core;

namespace Priravio
{
	internal abstract class LazyValueHolderBase<T> : ITypedValueHolder<T>, IUntypedValueHolder, IDisposable
	{
		private CachedValue<T> valueHolder;
		private bool isDisposed;

		public void Dispose()
		{
			Dispose(false);
		}
		private void Dispose(bool disposing)
		{
			if (valueHolder.Value is IDisposable result)
			{
				result.Dispose();
			}
			valueHolder = default(CachedValue<T>);
			isDisposed = true;
		}
		public T GetValue()
		{
			if (isDisposed)
			{
				throw new ObjectDisposedException(typeof(T).FullName);
			}
			if (valueHolder.HasValue)
			{
				return valueHolder.Value;
			}
			try
			{
				T val;
				if (TryCreateValue(out val))
				{
					IsValueCreated = true;
					valueHolder = new CachedValue<T>(val);
					return val;
				}
				// A false result caches nothing, so the next call tries to create the value again.
				return default(T);
			}
			catch (Exception ex)
			{
				// The exception is kept for callers to inspect and then rethrown unchanged,
				// leaving the cache empty.
				CreationException = ex;
				throw;
			}
		}
		public bool IsValueCreated { get; private set; }
		public Exception CreationException { get; private set; }
		protected LazyValueHolderBase()
		{
		}
		protected abstract bool TryCreateValue(out T value);
		protected abstract void HandleValue(T value);
		public virtual void SetValue(T value)
		{
			// IsValueCreated is not set here, so it only reports values made by TryCreateValue.
			valueHolder = new CachedValue<T>(value);
		}
		object IUntypedValueHolder.a()
		{
			return GetValue();
		}
		void IUntypedValueHolder.a(object value)
		{
			SetValue((T)value);
		}
	}
}
