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
		return _worker.eval_i;
	}

	public string GetName()
	{
		return TaskName.eval_a(_worker.eval_ai());
	}

	public bool IsActive()
	{
		return _worker.eval_o9();
	}

	public bool IsStarted()
	{
		return _worker.eval_ac();
	}

	public bool IsStopped()
	{
		return _worker.eval_ab();
	}

	public BackgroundTaskStatus GetStatus()
	{
		return _worker.eval_af();
	}

	public Task GetCompletion()
	{
		return _worker.eval_ad();
	}

	public CancellationToken GetCancellationToken()
	{
		return _worker.eval_ae();
	}

	public void Cancel()
	{
		_worker.eval_v();
	}

	public OperationCanceledException CreateCanceledException()
	{
		return _worker.eval_u();
	}

	public void Subscribe(Action<BackgroundTaskStatus> handler)
	{
		_worker.eval_d(handler);
	}

	public static CancellationToken CancellationTokenOf(WorkerHandle handle)
	{
		return handle.GetCancellationToken();
	}
}
