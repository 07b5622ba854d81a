/*
 * Holds a reference value read and written through Volatile, next to a Subject of old and new
 * value pairs. Subscribers hear of changes only when something pushes them into ChangeObserver.
 * SetValue stores the value and a UTC timestamp but never notifies.
 */
using System;
using System.Reactive.Subjects;
using System.Threading;

internal class ObservableValue<T> : IDisposable where T : class
{
	private DateTime? _lastUpdatedUtc;

	private T _value;

	private readonly Subject<ValueChange<T>> _changes = new Subject<ValueChange<T>>();

	public ObservableValue()
	{
	}

	public ObservableValue(T value)
	{
		_value = value;
	}

	public IObserver<ValueChange<T>> ChangeObserver
	{
		get
		{
			return _changes;
		}
	}

	public void SetValue(T value)
	{
		Volatile.Write(ref _value, value);
		_lastUpdatedUtc = DateTime.UtcNow;
	}

	public T Value
	{
		get
		{
			return Volatile.Read(ref _value);
		}
	}

	public void Dispose()
	{
		_changes?.Dispose();
	}

	public IDisposable Subscribe(Action<T, T> onChanged)
	{
		// Unwraps each change into the callback's old and new arguments, and ignores errors and
		// completion.
		return _changes.Subscribe(new ActionObserver<ValueChange<T>>(change => onChanged(change.OldValue, change.NewValue)));
	}
}
