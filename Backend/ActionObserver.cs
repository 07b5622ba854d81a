/*
 * Lets callers observe with plain delegates instead of writing an IObserver class. Each
 * notification is forwarded to its stored delegate and is silently skipped when that delegate is
 * null, as error and completion are with the single-argument constructor.
 */
using System;

internal class ActionObserver<T> : IObserver<T>
{
	private Action<T> _onNext;

	private Action<Exception> _onError;

	private Action _onCompleted;

	public void OnCompleted()
	{
		Action action = _onCompleted;
		if (action != null)
		{
			action();
		}
	}

	public void OnError(Exception error)
	{
		Action<Exception> action = _onError;
		if (action != null)
		{
			action(error);
		}
	}

	public void OnNext(T value)
	{
		Action<T> action = _onNext;
		if (action != null)
		{
			action(value);
		}
	}

	public ActionObserver(Action<T> onNext, Action<Exception> onError, Action onCompleted)
	{
		_onNext = onNext;
		_onError = onError;
		_onCompleted = onCompleted;
	}

	public ActionObserver(Action<T> onNext)
	{
		_onNext = onNext;
	}
}
