/*
 * Sealed class wrapping a WorkerHandle so worker state can be passed around by reference; each
 * member forwards to the handle, which forwards to its owner. The handle is stored once by the
 * internal constructor and never replaced, so GetHandle and HandleOf return copies of the same
 * struct.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

[DebuggerDisplay("Name={Name}, Status={Status}, LastAliveTime={LastAliveTime}")]
internal sealed class WorkerInfo
{
	private readonly WorkerHandle _handle;

	public WorkerHandle GetHandle()
	{
		return _handle;
	}

	internal WorkerInfo(WorkerHandle handle)
	{
		_handle = handle;
	}

	public bool IsActive()
	{
		// Works on a local copy of the handle; the result matches _handle.IsActive(), the owner's
		// cancelled state.
		WorkerHandle handle = GetHandle();
		return handle.IsActive();
	}

	public CancellationToken GetCancellationToken()
	{
		return _handle.GetCancellationToken();
	}

	public bool IsStopped()
	{
		return _handle.IsStopped();
	}

	public Task GetCompletion()
	{
		return _handle.GetCompletion();
	}

	public void Cancel()
	{
		_handle.Cancel();
	}

	public void Subscribe(Action<BackgroundTaskStatus> handler)
	{
		_handle.Subscribe(handler);
	}

	public OperationCanceledException CreateCanceledException()
	{
		return _handle.CreateCanceledException();
	}

	/// <summary>
	/// Reads the private field directly, giving the same value as GetHandle.
	/// </summary>
	public static WorkerHandle HandleOf(WorkerInfo info)
	{
		return info._handle;
	}

	public static CancellationToken CancellationTokenOf(WorkerInfo info)
	{
		return info.GetCancellationToken();
	}
}
