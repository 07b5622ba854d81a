using System;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// Helpers for tasks, completion sources and cancellation tokens.
/// </summary>
internal static class gh_eval_wr
{
	/// <summary>
	/// Completes <paramref name="source"/> as <paramref name="task"/> completes: with its result, exception or cancellation.
	/// </summary>
	public static void a<T>(TaskCompletionSource<T> source, Task<T> task)
	{
		task.ContinueWith(t =>
		{
			if (t.IsCanceled)
			{
				source.TrySetCanceled();
			}
			else if (t.IsFaulted)
			{
				source.TrySetException(t.Exception!.InnerExceptions);
			}
			else
			{
				source.TrySetResult(t.Result);
			}
		}, TaskContinuationOptions.ExecuteSynchronously);
	}

	/// <summary>
	/// Completes <paramref name="source"/> with <paramref name="result"/>, unless it is already completed.
	/// </summary>
	public static bool eval_a<T>(TaskCompletionSource<T> source, T result)
	{
		return source.TrySetResult(result);
	}

	/// <summary>
	/// Fails <paramref name="source"/> with <paramref name="exception"/> (cancels it for a cancellation), unless it is already completed.
	/// </summary>
	public static bool eval_a<T>(TaskCompletionSource<T> source, Exception exception)
	{
		if (exception is OperationCanceledException canceled)
		{
			return source.TrySetCanceled(canceled.CancellationToken);
		}
		return source.TrySetException(exception);
	}

	/// <summary>
	/// A token source cancelled when either token is cancelled.
	/// </summary>
	public static CancellationTokenSource eval_a(CancellationToken first, CancellationToken second)
	{
		return CancellationTokenSource.CreateLinkedTokenSource(first, second);
	}
}
