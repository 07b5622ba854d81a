/*
 * Value-type view over a BackgroundTaskOwner that forwards each query and action to it, giving
 * outside code status, completion, cancellation and status-change subscription. Because the struct
 * only wraps a reference, every copy points to the same owner, and a default instance holds no
 * owner.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using VeltaZa;
using VeltaZa.Core;

[DebuggerDisplay("Name={Name}, Status={Status}, LastAliveTime={LastAliveTimeUtc}")]
internal readonly struct WorkerHandle
{
	private readonly BackgroundTaskOwner _worker;

	internal WorkerHandle(BackgroundTaskOwner worker)
	{
		_worker = worker;
	}

	public DateTime? GetLastAliveTimeUtc()
	{
		return _worker.LastAliveTimeUtc;
	}

	public string GetName()
	{
		// The name is produced by passing the owner's task name through TaskName.eval_a.
		return TaskName.eval_a(_worker.GetTaskName());
	}

	public bool IsActive()
	{
		// Returns the owner's IsCancelled value.
		return _worker.IsCancelled();
	}

	public bool IsStarted()
	{
		return _worker.IsRunning();
	}

	public bool IsStopped()
	{
		// Returns the owner's IsPaused value.
		return _worker.IsPaused();
	}

	public BackgroundTaskStatus GetStatus()
	{
		return _worker.GetStatus();
	}

	public Task GetCompletion()
	{
		return _worker.GetCompletion();
	}

	public CancellationToken GetCancellationToken()
	{
		return _worker.GetCancellationToken();
	}

	public void Cancel()
	{
		_worker.Cancel();
	}

	public OperationCanceledException CreateCanceledException()
	{
		return _worker.CreateCancelledException();
	}

	public void Subscribe(Action<BackgroundTaskStatus> handler)
	{
		_worker.OnStatusChanged(handler);
	}

	/// <summary>
	/// Static form of GetCancellationToken, usable as a method group wherever a function from
	/// handle to token is needed.
	/// </summary>
	public static CancellationToken CancellationTokenOf(WorkerHandle handle)
	{
		return handle.GetCancellationToken();
	}
}
